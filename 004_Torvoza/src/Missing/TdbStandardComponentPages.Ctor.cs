using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The CLASSIFICATIONS page of a standard component's tab window, lost constructor (oOwner, oProject): the component
    /// types the standard component serves (code, name); the list's add (1296) chooses more.
    /// </summary>
    public partial class TdbStandardComponentClassificationListWindow
    {
        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public TdbStandardComponentClassificationListWindow(params __Usual[] a) : base(a)
        {
            AddSimpleColumnCON(Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_CLASSIFICATION_CODE"), new __Symbol("Classification"), 100);
            AddSimpleColumnCON(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), new __Symbol("ClassificationName"), 250);
            BuildListView();
        }
    }

    /// <summary>
    /// The OCCURRENCES page of a standard component's tab window, lost constructor (oOwner, oProject): the components
    /// based on it (number, name); go to system (1229) selects a row's system in the TIDA window of the tab window.
    /// </summary>
    public partial class TdbStandardComponentOccurrenceListWindow
    {
        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public TdbStandardComponentOccurrenceListWindow(params __Usual[] a) : base(a)
        {
            TdbTabWindow oTabWindow = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as TdbTabWindow : null;
            if (oTabWindow != null)
                oTdbViewWindow = oTabWindow.TdbViewWindow;
            AddSimpleColumnCON(Torvoza.Galtenix.Language.Language.GetLang("LANG_NUMBER"), new __Symbol("Number"), 120);
            AddSimpleColumnCON(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), new __Symbol("Name"), 250);
            BuildListView();
            oListView.ContextMenu = new global::ContextMenu(new __Array(new __Usual[] { 1229 }), oProject, 6, 3);
        }
    }
}
