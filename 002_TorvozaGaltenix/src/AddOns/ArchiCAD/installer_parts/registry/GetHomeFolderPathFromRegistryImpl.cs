/*
 * Derives an instance's ArchiCAD home folder from the default value of its subkey under the
 * product key, treated as a file path: for C:\Apps\ArchiCAD 18\ArchiCAD.exe the home folder is
 * C:\Apps\ArchiCAD 18.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.registry {
    internal class GetHomeFolderPathFromRegistryImpl {
        private readonly RegistryKey productKey;

        public GetHomeFolderPathFromRegistryImpl(RegistryKey productKey) {
            this.productKey = productKey;
        }

        public Maybe<string> GetHomeFolderPath(string acInstanceName) {
            var productVersionKey = productKey.OpenSubKey(acInstanceName);
            if (productVersionKey == null) {
                return Maybe<string>.Missing();
            }
            var executionPath = (String)productVersionKey.GetValue(string.Empty);
            if (string.IsNullOrWhiteSpace(executionPath)) {
                return Maybe<string>.Missing();
            }
            // GetDirectoryName yields null for a root path and an empty string for a bare file
            // name, and both become Missing.
            var acHomeFolder = Path.GetDirectoryName(executionPath);
            return string.IsNullOrWhiteSpace(acHomeFolder) ? Maybe<string>.Missing() : Maybe<string>.Existing(acHomeFolder);
        }
    }
}
