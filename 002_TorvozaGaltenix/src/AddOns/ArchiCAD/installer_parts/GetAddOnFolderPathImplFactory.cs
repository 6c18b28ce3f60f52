/*
 * Wires a GetAddOnFolderPathImpl for one product registry key. The three registry readers all read
 * subkeys of that same key, and the folder-name resolver is the shared
 * AddOnFolderNamesRegister.Instance. Path joining and directory checks go straight to Path.Combine
 * and Directory.Exists. The readers keep productKey, so it must stay open while the returned
 * object is used.
 */
using System.IO;
using Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization;
using Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.registry;

namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts {
    public class GetAddOnFolderPathImplFactory 
    {
        public static ICanGetAddOnFolderPath Build(Microsoft.Win32.RegistryKey productKey) {
            var resolver = AddOnFolderNamesRegister.Instance;
            var getAddOnFolderFromRegistry = new GetAddOnFolderPathFromRegistry(
                new registry.GetAddOnFolderPathFromRegistryImpl(productKey).GetAddOnFolderPath
            );
            var getHomeFolderFromRegistry = new GetHomeFolderPathFromRegistry(
                new registry.GetHomeFolderPathFromRegistryImpl(productKey).GetHomeFolderPath
            );
            var getLocalization = new GetLocalization(
                new registry.GetLocaleFromRegistryImpl(productKey).GetLocale
            );
            PathCombine pathCombine = (home, childFolder) =>
                Path.Combine(home, childFolder);
            DirectoryExists directoryExists = path => System.IO.Directory.Exists(path);

            return new GetAddOnFolderPathImpl(resolver, getAddOnFolderFromRegistry, getHomeFolderFromRegistry, getLocalization, pathCombine, directoryExists);
        }
    }
}
