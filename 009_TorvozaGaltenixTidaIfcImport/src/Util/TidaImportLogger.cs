using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Tida.IfcImport
{
    /// <summary>
    /// Collects the errors and warnings of one TIDA system import and counts the systems and
    /// components imported and the components updated; the affected rows are their sum.
    /// Warnings found while building the preview are logged through LogBuildWarning.
    /// </summary>
    public class TidaImportLogger : MsgLoggerBase
    {
        public int NoSystemsImported { get; set; }

        public int NoComponentsImported { get; set; }

        public int NoComponentsUpdated { get; set; }

        public override int AffectedRows
        {
            get { return NoSystemsImported + NoComponentsImported + NoComponentsUpdated; }
        }

        public void LogBuildWarning(string message)
        {
            LogWarningNoRow(message);
        }
    }
}
