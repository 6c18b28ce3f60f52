namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using System.IO;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Library;
    using Torvoza.Galtenix.Revit.Classes;

    /// <summary>
    /// "Upload IFC Model": generates an IFC model of this Revit model (Revit's IFC export) and
    /// uploads it to the galteNix model server (the project's model store) as the segment named
    /// after the document, as ModelStoreUpload does with a file.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class UploadIfcCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            Document document = commandData.Application.ActiveUIDocument.Document;
            EDMModelStoreConnectionParameters connectionData = new EDMModelStoreConnectionParameters(CSProject.CurrentInstance);
            if (!connectionData.IsValid)
            {
                TaskDialog.Show("Upload IFC Model", "Database not properly set up for modelstore or you don't have modelstore permission");
                return Result.Failed;
            }

            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string segmentName = Path.GetFileNameWithoutExtension(document.Title);
            string file = Path.Combine(folder, segmentName + ".ifc");
            try
            {
                document.Export(folder, Path.GetFileName(file), new IFCExportOptions());
                string message = null;
                bool uploaded = EdmSegmentHelper.UploadIfcSegment(EdmSegmentHelper.GetConnection(connectionData), file, segmentName, "Model", ref message);
                TaskDialog.Show("Upload IFC Model", message);
                return uploaded ? Result.Succeeded : Result.Failed;
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
