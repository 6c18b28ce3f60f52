using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    /// <summary>
    /// Opens the Items &lt;-&gt; Families window that links galteNix items to the model's family
    /// types with the current item configuration.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ArticleSyncCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            var articleConfig = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(data);
            if (articleConfig == null)
                return Result.Failed;

            WpfUtil.ShowModalDialog(new ArticleSyncWindow(), new ArticleSyncViewModel(data, articleConfig));
            return Result.Succeeded;
        }
    }
}
