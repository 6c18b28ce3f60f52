using System;
using System.IO;
using System.Reflection;
using Autodesk.RevitAddIns;

namespace Torvoza.Galtenix
{
    /// <summary>
    /// Class for installing/uninstalling galteNix Revit plugin for 
    /// all installed Revit versions. Currently, 'Revit Clouds'
    /// version is not supported.
    /// </summary>
    public class RevitPluginInstaller
    {
        private static readonly Guid AppGuid = new Guid("db6ec9ef-3664-40c0-9727-6d905e8d8b3c");
        private const string AppClass = "Torvoza.Galtenix.Revit.GaltenixRevitPlugin";

        public static bool IsAnyRevitProductInstalled
        {
            get
            {
                return RevitProductUtility.GetAllInstalledRevitProducts().Count > 0;
            }
        }

        /// <summary>
        /// Installs the Revit plugin to all installed Revit versions
        /// </summary>
        /// <returns>The results of the installation</returns>
        public static string Install()
        {
            var result = string.Empty;
            foreach (var product in RevitProductUtility.GetAllInstalledRevitProducts())
            {
                // Unknown versions are skipped along with older ones because no versioned assembly
                // name can be built for them.
                if (product.Version == RevitVersion.Unknown || product.Version < RevitVersion.Revit2014) continue; // Only >= 2014
                if (product.Product == ProductType.Cloud) continue;    // Revit Clouds not supported

                var manifestPath = $"{product.CurrentUserAddInFolder}\\galtenix.addin";
                // Each Revit version loads its own build, e.g. Revit2019 expects
                // galtenixRevitLink_Revit2019.dll beside this installer.
                var assemblyPath = $"{Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)}\\galtenixRevitLink_{product.Version}.dll";

                if (!File.Exists(assemblyPath))
                {
                    result += $"Plugin installation for {product.Name} failed: Plugin file not found {assemblyPath}\n\n";
                    continue;
                }
                if (!Directory.Exists(product.CurrentUserAddInFolder))
                {
                    result += $"Plugin installation for {product.Name} failed: Plugin directory not found {product.CurrentUserAddInFolder}\n\n";
                    continue;
                }
                
                // Load manifest file (if it exists)
                RevitAddInManifest manifest;
                if (File.Exists(manifestPath))
                    manifest = AddInManifestUtility.GetRevitAddInManifest(manifestPath);
                else
                    manifest = new RevitAddInManifest();

                // Find the galteNix entry in the manifest
                RevitAddInApplication addin = null;
                foreach (var a in manifest.AddInApplications)
                {
                    // Other add-ins in a shared manifest are left untouched; only the entry with
                    // this GUID is reused. If several carry it, the last one found is the one
                    // updated.
                    if (a.AddInId == AppGuid)
                    {
                        addin = a;
                    }
                }

                // Create a new entry if none is found
                if (addin == null)
                {
                    addin = new RevitAddInApplication("galteNixRevitPlugin", assemblyPath, AppGuid, AppClass, "ELRIDEX")
                    {
                        VendorDescription = "galteNix AS"
                    };

                    // Add the entry to the manifest
                    manifest.AddInApplications.Add(addin);

                    // Set result
                    result += $"Plugin for {product.Name} installed\n\n";
                }
                else
                {
                    // Update file path and class name
                    addin.Assembly = assemblyPath;
                    addin.FullClassName = AppClass;
                }


                // Save the manifest file (add new or overwrite existing)
                if (manifest.Name == null)
                    manifest.SaveAs(manifestPath);
                else
                    manifest.Save();
            }
            // An empty string means no eligible version was found or every existing entry was only
            // updated.
            return result;
        }

        /// <summary>
        /// Uninstalls the galteNix Revit plugin from all installed Revit versions
        /// </summary>
        /// <returns>The results of the uninstallation</returns>
        public static string Uninstall()
        {
            var result = string.Empty;
            foreach (var product in RevitProductUtility.GetAllInstalledRevitProducts())
            {
                var manifestPath = $"{product.CurrentUserAddInFolder}\\galtenix.addin";

                // Unlike Install, Uninstall does not filter by version or cloud edition, so every
                // product's add-in folder is checked.
                if (!Directory.Exists(product.CurrentUserAddInFolder))
                {
                    result += $"Plugin uninstall for {product.Name} failed: Plugin directory not found {product.CurrentUserAddInFolder}\n\n";
                    continue;
                }

                // The whole manifest file is deleted, not just this add-in's entry; a missing file
                // adds nothing to the result.
                if (File.Exists(manifestPath))
                {
                    File.Delete(manifestPath);
                    result += $"Plugin for {product.Name} uninstalled\n\n";
                }
            }
            return result;
        }
    }
}
