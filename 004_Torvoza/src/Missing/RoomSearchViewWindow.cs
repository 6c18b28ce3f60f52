using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The advanced room search (RoomManager.GetAdvancedSearch, the room list's search, the tender's room
    /// filter): the search attributes of the room manager (its attribute builder's room attributes) in the
    /// search builder dialog; SearchBuilderResult after OK. (oOwner, oProject)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RoomSearchViewWindow : AbstractSearchViewWindow
    {
        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public RoomSearchViewWindow(params __Usual[] a) : base(a)
        {
        }

        public RoomSearchViewWindow(Vulcan.VO.Window oOwner, Project oProject) : this(new __Usual(oOwner), new __Usual(oProject))
        {
        }

        [ClipperCallingConvention(new string[] { })]
        public override void BuildSearchFields(params __Usual[] a)
        {
            aSearchFields = new __Array();
            Functions.AAdd(aSearchFields, new SearchSeparatorAttribute());
            if (oProject != null && oProject.RoomManager != null)
                global::Library.Functions.AAppend(aSearchFields, oProject.RoomManager.SearchAttribs());
        }
    }
}
