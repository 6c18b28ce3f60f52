/*
 * Exposes a single WCF service through which an outside galteNix client asks Revit to select or
 * show a room, the family instances of an article in a room, or those behind one quantity
 * occurrence. Each request checks that a galteNix project is loaded, then queues a one-time lambda
 * taking a UIApplication and returns at once, so a true result only means the work was queued. The
 * queued lambda looks up the galteNix item by id, matches it to Revit rooms and family types
 * through the sync managers, and then selects or shows the matched elements or reports the failure
 * in a dialog. IdleTask bundles such a lambda with its owner, its kind and a display message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.WCF;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.ServiceModel;
using System.Windows;

namespace Torvoza.Galtenix.Revit
{
    /// <summary>
    /// Unit of work handed to Revit: the action to run with the UIApplication, the owner to report
    /// to, whether it runs once or repeats, and a message that can be changed after construction.
    /// </summary>
    public class IdleTask
    {
        public IdleTask(Action<UIApplication> action, ITaskOwner owner, TaskType type)
        {
            Action = action;
            Owner = owner;
            Type = type;
        }

        public Action<UIApplication> Action { get; private set; }
        public ITaskOwner Owner { get; private set; }
        public TaskType Type { get; private set; }
        public string Message { get; set; }

        /// <summary>
        /// OneTime and Repeating are the only two kinds; nothing in this class acts on the choice.
        /// </summary>
        public enum TaskType
        {
            OneTime,
            Repeating
        }
    }

    /// <summary>
    /// InstanceContextMode.Single makes WCF route every call to one service object, which matches
    /// the static instance kept below.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class WcfService : IDbToModelWcfProxy, ITaskOwner
    {
        /// <summary>
        /// Created on the first GetInstance call and returned unchanged on each later call.
        /// </summary>
        private static WcfService serviceInstance;

        public static WcfService GetInstance()
        {
            return serviceInstance ?? (serviceInstance = new WcfService());
        }

        /// <summary>
        /// Asks Revit to select and zoom to the room whose galteNix id is roomId. Returns false
        /// with a message only when no galteNix project is loaded at call time; otherwise returns
        /// true before the queued work has run.
        /// </summary>
        public bool SelectRoomById(int roomId, out string errMsg)
        {
            if (CSProject.CurrentInstance == null)
            {
                errMsg = "You must log in to galteNix though the Revit Addin to use this function";
                return false;
            }

            // The lambda runs later with the UIApplication; the third argument is the text passed
            // along for display while the task waits.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                // Room lookup needs a project document, so a missing document or a family document
                // ends the task with a message box.
                if (ui.ActiveUIDocument == null || ui.ActiveUIDocument.Document.IsFamilyDocument)
                {
                    MessageBox.Show("You must have a document (not a family document) open");
                    return;
                }
                var idelingData = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                var roomConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(idelingData);
                // Without a room configuration the task ends here without a dialog.
                if (roomConfiguration == null) return;
                // Loads the galteNix room with the attributes the configuration needs for
                // matching; FirstOrDefault yields null when the id is unknown in the logged-in
                // project.
                var galtenixRoom = CSProject.CurrentInstance.RoomBuilder.GetItemsByCondition(
                        "id", "=", roomId, roomConfiguration.AllGaltenixAttributes)
                        .FirstOrDefault();
                if (galtenixRoom == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin",
                        "Room was not found in model - You are probably not logged in to the same project");
                    return;
                }

                // The fully qualified name picks Revit's Room, while the unqualified Room below is
                // the galteNix item type that galtenixRoom belongs to.
                var rooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, idelingData);
                var syncManager = new RevitSpatialElementSyncManager<Room>(roomConfiguration);
                // Matches a one-element galteNix list against every scheduled Revit room, so
                // LinkedCount can only be 1 when that single room found a Revit partner.
                var matchResult = syncManager.SyncMatch(new List<Room> { galtenixRoom }, rooms, idelingData);

                if (matchResult.LinkedCount == 1)
                {

                    var room = matchResult.Linked[0].ExternalElement.RevitElement;
                    // A room that exists in the schedule but was never placed has no Location and
                    // cannot be shown in a view.
                    if (room.Location != null)
                    {
                        RevitUtils.SetSelectedElements(ui.ActiveUIDocument, new[] { (Element)room });
                        ui.ActiveUIDocument.ShowElements(room);
                    }
                    else
                    {
                        TaskDialog.Show("galteNix Revit Plugin", "Room is in schedule but not placed");
                    }
                }
                else
                {
                    TaskDialog.Show("galteNix Revit Plugin", "Room was not found in model");
                }
            }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            errMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// Asks Revit to select the family instances in a room that make up one galteNix
        /// occurrence, found by its quantity_id. Room and article are resolved first, then the
        /// occurrences of that article in that room are matched to instances. The return value has
        /// the same meaning as in SelectRoomById.
        /// </summary>
        public bool SelectOccurrenceByQuantityId(int roomId, int articleId, int quantityId, out string errMsg)
        {
            if (CSProject.CurrentInstance == null)
            {
                errMsg = "You must log in to galteNix through the Revit Addin to use this function";
                return false;
            }

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                if (ui.ActiveUIDocument == null || ui.ActiveUIDocument.Document.IsFamilyDocument)
                {
                    MessageBox.Show("You must have a document (not a family document) open");
                    return;
                }
                var idelingData = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                var roomConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(idelingData);
                if (roomConfiguration == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin", "Unable to find a room configuration");
                    return;
                }
                var galtenixRoom = CSProject.CurrentInstance.RoomBuilder.GetItemsByCondition(
                        "id", "=", roomId, roomConfiguration.AllGaltenixAttributes)
                        .FirstOrDefault();
                if (galtenixRoom == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin",
                        "Room was not found in model - You are probably not logged in to the same project");
                    return;
                }

                var articleConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(idelingData);
                var galtenixArticle = CSProject.CurrentInstance.ArticleBuilder.GetItemsByCondition(
                    "article_id", "=", articleId, articleConfiguration.AllGaltenixAttributes).FirstOrDefault();
                if (galtenixArticle == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin",
                        "Item was not found in model - You are probably not logged in to the same project");
                    return;
                }

                var rooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, idelingData);
                var roomSyncManager = new RevitSpatialElementSyncManager<Room>(roomConfiguration);
                var matchResult = roomSyncManager.SyncMatch(new List<Room> { galtenixRoom }, rooms, idelingData);

                // Anything other than exactly one linked room stops here, since the later steps
                // need a single room to collect instances from.
                if (matchResult.LinkedCount != 1)
                {
                    TaskDialog.Show("galteNix Revit Plugin",
                        "There is no linked room in the model. Please make sure that you are logged in to the same project in Revit.");
                    return;
                }
                var linkedRoom = matchResult.Linked[0];
                var room = linkedRoom.ExternalElement.RevitElement;
                // An unplaced room only triggers a dialog; the task still goes on to look for
                // instances.
                if (room.Location != null)
                {
                    ui.ActiveUIDocument.ShowElements(room);
                }
                else
                {
                    TaskDialog.Show("galteNix Revit Plugin", "Room is in schedule but not placed");
                }

                // Family instances in the room limited to the default article categories;
                // materialized as a list because it is enumerated several times below.
                var instances = RevitUtils.FamilyInstances(room,
                    RevitExternalArticleAttributeManager.GetDefaultCategories(idelingData)).ToList();

                // Two symbols count as the same type whenever this comparer, built from the
                // article key definition, treats them as equal.
                IEqualityComparer<FamilySymbol> comparer = new ElementTypeComparer(articleConfiguration.ExternalAttributeKeyDefinition);

                // Grouping with the comparer keeps one representative symbol per equal set, e.g.
                // six instances over two symbols that compare equal give one entry.
                var familyTypes = instances.GroupBy(i => i.Symbol, comparer)
                    .Select(g => g.Key);

                var articleSyncManager = new RevitArticleSyncManager(articleConfiguration);
                var matchedExternalFamilyResult = articleSyncManager.SyncMatch(new List<Article> { galtenixArticle }, familyTypes, idelingData);

                if (matchedExternalFamilyResult.LinkedCount != 1)
                {
                    TaskDialog.Show("galteNix Revit Plugin",
                        "Family was not found in the model");
                    return;
                }

                var linkedFamilyType = matchedExternalFamilyResult.Linked[0];
                // A linked article may map to several Revit symbols; when ExternalElements is null
                // the single ExternalElement is used, and IgnoreNulls drops null entries.
                var linkedExternalArticles = (linkedFamilyType.ExternalElements ?? new[] { linkedFamilyType.ExternalElement })
                    .IgnoreNulls().Select(article => article.RevitElement);

                var selectedAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(idelingData);

                // Occurrence matching needs a key attribute, so a configuration without one stops
                // the task.
                if (selectedAttributeConfiguration.KeyAttributeDefinition == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin",
                        "The attribute configuration that is currently used for family instances is not valid.");
                    return;
                }

                var builder = CSProject.CurrentInstance.RoomArticleOccurrenceBuilder;
                var attributeDefinitions = builder.GetDefaultAttributeDefinitions();
                // AddUnique adds the occurrence key attribute to the defaults unless it is already
                // present, so loaded occurrences carry the values matching compares.
                attributeDefinitions.AddUnique(selectedAttributeConfiguration.GaltenixAttributeKeyDefinition);

                // The filter limits the room's occurrences to those of the linked article by
                // binding its galteNix id to :p_article_id.
                var galtenixOccurrences = builder.GetRoomArticleOccurrences(linkedRoom.GaltenixItem, LoadOccurrencesFilter.None, attributeDefinitions, new DbFilter("occurrence.article_id = :p_article_id", new Dictionary<string, object>() { { ":p_article_id", linkedFamilyType.GaltenixItem.Id } }));

                var occurrenceManager = new InstanceSyncManager<RoomArticleOccurrence>(GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(idelingData));

                IEnumerable<RevitInstance> externalItemsNotMatched;
                IEnumerable<RoomArticleOccurrence> galtenixItemsNotMatched;
                // Only instances whose symbol equals one of the linked article's symbols under the
                // same comparer are offered for matching, each wrapped as a RevitInstance.
                var matchedOccurrences = occurrenceManager.MatchGroupOfOccurrences(instances
                        .Where(instance => linkedExternalArticles.Contains(instance.Symbol, comparer)).Select(instance => new RevitInstance(instance)), galtenixOccurrences, out externalItemsNotMatched, out galtenixItemsNotMatched).ToList();

                // quantityId.Equals on the attribute value compares boxed objects, so it is true
                // only when Value is an int equal to quantityId; occurrences without a galteNix
                // item are skipped.
                var foundOccurrence = matchedOccurrences.FirstOrDefault(matchedOccurrence => matchedOccurrence.GaltenixItem != null && quantityId.Equals(matchedOccurrence.GaltenixItem.GetAttribute("quantity_id").Value));

                // Flattens every group of instances matched to the found occurrence into one list;
                // no match gives an empty list and the dialog below.
                var selectedInstances = foundOccurrence == null ? new List<FamilyInstance>() : foundOccurrence.GroupsOfExternalItems.SelectMany(groupOfInstances => groupOfInstances).Select(instance => instance.RevitElement).ToList();
                if (selectedInstances.Any())
                {
                    RevitUtils.SetSelectedElements(ui.ActiveUIDocument, selectedInstances.Cast<Element>().ToList());
                    return;
                }

                TaskDialog.Show("galteNix Revit Plugin", "There are no family instances that match the occurrence");

            }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            errMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// Asks Revit to select every family instance in a room whose type matches the given
        /// galteNix article, without looking at individual occurrences. The return value has the
        /// same meaning as in SelectRoomById.
        /// </summary>
        public bool SelectOccurrenceByRoomAndArticle(int roomId, int articleId, out string errMsg)
        {
            if (CSProject.CurrentInstance == null)
            {
                errMsg = "You must log in to galteNix though the Revit Addin to use this function";
                return false;
            }

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                if (ui.ActiveUIDocument == null || ui.ActiveUIDocument.Document.IsFamilyDocument)
                {
                    MessageBox.Show("You must have a document (not a family document) open");
                    return;
                }
                var idelingData = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                var roomConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(idelingData);
                if (roomConfiguration == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin", "Unable to find a room configuration");
                    return;
                }
                var galtenixRoom = CSProject.CurrentInstance.RoomBuilder.GetItemsByCondition(
                        "id", "=", roomId, roomConfiguration.AllGaltenixAttributes)
                        .FirstOrDefault();
                if (galtenixRoom == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin",
                        "Room was not found in model - You are probably not logged in to the same project");
                    return;
                }
                var articleConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(idelingData);
                var galtenixArticle = CSProject.CurrentInstance.ArticleBuilder.GetItemsByCondition(
                    "article_id", "=", articleId, articleConfiguration.AllGaltenixAttributes).FirstOrDefault();
                if (galtenixArticle == null)
                {
                    TaskDialog.Show("galteNix Revit Plugin",
                        "Item was not found in model - You are probably not logged in to the same project");
                    return;
                }

                var rooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, idelingData);
                var roomSyncManager = new RevitSpatialElementSyncManager<Room>(roomConfiguration);
                var matchResult = roomSyncManager.SyncMatch(new List<Room> { galtenixRoom }, rooms, idelingData);

                if (matchResult.LinkedCount == 1)
                {
                    var room = matchResult.Linked[0].ExternalElement.RevitElement;
                    // As in the quantity lookup, an unplaced room still continues to the instance
                    // search after its dialog.
                    if (room.Location != null)
                    {
                        ui.ActiveUIDocument.ShowElements(room);
                    }
                    else
                    {
                        TaskDialog.Show("galteNix Revit Plugin", "Room is in schedule but not placed");
                    }

                    // Stored as an array because it is enumerated again when grouping and when
                    // selecting.
                    var instances = RevitUtils.FamilyInstances(room,
                        RevitExternalArticleAttributeManager.GetDefaultCategories(idelingData)).ToArray();

                    IEqualityComparer<FamilySymbol> comparer = new ElementTypeComparer(articleConfiguration.ExternalAttributeKeyDefinition);

                    var familyTypes = instances.GroupBy(i => i.Symbol, comparer)
                        .Select(g => g.Key);

                    var articleSyncManager = new RevitArticleSyncManager(articleConfiguration);
                    var matchedExternalFamilyResult = articleSyncManager.SyncMatch(new List<Article>{ galtenixArticle }, familyTypes, idelingData);

                    if (matchedExternalFamilyResult.LinkedCount == 1)
                    {
                        var linkedFamilyType = matchedExternalFamilyResult.Linked[0];
                        // Only the single ExternalElement of the linked type is used as the
                        // reference symbol here.
                        var symbol = linkedFamilyType.ExternalElement.RevitElement;

                        // Keeps every instance in the room whose symbol the comparer treats as
                        // equal to the linked symbol; the list is passed to the selection even
                        // when empty.
                        var selectedInstances =
                            instances
                                .Where(i => comparer.Equals(i.Symbol, symbol)).Cast<Element>().ToList();

                        RevitUtils.SetSelectedElements(ui.ActiveUIDocument, selectedInstances);

                        return;
                    }

                    TaskDialog.Show("galteNix Revit Plugin", "Family was not found in model");
                }
                else
                {
                    TaskDialog.Show("galteNix Revit Plugin", "Room was not found in model");
                }
            }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            errMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// Callback from ITaskOwner for when a queued task starts; the service keeps no task state,
        /// so it takes no action.
        /// </summary>
        public void SetTastExecuting(string message)
        {
        }

        /// <summary>
        /// Callback from ITaskOwner for when a queued task ends; it also takes no action here.
        /// </summary>
        public void SetTaskFinished()
        {
        }
    }
}
