/*
 * Reads the add-on folder path ArchiCAD records for an instance: the Actual Path value in the
 * instance's Add-On Manager subkey under the product key. The path is returned as stored, without
 * checking that the folder exists.
 */
using System;
using Microsoft.Win32;

namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.registry {
    internal class GetAddOnFolderPathFromRegistryImpl {
        private readonly RegistryKey productKey;

        public GetAddOnFolderPathFromRegistryImpl(RegistryKey productKey) {
            this.productKey = productKey;
        }

        public Maybe<string> GetAddOnFolderPath(string acInstanceName) {
            var acProductVersionInfoKey = productKey.OpenSubKey(acInstanceName);
            var addOnManagerKey = acProductVersionInfoKey?.OpenSubKey("Add-On Manager");
            // The ?. gives null when there is no instance or "Add-On Manager" subkey, and null maps to
            // Missing.
            var acInstanceAddOnPath = (String)addOnManagerKey?.GetValue("Actual Path");

            // An empty string still counts as Existing.
            return acInstanceAddOnPath == null
                ? Maybe<string>.Missing()
                : Maybe<string>.Existing(acInstanceAddOnPath);
        }
    }
}
