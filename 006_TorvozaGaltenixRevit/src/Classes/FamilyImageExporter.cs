/*
 * Pulls images of Revit families into the galteNix article_image table. FamilyImageExporterOptions
 * loads six flags from the registry when it is created and writes them back only through
 * SaveValuesToRegistry. For each linked article whose type is an editable family,
 * FamilyImageExporter opens the family and, inside a transaction that is later rolled back,
 * selects the existing views the options ask for. When GenerateNew3DView is set it adds a new
 * isometric view, exports the chosen views as PNG into a temp folder and uploads the sorted files.
 * The family document is always closed without saving.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    using View = Autodesk.Revit.DB.View;

    /// <summary>
    /// What the item sync does with the pictures of the families: add images at all, delete the
    /// item's images in galteNix first, generate a new 3D view, upload the family's own 3D, plan
    /// and elevation views. Read from and saved to the registry.
    /// </summary>
    public class FamilyImageExporterOptions
    {
        /// <summary>
        /// A fresh instance reflects the last saved values, and changes to its properties persist
        /// only after SaveValuesToRegistry.
        /// </summary>
        public FamilyImageExporterOptions()
        {
            AddImage = Registry.ReadBoolean(ConfigurationKey.FamilyImageAdd);
            DeleteExistingImagesInDb = Registry.ReadBoolean(ConfigurationKey.FamilyImageDeleteExisting);
            // Read with ReadBooleanDefaultTrue, unlike the other five flags.
            GenerateNew3DView = Registry.ReadBooleanDefaultTrue(ConfigurationKey.FamilyImageGenerateNew3DView);
            UploadExisting2DViews = Registry.ReadBoolean(ConfigurationKey.FamilyImageUpload2DViews);
            UploadExisting3DViews = Registry.ReadBoolean(ConfigurationKey.FamilyImageUpload3DViews);
            UploadExistingElevationViews = Registry.ReadBoolean(ConfigurationKey.FamilyImageUploadElevationViews);
        }

        public bool AddImage { get; set; }
        public bool DeleteExistingImagesInDb { get; set; }
        public bool GenerateNew3DView { get; set; }
        public bool UploadExisting2DViews { get; set; }
        public bool UploadExisting3DViews { get; set; }
        public bool UploadExistingElevationViews { get; set; }

        public void SaveValuesToRegistry()
        {
            Registry.WriteBoolean(ConfigurationKey.FamilyImageAdd, AddImage);
            Registry.WriteBoolean(ConfigurationKey.FamilyImageDeleteExisting, DeleteExistingImagesInDb);
            Registry.WriteBoolean(ConfigurationKey.FamilyImageGenerateNew3DView, GenerateNew3DView);
            Registry.WriteBoolean(ConfigurationKey.FamilyImageUpload2DViews, UploadExisting2DViews);
            Registry.WriteBoolean(ConfigurationKey.FamilyImageUpload3DViews, UploadExisting3DViews);
            Registry.WriteBoolean(ConfigurationKey.FamilyImageUploadElevationViews, UploadExistingElevationViews);
        }
    }

    /// <summary>
    /// Uploads pictures of the linked items' families to galteNix (article_image): each family is
    /// opened for editing, the chosen views (and a new isometric 3D view) are exported as PNG and
    /// stored in view order as positions 1, 2, ...; the family document is closed unsaved.
    /// Types that are no editable family (system types) get no pictures.
    /// </summary>
    public class FamilyImageExporter
    {
        public void Export(IEnumerable<LinkedItemBase<RevitElementType, Article>> linkedArticles, FamilyImageExporterOptions options, Document document)
        {
            // A single temp folder is reused for every family.
            var folder = Path.Combine(Path.GetTempPath(), "galtenix_revit_family_image_export");
            foreach (var linked in linkedArticles)
            {
                var symbol = linked.ExternalElement.RevitElement as FamilySymbol;
                // Types that are not family symbols, and families that cannot be edited, are
                // skipped before any folder work or document opening.
                if (symbol == null || symbol.Family == null || !symbol.Family.IsEditable) continue;
                // The folder is wiped before each family, so only that family's images get
                // uploaded.
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
                Directory.CreateDirectory(folder);

                var familyDocument = document.EditFamily(symbol.Family);
                try
                {
                    // A transaction is needed to create the 3D view; the RollBack further down
                    // discards it, so the family itself is not changed.
                    var transaction = new Transaction(familyDocument, "Family images");
                    transaction.Start();
                    // View templates are never exported; each view kind is included only when its
                    // option is set.
                    var views = new FilteredElementCollector(familyDocument).OfClass(typeof(View)).Cast<View>()
                        .Where(v => !v.IsTemplate && (options.UploadExisting3DViews && v.ViewType == ViewType.ThreeD
                            || options.UploadExisting2DViews && (v.ViewType == ViewType.FloorPlan || v.ViewType == ViewType.CeilingPlan)
                            || options.UploadExistingElevationViews && v.ViewType == ViewType.Elevation))
                        .Select(v => v.Id).ToList();
                    // Uses the first three-dimensional view family type found; when there is none,
                    // no new 3D view is made.
                    var threeDType = new FilteredElementCollector(familyDocument).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>()
                        .FirstOrDefault(t => t.ViewFamily == ViewFamily.ThreeDimensional);
                    if (options.GenerateNew3DView && threeDType != null)
                        views.Insert(0, View3D.CreateIsometric(familyDocument, threeDType.Id).Id);
                    // With no views nothing is exported, so Upload gets an empty list but still
                    // deletes the existing images when DeleteExistingImagesInDb is set.
                    if (views.Count > 0)
                    {
                        var exportOptions = new ImageExportOptions
                        {
                            PixelSize = Registry.ReadInt(Registry.Key.ExportImageSize, 800),
                            ExportRange = ExportRange.SetOfViews,
                            FilePath = Path.Combine(folder, "family"),
                            HLRandWFViewsFileType = ImageFileType.PNG,
                            ShadowViewsFileType = ImageFileType.PNG
                        };
                        exportOptions.SetViewsAndSheets(views);
                        familyDocument.ExportImage(exportOptions);
                    }
                    transaction.RollBack();
                    // The files are sorted by full path, and that order becomes their positions.
                    Upload(linked.GaltenixItem, Directory.GetFiles(folder).OrderBy(f => f).ToList(), options.DeleteExistingImagesInDb);
                }
                finally
                {
                    // Runs even when the export or the upload throws, so the family document never
                    // stays open.
                    familyDocument.Close(false);
                }
            }
        }

        private static void Upload(Article article, IList<string> files, bool deleteExisting)
        {
            // Uses the connection's named ":aid"-style parameters directly.
            var connection = CSProject.CurrentInstance.RawConnection;
            if (deleteExisting)
            {
                var delete = connection.CreateCommand();
                // Removes all images of the article, whatever their source.
                delete.CommandText = "DELETE FROM article_image WHERE article_id = :aid";
                delete.Parameters.AddWithValue("aid", article.Id);
                delete.ExecuteNonQuery();
            }
            // Positions start at 1 and follow the list order: three files get positions 1, 2 and
            // 3.
            for (var i = 0; i < files.Count; i++)
            {
                var insert = connection.CreateCommand();
                insert.CommandText = "INSERT INTO article_image (article_id, note, image, position) VALUES (:aid, :note, :image, :position)";
                insert.Parameters.AddWithValue("aid", article.Id);
                insert.Parameters.AddWithValue("note", "From Revit");
                insert.Parameters.AddWithValue("image", File.ReadAllBytes(files[i]));
                insert.Parameters.AddWithValue("position", i + 1);
                insert.ExecuteNonQuery();
            }
        }
    }
}
