using System.Runtime.InteropServices;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// A node of the room function structure: the project's top item or a room level. Both keep
    /// function program pictures and element notes, stored per group element of the function
    /// program's GUI.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class AbstractRoomLevel : LevelItem
    {
        /// <summary>The node's colour in the area views, as text ("#AARRGGBB" or a colour name).</summary>
        protected string cColor = "";

        /// <summary>The IFC object (zone) of the model the node is linked to.</summary>
        protected global::Library.Interface.il_IfcObject oIfcObject;

        public AbstractRoomLevel(int nId, string cName, Project oProject) : base(nId, cName, oProject)
        {
        }

        /// <summary>The factory of the node's child levels (RoomLevelItemFactory: a new room level under the node).</summary>
        public override LevelItemFactory Factory
        {
            get
            {
                return oFactory ?? (oFactory = new RoomLevelItemFactory(oProject));
            }
            set
            {
                oFactory = value;
            }
        }

        /// <summary>
        /// The node's kind of level as the user sees it (its menu's "Edit …", the tab window's heading): the
        /// project's level name at its depth, element ClassDepth + 1 of the 1-based LevelNames (ChildType is the
        /// next one), or empty when there are too few names.
        /// </summary>
        public override string TypeText
        {
            get
            {
                __Array aNames = (__Array)VulcanRTFuncs.Functions.IVarGet((object)Project.RoomManager, "LevelNames");
                return VulcanRTFuncs.Functions.ALen(aNames) < ClassDepth + 1 ? "" : (string)aNames.__GetElement(ClassDepth);
            }
        }

        public virtual string Color
        {
            get
            {
                return cColor;
            }
            set
            {
                if (cColor != value)
                {
                    cColor = value;
                    OnPropertyChanged("Color");
                }
            }
        }

        /// <summary>The IFC spaces of the model matched to the node (the area view fills them).</summary>
        protected __Array aSpaces = new __Array();

        public virtual __Array Spaces
        {
            get
            {
                return aSpaces;
            }
            set
            {
                aSpaces = value;
            }
        }

        public virtual global::Library.Interface.il_IfcObject IfcObject
        {
            get
            {
                return oIfcObject;
            }
            set
            {
                oIfcObject = value;
            }
        }

        /// <summary>The pictures of the node that are not placed on a group element.</summary>
        public override __Array Images
        {
            get
            {
                return this.GetImages(false, null);
            }
        }

        /// <summary>The pictures of the node that are placed on a group element.</summary>
        public virtual __Array ImagesAssignedToGroupElements
        {
            get
            {
                return this.GetImages(true, null);
            }
        }

        /// <summary>The pictures placed on the given group element.</summary>
        public virtual __Array GetImagesForGroupElement(GroupElementCache oGroupElementCache)
        {
            return this.GetImages(true, oGroupElementCache);
        }

        /// <summary>
        /// The node's pictures: placed on a group element or not, and when oLimitToGroupElementCache
        /// is given only those on that element. Null when the query fails.
        /// </summary>
        protected abstract __Array GetImages(bool lAssignedToGroupElement, GroupElementCache oLimitToGroupElementCache);

        /// <summary>All element notes of the node, or null when the query fails.</summary>
        public abstract __Array GetAllFunctionProgramElementNotes();

        /// <summary>A new, unsaved element note of the node for the given group element.</summary>
        public abstract FunctionProgramElementNote NewFunctionProgramElementNote(GroupElementCache oNoteForGEC);

        /// <summary>
        /// The select of a node's pictures from cImageTable, whose rows of this node cWhere picks
        /// with the values already in aParams. It gives id, time, full_name (the uploader's name),
        /// note, position, flag_no, group_no and group_element_no; a picture not placed on a group
        /// element has no flag_no. A group element to limit to adds its three numbers to aParams.
        /// </summary>
        protected virtual string GetImagesQuery(string cImageTable, string cWhere, __Array aParams, bool lAssignedToGroupElement, GroupElementCache oLimitToGroupElementCache)
        {
            string cSQL = "SELECT i.id, i.time, trim(COALESCE(u.first_name, '') || ' ' || COALESCE(u.last_name, '')) AS full_name, "
                + "i.note, i.position, i.flag_no, i.group_no, i.group_element_no FROM " + cImageTable + " i "
                + "LEFT JOIN users u ON (i.username=u.username) WHERE " + cWhere;
            if (!lAssignedToGroupElement)
            {
                cSQL += " AND i.flag_no IS NULL";
            }
            else if (oLimitToGroupElementCache == null)
            {
                cSQL += " AND i.flag_no IS NOT NULL";
            }
            else
            {
                cSQL += " AND i.flag_no=? AND i.group_no=? AND i.group_element_no=?";
                VulcanRTFuncs.Functions.AAdd(aParams, oLimitToGroupElementCache.Group.Flag.FlagNo);
                VulcanRTFuncs.Functions.AAdd(aParams, oLimitToGroupElementCache.Group.GroupNo);
                VulcanRTFuncs.Functions.AAdd(aParams, oLimitToGroupElementCache.GroupElementNo);
            }
            return cSQL + " ORDER BY i.position, i.id";
        }
    }
}
