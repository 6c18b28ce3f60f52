using System;
using System.Linq;
using Vulcan;

namespace Torvoza.Galtenix.Library
{
    /// <summary>The IFC configuration as the VO code reads it: its entries of one element type as a Vulcan array.</summary>
    public static class IfcConfigurationVO
    {
        /// <summary>The configuration's entries (IfcConfigurationAttribute) for cIfcObjectName (e.g. "IfcSpace"), in their order.</summary>
        public static __Array GetAttributesByType(this IfcConfiguration oConfiguration, string cIfcObjectName)
        {
            __Array aResult = new __Array();
            foreach (IfcConfigurationAttribute oAttribute in oConfiguration.ConfigurationAttributes.Where(x => string.Equals(x.IfcObjectName, cIfcObjectName, StringComparison.OrdinalIgnoreCase)))
                VulcanRTFuncs.Functions.AAdd(aResult, new __Usual(oAttribute));
            return aResult;
        }
    }
}
