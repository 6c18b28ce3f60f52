
namespace Torvoza.Galtenix.Fileservice
{
    /// <summary>
    /// Reports file transfer progress and errors back to the caller.
    /// </summary>
    public interface IFileProgress
    {
        void ReportError(string message);
        void ProgressChanged(int progress);
        /// <summary>
        /// Sets the range that later ProgressChanged values are measured against.
        /// </summary>
        void SetProgressRange(int range);
    }
}
