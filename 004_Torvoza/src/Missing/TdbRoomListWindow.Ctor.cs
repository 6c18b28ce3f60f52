using Vulcan;
using Vulcan.Internal;

namespace up_sync
{
    /// <summary>
    /// The room's TIDA list, lost constructor (oOwner, oProject): the TIDA page (TDB) of the room tab window, listing the
    /// systems and components placed in the room by number and name.
    /// </summary>
    public partial class TdbRoomListWindow
    {
        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public TdbRoomListWindow(params __Usual[] a) : base(a)
        {
            AddSimpleColumnCON(Torvoza.Galtenix.Language.Language.GetLang("LANG_NUMBER"), new __Symbol("Number"), 120);
            AddSimpleColumnCON(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), new __Symbol("Name"), 250);
            BuildListView();
        }
    }
}
