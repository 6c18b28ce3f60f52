using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    /// <summary>
    /// Opens the item linked to the selected family instance's type in the desktop client (its item
    /// window), logging in first if there is no project session.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class OpenFFECommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            if (CSProject.CurrentInstance == null && !GaltenixRevitPlugin.Plugin.Login(true))
                return Result.Cancelled;

            var instance = RevitUtils.GetSelectedObjects(commandData.Application.ActiveUIDocument).OfType<FamilyInstance>().FirstOrDefault();
            if (instance == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", "Please select a family instance to open the item for.");
                return Result.Succeeded;
            }
            var configuration = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(data);
            if (configuration == null) return Result.Failed;

            var article = new RevitArticleSyncManager(configuration).GetLinkedItem(new RevitArticle(instance.Symbol), CSProject.CurrentInstance.ArticleBuilder);
            if (article == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", "The type of the selected family instance is not linked to an item in galteNix.");
                return Result.Succeeded;
            }
            DesktopClient.Send((WCF.IModelToDbWcfProxy proxy, out int processId, out string error) => proxy.OpenFFETypeWindow(article.Id, out processId, out error));
            return Result.Succeeded;
        }
    }
}
