/*
 * Declares function shapes for joining paths, checking that a directory exists, and looking up the
 * locale, home folder and add-on folder of a named instance, so these operations can be passed in
 * as plain functions.
 */
using Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization;

namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts
{
    public delegate string PathCombine(string home, string childFolder);

    public delegate Maybe<Locale> GetLocalization(string acInstanceName);
    public delegate Maybe<string> GetHomeFolderPathFromRegistry(string acInstanceName);
    public delegate Maybe<string> GetAddOnFolderPathFromRegistry(string acInstanceName);
    public delegate bool DirectoryExists(string path);
}
