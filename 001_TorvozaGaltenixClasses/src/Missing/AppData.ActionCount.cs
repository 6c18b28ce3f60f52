namespace Torvoza.Galtenix.Classes
{
    public partial class AppData
    {
        /// <summary>The number of slots of the action table (Action(n) reads slots 1 … ActionCount).</summary>
        public virtual int ActionCount
        {
            get { return aActions == null ? 0 : (int)VulcanRTFuncs.Functions.ALen(aActions); }
        }
    }
}
