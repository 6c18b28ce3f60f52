using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Room = Torvoza.Galtenix.Classes.Item.Room;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    /// <summary>
    /// Opens the occurrence the selected family instance belongs to in the desktop client (the
    /// equipment window of its room, the occurrence selected): the reverse of WcfService's
    /// SelectOccurrence. The instance's room and type must be linked, and the instances of the
    /// linked types in that room are matched to the room's occurrences of the item.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class OpenOccurrenceCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            if (CSProject.CurrentInstance == null && !GaltenixRevitPlugin.Plugin.Login(true))
                return Result.Cancelled;

            var instance = RevitUtils.GetSelectedObjects(commandData.Application.ActiveUIDocument).OfType<FamilyInstance>().FirstOrDefault();
            if (instance == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", "Please select a family instance to open the occurrence for.");
                return Result.Succeeded;
            }
            var room = instance.Room == null ? null : instance.Room.GetLinkedRofusItem(data) as Room;
            if (room == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", "The selected family instance is not in a room linked to galteNix.");
                return Result.Succeeded;
            }
            var articleConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(data);
            var occurrenceConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(data);
            if (articleConfiguration == null || occurrenceConfiguration == null) return Result.Failed;
            if (occurrenceConfiguration.KeyAttributeDefinition == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", "The attribute configuration that is currently used for family instances is not valid.");
                return Result.Succeeded;
            }
            var articleManager = new RevitArticleSyncManager(articleConfiguration);
            var article = articleManager.GetLinkedItem(new RevitArticle(instance.Symbol), CSProject.CurrentInstance.ArticleBuilder);
            if (article == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", "The type of the selected family instance is not linked to an item in galteNix.");
                return Result.Succeeded;
            }

            var builder = CSProject.CurrentInstance.RoomArticleOccurrenceBuilder;
            var attributeDefinitions = builder.GetDefaultAttributeDefinitions();
            attributeDefinitions.AddUnique(occurrenceConfiguration.GaltenixAttributeKeyDefinition);
            var occurrences = builder.GetRoomArticleOccurrences(room, LoadOccurrencesFilter.None, attributeDefinitions,
                new DbFilter("occurrence.article_id = :p_article_id", new Dictionary<string, object> { { ":p_article_id", article.Id } }));
            // The instances in the room whose type is linked to the same item.
            var instances = new FilteredElementCollector(data.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(i => i.Room != null && i.Room.Id == instance.Room.Id)
                .Where(i => articleManager.GetLinkedItem(new RevitArticle(i.Symbol), CSProject.CurrentInstance.ArticleBuilder) is Article linked && linked.Id == article.Id)
                .Select(i => new RevitInstance(i));
            IEnumerable<RevitInstance> instancesNotMatched;
            IEnumerable<RoomArticleOccurrence> occurrencesNotMatched;
            var occurrence = new InstanceSyncManager<RoomArticleOccurrence>(occurrenceConfiguration)
                .MatchGroupOfOccurrences(instances, occurrences, out instancesNotMatched, out occurrencesNotMatched)
                .FirstOrDefault(m => m.GaltenixItem != null && m.GroupsOfExternalItems.SelectMany(g => g).Any(i => i.RevitElement.Id == instance.Id));
            if (occurrence == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", "The selected family instance does not match an occurrence in galteNix.");
                return Result.Succeeded;
            }
            DesktopClient.Send((WCF.IModelToDbWcfProxy proxy, out int processId, out string error) => proxy.OpenEquipmentWindowAndSelectOccurrence(
                room.Id, occurrence.GaltenixItem.ListType ?? 0, article.Id, occurrence.GaltenixItem.QuantityId, out processId, out error));
            return Result.Succeeded;
        }
    }
}
