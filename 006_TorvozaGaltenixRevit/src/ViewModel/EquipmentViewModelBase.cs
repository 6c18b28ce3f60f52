/*
 * A view model for one equipment row tied to a Revit room. It tracks the family symbols and placed
 * instances matched to the row, plus two counts: instances across all documents including links,
 * and those in the current document. The SetRevitInfo overloads add data, PumpInstancesOfType,
 * AddInstance and DeleteInstance change it, and each change refreshes the family and type labels.
 * The row's counts, compared with GrossCount from the base class, decide which commands the
 * context menu offers and what the status label shows.
 */
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.MVVM;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public abstract class EquipmentViewModelBase : EquipmentViewModel
    {
        #region Construction

        /// <summary>
        /// Set only by RefreshFamilyLabels. It is true when a matched symbol's family is
        /// OneLevelBased and belongs to the current document, and it gates CanAddMissingEquipment.
        /// </summary>
        private bool familyCanBeAdded;
        protected abstract ISharedListCommandsProvider RevitEquipmentListVM { get; }
        protected abstract AttributeConfiguration ArticleConfiguration { get; }

        /// <summary>
        /// The lists start empty so that SetRevitInfo and AddInstance can append to them later.
        /// </summary>
        protected EquipmentViewModelBase(EquipmentListViewModel vm, AbstractRoom room, SpatialElement revitRoom)
            : base(vm, room)
        {
            RevitRoomId = revitRoom.UniqueId;
            ModelRoomName = revitRoom.Name;
            ModelRoomNumber = revitRoom.Number;

            FamilySymbolIdsInCurrentDocument = new List<string>();
            FamilySymbolIds = new List<string>();
            InstanceIdsInCurrentDocument = new List<string>();
        }

        /// <summary>
        /// May be called more than once for the same row. ModelCountTotal grows by every instance
        /// passed, including those from linked documents. ModelCountCurrentModel grows only by
        /// current-document ids not already listed. For example, 3 instances, 2 of them in the
        /// current document with one already listed, add 3 to the total and 1 to the current count.
        /// </summary>
        public void SetRevitInfo(IEnumerable<FamilyInstance> instances, Document currentDocument)
        {
            HasModelObject = true;

            // Materialises the input once so that the several queries below don't enumerate it
            // again.
            var familyInstances = instances as FamilyInstance[] ?? instances.ToArray();
            ModelCountTotal += familyInstances.Length;
            // Instance ids are added without duplicates; the count grows by the ids new to the list.
            var instanceCountBefore = InstanceIdsInCurrentDocument.Count;
            InstanceIdsInCurrentDocument.AddRangeUnique(familyInstances.Where(instance => Equals(instance.Document, currentDocument)).Select(i => i.UniqueId).ToList());
            ModelCountCurrentModel += InstanceIdsInCurrentDocument.Count - instanceCountBefore;
            // FamilySymbolIds collects symbols from every document, while the next list keeps only
            // those owned by the current document.
            FamilySymbolIds.AddRangeUnique(familyInstances.Select(instance => instance.Symbol.UniqueId));
            FamilySymbolIdsInCurrentDocument.AddRangeUnique(
                familyInstances.Select(instance => instance.Symbol)
                    .Where(symbol => Equals(symbol.Document, currentDocument)).Select(symbol => symbol.UniqueId));

            // Symbols are made distinct by UniqueId, so several instances of one type still count
            // as a single symbol and get the detailed labels.
            RefreshFamilyLabels(
                familyInstances.Select(instance => instance.Symbol).Distinct(symbol => symbol.UniqueId),
                currentDocument);
        }

        /// <summary>
        /// Links a type that has no instances to the row. HasModelObject is set and the labels are
        /// refreshed, but the counts stay unchanged.
        /// </summary>
        public void SetRevitInfo(FamilySymbol familySymbol, Document currentDocument)
        {
            HasModelObject = true;

            FamilySymbolIds.AddUnique(familySymbol.UniqueId);
            if (currentDocument.Equals(familySymbol.Document))
                FamilySymbolIdsInCurrentDocument.AddUnique(familySymbol.UniqueId);

            RefreshFamilyLabels(familySymbol, currentDocument);
        }

        public List<string> FamilySymbolIdsInCurrentDocument { get; private set; }
        public List<string> FamilySymbolIds { get; private set; }
        public List<string> InstanceIdsInCurrentDocument { get; private set; }

        /// <summary>
        /// Takes up to requiredQuantity instances from the current document and stops tracking
        /// them, in three passes of falling preference. Each pass walks backwards, so RemoveAt
        /// never shifts an index still to be visited. Every taken instance lowers both counts by
        /// one through TakeOutInstance.
        /// </summary>
        public IEnumerable<FamilyInstance> PumpInstancesOfType(Document currentDocument, ElementType requiredSymbol, int requiredQuantity, bool takeReserved = false)
        {
            // Ids that no longer resolve to a FamilyInstance are dropped by OfType, so they can
            // never be returned.
            var remainingInstances =
                InstanceIdsInCurrentDocument.Select(currentDocument.GetElement).OfType<FamilyInstance>().ToList();
            var result = new List<FamilyInstance>();

            // The first pass takes exact matches of requiredSymbol. With takeReserved it ignores
            // DiffGrossModeledCount, so instances can be taken even when that value is not
            // positive.
            for (var i = remainingInstances.Count - 1; result.Count < requiredQuantity && (takeReserved || DiffGrossModeledCount > 0) && i >= 0; i--)
            {
                if (!requiredSymbol.UniqueId.Equals(remainingInstances[i].Symbol.UniqueId))
                    continue;

                var instance = remainingInstances[i];
                result.Add(instance);
                remainingInstances.RemoveAt(i);

                TakeOutInstance(instance);
            }

            // The second pass takes only instances whose symbol is not in
            // FamilySymbolIdsInCurrentDocument.
            for (var i = remainingInstances.Count - 1;
                result.Count < requiredQuantity && DiffGrossModeledCount > 0 && i >= 0;
                i--)
            {
                if (FamilySymbolIdsInCurrentDocument.Any(originalSymbolId => originalSymbolId.Equals(remainingInstances[i].Symbol.UniqueId)))
                    continue;

                var instance = remainingInstances[i];
                result.Add(instance);
                remainingInstances.RemoveAt(i);

                TakeOutInstance(instance);
            }

            // Third preference is to take any symbol to fulfil instance requirement.
            for (var i = remainingInstances.Count - 1; result.Count < requiredQuantity && DiffGrossModeledCount > 0 && i >= 0; i--)
            {
                var instance = remainingInstances[i];
                result.Add(instance);
                remainingInstances.RemoveAt(i);

                TakeOutInstance(instance);
            }

            // Afterwards both symbol lists keep only the symbols of instances still held in the
            // current document. Symbols with no remaining instance are dropped, including those
            // from links or those added without instances.
            KeepRemainingSymbols(remainingInstances.Select(instance => instance.Symbol.UniqueId).Distinct());

            // If nothing remains, the list overload gets an empty sequence and changes nothing, so
            // the labels keep their last values.
            RefreshFamilyLabels(remainingInstances.Select(instance => instance.Symbol).Distinct(symbol => symbol.UniqueId), currentDocument);

            return result;
        }

        /// <summary>
        /// Removes every id that isn't in remainingSymbolIds. An empty input therefore clears both
        /// lists.
        /// </summary>
        private void KeepRemainingSymbols(IEnumerable<string> remainingSymbolIds)
        {
            FamilySymbolIds.RemoveAll(symbolId => !remainingSymbolIds.Contains(symbolId));
            FamilySymbolIdsInCurrentDocument.RemoveAll(symbolId => !remainingSymbolIds.Contains(symbolId));
        }

        private void TakeOutInstance(Element instanceOfOriginalType)
        {
            InstanceIdsInCurrentDocument.Remove(instanceOfOriginalType.UniqueId);
            ModelCountCurrentModel--;
            ModelCountTotal--;
        }

        /// <summary>
        /// Builds "Category: Family" and the type name, then fills in the preview image and whether
        /// placement is possible.
        /// </summary>
        private void RefreshFamilyLabels(FamilySymbol familySymbol, Document currentDocument)
        {
            RevitFamilyLable = "{0}: {1}".FormatWith(familySymbol.Category.Name, familySymbol.Family.Name);
            RevitTypeLable = familySymbol.Name;

            // When the key attribute maps to an external parameter, its value is appended to the
            // type label unless the two are equal or one contains the other. For example, type
            // "A-100" with value "Steel" gives "A-100 (Steel)", while the value "A-100-X" leaves
            // "A-100" unchanged.
            if (EquipmentListVM.ArticleAttributeConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition != null)
            {
                var value = RevitUtils.GetElementValue(familySymbol.Document, familySymbol,
                    EquipmentListVM.ArticleAttributeConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition) as string;

                if (!string.IsNullOrEmpty(value) && value != RevitTypeLable && !value.Contains(RevitTypeLable) && !RevitTypeLable.Contains(value))
                {
                    RevitTypeLable = "{0} ({1})".FormatWith(RevitTypeLable, value);
                }
            }

            // The preview is 50 by 50. A null preview leaves the previous ModelPreviewImage in
            // place.
            var image = familySymbol.GetPreviewImage(new System.Drawing.Size(50, 50));
            if (image != null)
                ModelPreviewImage = image.ToImageSource();

            familyCanBeAdded = familySymbol.Family.FamilyPlacementType == FamilyPlacementType.OneLevelBased &&
                                  Equals(currentDocument, familySymbol.Document);
            OnPropertyChanged("RevitFamilyLable");
            OnPropertyChanged("RevitTypeLable");
            OnPropertyChanged("ModelPreviewImage");
        }

        /// <summary>
        /// One symbol gets the detailed labels. Several get a summary, and an empty sequence leaves
        /// all labels and familyCanBeAdded unchanged.
        /// </summary>
        private void RefreshFamilyLabels(IEnumerable<FamilySymbol> familySymbolsRef, Document currentDocument)
        {
            var familySymbols = familySymbolsRef as IList<FamilySymbol> ?? familySymbolsRef.ToList();
            if (familySymbols.Count == 1)
            {
                RefreshFamilyLabels(familySymbols.First(), currentDocument);
                return;
            }

            if (familySymbols.Count > 1)
            {
                // The number shown comes from FamilySymbolIdsInCurrentDocument.Count, not from the
                // count of symbols passed in.
                RevitFamilyLable = "{0} family symbols matched".FormatWith(FamilySymbolIdsInCurrentDocument.Count);

                // Joins the type names with ", ". Aggregate without a seed is safe here because
                // this branch needs at least two symbols.
                RevitTypeLable = familySymbols.Select(familySymbol => familySymbol.Name).Aggregate((current, next) => current + ", " + next);
                ModelPreviewImage = null;

                // Placement is allowed when at least one matched symbol is OneLevelBased and in
                // the current document.
                familyCanBeAdded = familySymbols.Any(symbol => symbol.Family.FamilyPlacementType == FamilyPlacementType.OneLevelBased && Equals(currentDocument, symbol.Document));
                OnPropertyChanged("ModelPreviewImage");
                OnPropertyChanged("RevitFamilyLable");
                OnPropertyChanged("RevitTypeLable");
            }
        }

        #endregion // Construction

        public string RevitRoomId { get; private set; }
        public string RevitFamilyLable { get; protected set; }
        public string RevitTypeLable { get; protected set; }
        /// <summary>
        /// Adding needs more planned than modeled, at least one symbol in the current document, and
        /// a placeable family.
        /// </summary>
        public bool CanAddMissingEquipment => GrossCount > ModelCountTotal && FamilySymbolIdsInCurrentDocument.Any() && familyCanBeAdded;

        public bool CanDeleteFromRevit
        {
            // Deleting needs more modeled than planned and at least one instance in the current
            // document.
            get { return ModelCountTotal > GrossCount && ModelCountCurrentModel > 0; }
        }

        public override IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                // Linking is offered when a drawing is expected but no symbol is known, or when
                // there is no article. It is hidden when every modeled instance lies in links.
                if ((!HasModelObject && ToBeDrawn) || Article == null)
                {
                    if (ModelCountCurrentModel > 0 || ModelCountTotal == 0)
                        yield return new ContextMenuItemViewModel("Link Type", RevitEquipmentListVM.LinkArticleCommand, this);
                }
                if (FamilySymbolIdsInCurrentDocument.Any() && ModelCountCurrentModel > 0)
                    yield return new ContextMenuItemViewModel("Show in Model", RevitEquipmentListVM.SelectEquipmentCommand, this);
                if (FamilySymbolIdsInCurrentDocument.Any() && GrossCount > ModelCountTotal)
                    yield return new ContextMenuItemViewModel("Place", RevitEquipmentListVM.PlaceEquipmentCommand, this);
                // The label reads "Update Model" while some quantity is still planned, and "Delete
                // from Model" when GrossCount is 0.
                if (FamilySymbolIdsInCurrentDocument.Any() && ModelCountTotal > GrossCount && CanDeleteFromRevit)
                    yield return new ContextMenuItemViewModel(GrossCount > 0 ? "Update Model" : "Delete from Model", RevitEquipmentListVM.DeleteEquipmentCommand, this);

                if (Article != null && Article.HasFamilyFile)
                    yield return new ContextMenuItemViewModel("Load Family", RevitEquipmentListVM.LoadFamilyCommand, this);

                if (HasModelObject && FamilySymbolIdsInCurrentDocument.Any() && Article != null && Article.Permission == ArticlePermission.Write)
                    yield return new ContextMenuItemViewModel("Save Family", RevitEquipmentListVM.SaveFamilyCommand, this);

                if (CanUpdateGaltenix || CanAddToGaltenix)
                    yield return new ContextMenuItemViewModel("Update galteNix", RevitEquipmentListVM.UpdateGaltenixCommand, this);
                // Creating in galteNix is offered only when neither update nor add applies, so the
                // two entries never show together.
                if (!CanUpdateGaltenix && !CanAddToGaltenix && CanCreateNewInGaltenix)
                    yield return new ContextMenuItemViewModel("Create in galteNix", RevitEquipmentListVM.AddToGaltenixCommand, this);
                if (CanDeleteFromGaltenix)
                    yield return new ContextMenuItemViewModel("Delete from galteNix", RevitEquipmentListVM.DeleteFromGaltenixCommand, this);

                // Opening in galteNix needs the row's room to be a Room and occurrences with at
                // least one list type.
                if (GaltenixRoom is Room && Occurrences != null && Occurrences.ListTypes.Any())
                    yield return new ContextMenuItemViewModel("Show in galteNix", RevitEquipmentListVM.OpenEquipmentListInGaltenixCommand, this);
            }
        }

        /// <summary>
        /// Creating needs modeled instances, no existing occurrences and a symbol in the current
        /// document.
        /// </summary>
        public override bool CanCreateNewInGaltenix => IsAddableToGaltenix && HasModelObject && ModelCountTotal > 0 && Occurrences == null && FamilySymbolIdsInCurrentDocument.Any();

        public string ModelStatusLable
        {
            get
            {
                // The checks run in order, so the first match wins. For example, a total of 5 with
                // 2 in the current document gives "Model Count: 5 (3 in links)", and 5 with 0
                // gives "Model Count: 5 (in links)".
                if (!HasModelObject && ToBeDrawn)
                {
                    return "No Family Symbol";
                }

                if (!ToBeDrawn && ModelCountTotal == 0)
                {
                    return string.Empty;
                }

                if (ModelCountTotal > ModelCountCurrentModel && ModelCountCurrentModel == 0)
                {
                    return "Model Count: {0} (in links)".FormatWith(ModelCountTotal);
                }

                if (ModelCountTotal > ModelCountCurrentModel)
                {
                    return "Model Count: {0} ({1} in links)".FormatWith(ModelCountTotal,
                        ModelCountTotal - ModelCountCurrentModel);
                }

                return "Model Count: {0}".FormatWith(ModelCountTotal);
            }
        }

        /// <summary>
        /// A null id is ignored. Otherwise both counts rise by one.
        /// </summary>
        public void AddInstance(string uniqueId)
        {
            if (uniqueId == null) return;

            InstanceIdsInCurrentDocument.AddUnique(uniqueId);
            ModelCountTotal++;
            ModelCountCurrentModel++;
        }

        public void DeleteInstance(string uniqueId)
        {
            // An id that isn't tracked leaves the counts unchanged.
            if (!InstanceIdsInCurrentDocument.Remove(uniqueId))
                return;

            ModelCountTotal--;
            ModelCountCurrentModel--;
        }

        /// <summary>
        /// Raises change notifications for the labels, because they are derived or set outside
        /// their setters.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            OnPropertyChanged("ModelStatusLable");
            OnPropertyChanged("RevitTypeLable");
            OnPropertyChanged("RevitFamilyLable");
        }

        /// <summary>
        /// Wraps each tracked current-document instance and matches the group against the row's
        /// occurrences, using an empty list when Occurrences is null. The result carries the
        /// matched pairs plus the leftovers from both sides.
        /// </summary>
        public IMatchedAggregatedOccurrence<RevitInstance> GetMatchedInstances(IRevitCommandData data, AttributeConfiguration instanceConfig)
        {
            var manager = new InstanceSyncManager<IArticleOccurrence>(instanceConfig);

            var remainingInstances = InstanceIdsInCurrentDocument.Select(data.Document.GetElement).OfType<FamilyInstance>().Select(externalInstance => new RevitInstance(externalInstance)).ToList();
            var occurrences = Occurrences != null ? Occurrences.Occurrences.ToList() : new List<RoomArticleOccurrence>();
            var matchedInstances = manager.MatchGroupOfOccurrences(remainingInstances, occurrences, out IEnumerable<RevitInstance> unmatchedInstances, out IEnumerable<IArticleOccurrence> unmatchedOccurrences).ToList();
            return new MatchedAggregatedOccurrence<RevitInstance>(matchedInstances) { UnmatchedInstances = unmatchedInstances, UnmatchedOccurrences = unmatchedOccurrences };
        }
    }
}
