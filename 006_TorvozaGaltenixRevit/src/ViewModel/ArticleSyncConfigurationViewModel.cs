/*
 * Holds the dialog state for how article images are synced: Show copies a
 * FamilyImageExporterOptions object into bindable properties, and SaveAndClose writes them back
 * and runs the OK callback. Show must run first, since it stores the options, the linked items and
 * the callback. Setting AddImage to false forces every other image flag to false. ShowWarning
 * comes from a state computed once per Show call, based on how many linked items resolve to a
 * FamilySymbol.
 */
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.MVVM;
using System;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class ArticleSyncConfigurationViewModel : ViewModelBase
    {
        enum LinkedItemState
        {
            AllHaveImages,
            SomeHaveImages,
            NoneHaveImages,
        }
        
        private bool generateNew3DView;
        public bool GenerateNew3DView
        {
            get { return generateNew3DView; }
            set
            {
                // The equality guard skips notification when the value is unchanged; the same
                // pattern recurs in the other setters.
                if (this.generateNew3DView == value) { return; }
                this.generateNew3DView = value;
                this.Notify(() => this.GenerateNew3DView);
            }
        }

        private bool deleteExistingImages;
        public bool DeleteExistingImages
        {
            get { return deleteExistingImages; }
            set
            {
                if (this.deleteExistingImages == value) { return; }
                this.deleteExistingImages = value;
                this.Notify(() => this.DeleteExistingImages);
            }
        }
        
        private bool addImage;
        public bool AddImage
        {
            get { return addImage; }
            set
            {
                // Unlike the other setters there is no equality guard, so assigning false always
                // re-runs the clearing below and raises both notifications.
                this.addImage = value;
                this.Notify(() => this.AddImage);
                // CanChangeSettings is read from AddImage and has no setter of its own, so its
                // change must be announced here.
                this.Notify(() => this.CanChangeSettings);

                // Turning images off resets all dependent options, so they start from false while
                // images are off.
                if (!value)
                {
                    this.GenerateNew3DView = false;
                    this.DeleteExistingImages = false;
                    this.UploadExisting2DViews = false;
                    this.UploadExisting3DViews = false;
                    this.UploadExistingElevationViews = false;
                }
            }
        }

        private bool uploadExisting2DViews;
        public bool UploadExisting2DViews
        {
            get { return uploadExisting2DViews; }
            set
            {
                if (this.uploadExisting2DViews == value) { return; }
                this.uploadExisting2DViews = value;
                this.Notify(() => this.UploadExisting2DViews);
            }
        }

        private bool uploadExisting3DViews;
        public bool UploadExisting3DViews
        {
            get { return uploadExisting3DViews; }
            set
            {
                if (this.uploadExisting3DViews == value) { return; }
                this.uploadExisting3DViews = value;
                this.Notify(() => this.UploadExisting3DViews);
            }
        }

        private bool uploadExistingElevationViews;
        public bool UploadExistingElevationViews
        {
            get { return uploadExistingElevationViews; }
            set
            {
                if (this.uploadExistingElevationViews == value) { return; }
                this.uploadExistingElevationViews = value;
                this.Notify(() => this.UploadExistingElevationViews);
            }
        }

        /// <summary>
        /// True while SaveAndClose runs; the can-execute predicate of OKCommand reads it, so OK is
        /// disabled during that time.
        /// </summary>
        private bool isHandlingCommand;

        private string attributeConfigurationName;
        public string AttributeConfigurationName
        {
            get { return attributeConfigurationName; }
            private set
            {
                if (this.attributeConfigurationName == value) { return; }
                this.attributeConfigurationName = value;
                this.Notify(() => this.AttributeConfigurationName);
            }
        }

        /// <summary>
        /// Options passed to Show; null until then, and SaveAndClose writes the edited values back
        /// into this same object.
        /// </summary>
        private FamilyImageExporterOptions options;
        
        private bool isVisible;
        public bool IsVisible
        {
            get { return isVisible; }
            private set
            {
                if (this.isVisible == value) { return; }
                this.isVisible = value;
                this.Notify(() => this.IsVisible);
            }
        }

        private IEnumerable<LinkedItemBase<RevitElementType, Article>> itemsToLink;
        /// <summary>
        /// Computed in Show and not notified on change, which is why Show raises ShowWarning
        /// itself.
        /// </summary>
        private LinkedItemState linkedItemsState;

        private Action okCallback;

        public DelegateCommand OKCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        public ArticleSyncConfigurationViewModel()
        {
            this.IsVisible = false;
            this.isHandlingCommand = false;
            this.OKCommand = new DelegateCommand(this.SaveAndClose, x => !this.isHandlingCommand);
            this.CancelCommand = new DelegateCommand(this.Cancel);
        }

        public void Show(FamilyImageExporterOptions options,
            string attributeConfigurationName,
            IEnumerable<LinkedItemBase<RevitElementType, Article>> linkedItems,
            Action okAction)
        {
            this.AttributeConfigurationName = attributeConfigurationName;

            this.options = options;
            this.UploadExisting3DViews = options.UploadExisting3DViews;
            this.UploadExisting2DViews = options.UploadExisting2DViews;
            this.UploadExistingElevationViews = options.UploadExistingElevationViews;
            this.DeleteExistingImages = options.DeleteExistingImagesInDb;
            this.GenerateNew3DView = options.GenerateNew3DView;
            // AddImage is assigned last because setting it to false clears the flags just loaded;
            // for example, options with AddImage true but CanSyncImages false end with all five
            // flags false.
            this.AddImage = options.AddImage && this.CanSyncImages;

            this.itemsToLink = linkedItems;
            this.okCallback = okAction;

            this.linkedItemsState = this.CheckIfImagesCanBeExtracted();
            this.IsVisible = true;
            this.Notify(() => this.ShowWarning);
        }

        private void SaveAndClose(object sender)
        {
            // Setting the flag and calling RaiseCanExecuteChanged disables OK before the options
            // are written and the callback runs.
            this.isHandlingCommand = true;
            this.OKCommand.RaiseCanExecuteChanged();

            this.options.DeleteExistingImagesInDb = this.DeleteExistingImages;
            this.options.GenerateNew3DView = this.GenerateNew3DView;
            this.options.UploadExisting2DViews = this.UploadExisting2DViews;
            this.options.UploadExisting3DViews = this.UploadExisting3DViews;
            this.options.UploadExistingElevationViews = this.UploadExistingElevationViews;
            this.options.AddImage = this.AddImage;
            // Values are stored via SaveValuesToRegistry before okCallback runs, so the callback
            // works with the updated options object.
            this.options.SaveValuesToRegistry();
            
            if (this.okCallback != null) { this.okCallback(); }
            this.Hide();
            this.isHandlingCommand = false;
            this.OKCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The as-cast puts null in the list for any element that is not a FamilySymbol. For
        /// example, three items with two FamilySymbols and one other element fail both All checks
        /// and give SomeHaveImages. With no items, the first All check is true on the empty list,
        /// so the result is NoneHaveImages and the warning shows.
        /// </summary>
        private LinkedItemState CheckIfImagesCanBeExtracted()
        {
            var canExtractImages = new List<FamilySymbol>();

            this.itemsToLink.ForEach(linkedItem =>
                {
                    canExtractImages.Add(linkedItem.ExternalElement.RevitElement as FamilySymbol);
                });

            if (canExtractImages.All(fs => fs == null))
            {
                return LinkedItemState.NoneHaveImages;
            }
            
            if (canExtractImages.All(fs => fs != null))
            {
                return LinkedItemState.AllHaveImages;
            }

            return LinkedItemState.SomeHaveImages;
        }


        public bool CanChangeSettings
        {
            get { return this.AddImage; }
        }

        public bool CanSyncImages
        {
            // Image sync is available only when the current user's EquipmentRights value equals 1;
            // Show combines this with the stored AddImage option.
            get { return Torvoza.Galtenix.Classes.CSProject.CurrentInstance.User.EquipmentRights == 1; }
        }

        public bool ShowWarning
        {
            get { return this.linkedItemsState != LinkedItemState.AllHaveImages; }
        }
        
        /// <summary>
        /// Cancel only hides the view; the options object is left unchanged and the next Show
        /// reloads the properties from it.
        /// </summary>
        private void Cancel(object sender)
        {
            this.Hide();
        }

        private void Hide()
        {
            this.IsVisible = false;
        }
    }
}
