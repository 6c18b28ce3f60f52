/*
 * Backs the add-in's options window. The constructor loads values from three stores: the local
 * registry (export image size, bounding-box room export), the current project's preferences (admin
 * flag, area unit, forced change tracking, room boundary tolerance) and, when a Revit document is
 * open, the model's project information (model name, login prompt). The view edits the bound
 * properties. OKCommand calls Save with the same document, which writes each store back and then
 * closes the window.
 */
using Torvoza.MVVM;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using static Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Resources;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Wpf;
using Document = Autodesk.Revit.DB.Document;
using Key = Torvoza.Galtenix.Classes.Registry.Key;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class OptionsWindowViewModel : ViewModelBase
    {
        public OptionsWindowViewModel(Document doc)
        {
            AddInLocation = Assembly.GetExecutingAssembly().Location;
            Version = GaltenixInfo.GetVersion();
            AreaUnits = new List<string> { "Square meters", "Square feets" };
            // 800 is the fallback value passed to ReadInt for the export image size.
            ImageSize = Registry.ReadInt(Key.ExportImageSize, 800);
            UseBoundingBoxRoomExport = Registry.ReadBoolean(Key.RoomBoudingBoxExport);
            // Without a current project, IsAdmin stays false, SelectedAreaUnit stays null, both
            // flags stay false and the tolerance stays 0, and Save then skips the whole preference
            // block.
            if (CSProject.CurrentInstance != null)
            {
                IsAdmin = CSProject.CurrentInstance.CurrentUser.AdmRights == 1;
                // A stored value whose upper-case form is "SF" picks the second entry, Square
                // feets; every other value, including an empty one, picks Square meters.
                SelectedAreaUnit = CSProject.CurrentInstance.CsAppData.GetPreferenceValue("area-unit").ToUpper() == "SF" ? AreaUnits[1] : AreaUnits[0];
                ForceTrackChanges = CSProject.CurrentInstance.CsAppData.GetPreferenceValue("revit-force-track-changes") == "1";
                decimal boundary;
                // Parsed with the en-us culture, so a period is the decimal separator: "0.05"
                // gives 0.05, and a value that cannot be parsed gives 0. Save writes it back with
                // the invariant culture, which uses the same separator.
                RoomBoundryTolerance = !decimal.TryParse(CSProject.CurrentInstance.CsAppData.GetPreferenceValue("revit-boundary-tolerance"), NumberStyles.Any, CultureInfo.CreateSpecificCulture("en-us"), out boundary) ? 0 : boundary;
            }
            if (doc != null)
            {
                // Model settings are read only with an open document; otherwise DocumentActive
                // stays false, ModelName null and PromptLogin false.
                RevitExternalProjectInformationAttributeManager manager = new RevitExternalProjectInformationAttributeManager(new RevitIdelingCommandData(doc));
                ModelName = manager.GetModelName();
                DocumentActive = true;
                PromptLogin = manager.PromptLoginOnDocumentOpen;
            }
            // The lambda captures the constructor's document, so Save acts on the same document
            // the window was loaded for, including null.
            OKCommand = new DelegateCommand(a => Save(doc));
        }

        public string ModelName { get; set; }
        public IList<string> AreaUnits { get; set; }
        public int ImageSize { get; set; }
        public string Version { get; private set; }
        public string AddInLocation { get; private set; }
        public bool IsAdmin { get; private set; }
        public bool DocumentActive { get; private set; }
        public DelegateCommand OKCommand { get; private set; }
        public string SelectedAreaUnit { get; set; }
        public bool ForceTrackChanges { get; set; }
        public bool PromptLogin { get; set; }
        public decimal RoomBoundryTolerance { get; set; }
        public bool UseBoundingBoxRoomExport { get; set; }

        public System.Windows.Media.ImageSource Image
        {
            get
            {
                // A new ResourceManager is built on every read, and the "galtenix_pos" bitmap is
                // converted into a WPF image source.
                var rm = new System.Resources.ResourceManager("Torvoza.Galtenix.Resources.Images", Assembly.GetAssembly(typeof(Images)));
                var bitmap = (System.Drawing.Bitmap)rm.GetObject("galtenix_pos");
                return bitmap.ToImageSource();
            }
        }

        /// <summary>
        /// Leaves the model settings untouched when no document is open; the registry and project
        /// preferences are still written and the window closes.
        /// </summary>
        public void Save(Document doc)
        {
            if (doc != null)
            {
            RevitExternalProjectInformationAttributeManager manager = new RevitExternalProjectInformationAttributeManager(new RevitIdelingCommandData(doc));
            // The model's project information is changed inside this transaction, and each value
            // is written only when it differs from what the model currently holds.
            var transaction = RevitUtils.InitializeTransaction(doc);
            transaction.Start("Set galteNix preferences");
            if (transaction.HasStarted())
            {
                if (ModelName != manager.GetModelName())
                {
                    manager.SetModelName(ModelName);
                }
                if (PromptLogin != manager.PromptLoginOnDocumentOpen)
                {
                    manager.PromptLoginOnDocumentOpen = PromptLogin;
                }
            }
            RevitUtils.CommitWithChecks(transaction, doc);
            }
            // Registry values are saved for every user; only the project preferences below need
            // admin rights.
            Registry.WriteInt(Key.ExportImageSize, ImageSize);
            Registry.WriteBoolean(Key.RoomBoudingBoxExport, UseBoundingBoxRoomExport);
            if (CSProject.CurrentInstance != null && IsAdmin)
            {
                // The stored unit is read again here instead of reusing the constructor's value,
                // so the comparison is against what is stored now.
                string oldSelectUnit = CSProject.CurrentInstance.CsAppData.GetPreferenceValue("area-unit").ToUpper();
                // Writes only when the choice differs from the stored unit. Stored "sf" with
                // Square meters chosen writes an empty string; stored empty with Square feets
                // chosen writes "SF"; stored "SF" with Square feets chosen writes nothing.
                if (oldSelectUnit == "SF" && SelectedAreaUnit == AreaUnits[0] || oldSelectUnit != "SF" && SelectedAreaUnit == AreaUnits[1])
                {
                    CSProject.CurrentInstance.CsAppData.SetPreferenceValue("area-unit", SelectedAreaUnit == AreaUnits[1] ? "SF" : string.Empty);
                }
                bool oldTrackValue = CSProject.CurrentInstance.CsAppData.GetPreferenceValue("revit-force-track-changes") == "1";
                if (oldTrackValue != ForceTrackChanges)
                {
                    CSProject.CurrentInstance.CsAppData.SetPreferenceValue("revit-force-track-changes", ForceTrackChanges ? "1" : "0");
                    // Called only after the new flag has been stored, and only when the flag
                    // changed.
                    GaltenixRevitPlugin.Plugin.CheckForceTrackChanges();
                }
                // The tolerance is written on every admin save, even when it is unchanged.
                CSProject.CurrentInstance.CsAppData.SetPreferenceValue("revit-boundary-tolerance", RoomBoundryTolerance.ToString(CultureInfo.InvariantCulture));
            }
            Close();
        }
    }
}
