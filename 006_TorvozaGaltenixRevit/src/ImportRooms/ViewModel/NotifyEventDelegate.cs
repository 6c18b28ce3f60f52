/*
 * Parameterless handler signature for plain notifications.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
    public delegate void NotifyEventDelegate();    
}
