/*
 * Holds one tab of a dynamic window's cached layout and the ordered groups on it, linking up to
 * its WindowCache and down to GroupCache objects. New groups are appended one past the highest
 * position in use, and removal closes the gap in the array. SortChildren reorders the groups only
 * when lMustSort is set, then always recurses into every group. Setters that change a shown value
 * mark lHasChanged; the number setter does not.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// A flag (tab) of a dynamic window's cached GUI: its number, name, placement and groups.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class FlagCache : WindowCacheObject
    {
        /// <summary>
        /// The owning window, returned as Parent.
        /// </summary>
        protected WindowCache oWindowCache;
        protected string cFlagNo;
        protected bool lEnable;
        /// <summary>
        /// Starts empty, the value used for main-window flags, until Placement is set.
        /// </summary>
        protected string cPlacement = "";
        protected string cTemplate;
        /// <summary>
        /// Public and returned by both Groups and Children, so changes made through any of them
        /// reach the same array of GroupCache objects.
        /// </summary>
        public __Array aGroups = new __Array();

        public FlagCache(WindowCache oWindowCache, string cName, string cFlagNo, bool lEnable, int nPosition, string cTemplate) : base(new __Usual[0])
        {
            this.oWindowCache = oWindowCache;
            this.cFlagNo = cFlagNo;
            this.cName = cName;
            this.cLabel = cName;   // a flag's label (tab caption, field labels) is its name
            this.lEnable = lEnable;
            this.nPosition = nPosition;
            this.cTemplate = cTemplate;
        }

        /// <summary>
        /// Unlike Name and Placement, setting the number does not mark the flag as changed.
        /// </summary>
        public virtual string FlagNo
        {
            get
            {
                return cFlagNo;
            }
            set
            {
                cFlagNo = value;
            }
        }

        public override string Name
        {
            get
            {
                return cName;
            }
            set
            {
                // Changes only when the text differs by StrEquals, so assigning the same name
                // leaves lHasChanged as it was.
                if (!global::Library.Functions.StrEquals(value, cName))
                {
                    cName = value;
                    lHasChanged = true;
                }
            }
        }

        /// <summary>Whether the user may use the flag.</summary>
        public virtual bool Enable
        {
            get
            {
                return lEnable;
            }
        }

        /// <summary>Where the flag is shown, e.g. "spec"; empty for the flags of the main window.</summary>
        public virtual string Placement
        {
            get
            {
                return cPlacement;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, cPlacement))
                {
                    cPlacement = value;
                    lHasChanged = true;
                }
            }
        }

        public virtual string Template
        {
            get
            {
                return cTemplate;
            }
        }

        public virtual __Array Groups
        {
            get
            {
                return aGroups;
            }
        }

        public override __Array Children
        {
            get
            {
                return aGroups;
            }
        }

        public virtual object[] GroupsAsArray
        {
            get
            {
                return global::Library.Functions.ToDotNetArray(aGroups);
            }
        }

        public override string No
        {
            get
            {
                return cFlagNo;
            }
        }

        public override WindowCacheObject Parent
        {
            get
            {
                return oWindowCache;
            }
        }

        public virtual GroupCache NewGroup()
        {
            return (GroupCache)this.NewChild();
        }

        /// <summary>A new group last in the flag: one past the highest position in use.</summary>
        public override WindowCacheObject NewChild()
        {
            // Created with an empty number and label, no frame and template "group", and marked
            // IsNew.
            GroupCache oNewGroup = new GroupCache(this, "", "", false, 0, "group");
            oNewGroup.IsNew = true;
            // With groups at positions 1, 2 and 5 the new group gets 6; with no groups it gets 1.
            // Gaps are never reused.
            uint uPosMax = 0;
            foreach (__Usual uGroup in aGroups)
            {
                uPosMax = (uint)Math.Max(uPosMax, ((GroupCache)__Usual.ToObject(uGroup)).Position);
            }
            oNewGroup.Position = (int)(uPosMax + 1);
            VulcanRTFuncs.Functions.AAdd(aGroups, oNewGroup);
            return oNewGroup;
        }

        /// <summary>Does nothing if the child is not among the groups.</summary>
        public override void RemoveChild(WindowCacheObject oChild)
        {
            // AScanExact returns the 1-based index of this exact object, or 0 when it is absent.
            uint uPos = VulcanRTFuncs.Functions.AScanExact(aGroups, oChild);
            if (uPos != 0)
            {
                VulcanRTFuncs.Functions.ADel(aGroups, uPos);
                // ADel shifts the later items down and leaves an empty slot at the end, and
                // shrinking the array by one removes that slot.
                VulcanRTFuncs.Functions.ASize(aGroups, VulcanRTFuncs.Functions.ALen(aGroups) - 1u);
            }
        }

        [ClipperCallingConvention(new string[0])]
        public override void SortChildren(params __Usual[] args)
        {
            // Only this flag's group order depends on lMustSort; each group still sorts its own
            // children on every call.
            if (lMustSort)
            {
                base.SortCacheObjectsArray(aGroups);
                lMustSort = false;
            }
            foreach (__Usual uGroup in aGroups)
            {
                ((GroupCache)__Usual.ToObject(uGroup)).SortChildren();
            }
        }

        [ClipperCallingConvention(new string[0])]
        public virtual void debug(params __Usual[] args)
        {
            // Prints the flag line, then each group prints itself beneath it.
            VulcanRTFuncs.Functions.QOut((__Usual)("Flag " + cFlagNo + " " + cName));
            foreach (__Usual uGroup in aGroups)
            {
                ((GroupCache)__Usual.ToObject(uGroup)).debug();
            }
        }
    }
}
