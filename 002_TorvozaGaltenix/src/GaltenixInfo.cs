using System.Diagnostics;
using System.Reflection;

namespace Torvoza.Galtenix
{
    /// <summary>
    /// Version of the program, read from this assembly.
    /// </summary>
    public static class GaltenixInfo
    {
        /// <summary>Major.minor, e.g. "2.0".</summary>
        public static string GetVersion()
        {
            var version = typeof(GaltenixInfo).Assembly.GetName().Version;
            return version.Major + "." + version.Minor;
        }

        /// <summary>All four parts of the assembly version.</summary>
        public static string GetFullVersion()
        {
            return typeof(GaltenixInfo).Assembly.GetName().Version.ToString();
        }

        /// <summary>The informational (product) version, else the full version.</summary>
        public static string GetInformationalVersion()
        {
            var attribute = typeof(GaltenixInfo).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
            return attribute != null ? attribute.InformationalVersion : GetFullVersion();
        }
    }
}
