/*
 * Maps a Locale to an add-on folder name and lists the candidate names.
 */
using System.Collections.Generic;
namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization
{
    public interface ICanResolveAddOnFolderName
    {
        IEnumerable<string> AllPossibleNames {get;}
        string GetNameFor(Locale locale);
    }
}
