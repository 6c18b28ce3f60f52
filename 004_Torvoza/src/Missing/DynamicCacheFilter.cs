using System.Collections.Generic;
using Torvoza.Galtenix.ProjectLibrary;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Decides which parts of a dynamic window (flags, groups, group elements, fields of the window
    /// caches) are shown. A view filter reads the group elements of its view type from its table
    /// (rows type, flag_no, group_no, group_element_no; e.g. article_view, rfp_view, rfp_zone_view):
    /// a group element is shown when its row is there, a group or flag when any element of it is.
    /// No view type, or no table, shows everything. Subclasses choose the view type from the item
    /// (SetItem) or collect the shown objects themselves (Add).
    /// </summary>
    public class DynamicCacheFilter : IDynamicCacheFilter
    {
        protected Project oProject;
        protected string cTable = "";
        protected string cViewType = "";
        protected string cUserViewType = "";
        protected DBItem oItem;
        protected __Array aFlags;
        // Keys view type, flag no, group no and group element no joined by a separator, and the
        // flag and flag + group prefixes of each.
        protected HashSet<string> oIncluded;

        public DynamicCacheFilter()
        {
        }

        public DynamicCacheFilter(Project oProject) : this(oProject, "")
        {
        }

        public DynamicCacheFilter(Project oProject, string cTable)
        {
            this.oProject = oProject;
            this.cTable = cTable ?? "";
        }

        public virtual string ViewType
        {
            get { return cViewType; }
        }

        /// <summary>Set when the user's own view type changed, so the next SetItem rebuilds.</summary>
        public virtual bool UserViewTypeChanged
        {
            set { }
        }

        /// <summary>Shows the group elements of view type cType; false when it cannot be read.</summary>
        public virtual bool SetViewType(string cType)
        {
            cViewType = cType ?? "";
            BuildCacheFilter();
            return oIncluded != null || VulcanRTFuncs.Functions.Empty(cTable);
        }

        /// <summary>The item the window shows; true when the filter changed for it.</summary>
        public virtual bool SetItem(DBItem oItem)
        {
            this.oItem = oItem;
            return false;
        }

        /// <summary>Adds an object to be shown (filters that collect them; the view filters take none).</summary>
        public virtual bool Add(WindowCacheObject oWC)
        {
            return false;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "cQuery", "cAttribute" })]
        public virtual void __BuildClassificationTypeMap(params __Usual[] aArgs)
        {
        }

        /// <summary>Reads the rows of the view type from the table.</summary>
        protected virtual void BuildCacheFilter()
        {
            oIncluded = null;
            if (oProject == null || VulcanRTFuncs.Functions.Empty(cTable) || VulcanRTFuncs.Functions.Empty(cViewType))
                return;
            SQLQuery oQ = new SQLQuery(oProject.Connection, "SELECT flag_no, group_no, group_element_no FROM " + cTable + " WHERE type=?",
                new __Array(new __Usual[] { cViewType }), false);
            if (!oQ.Success)
            {
                global::Library.Functions.DebugOutput("ERROR: Unable to build filter", cTable);
                oQ.Close();
                return;
            }
            oIncluded = new HashSet<string>();
            while (!oQ.EOF)
            {
                string cFlag = global::Library.Functions.FromDBToString(oQ.FieldGetByName("flag_no"));
                string cGroup = global::Library.Functions.FromDBToString(oQ.FieldGetByName("group_no"));
                oIncluded.Add(cViewType + "\u0001" + cFlag + "\u0001" + cGroup + "\u0001" + global::Library.Functions.FromDBToString(oQ.FieldGetByName("group_element_no")));
                oIncluded.Add(cViewType + "\u0001" + cFlag + "\u0001" + cGroup);
                oIncluded.Add(cViewType + "\u0001" + cFlag);
                oQ.Skip(1);
            }
            oQ.Close();
        }

        public virtual bool Include(WindowCacheObject oWC)
        {
            if (oIncluded == null)
                return true;
            if (oWC is FieldCache)
                oWC = ((FieldCache)oWC).GroupElement;
            if (oWC is GroupElementCache)
            {
                GroupElementCache oGec = (GroupElementCache)oWC;
                return oIncluded.Contains(cViewType + "\u0001" + oGec.Group.Flag.FlagNo + "\u0001" + oGec.Group.GroupNo + "\u0001" + oGec.GroupElementNo);
            }
            if (oWC is GroupCache)
                return oIncluded.Contains(cViewType + "\u0001" + ((GroupCache)oWC).Flag.FlagNo + "\u0001" + ((GroupCache)oWC).GroupNo);
            if (oWC is FlagCache)
                return oIncluded.Contains(cViewType + "\u0001" + ((FlagCache)oWC).FlagNo);
            return true;
        }
    }

    /// <summary>The room specification (RFP) view filter: view types of table rfp_view (RoomManager, RFPFieldTreeWindow).</summary>
    public class RfpViewFilter : DynamicCacheFilter
    {
        public RfpViewFilter(Project oProject) : base(oProject, "rfp_view")
        {
        }

        public RfpViewFilter(__Usual oProject) : this((Project)__Usual.ToObject(oProject))
        {
        }
    }
}
