/*
 * Enables the room import command only when a document is open, a galteNix project session exists
 * and the current user has read-write room rights. An exception raised during the check goes to
 * the shared error handler and leaves the command unavailable.
 */
namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using Torvoza.Galtenix.Classes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Torvoza.Galtenix.Classes.Item;

    public class CanImportRoomsCommand : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
            {
                return false;
            }

            try
            {
                if (CSProject.CurrentInstance == null)
                {
                    return false;
                }

                UIDocument activeDocument = applicationData.ActiveUIDocument;
                if (activeDocument == null)
                {
                    return false;
                }

                IUser user = CSProject.CurrentInstance.CurrentUser;

                // A null user, or any rights other than ReadWrite, falls through to the final
                // false.
                if (user != null && user.RoomRights == RoomRights.ReadWrite)
                {
                    return true;
                }
            }
            catch (System.Exception exc)
            {
                CommandErrorHandling.HandleException(exc, false);
            }

            return false;
        }
    }
}
