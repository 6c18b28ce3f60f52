/*
 * Finds the Add-On folder of one ArchiCAD instance. A path stored in the registry wins and is
 * returned without checking that it exists. Otherwise the home folder from the registry is
 * combined with candidate folder names from the resolver, and the first existing directory is
 * returned. Every lookup, path join and existence check goes through the delegates handed to the
 * constructor.
 */
using System.Linq;
using Microsoft.Win32;
using Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization;
using Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.registry;

namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts {
    public class GetAddOnFolderPathImpl : ICanGetAddOnFolderPath {

        private readonly ICanResolveAddOnFolderName resolver;
        private readonly GetAddOnFolderPathFromRegistry getAddOnFolderFromRegistry;
        private readonly GetHomeFolderPathFromRegistry getHomeFolderFromRegistry;
        private readonly GetLocalization getLocalization;
        private readonly PathCombine pathCombine;
        private readonly DirectoryExists directoryExists;

        public GetAddOnFolderPathImpl(
            ICanResolveAddOnFolderName resolver, 
            GetAddOnFolderPathFromRegistry getAddOnFolderFromRegistry, 
            GetHomeFolderPathFromRegistry getHomeFolderFromRegistry, 
            GetLocalization getLocalization,
            PathCombine pathCombine,
            DirectoryExists directoryExists)
        {
            this.getAddOnFolderFromRegistry = getAddOnFolderFromRegistry;
            this.getHomeFolderFromRegistry = getHomeFolderFromRegistry;
            this.directoryExists = directoryExists;
            this.getLocalization = getLocalization;
            this.resolver = resolver;
            this.pathCombine = pathCombine;
        }
        /// <summary>
        /// Passes the registry lookup through unchanged, so the result is Missing when the instance
        /// key or its default value is absent.
        /// </summary>
        public Maybe<string> GetHomeFolderPath(string acInstanceName) {
            return getHomeFolderFromRegistry(acInstanceName);
        }

        public Maybe<string> GetAddOnFolderPath(string acInstanceName) {
            var maybeFolderPath = getAddOnFolderFromRegistry(acInstanceName);
            if (maybeFolderPath.HasValue) {
                return Maybe<string>.Existing(maybeFolderPath.Value);
            }

            var maybeHomePath = getHomeFolderFromRegistry(acInstanceName);
            if (maybeHomePath.HasValue) {
                var acHomeFolder = maybeHomePath.Value;
                var maybeAcLocale = getLocalization.Invoke(acInstanceName);
                // A known locale narrows the search to the one name the resolver gives for it,
                // with no fallback to other names; an unknown locale tries AllPossibleNames in
                // order. Lazy evaluation stops at the first existing directory. FirstOrDefault
                // yields null when none exists, and the check below maps that to Missing.
                var addOnPath = (maybeAcLocale.HasValue ?
                            Enumerable.Repeat(resolver.GetNameFor(maybeAcLocale.Value), 1)
                            : resolver.AllPossibleNames)
                    .Select(addOnFolder => this.PathCombine(acHomeFolder, addOnFolder))
                    .FirstOrDefault(x => this.DirectoryExists(x));
                if (!string.IsNullOrWhiteSpace(addOnPath)) {
                    return Maybe<string>.Existing(addOnPath);
                }
            }
            return Maybe<string>.Missing();
        }

        private string PathCombine(string home, string childFolder) {
            return this.pathCombine(home, childFolder);
        }

        private bool DirectoryExists(string path) {
            return this.directoryExists(path);
        }
    }
}
