/*
 * Filter built from explicit lists of flags, groups and group elements. Add sorts each cache
 * object into its matching array, and Include accepts an object when it, or a flag, group or
 * element above it, was added. SetItem and BuildCacheFilter are empty overrides, so the lists are
 * filled through Add.
 */
using Vulcan;
using Functions = VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class SimpleDynCacheFilter : DynamicCacheFilter
    {
        /// <summary>
        /// Created on first use by Add; each stays null until a matching object is added.
        /// </summary>
        protected __Array aGroups;
        protected __Array aElements;

        public SimpleDynCacheFilter(Project oProject, string cTable) : base(oProject, cTable) { }

        public override bool Add(WindowCacheObject oWC)
        {
            if (Functions.IsInstanceOfUsual(new __Usual(oWC), "FLAGCACHE"))
            {
                // aFlags is inherited. Like the local arrays, it is created when the first flag
                // arrives.
                if (this.aFlags == null)
                    this.aFlags = new __Array();

                this.aFlags.__Add(new __Usual(oWC));
            }
            else if (Functions.IsInstanceOfUsual(new __Usual(oWC), "GROUPCACHE"))
            {
                if (this.aGroups == null)
                    this.aGroups = new __Array();

                this.aGroups.__Add(new __Usual(oWC));
            }
            else if (Functions.IsInstanceOfUsual(new __Usual(oWC), "GROUPELEMENTCACHE"))
            {
                if (this.aElements == null)
                    this.aElements = new __Array();

                this.aElements.__Add(new __Usual(oWC));
            }
            else
                return false;

            return true;
        }

        public override bool SetItem(DBItem oItem)
        {


            return true;
        }

        protected override void BuildCacheFilter()
        {
            return;
        }

        public override bool Include(WindowCacheObject oWC)
        {
            // Only the four cache kinds are handled; anything else is logged and excluded.
            if (!(Functions.IsInstanceOfUsual(new __Usual(oWC), "FIELDCACHE")) && !(Functions.IsInstanceOfUsual(new __Usual(oWC), "GROUPELEMENTCACHE")) && !(Functions.IsInstanceOfUsual(new __Usual(oWC), "GROUPCACHE")) && !(Functions.IsInstanceOfUsual(new __Usual(oWC), "FLAGCACHE")))
            {
                global::Library.Functions.DebugOutput("ERROR: Windowcache object is not fieldcache - not including object", new __Usual(oWC));
                return false;
            }

            GroupElementCache oGec = null;
            GroupCache oGC = null;
            FlagCache oFC = null;
            FieldCache oFic = null;

            // Each branch fills in the given object's ancestors, so a field yields its element,
            // group and flag, while a flag yields only itself. Levels not reached stay null.
            if (Functions.IsInstanceOfUsual(new __Usual(oWC), "FIELDCACHE"))
            {
                oFic = (FieldCache)oWC;
                oGec = oFic.GroupElement;
                oGC = oGec.Group;
                oFC = oGC.Flag;

            }
            else if (Functions.IsInstanceOfUsual(new __Usual(oWC), "GROUPELEMENTCACHE"))
            {
                oGec = (GroupElementCache)oWC;
                oGC = oGec.Group;
                oFC = oGC.Flag;
            }
            else if (Functions.IsInstanceOfUsual(new __Usual(oWC), "GROUPCACHE"))
            {
                oGC = (GroupCache)oWC;
                oFC = oGC.Flag;

            }
            else if (Functions.IsInstanceOfUsual(new __Usual(oWC), "FLAGCACHE"))
            {
                oFC = (FlagCache)oWC;
            }

            // Any matching level is enough: a field passes when only its group was added. Empty
            // skips the levels a higher-level input left null, such as group and element for a
            // flag.
            if (!Functions.Empty(oFC) && Functions.AScan(this.aFlags, oFC) != 0)
                return true;

            if (!Functions.Empty(oGC) && Functions.AScan(this.aGroups, oGC) != 0)
                return true;

            if (!Functions.Empty(oGec) && Functions.AScan(this.aElements, oGec) != 0)
                return true;


            return false;
        }
    }
}
