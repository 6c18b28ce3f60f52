/*
 * Shows one room-article occurrence from galteNix next to the Revit family instances found for it,
 * kept as matched (not yet linked) and linked instances. Builds the row's labels and context menu
 * from the instance counts and DbQuantityMargin. Reconciles quantities in one of two ways:
 * AdjustGaltenixItems changes the database quantity, while AdjustModelItems places or deletes
 * family instances inside one Revit transaction. The container view model supplies callbacks
 * through write-only properties. Any change to the instance lists is followed by RefreshView, so
 * the bound labels and menu are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	public class OccurrenceRowMatchedViewModel : OccurrenceRowViewModel
	{
		/// <summary>
		/// Attribute configuration used to tag newly placed instances. It may be null, and
		/// PlaceMissingInstances checks for that before doing any work.
		/// </summary>
		private readonly AttributeConfiguration instanceConfig;
		/// <summary>
		/// Set by EnableLinking and cleared by DisableLinking. OnItemSelected reads it to decide
		/// whether a row selection is forwarded.
		/// </summary>
		private bool isInLinkMode;

		public OccurrenceRowMatchedViewModel(MatchedOccurrence matchedOccurrence, AttributeConfiguration instanceConfig)
		{
			MatchedOccurrence = matchedOccurrence;
			this.instanceConfig = instanceConfig;
		}

		/// <summary>
		/// Callbacks can only be set from outside. Most menu items below are offered only when the
		/// callback they invoke has been set.
		/// </summary>
		public Action<OccurrenceRowMatchedViewModel> OnOccurrenceSelected { private get; set; }

		public Action<IEnumerable<string>> OnInstancesPlaced { private get; set; }

		public Action<IEnumerable<string>> OnInstancesDeleted { private get; set; }

		public Action<int, int> OnShowInGaltenixButtonPressed { private get; set; }

		public Action OnItemsQuantityChanged { private get; set; }

		public Action<RoomArticleOccurrence> OnDeleteButtonPressed { private get; set; }

		public Action<OccurrenceRowMatchedViewModel> OnUpdateModelButtonPressed { private get; set; }

		public Action<OccurrenceRowMatchedViewModel> OnSplitButtonPressed { private get; set; }

		public Action<OccurrenceRowMatchedViewModel, IEnumerable<RevitExternalInstanceWrapper>> OnUnlinkButtonPressed { private get; set; }

		public override IEnumerable<ContextMenuItemViewModel> ContextMenuItems
		{
			get
			{
				// Ungroup is offered while any matched instance exists. Unlink is offered only
				// when there are no matched instances and at least one linked instance.
				if (MatchedOccurrence.MatchedInstances.Any())
				{
					if (OnSplitButtonPressed != null)
						yield return new ContextMenuItemViewModel("Ungroup", new RevitDelegateCommand(o => OnSplitButtonPressed(this)));
				}
				else if (MatchedOccurrence.LinkedInstances.Any() && OnUnlinkButtonPressed != null)
					yield return new ContextMenuItemViewModel("Unlink", new RevitDelegateCommand(o => OnUnlinkButtonPressed(this, MatchedOccurrence.LinkedInstances.OfType<RevitExternalInstanceWrapper>())));

				if (MatchedOccurrence.TotalInstancesCount > 0 && OnInstancesToBeSelected != null && !ShowInstancesInModelOnSelection)
					yield return new ContextMenuItemViewModel("Show in Model", new RevitDelegateCommand(o => OnInstancesToBeSelected(MatchedOccurrence.AllInstances.Select(i=>i.UniqueId))));

                // Show in galteNix needs the quantity_id attribute and a list type, which only a
                // UniqueRoomArticleOccurrence with a ListType supplies.
                if (MatchedOccurrence.DbItem is UniqueRoomArticleOccurrence && MatchedOccurrence.DbItem.ListType.HasValue)
					yield return new ContextMenuItemViewModel("Show in galteNix", new RevitDelegateCommand(o => OnShowInGaltenixButtonPressed((int)MatchedOccurrence.DbItem.GetAttribute("quantity_id").Value, MatchedOccurrence.DbItem.ListType.Value)));

				// With no instances at all, the only choices are deleting the database item or
				// adding instances to the model.
				if (MatchedOccurrence.TotalInstancesCount == 0)
				{
					if (MatchedOccurrence.DbItem.IsEditable && OnDeleteButtonPressed != null)
						yield return new ContextMenuItemViewModel("Delete from galteNix", new RevitDelegateCommand(o => OnDeleteButtonPressed(MatchedOccurrence.DbItem)));

					if (MatchedOccurrence.ExternalArticle is RevitExternalArticleWrapper && ((RevitExternalArticleWrapper)MatchedOccurrence.ExternalArticle).IsAddable && OnUpdateModelButtonPressed != null)
						yield return new ContextMenuItemViewModel("Add to Model", new RevitDelegateCommand(o => OnUpdateModelButtonPressed(this)));
				}
				else if (MatchedOccurrence.DbQuantityMargin != 0)
				{
					if (MatchedOccurrence.DbItem.IsEditable)
						yield return new ContextMenuItemViewModel("Update galteNix", new RevitDelegateCommand(o => AdjustGaltenixItems()));

					// Update Model is hidden only when the margin is non-negative and the article
					// is not addable. Examples: a margin of -2 shows it, so that two instances get
					// deleted; a margin of 3 with a non-addable article hides it.
					if (MatchedOccurrence.ExternalArticle is RevitExternalArticleWrapper && OnUpdateModelButtonPressed != null && !(MatchedOccurrence.DbQuantityMargin >= 0 && !((RevitExternalArticleWrapper)MatchedOccurrence.ExternalArticle).IsAddable))
						yield return new ContextMenuItemViewModel("Update Model", new RevitDelegateCommand(o => OnUpdateModelButtonPressed(this)));
				}
	    }
		}

		public override string GaltenixLabel
		{
			get
			{
				// Shows the database gross quantity and the article name joined by " x ".
				var msg =  "{0} x {1}".FormatWith(MatchedOccurrence.DbItem.GrossQuantity, MatchedOccurrence.DbArticle.Name);

				return msg;
			}
		}

		public string GaltenixDetailedLabel
		{
			get
			{
				// Appends owner, priority and comment first, then every attribute whose definition
				// is OccurrenceInstanceDataAttributeDefinition. GetOccurrenceValue skips missing
				// and empty values, so the result can be an empty string.
				var builder = new StringBuilder();

                GetOccurrenceValue("owner", builder);
                GetOccurrenceValue("priority", builder);
                GetOccurrenceValue("comment", builder);

				MatchedOccurrence
						.DbItem
						.Attributes
                        .Where(p => p.Definition is OccurrenceInstanceDataAttributeDefinition)
						.ForEach(p =>
						{
                            GetOccurrenceValue(p.Definition.StringId, builder);
						});

				return builder.ToString();
			}
		}

		public override string ModelLabel
		{
			get
			{
				var item = MatchedOccurrence;

				// Worked example: two linked instances A and B plus one matched instance C give "3
				// instances:\nA\nB\nC (not linked)". The count header appears only when there is
				// more than one instance.
				var totalCountLabel = item.TotalInstancesCount > 1
					? "{0} instances:\n".FormatWith(item.TotalInstancesCount)
					: string.Empty;

				// Aggregate throws on an empty sequence, so each list is joined only when its
				// count is above zero.
				var linkedCountLabel = item.LinkedInstances.Count > 0
					? item.LinkedInstances.Select(i => i.Label).Aggregate((x, y) => x + "\n" + y)
					: string.Empty;

				var returnCarriageRequired = item.LinkedInstances.Count > 0 && item.MatchedInstances.Count > 0
					? "\n"
					: string.Empty;

				var matchedCountLabel = item.MatchedInstances.Count > 0
					? item.MatchedInstances.Select(i => i.Label + " (not linked)").Aggregate((x, y) => x + "\n" + y)
					: string.Empty;

				return totalCountLabel + linkedCountLabel + returnCarriageRequired + matchedCountLabel;
			}
		}

		public int Capacity
		{
			get
			{
                // Clamps a negative margin to zero. A margin of -2 gives 0 and a margin of 3 gives
                // 3, which is the number of instances that PlaceMissingInstances creates.
                if (MatchedOccurrence.DbQuantityMargin <= 0)
                    return 0;

				return MatchedOccurrence.DbQuantityMargin;
			}
		}

        protected MatchedOccurrence MatchedOccurrence { get; }

        /// <summary>
        /// Covers both matched and linked instances.
        /// </summary>
        protected override IEnumerable<RevitExternalInstanceWrapper> InstancesInRow => MatchedOccurrence.AllInstances;

        public void EnableLinking()
		{
			isInLinkMode = true;
		}

		public void DisableLinking()
		{
			isInLinkMode = false;
		}

		/// <summary>
		/// Raises change notifications for the three properties whose values depend on the instance
		/// lists and the quantities.
		/// </summary>
		public void RefreshView()
		{
			OnPropertyChanged("GaltenixLabel");
			OnPropertyChanged("ModelLabel");
			OnPropertyChanged("ContextMenuItems");
		}

		public void AdjustGaltenixItems()
		{
			// The container is notified only when AdjustDbQuantity reports success; a failure
			// shows a message box and changes nothing here.
			if (MatchedOccurrence.AdjustDbQuantity())
			{
				RefreshView();

				if (OnItemsQuantityChanged != null)
					OnItemsQuantityChanged();
			}
			else
				MessageBox.Show("Unable to update galteNix with quantity. Please check the equipment list manually", "Item Update");
			
		}

		public void AdjustModelItems(IRevitCommandData data, string roomUniqueId)
		{
			// A positive margin places instances. Zero or a negative margin goes to deletion; at
			// zero the deletion loop runs no passes but still commits and reports an empty id
			// list.
			if (MatchedOccurrence.DbQuantityMargin > 0)
				PlaceMissingInstances(data, roomUniqueId);
			else
				DeleteRedundantInstances(data);
		}

		public bool LinkInstance(RevitInstance instanceToBeLinked, InstanceSyncManager<RoomArticleOccurrence> syncManager, out string errMsg)
		{
			try
			{
				// Only a GaltenixException is turned into an error message; any other exception
				// propagates to the caller.
				if (!syncManager.WriteKeyData(MatchedOccurrence.DbItem, instanceToBeLinked))
				{
					errMsg = "Unable to write a key data to the family instance.";
					return false;
				}
			}
			catch (GaltenixException e)
			{
				errMsg = e.Message;
				return false;
			}

			errMsg = string.Empty;
			// The instance joins LinkedInstances only after its key data has been written.
			MatchedOccurrence.LinkedInstances.Add(new RevitExternalInstanceWrapper(instanceToBeLinked));
			RefreshView();
			return true;
		}

		public bool UnlinkInstance(RevitInstance instanceToBeUnlinked, InstanceSyncManager<RoomArticleOccurrence> syncManager, out string errMsg)
		{
			try
			{
				// Every exception is caught here. LinkedInstances is not changed;
				// RemoveLinkedInstances performs that list update.
				syncManager.Unlink(MatchedOccurrence.DbItem, instanceToBeUnlinked, false);
			}
			catch (Exception e)
			{
				errMsg = e.Message;
				return false;
			}

			errMsg = string.Empty;
			return true;
		}

		public IEnumerable<RevitExternalInstanceWrapper> RemoveMatchedInstances()
		{
			// ToList takes a snapshot before Clear; without it the returned sequence would be
			// evaluated later and come out empty.
			var removedInstances = MatchedOccurrence.MatchedInstances.OfType<RevitExternalInstanceWrapper>().ToList();
			MatchedOccurrence.MatchedInstances.Clear();
			RefreshView();

			return removedInstances;
		}

		public IEnumerable<RevitExternalInstanceWrapper> RemoveLinkedInstances(IEnumerable<string> linkedInstanceIds)
		{
			// Materialized so that removing from LinkedInstances does not alter a collection that
			// is still being enumerated.
			var removedInstances = MatchedOccurrence
					.LinkedInstances
					.OfType<RevitExternalInstanceWrapper>()
					.Where(i => linkedInstanceIds.Contains(i.UniqueId))
					.ToList();

			removedInstances.ForEach(i => MatchedOccurrence.LinkedInstances.Remove(i));
			RefreshView();

			return removedInstances;
		}

		protected override void OnItemSelected()
		{
			// Selection is forwarded only while linking mode is on.
			if (OnOccurrenceSelected != null && isInLinkMode)
				OnOccurrenceSelected(this);
		}

		private void DeleteRedundantInstances(IRevitCommandData data)
		{
			// Unable to even partially apply the changes because quite possiby
			// Revit doesn't know yet what instances are about to be deleted
			var trans = RevitUtils.InitializeTransaction(data.Document,
				"Deleted {0} instances of \"{1}\"".FormatWith(Math.Abs(MatchedOccurrence.DbQuantityMargin), MatchedOccurrence.ExternalArticle.Label));

			if(trans.Start() != TransactionStatus.Started)
			{
				TaskDialog.Show("Unable to start transaction","Unable to start a transaction in Revit for deletin family instances from the room.");
				return;
			}

			var uniqueIds = new List<string>();

			// The loop stops once DbQuantityMargin is zero or above. Each pass deletes one
			// instance, taking matched instances before linked ones.
			while (MatchedOccurrence.DbQuantityMargin < 0)
			{
				if (MatchedOccurrence.MatchedInstances.Any())
				{
					var instanceToBeDeleted = MatchedOccurrence.MatchedInstances.First();
					if (!DeleteExternalItem(data, instanceToBeDeleted))
					{
						TaskDialog.Show("Unable to delete an instance", "Unable to delete a family instance from the model. Aborting.");
						// A failed deletion rolls back the whole transaction, so none of this
						// call's deletions stay in the model.
						trans.RollBack();
						return;
					}
					uniqueIds.Add(instanceToBeDeleted.UniqueId);
					MatchedOccurrence.MatchedInstances.Remove(instanceToBeDeleted);
				}
				else
				{
					var instanceToBeDeleted = MatchedOccurrence.LinkedInstances.First();
					if (!DeleteExternalItem(data, instanceToBeDeleted))
					{
						TaskDialog.Show("Unable to delete an instance", "Unable to delete a family instance from the model. Aborting.");
						trans.RollBack();
						return;
					}
					uniqueIds.Add(instanceToBeDeleted.UniqueId);
					MatchedOccurrence.LinkedInstances.Remove(instanceToBeDeleted);
				}
			}

			// If the commit fails, the method returns without refreshing the view or raising
			// OnInstancesDeleted.
			if(RevitUtils.CommitWithChecks(trans, data.Document) != TransactionStatus.Committed)
			{
				TaskDialog.Show("Unable to complete a transaction", "Was not able to complete a transaction of deleting family instances from the model. Aborting.");
				return;
			}

			RefreshView();

			if (OnInstancesDeleted == null)
				throw new ApplicationException("An event handler for \"OnInstancesDeleted\" event has to be defined in the container view model before reashing this point.");

			OnInstancesDeleted(uniqueIds);
		}

		private void PlaceMissingInstances(IRevitCommandData data, string roomUniqueId)
		{
			var doc = data.Document;

			// The configuration is checked first because it supplies the key attribute written to
			// each new instance.
			if (instanceConfig == null)
			{
				TaskDialog.Show("Invalid instances configuration", 
					"No valid attribute configuration found! Please make sure that at least one valid configuration exists.",
					TaskDialogCommonButtons.Ok);
                return;
			}

			if (MatchedOccurrence.ExternalArticle == null)
				throw new ApplicationException("A family symbol should be defined for an item that is about to be placed.");

			// Assumes that ExternalArticle is a RevitExternalArticleWrapper and looks the symbol
			// up by its unique id.
			var symbol = doc.GetElement(((RevitExternalArticleWrapper)MatchedOccurrence.ExternalArticle).UniqueId) as FamilySymbol;
			if (symbol == null)
			{
				TaskDialog.Show("Symbol is not found", "Selected family symbol could not be found in the model.");
				return;
			}

			var roomInModel = doc.GetElement(roomUniqueId) as SpatialElement;

			if (roomInModel == null)
			{
				TaskDialog.Show("Room is not found", "A room where the family instances are supposed to be placed is not found in the model. Aborting.");
				return;
			}

			// The transaction name uses Capacity, the number of instances about to be placed.
			var trans = RevitUtils.InitializeTransaction(doc,
				"Adding {2} \"{0}\" to room \"{1}\"".FormatWith(symbol.Name, roomInModel.Name, Capacity));

			if(trans.Start() != TransactionStatus.Started)
			{
				TaskDialog.Show("Unable to start transaction", "Unable to start a transaction in Revit for adding family instances to the room.");
				return;
			}

			// Revit requires a family symbol to be active before instances of it are created, and
			// activation needs the open transaction.
			if(!symbol.IsActive)
				symbol.Activate();

			var level = (Level)data.Document.GetElement(roomInModel.LevelId);
			var pointOfInsertion = CalculateInsertingPoint(roomInModel);

			var uniqueIds = new List<string>();
			var newInstances = new List<RevitExternalInstanceWrapper>();

			// Capacity is re-read on each pass. New instances are not added to the occurrence's
			// lists until after the commit.
			for (int i = 0; i < Capacity; ++i)
			{
				FamilyInstance insertedInstance;
				try
				{
					insertedInstance = doc.Create.NewFamilyInstance(pointOfInsertion, symbol, roomInModel, level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
				}
				catch (Autodesk.Revit.Exceptions.ArgumentException)
				{
					// An ArgumentException from Revit is turned into null, so both failure paths
					// share the rollback branch below.
					insertedInstance = null;
				}

				if (insertedInstance != null)
				{
					uniqueIds.Add(insertedInstance.UniqueId);

					// The key attribute's shared parameter is created for the new instance's
					// category before WriteKeyData writes the key.
					new AttributeConfigurationElement[] {instanceConfig.KeyAttributeDefinition}.CreateInstanceSharedParameters(insertedInstance.Category, doc);

					// A new InstanceSyncManager is created on each pass, all of them using the
					// same instance configuration.
					var syncManager = new InstanceSyncManager<RoomArticleOccurrence>(instanceConfig);
					if (!syncManager.WriteKeyData(MatchedOccurrence.DbItem, new RevitInstance(insertedInstance)))
					{
						TaskDialog.Show("Unable to link an instance", "Was not able to link a new instance to the occurrence. Aborting.");
						trans.RollBack();
						return;
					}

					newInstances.Add(new RevitExternalInstanceWrapper(new RevitInstance(insertedInstance)));
				}
				else
				{
					TaskDialog.Show("Unable to place an instance", "Was not able to add an instance to a room. Aborting.");
					// Any placement failure rolls back every instance created so far in this call.
					trans.RollBack();
					return;
				}
			}

			if(RevitUtils.CommitWithChecks(trans, data.Document) != TransactionStatus.Committed)
			{
				TaskDialog.Show("Unable to complete a transaction", "Was not able to complete a transaction of adding equipment to a room. Aborting.");
				return;
			}

			// Runs only after a successful commit, so a rollback leaves the occurrence untouched.
			// AddRangeUnique is used here rather than a plain add.
			MatchedOccurrence.LinkedInstances.AddRangeUnique(newInstances);
			RefreshView();

			// The new instances are already committed to the model and linked when this exception
			// would be thrown.
			if (OnInstancesPlaced == null)
				throw new ApplicationException("An event handler for OnInstancesPlaced has to be defined in the container view model.");

			OnInstancesPlaced(uniqueIds);
		}


        private void GetOccurrenceValue(string tag, StringBuilder builder)
        {
            // Missing attributes and attributes with an empty FormattedValue add nothing.
            // Otherwise one line of the form "Label: value" is appended.
            if (!MatchedOccurrence.DbItem.HasAttribute(tag))
                return;

            var attribute = (DbAttribute)MatchedOccurrence.DbItem.GetAttribute(tag);

            if (!string.IsNullOrEmpty(attribute.FormattedValue))
                builder.AppendLine("{0}: {1}".FormatWith(attribute.Definition.Label, attribute.FormattedValue));
        }

		#region Static methods

		// An instance is inserted at the room's location point, at zero elevation
		private static XYZ CalculateInsertingPoint(SpatialElement roomInModel)
		{
			if(roomInModel == null)
				throw new ArgumentNullException("roomInModel");

			// The cast requires the room's Location to be a LocationPoint. For example, a point at
			// (10, 5, 3) gives an insertion point of (10, 5, 0).
			var centerPoint = ((LocationPoint)roomInModel.Location).Point;
			var pointOfInsertion = new XYZ(centerPoint.X, centerPoint.Y, 0d);

			return pointOfInsertion;
		}

		#endregion
	}
}
