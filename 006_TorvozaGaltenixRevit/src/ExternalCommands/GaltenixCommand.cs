/*
 * Serves as the shared entry point for the plugin's Revit commands. The public Execute stores the
 * plugin instance, ensures a login and rejects family documents. It then hands a wrapped command
 * data object to the subclass's protected Execute. Any exception on this path goes to
 * CommandErrorHandling, and the command reports Failed.
 */
using Torvoza.Galtenix.Classes;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    
    public abstract class GaltenixCommand : IExternalCommand
    {
        /// <summary>
        /// Set at the start of every run, so subclasses can use it inside their Execute.
        /// </summary>
        protected GaltenixRevitPlugin Plugin;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                Plugin = GaltenixRevitPlugin.Plugin;
                if (Plugin == null)
                {
                    message = "The galtenix plugin application was not found";
                    return Result.Failed;
                }
                // A login is tried only when no project instance exists; a refused login fails the
                // command without setting a message.
                if (CSProject.CurrentInstance == null
                    && !Plugin.Login(true))
                {
                    return Result.Failed;
                }

                if (commandData.Application.ActiveUIDocument.Document.IsFamilyDocument)
                {
                    message = "This command is not aviable in a family document";
                    return Result.Failed;
                }

                return Execute(new RevitExternalCommandData(commandData), commandData);
            }
            catch (System.Exception ex)
            {
                CommandErrorHandling.HandleException(ex, false);
            }
            return Result.Failed;
        }

        protected abstract Result Execute(IRevitCommandData data, ExternalCommandData commandData);
    }
}
