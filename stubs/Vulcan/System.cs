// Stand-in for the Vulcan VO system class library and the VulcanRT namespace (outside library no
// registry serves): their init routine and the attribute the callers name there.
namespace VulcanVOSystemClasses
{
    public sealed class Functions
    {
        private Functions() { }
        /// <summary>Init routine of the system classes; they keep no state of their own here.</summary>
        public static void __n9f7b49565799606c48825301() { }
    }
}

namespace VulcanRT
{
    /// <summary>Older name of Vulcan.Internal.ClipperCallingConventionAttribute.</summary>
    [System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Constructor)]
    public sealed class ClipperCallingConventionAttribute : System.Attribute
    {
        public ClipperCallingConventionAttribute(params string[] parameterNames) { ParameterNames = parameterNames; }
        public string[] ParameterNames { get; private set; }
    }
}
