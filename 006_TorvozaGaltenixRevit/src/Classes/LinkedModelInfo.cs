/*
 * Plain data holder for one linked model. Name, path, link type id and the room-bounding flag are
 * fixed at construction, while IsIncluded can still be changed afterwards.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    public class LinkedModelInfo
    {
        public LinkedModelInfo(string name, string path, bool isIncluded, bool isRoomBounding, int revitLinkTypeId)
        {
            Name = name;
            IsIncluded = isIncluded;
            Path = path;
            IsRoomBounding = isRoomBounding;
            RevitLinkTypeId = revitLinkTypeId;
        }

        public bool IsIncluded { get; set; }
        public string Name { get; private set; }
        public string Path { get; private set; }
        public int RevitLinkTypeId { get; private set; }
        public bool IsRoomBounding { get; private set; }
    }
}
