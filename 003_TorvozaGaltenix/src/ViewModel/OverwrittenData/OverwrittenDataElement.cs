using Torvoza.Galtenix.Classes;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.ViewModel.OverwrittenData
{
    /// <summary>
    /// One overwritten (derived) field value in the overwritten-data dialog: the field of the
    /// window cache it belongs to, the inherited and the overwritten value, and the mark that
    /// reverts it when the dialog's delete command runs.
    /// </summary>
    public class OverwrittenDataElement : ViewModelBase
    {
        private readonly WindowCache cache;
        private bool isToRevert;

        public OverwrittenDataElement(WindowCache cache, DynamicDerivedFieldData model)
        {
            this.cache = cache;
            Model = model;
        }

        public DynamicDerivedFieldData Model { get; private set; }

        public bool IsToRevert
        {
            get { return isToRevert; }
            set
            {
                isToRevert = value;
                Notify(() => IsToRevert);
            }
        }

        /// <summary>Name of the flag (tab) of the field; the dialog groups its list by it.</summary>
        public string FlagName
        {
            get { return cache.GetFlag(Model.FlagNo).Name; }
        }

        public string FieldName
        {
            get
            {
                var fieldCache = cache.GetField(Model.FlagNo, Model.GroupNo, Model.GroupElementNo, Model.FieldNo);
                return fieldCache != null ? fieldCache.LabelWithPostfix : Model.FieldNo;
            }
        }

        /// <summary>The value the item would have without the overwrite (template/standard value).</summary>
        public string InheritedValue
        {
            get { return Model.StdValue.ToString(); }
        }

        public string OverwrittenValue
        {
            get { return Model.ValueStr; }
        }
    }
}
