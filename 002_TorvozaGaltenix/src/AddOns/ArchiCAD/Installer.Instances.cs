/*
 * Builds the list of installed instances from the registry: under each supported product key that
 * exists, every subkey name is one instance, and its Add-On folder is looked up through a lookup
 * object built for that product key.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Microsoft.Win32;
using Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts;

namespace Torvoza.Galtenix.AddOns.ArchiCAD
{
    public partial class Installer
    {
        /// <summary>
        /// One instance per version key under each supported product key (e.g.
        /// GRAPHISOFT\ArchiCAD-64\ARCHICAD 21.0.0 ...). An instance whose Add-On folder cannot be
        /// found is kept, marked with AddOnFolderNotFound.
        /// </summary>
        private Installer(RegistryKey acRegItem)
        {
            // One MD5 object is created here and handed to every instance.
            encryptionTool = MD5.Create();
            acInstances = new List<ArchiCadInstanceInfo>();

            foreach (string product in SupportedProducts)
            {
                RegistryKey productKey = acRegItem.OpenSubKey(product);
                if (productKey == null)
                {
                    // A product that is absent from the registry is skipped without error.
                    continue;
                }

                // Built once per product key and used for all of its instances.
                ICanGetAddOnFolderPath folders = GetAddOnFolderPathImplFactory.Build(productKey);
                foreach (string instanceName in productKey.GetSubKeyNames())
                {
                    Maybe<string> addOnFolder = folders.GetAddOnFolderPath(instanceName);
                    // The name is the product and instance joined by a backslash; the flag is true
                    // only under the ArchiCAD-64 key; the folder is null when it was not found.
                    var instance = new ArchiCadInstanceInfo(
                        product + "\\" + instanceName,
                        addOnFolder.HasValue ? addOnFolder.Value : null,
                        product == "ArchiCAD-64",
                        instanceName,
                        encryptionTool);
                    if (!addOnFolder.HasValue)
                    {
                        Maybe<string> home = folders.GetHomeFolderPath(instanceName);
                        // Holds the home folder, or an empty string when that cannot be found
                        // either.
                        instance.Exception = new AddOnFolderNotFound(home.HasValue ? home.Value : string.Empty);
                    }
                    acInstances.Add(instance);
                }
            }
        }
    }
}
