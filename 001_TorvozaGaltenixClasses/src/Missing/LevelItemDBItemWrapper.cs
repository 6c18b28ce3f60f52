using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// A leaf of a level tree that shows one database item (a room, an article) under its level;
    /// DBItem gives the item shown.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class LevelItemDBItemWrapper : LevelItem
    {
        public LevelItemDBItemWrapper(int nId, string cName, Project oProject, int nParentID) : base(nId, cName, oProject)
        {
            this.nParentID = nParentID;
        }

        [ClipperCallingConvention(new string[] { "nId", "cName", "oProject", "nParentID" })]
        public LevelItemDBItemWrapper(params __Usual[] args) : this(
            args.Length > 0 ? global::Library.Functions.FromDBToInt(args[0]) : 0,
            args.Length > 1 ? global::Library.Functions.FromDBToString(args[1]) : "",
            args.Length > 2 ? (Project)__Usual.ToObject(args[2]) : null,
            args.Length > 3 ? global::Library.Functions.FromDBToInt(args[3]) : 0)
        {
        }

        /// <summary>The item the leaf shows.</summary>
        public abstract object DBItem { get; }
    }
}
