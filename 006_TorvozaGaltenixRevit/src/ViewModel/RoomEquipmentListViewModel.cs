using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// The equipment list of one room or space (the Equipment command's, for the selected one): a row
    /// per item planned in the galteNix room or placed in the model room, with the occurrence rows
    /// of a row shown below it when expanded (AddItemToList / HideInnerItem).
    /// </summary>
    public class RoomEquipmentListViewModel : EquipmentListViewModel<RoomEquipmentViewModel>, ISharedListCommandsProvider, IListMethodsProvider
    {
        private SpatialElement modelRoom;

        public RoomEquipmentListViewModel(IRevitCommandData data, AttributeConfiguration articleAttributeConfiguration)
            : base(data, articleAttributeConfiguration)
        {
            RefreshCommand = new RevitDelegateCommand(p =>
            {
                Equipment.Clear();
                if (modelRoom != null)
                    GaltenixRevitPlugin.EnqueueOneTimeTask(o => Init(new RevitIdelingCommandData(o.ActiveUIDocument.Document), modelRoom), this, "Refreshing...");
            });
        }

        public override Func<IRevitCommandData, AbstractRoom, SpatialElement, RoomEquipmentViewModel> EquipmentVMFactory
        {
            get { return (data, room, revitRoom) => new RoomEquipmentViewModel(this, room, revitRoom); }
        }

        /// <summary>The room or space shown; the list is filled from it and its linked galteNix room.</summary>
        public SpatialElement ModelRoom { get { return modelRoom; } }

        /// <summary>
        /// Fills the list for the room or space: its linked galteNix room (through the room or space
        /// configuration), that room's occurrences (with the occurrence configuration's attributes, the
        /// key among them, as the level/model lists load them) and the family instances in the model room.
        /// </summary>
        public void Init(IRevitCommandData data, SpatialElement spatialElement)
        {
            modelRoom = spatialElement;
            Equipment.Clear();
            var configuration = spatialElement is Autodesk.Revit.DB.Mechanical.Space
                ? GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data)
                : GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
            if (configuration == null || ArticleAttributeConfiguration == null) return;
            UniqueRoomAttributeConfiguration = configuration;
            var room = new RevitSpatialElementSyncManager<Room>(configuration, false).GetLinkedItem(new RevitSpatialElement(spatialElement), CSProject.CurrentInstance.RoomBuilder);
            if (room == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", "The selected room/space is not linked to a room in galteNix.");
                return;
            }
            var occurrenceBuilder = CSProject.CurrentInstance.RoomArticleOccurrenceBuilder;
            var occurrences = occurrenceBuilder.GetRoomArticleOccurrences(room,
                (HideNotToBeModeled ? LoadOccurrencesFilter.HideNotToBeModeled : LoadOccurrencesFilter.None) | (HideSubFFE ? LoadOccurrencesFilter.HideSubArticles : LoadOccurrencesFilter.None),
                (InstanceAttributeConfiguration?.AllGaltenixAttributes ?? new List<DbAttributeDefinition>()).Union(occurrenceBuilder.GetDefaultAttributeDefinitions()));
            var revitEquipment = GetRevitEquipment(spatialElement, data);
            if (revitEquipment == null) return;
            var articleAttributes = CSProject.CurrentInstance.ArticleBuilder.GetDefaultAttributeDefinitions();
            articleAttributes.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition);
            var articles = GetGaltenixArticles(revitEquipment, occurrences, articleAttributes).ToList();
            MergeEquipmentList(data, revitEquipment, occurrences, articles, room, spatialElement);
            GetMissingFamilySymbols(Equipment.OfType<RoomEquipmentViewModel>(), articles, data);
        }

        public void AddItemToList(ViewModelBase insertAfter, OccurrenceRowViewModel item, int relativePosition)
        {
            var index = Equipment.IndexOf(insertAfter);
            Equipment.Insert(index < 0 ? Equipment.Count : index + 1 + relativePosition, item);
        }

        public void HideInnerItem(OccurrenceRowViewModel item)
        {
            Equipment.Remove(item);
        }

        public override void RemoveItemFromEquipmentList(ViewModelBase item)
        {
            Equipment.Remove(item);
        }

        DelegateCommand ISharedListCommandsProvider.SelectEquipmentCommand { get { return SelectEquipmentCommand; } }
        DelegateCommand ISharedListCommandsProvider.OpenEquipmentListInGaltenixCommand { get { return OpenEquipmentListInGaltenixCommand; } }
        DelegateCommand ISharedListCommandsProvider.DeleteFromGaltenixCommand { get { return DeleteFromGaltenixCommand; } }
        DelegateCommand ISharedListCommandsProvider.AddToGaltenixCommand { get { return AddToGaltenixCommand; } }
    }
}
