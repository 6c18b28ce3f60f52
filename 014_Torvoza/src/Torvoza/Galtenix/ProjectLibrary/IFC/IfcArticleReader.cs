using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary.IFC;

namespace Torvoza.Galtenix.ProjectLibrary.ArticleVisitor
{
    /// <summary>
    /// Reads the equipment of the project's model for the equipment lists: a room's planned
    /// equipment merged with the elements the model places in it (the room's IFC tab).
    /// </summary>
    public class IfcArticleReader : IfcReader
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public IfcArticleReader(params __Usual[] aArgs) : base(aArgs)
        {
        }

        /// <summary>
        /// One IfcRoomArticleOccurrence per article of the room: the planned ones (their quantity)
        /// with the model's elements of that article in the room (drawn), then the articles the
        /// model has in the room without a planned occurrence.
        /// </summary>
        public virtual __Array GetRoomArticleOccurrence(DBItem oRoom)
        {
            __Array aDbResult = _GetDbIfcEquipmentInRoom(oRoom as Room, null, false, false);
            __Array aModelResult = _GetIfcEquipmentInRoom(oRoom, null);
            return _MergeIfcArticleOccurrences(aDbResult, aModelResult);
        }
    }
}
