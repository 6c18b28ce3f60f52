using System.Windows.Forms;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan;
using VulcanRTFuncs;

public partial class RoomItemListWindow : RoomListAndTabWindow
{
}
