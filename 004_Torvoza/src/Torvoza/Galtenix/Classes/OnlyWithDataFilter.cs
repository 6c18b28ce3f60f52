/*
 * Dynamic cache filter for group elements without data. Any object that is not a group element
 * passes, and a group element passes only when the field data manager reports data for it.
 */
using Vulcan;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    public class OnlyWithDataFilter : DynamicCacheFilter
    {

        protected FieldDataManager oFieldDataManager;

        public OnlyWithDataFilter(Project oProject, FieldDataManager oFieldDataManager) : base(oProject)
        {
            this.oFieldDataManager = oFieldDataManager;
        }

        public override bool Include(WindowCacheObject oWC)
        {
            if (!Functions.IsInstanceOfUsual(new __Usual(oWC), "GROUPELEMENTCACHE"))
                return true;

            GroupElementCache oGEC = (GroupElementCache)oWC;

            return this.oFieldDataManager.ContainsDataOfGroupElement(oGEC);

        }
        
    }
}
