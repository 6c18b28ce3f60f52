/*
 * Holds one group of a flag in the cached layout and its ordered group elements, linking up to its
 * FlagCache and down to GroupElementCache objects. New elements are appended one past the highest
 * position in use. CopyCache makes a new group in the same flag through NewGroup and fills it with
 * CopyFrom. CopyFrom re-creates each element through NewGroupElement, so the copies get fresh
 * positions. Removal and sorting work as they do for a flag's groups.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// A group of a flag in a dynamic window's cached GUI: its number, label, frame and group
    /// elements.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class GroupCache : WindowCacheObject
    {
        /// <summary>
        /// The owning flag; No, Parent and CopyCache all read it, so it must be set before they are
        /// used.
        /// </summary>
        protected FlagCache oFlagCache;
        protected string cGroupNo;
        protected bool lFrame;
        protected string cTemplate;
        /// <summary>
        /// The same array lies behind Elements and Children.
        /// </summary>
        public __Array aElements = new __Array();

        public GroupCache(FlagCache oFlagCache, string cGroupNo, string cLabel, bool lFrame, int nPosition, string cTemplate) : base(new __Usual[0])
        {
            this.oFlagCache = oFlagCache;
            this.cGroupNo = cGroupNo;
            this.cLabel = cLabel;
            this.lFrame = lFrame;
            this.nPosition = nPosition;
            this.cTemplate = cTemplate;
        }

        public virtual FlagCache Flag
        {
            get
            {
                return oFlagCache;
            }
            set
            {
                oFlagCache = value;
            }
        }

        public virtual string GroupNo
        {
            get
            {
                return cGroupNo;
            }
            set
            {
                // Setting the number does not mark the group as changed.
                cGroupNo = value;
            }
        }

        /// <summary>Whether the group is drawn with a frame around its elements.</summary>
        public virtual bool Frame
        {
            get
            {
                return lFrame;
            }
            set
            {
                // Only a real change of the frame marks lHasChanged.
                if (lFrame != value)
                {
                    lFrame = value;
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

        public virtual __Array Elements
        {
            get
            {
                return aElements;
            }
        }

        public override __Array Children
        {
            get
            {
                return aElements;
            }
        }

        public virtual object[] ElementsAsArray
        {
            get
            {
                return global::Library.Functions.ToDotNetArray(aElements);
            }
        }

        /// <summary>The flag's number and the group's number joined together.</summary>
        public override string No
        {
            get
            {
                // Plain concatenation with no separator, so flag "3" and group "02" give "302".
                return oFlagCache.FlagNo + cGroupNo;
            }
        }

        public override WindowCacheObject Parent
        {
            get
            {
                return oFlagCache;
            }
        }

        public virtual GroupElementCache NewGroupElement()
        {
            return (GroupElementCache)this.NewChild();
        }

        /// <summary>A new group element last in the group: one past the highest position in use.</summary>
        public override WindowCacheObject NewChild()
        {
            // Built from an empty argument list and then filled in: owner, empty number, empty
            // field array and IsNew.
            GroupElementCache oNewElement = new GroupElementCache(new __Usual[0]);
            oNewElement.Group = this;
            oNewElement.GroupElementNo = "";
            oNewElement.aFields = new __Array();
            oNewElement.IsNew = true;
            // Same numbering as for a flag's groups: elements at positions 2 and 4 give 5, and no
            // elements give 1.
            uint uPosMax = 0;
            foreach (__Usual uElement in aElements)
            {
                uPosMax = (uint)Math.Max(uPosMax, ((GroupElementCache)__Usual.ToObject(uElement)).Position);
            }
            oNewElement.Position = (int)(uPosMax + 1);
            VulcanRTFuncs.Functions.AAdd(aElements, oNewElement);
            return oNewElement;
        }

        /// <summary>
        /// Returns a copy in the same flag; a non-empty label gets the copy index appended.
        /// </summary>
        public override WindowCacheObject CopyCache(uint nCopyIndex, DynamicCacheManager oManager)
        {
            // NewGroup already appends the target to the flag at the next free position, so the
            // copy is in the flag before its content is set.
            GroupCache oTarget = oFlagCache.NewGroup();
            oTarget.CopyFrom(this, oManager);
            // Set after CopyFrom so that it replaces the copied label: "Sinks" with index 2
            // becomes "Sinks 2", and an empty label stays empty.
            oTarget.Label = !VulcanRTFuncs.Functions.Empty((__Usual)cLabel) ? cLabel + " " + nCopyIndex.ToString() : "";
            return oTarget;
        }

        /// <summary>Copies label, frame and all group elements (with their fields) from another group.</summary>
        public override void CopyFrom(WindowCacheObject oCache, DynamicCacheManager oManager)
        {
            // A null or non-group source only logs the message and leaves this group unchanged.
            if (!(oCache is GroupCache))
            {
                global::Library.Functions.DebugOutput(new __Usual[] { (__Usual)"ERROR: Empty cache - unable to copy from" });
                return;
            }
            GroupCache oGC = (GroupCache)oCache;
            this.Label = oGC.Label;
            this.Frame = oGC.Frame;
            // Each element is appended to this group and then filled from its source, so the
            // copies keep the source order but take this group's next positions.
            foreach (__Usual uElement in oGC.Elements)
            {
                GroupElementCache oNewElement = this.NewGroupElement();
                oNewElement.CopyFrom((GroupElementCache)__Usual.ToObject(uElement), oManager);
            }
        }

        /// <summary>Does nothing if the child is not among the elements.</summary>
        public override void RemoveChild(WindowCacheObject oChild)
        {
            // A 1-based index, or 0 when the element is absent; ADel leaves a trailing empty slot
            // that ASize cuts off.
            uint uPos = VulcanRTFuncs.Functions.AScanExact(aElements, oChild);
            if (uPos != 0)
            {
                VulcanRTFuncs.Functions.ADel(aElements, uPos);
                VulcanRTFuncs.Functions.ASize(aElements, VulcanRTFuncs.Functions.ALen(aElements) - 1u);
            }
        }

        [ClipperCallingConvention(new string[0])]
        public override void SortChildren(params __Usual[] args)
        {
            if (lMustSort)
            {
                base.SortCacheObjectsArray(aElements);
                lMustSort = false;
            }
            foreach (__Usual uElement in aElements)
            {
                ((GroupElementCache)__Usual.ToObject(uElement)).SortChildren();
            }
        }

        [ClipperCallingConvention(new string[0])]
        public virtual void debug(params __Usual[] args)
        {
            // Indented two spaces so that it sits under its flag's line.
            VulcanRTFuncs.Functions.QOut((__Usual)("  Group " + cGroupNo + " " + cLabel));
            foreach (__Usual uElement in aElements)
            {
                ((GroupElementCache)__Usual.ToObject(uElement)).debug();
            }
        }
    }
}
