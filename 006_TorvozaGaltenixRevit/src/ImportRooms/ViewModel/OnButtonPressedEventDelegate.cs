/*
 * Button handler signature that receives a level dimension id.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
    public delegate void OnButtonPressedEventDelegate(int levelDimensionId);    
}
