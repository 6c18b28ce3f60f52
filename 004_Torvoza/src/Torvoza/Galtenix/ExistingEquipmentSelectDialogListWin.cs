/*
 * A list window for the equipment picker that passes its OK message on to its owning window.
 */
#pragma warning disable 1591

namespace Torvoza.Galtenix
{
    using System.Runtime.CompilerServices;

    using Vulcan;
    using Vulcan.Internal;

    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Language;

    public class ExistingEquipmentSelectDialogListWin : DBRecordListWindow2
    {
        public ExistingEquipmentSelectDialogListWin(params __Usual[] a) : base(a) { }
        #region Methods

        [ClipperCallingConvention(new string[] { })]
        public virtual __Usual OK(params __Usual[] a)
        {
            // Sending OK to the Owner runs the owner's Ok, which reads this list's selection.
            VulcanRTFuncs.Functions.Send(new __Usual[] { this.Owner, new __Symbol("OK") });
            __Usual c = __Usual._NIL;
            return (c);
        }
        #endregion
    }
}
#pragma warning restore 1591
