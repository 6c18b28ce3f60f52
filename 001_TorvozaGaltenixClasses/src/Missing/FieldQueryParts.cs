using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The parts a list query gets for the dynamic data columns shown: the select list, the joins
    /// with their parameters, and per column its field and the alias it is selected as, so a row's
    /// values can be given back to the fields.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class FieldQueryParts
    {
        protected string cSelect = "";
        protected string cJoin = "";
        protected __Array aJoinParams = new __Array();
        protected __Array aSelectAs = new __Array();
        protected __Array aFieldCaches = new __Array();

        [ClipperCallingConvention(new string[] { })]
        public FieldQueryParts(params __Usual[] args)
        {
        }

        /// <summary>The select list parts, each starting with ", ".</summary>
        public virtual string Select
        {
            get
            {
                return cSelect;
            }
        }

        /// <summary>The join clauses, one after the other.</summary>
        public virtual string Join
        {
            get
            {
                return cJoin;
            }
        }

        /// <summary>The values of the joins' "?" in order; a column adds its values here before its join is added.</summary>
        public virtual __Array JoinParams
        {
            get
            {
                return aJoinParams;
            }
        }

        public virtual __Array SelectAs
        {
            get
            {
                return aSelectAs;
            }
        }

        /// <summary>The field of each column, at the same position as its alias in SelectAs.</summary>
        public virtual __Array FieldCaches
        {
            get
            {
                return aFieldCaches;
            }
        }

        public virtual void AddQueryPart(FieldCache oFieldCache, string cSelectPart, string cSelectAs, string cJoinPart)
        {
            cSelect += cSelectPart;
            cJoin += " " + cJoinPart + " ";
            VulcanRTFuncs.Functions.AAdd(aSelectAs, cSelectAs);
            VulcanRTFuncs.Functions.AAdd(aFieldCaches, oFieldCache);
        }
    }
}
