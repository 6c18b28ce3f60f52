/*
 * Looks up a named instance's home folder and add-on folder paths; either result may be absent.
 */
namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts
{
    public interface ICanGetAddOnFolderPath
    {
        Maybe<string> GetHomeFolderPath(string acInstanceName);
        Maybe<string> GetAddOnFolderPath(string acInstanceName);

    }
}
