/*
 * Adapts the data Revit passes to an external command to the plugin's document-access interface.
 * The active document is looked up on every read, so it follows whichever document is active at
 * that moment.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitExternalCommandData : IRevitCommandData
    {
        private readonly ExternalCommandData commandData;

        public RevitExternalCommandData(ExternalCommandData commandData)
        {
            this.commandData = commandData;
        }


        public Document Document
        {
            get
            {
                // Throws GaltenixException when no document is active, so callers never receive a
                // null document.
                if (commandData.Application.ActiveUIDocument == null)
                {
                    throw new GaltenixException("This operation could not be performed without an active document/view open.");
                }

                return commandData.Application.ActiveUIDocument.Document;
            }
        }
    }
}
