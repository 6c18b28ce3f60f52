/// <summary>
/// Provides one static entry point that hands off to library initialization.
/// </summary>
internal class Module1
{
    public static void RunInitProcs()
    {
        Library.Functions.InitializeLibrary();
    }
}
