/*
 * Holds the display state for one room-template relation option shown by a
 * RoomTemplateRelationControl. After construction only IsChecked can change, and the status
 * visibility is derived from the count of rooms still needing a relation.
 */
using Torvoza.Galtenix.View;
using Torvoza.MVVM;
using System.Windows;

namespace Torvoza.Galtenix.ViewModel
{
    public class RoomTemplateRelationViewModel : ViewModelBase<RoomTemplateRelationControl>
    {
        public string Label { get; private set; }
        public bool IsChecked { get; set; }
        public bool IsEnabled { get; private set; }

        public int RoomCountToCreateRelationFor { get; private set; }
        public int RoomCountTotal { get; private set; }

        public Visibility StatusVisibility
        {
            get
            {
                // Hidden rather than Collapsed keeps the status area's layout space. For example,
                // 0 of 12 rooms gives Hidden, while 3 of 12 gives Visible.
                if (RoomCountToCreateRelationFor == 0)
                {
                    return Visibility.Hidden;
                }
                return Visibility.Visible;
            }
        }

        public RoomTemplateRelationViewModel(RoomTemplateRelationControl view, string label, bool isChecked, bool isEnabled, int roomCountToCreateRelationFor, int roomCountTotal) : base (view)
        {
            Label = label;
            IsChecked = isChecked;
            IsEnabled = isEnabled;
            RoomCountToCreateRelationFor = roomCountToCreateRelationFor;
            RoomCountTotal = roomCountTotal;
        }
    }
}
