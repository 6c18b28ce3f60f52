/*
 * Base for the purchase log managers. On top of the single-table query settings it adds an
 * optional flag placement from which DynFlagsForLog reads dynamic flags.
 */
using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerSimplePurchase : LogRecordManagerSimpleLogs
    {
		/// <summary>
		/// Placement key looked up in the tender window cache; if it is left empty, there are no
		/// dynamic flags.
		/// </summary>
		protected string cFlagPlacement;

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public LogRecordManagerSimplePurchase(params __Usual[] aArgs) : base(aArgs)
        {
        }

        public override __Array DynFlagsForLog 
        {
    	    get 
    	    {
    	    	__Array aReturn;
    	    	// Returns null when no placement is set; otherwise returns the flags the tender
    	    	// cache holds for that placement.
    	    	if (Functions.Empty((__Usual)cFlagPlacement))
    	    	{
    	    		aReturn = null;
				} else {
                    WindowCache oCache;
                    oCache = oProject.TenderWindowCache;
                    aReturn = oCache.GetFlagsFromPlacement(cFlagPlacement);
                }
                return aReturn; 
			}
		}
    	
    }
}
