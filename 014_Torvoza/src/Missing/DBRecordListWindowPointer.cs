using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
    public abstract partial class DBRecordListWindowCommon
    {
        /// <summary>The mouse pointer of the list window (the hourglass while reading).</summary>
        protected Pointer oPointer
        {
            set { Pointer = value; }
        }
    }
}
