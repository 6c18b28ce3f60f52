using System.Runtime.InteropServices;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Steps through a DBRecordListWindow2 (the lists whose columns are dynamic fields too): its
    /// rows keep their record's description under #ITEM as a DBRecordListWindow's do, so the
    /// record of the row is sent as DBRecordNextPrevContainer sends it. (oOwner)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DBRecord2NextPrevContainer : DBRecordNextPrevContainer
    {
        public DBRecord2NextPrevContainer(params __Usual[] args) : base(args)
        {
        }
    }
}
