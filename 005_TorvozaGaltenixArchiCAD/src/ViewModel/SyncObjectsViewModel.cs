/*
 * Describes the ArchiCAD objects to galteNix equipment articles sync screen by overriding values
 * and factories of SyncViewModelBase. It sets the labels, progress texts, registry keys and
 * default attribute lists the base screen shows and stores. It also supplies the builders and the
 * ACSyncManager the base uses to read items and run the sync. The duplicate-ID warning text and
 * its visibility both read SyncMatchResult, which stays null until the base has matched items.
 * State shared with other screens comes from CSProject.CurrentInstance.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using static Torvoza.Galtenix.Classes.Registry;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
	/// <summary>
	/// Sync screen that matches ArchiCAD objects (ACObjectItem) with galteNix equipment articles,
	/// filling in the base view model's labels, registry keys and builders for this pairing.
	/// </summary>
	public class SyncObjectsViewModel : SyncViewModelBase<ACObjectItem, Article>
	{
		/// <summary>
		/// Stays null until ConfigurationBuilder is first read, and is then reused for the life of
		/// this view model.
		/// </summary>
		private ObjectAttributeConfigurationBuilder configurationBuilder;

		public SyncObjectsViewModel(AttributeConfiguration currentConfig, IExternalAttributeManager attribManager, IModelMethodsProvider<ACObjectItem> modelMethodsProvider) : base(currentConfig, attribManager, modelMethodsProvider)
		{
		}

		public override string Title
		{
			get
			{
				return "Synchronize objects";
			}
		}

		public override bool EnableUpdateGaltenixItems
		{
			get
			{
				return false;
			}
		}

		public override bool UserHasWriteAccess
		{
			get
			{
				// Write access is granted only when EquipmentRights is exactly 1, so 0, 2 or any
				// other value leaves the user read-only.
				return CSProject.CurrentInstance.User.EquipmentRights == 1;
			}
		}

		public override bool UserCanChangeConfiguration
		{
			get
			{
				return true;
			}
		}

		public override bool IsWriteToGaltenixExpected
		{
			get
			{
				return false;
			}
		}

		public override string FilterLayoutName
		{
			get
			{
				return "EquipmentToAcObject";
			}
		}

		public override string LabelUpdateGaltenixItems
		{
			get
			{
				return "Update galteNix equipment with object properties";
			}
		}

		public override string LabelUpdateExternalItems
		{
			get
			{
				return "Update ArchiCAD object properties from galteNix";
			}
		}

		public override string LabelNotLinkedGaltenixItems
		{
			get
			{
				return "Not linked Items in galteNix: ";
			}
		}

		public override string LabelNotLinkedExternalItems
		{
			get
			{
				return "Not linked objects in ArchiCAD (will not be updated): ";
			}
		}

		public override string LabelExternalWarningMessage
		{
			get
			{
				return string.Empty;
			}
		}

		public override string LabelGaltenixWarningMessage
		{
			get
			{
				// Before any match has run, SyncMatchResult is null, so the label is empty instead
				// of throwing on DuplicateGaltenix.
				if (this.SyncMatchResult == null)
				{
					return string.Empty;
				}
				// For example, three duplicates give "Warning: Items with duplicate ID/KEY in
				// galteNix: 3".
				return string.Format("Warning: Items with duplicate ID/KEY in galteNix: {0}", this.SyncMatchResult.DuplicateGaltenix.Count);
			}
		}

		public override Visibility VisibilityExternalWarning
		{
			get
			{
				return Visibility.Collapsed;
			}
		}

		public override Visibility VisibilityGaltenixWarning
		{
			get
			{
				// Shown only when the count is above zero; with zero duplicates the label text
				// still exists but stays collapsed.
				if (this.SyncMatchResult != null && this.SyncMatchResult.DuplicateGaltenix.Count > 0)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
		}

		public override bool IsFilterResultWindowEnabled
		{
			get
			{
				return true;
			}
		}

		public override IList<string> DefaultDbItemAttributes
		{
			get
			{
				// A new array is built on each read, so changes by a caller don't carry over. The
				// array is fixed-size, so Add or Remove through IList throws
				// NotSupportedException.
				return new string[]
				{
					"article_id",
					"name",
					"article_func_no"
				};
			}
		}

		public override IList<string> DefaultExternalItemAttributes
		{
			get
			{
				return new string[]
				{
					"__LIBPART_NAME__",
					"__OBJECT_INFO__"
				};
			}
		}

		protected override AttributeConfigurationBuilder ConfigurationBuilder
		{
			get
			{
				// The ??= pattern creates the builder on first access only, tied to the project
				// instance current at that moment.
				return this.configurationBuilder ?? (this.configurationBuilder = new ObjectAttributeConfigurationBuilder(CSProject.CurrentInstance));
			}
		}

		protected override DbItemBuilder<Article> DbItemBuilder
		{
			get
			{
				return CSProject.CurrentInstance.ArticleBuilder;
			}
		}

		protected override IKey RegKeyDbItemFilterAttribute
		{
			get
			{
				// Each registry key in this class gets the "archicad-addon-" prefix, so this
				// add-in's stored filter and update choices stay apart from keys without it.
				return Key.GaltenixArticleFilterField.WithPrefix("archicad-addon-");
			}
		}

		protected override IKey RegKeyDbItemFilterValue
		{
			get
			{
				return Key.GaltenixArticleFilter.WithPrefix("archicad-addon-");
			}
		}

		protected override IKey RegKeyExternalItemFilter
		{
			get
			{
				return Key.ModelArticleFilter.WithPrefix("archicad-addon-");
			}
		}

		protected override IKey RegKeyUpdateGaltenixItems
		{
			get
			{
				return Key.UpdateArticle.WithPrefix("archicad-addon-");
			}
		}

		protected override IKey RegKeyClearOnlyInGaltenix
		{
			get
			{
				return Key.ClearGaltenixArticles.WithPrefix("archicad-addon-");
			}
		}

		protected override string ExternalToolName
		{
			get
			{
				return "ArchiCAD";
			}
		}

		protected override string GaltenixElementName
		{
			get
			{
				return "Item element";
			}
		}

		protected override string ConfigEditorTitle
		{
			get
			{
				return "Item <-> Object configuration";
			}
		}

		protected override string ExternalElementName
		{
			get
			{
				return "object";
			}
		}

		protected override string ProgressTextExtractDbItems
		{
			get
			{
				return "Getting equipment items from galteNix...";
			}
		}

		protected override string ProgressTextExtractModelItems
		{
			get
			{
				return "Getting objects from ArchiCAD";
			}
		}

		protected override string ProgressTextSynchronizing
		{
			get
			{
				return "Updating objects/equipment...";
			}
		}

		protected override bool IsOneToManySyncAllowed
		{
			get
			{
				// One galteNix item may be linked to several ArchiCAD objects in this sync.
				return true;
			}
		}

		protected override IEnumerable<ModelItemFilter> GetAllExternalItemFilters()
		{
			// Each entry pairs a GetObjectsOption that decides which ArchiCAD objects are read
			// with the text shown to the user.
			return new ModelItemFilter[]
			{
				new ModelItemFilter(GetObjectsOption.AllInProject, "All objects in the model"),
				new ModelItemFilter(GetObjectsOption.CurrentFloor, "Objects on current floor"),
				new ModelItemFilter(GetObjectsOption.Selected, "Selected objects"),
				new ModelItemFilter(GetObjectsOption.SameLibraryPart, "Objects of the same library part")
			};
		}

		protected override SyncManagerBase<ACObjectItem, Article> GetSyncManager(AttributeConfiguration config)
		{
			// A new manager is created on each call, bound to the configuration passed in, so
			// later config changes need another call.
			return new ACSyncManager<ACObjectItem, Article>(config);
		}
	}
}
