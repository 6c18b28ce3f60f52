/*
 * Supplies the ArchiCAD side of the occurrence-sync options panel, built on OptionsViewModelBase.
 * It keeps three attribute managers (room, article, instance), each always paired with its own
 * configuration builder and builder from CSProject.CurrentInstance. Three commands open a modal
 * editor showing only the valid configurations for one pairing and write the choice back to the
 * base's selected config. The Initialize methods instead load the last-used or default
 * configuration and throw GaltenixException when it is invalid. The registry keys share the
 * "archicad-addon-" prefix.
 */
using System;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using static Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
	public class SyncOccurencesOptionsViewModel : OptionsViewModelBase
	{
		/// <summary>
		/// Passed in by the caller and never replaced. Each manager is used with one builder only:
		/// room with RoomAttributeConfigurationBuilder, article with
		/// ObjectAttributeConfigurationBuilder, instance with OccurrenceConfigurationBuilder.
		/// </summary>
		private readonly AcExternalRoomAttributeManager roomAttributeManager;

		private readonly AcExternalArticleAttributeManager articleAttributeManager;

		private readonly AcExternalInstanceAttributeManager instanceAttributeManager;

		private DelegateCommand selectUniqueRoomAttributeConfigurationCommand;

		private DelegateCommand selectArticleAttributeConfigurationCommand;

		private DelegateCommand selectInstanceAttributeConfigurationCommand;

		private DelegateCommand openCategoryDialogCommand;

		/// <summary>
		/// The toggle callback and owner view model go to the base. The owner also becomes the
		/// dialog owner in the commands below.
		/// </summary>
		public SyncOccurencesOptionsViewModel(AcExternalRoomAttributeManager roomAttributeManager, AcExternalArticleAttributeManager articleAttributeManager, AcExternalInstanceAttributeManager instanceAttributeManager, Action<object> onToogleOptions, ViewModelBase ownerViewModel) : base(onToogleOptions, ownerViewModel)
		{
			this.roomAttributeManager = roomAttributeManager;
			this.articleAttributeManager = articleAttributeManager;
			this.instanceAttributeManager = instanceAttributeManager;
		}

		public override OptionMask AvailableOptions
		{
			get
			{
				return (OptionMask)63871;
			}
		}

		public override DelegateCommand SelectUniqueRoomAttributeConfigurationCommand
		{
			get
			{
				// The command object is cached, but each execution builds a fresh builder, so the
				// list reflects configurations present at that moment. The result is read after
				// ShowDialog returns and assigned to SelectedRoomConfig without a check.
				return this.selectUniqueRoomAttributeConfigurationCommand ?? (this.selectUniqueRoomAttributeConfigurationCommand = new DelegateCommand(delegate(object o)
				{
					RoomAttributeConfigurationBuilder builder = new RoomAttributeConfigurationBuilder(CSProject.CurrentInstance);
					// AllValidConfigurations filters the list, so the editor offers only
					// configurations that pass validation for the room manager.
					AttributeConfigurationEditViewModel editModel = new AttributeConfigurationEditViewModel(builder.AllValidConfigurations(this.roomAttributeManager), string.Empty, builder, this.roomAttributeManager, CSProject.CurrentInstance.RoomBuilder, "Room <-> Zone configuration", false, "ArchiCAD", true);
					DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(base.OwnerViewModel, editModel);
					base.SelectedRoomConfig = editModel.SelectedAttributeConfiguration;
				}));
			}
		}

		public override DelegateCommand SelectArticleAttributeConfigurationCommand
		{
			get
			{
				return this.selectArticleAttributeConfigurationCommand ?? (this.selectArticleAttributeConfigurationCommand = new DelegateCommand(delegate(object o)
				{
					ObjectAttributeConfigurationBuilder builder = new ObjectAttributeConfigurationBuilder(CSProject.CurrentInstance);
					// Same flow as the room command, but with the article manager and
					// ArticleBuilder. The result goes to SelectedArticleConfig.
					AttributeConfigurationEditViewModel editModel = new AttributeConfigurationEditViewModel(builder.AllValidConfigurations(this.articleAttributeManager), string.Empty, builder, this.articleAttributeManager, CSProject.CurrentInstance.ArticleBuilder, "Item <-> Object configuration", false, "ArchiCAD", true);
					DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(base.OwnerViewModel, editModel);
					base.SelectedArticleConfig = editModel.SelectedAttributeConfiguration;
				}));
			}
		}

		public override DelegateCommand SelectInstanceAttributeConfigurationCommand
		{
			get
			{
				return this.selectInstanceAttributeConfigurationCommand ?? (this.selectInstanceAttributeConfigurationCommand = new DelegateCommand(delegate(object o)
				{
					OccurrenceConfigurationBuilder builder = new OccurrenceConfigurationBuilder(CSProject.CurrentInstance);
					// Uses RoomArticleOccurrenceBuilder together with the instance manager, so
					// this editor configures occurrences rather than articles.
					AttributeConfigurationEditViewModel editModel = new AttributeConfigurationEditViewModel(builder.AllValidConfigurations(this.instanceAttributeManager), string.Empty, builder, this.instanceAttributeManager, CSProject.CurrentInstance.RoomArticleOccurrenceBuilder, "Item Occurrence <-> Object configuration", false, "ArchiCAD", true);
					DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(base.OwnerViewModel, editModel);
					base.SelectedInstanceConfig = editModel.SelectedAttributeConfiguration;
				}));
			}
		}

		public override DelegateCommand OpenCategoryDialogCommand
		{
			get
			{
				return this.openCategoryDialogCommand ?? (this.openCategoryDialogCommand = new DelegateCommand(delegate(object o)
				{
				}));
			}
		}

		protected override IKey RegistryKeyHideSubFFE
		{
			get
			{
				return Key.FFEOptionsHideSubFFE.WithPrefix("archicad-addon-");
			}
		}

		protected override IKey RegistryKeyHideNotToBeModeled
		{
			get
			{
				return Key.FFEOptionsHideNotToBeModeled.WithPrefix("archicad-addon-");
			}
		}

		protected override IKey RegistryKeyArticleResponsibility
		{
			get
			{
				return Key.ArticleResponsibility.WithPrefix("archicad-addon-");
			}
		}

		protected override IKey RegKeySynchronizeNotLinked
		{
			get
			{
				// The "-occurrences" suffix is added after the prefix. This keeps the stored
				// not-linked choice for this screen apart from a key built from the same base name
				// without the suffix. RegKeyLinkMatched below does the same.
				return Key.SynchronizeNotLinkedItems.WithPrefix("archicad-addon-").WithSuffix("-occurrences");
			}
		}

		protected override IKey RegKeyRandomMatching
		{
			get
			{
				return Key.MatchOccurrencesRandomly.WithPrefix("archicad-addon-");
			}
		}

		protected override IKey RegKeyLinkMatched
		{
			get
			{
				return Key.LinkMatchedItems.WithPrefix("archicad-addon-").WithSuffix("-occurrences");
			}
		}

		protected override AttributeConfiguration InitializeRoomConfig()
		{
			RoomAttributeConfigurationBuilder roomAttributeConfigurationBuilder = new RoomAttributeConfigurationBuilder(CSProject.CurrentInstance);
			// AllConfigurations is not filtered, unlike the command path. The last-used or default
			// pick can therefore be invalid, which is why IsValid is checked next.
			AttributeConfiguration attributeConfiguration = roomAttributeConfigurationBuilder.GetLastedUsedOrDefaultConfiguration(roomAttributeConfigurationBuilder.AllConfigurations(this.roomAttributeManager));
			if (!attributeConfiguration.IsValid)
			{
				// For example, an invalid configuration named "Default" produces a message naming
				// the room dialog, "Default", and then its ValidateErrorMsgs after a blank line.
				// The caller has to handle this exception.
				throw new GaltenixException(string.Format("Please choose a valid configuration from \"{0}\".\nThe configuration \"{1}\" that is currently selected is not valid. See a description below:\n\n{2}", "Room <-> Zone Configuration", attributeConfiguration.Name, attributeConfiguration.ValidateErrorMsgs));
			}
			return attributeConfiguration;
		}

		protected override AttributeConfiguration InitializeArticleConfig()
		{
			ObjectAttributeConfigurationBuilder objectAttributeConfigurationBuilder = new ObjectAttributeConfigurationBuilder(CSProject.CurrentInstance);
			// Same load-and-validate steps as InitializeRoomConfig, but over the article manager's
			// configurations.
			AttributeConfiguration attributeConfiguration = objectAttributeConfigurationBuilder.GetLastedUsedOrDefaultConfiguration(objectAttributeConfigurationBuilder.AllConfigurations(this.articleAttributeManager));
			if (!attributeConfiguration.IsValid)
			{
				throw new GaltenixException(string.Format("Please choose a valid configuration from \"{0}\".\nThe configuration \"{1}\" that is currently selected is not valid. See a description below:\n\n{2}", "Object <-> Item Configuration", attributeConfiguration.Name, attributeConfiguration.ValidateErrorMsgs));
			}
			return attributeConfiguration;
		}

		protected override AttributeConfiguration InitializeInstanceConfig()
		{
			OccurrenceConfigurationBuilder occurrenceConfigurationBuilder = new OccurrenceConfigurationBuilder(CSProject.CurrentInstance);
			// Same load-and-validate steps for occurrence configurations. An invalid selection
			// throws with the occurrence configuration named in the message.
			AttributeConfiguration attributeConfiguration = occurrenceConfigurationBuilder.GetLastedUsedOrDefaultConfiguration(occurrenceConfigurationBuilder.AllConfigurations(this.instanceAttributeManager));
			if (!attributeConfiguration.IsValid)
			{
				throw new GaltenixException(string.Format("Please choose a valid configuration from \"{0}\".\nThe configuration \"{1}\" that is currently selected is not valid. See a description below:\n\n{2}", "Object <-> Item Occurrence Configuration", attributeConfiguration.Name, attributeConfiguration.ValidateErrorMsgs));
			}
			return attributeConfiguration;
		}
	}
}
