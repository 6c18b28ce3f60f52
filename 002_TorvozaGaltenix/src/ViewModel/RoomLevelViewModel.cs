/*
 * Tree node wrapping one RoomLevel: it exposes the level as its data object and labels itself with
 * the level's full_room_level_no_and_name attribute value.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.ViewModel
{
    public class RoomLevelViewModel : Torvoza.MVVM.TreeViewItemViewModel
    {
        private readonly RoomLevel level;

        public RoomLevelViewModel(RoomLevel level)
        {
            this.level = level;
        }

        public override object DataObject
        {
            get { return level; }
        }

        public override string Label
        {
            get { return level.GetAttribute("full_room_level_no_and_name").StrValue; }
        }
    }
}
