namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// State of the 3D viewer model file of the connected IFC model, reported to the subscribers
    /// of EDMIConnection.SubscribeViewerModelStatus.
    /// </summary>
    public enum ViewerModelFileGenerationStatus
    {
        Unknown = 0,
        InProgress,
        /// <summary>The viewer file is being generated.</summary>
        GenerationFileInProcess,
        /// <summary>The server is asked whether a current viewer file exists.</summary>
        ServerCheck,
        /// <summary>The viewer file is being downloaded from the server.</summary>
        DownloadFile,
        Successful,
        Failed,
        InvalidFileExtension
    }

    public delegate void ViewerModelFileGenerationCallback(ViewerModelFileGenerationStatus status);
}
