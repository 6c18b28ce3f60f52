using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// An item of a tree shown in the client (room levels, article levels, tender groups, zones,
    /// Tdb folders, report levels): it knows its parent and children, how it is labelled and
    /// which context menu entries it offers, and which factory makes its children.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class LevelItem : DBItem
    {
        protected LevelItem oParent;
        protected __Array aChildren = new __Array();
        protected __Array aChildrenNotAdded = new __Array();
        protected internal int nParentID;
        protected int nNoMembers;
        protected LevelItemFactory oFactory;
        protected bool lIsSelected;
        protected int nTreeImageIndex;
        protected int nTreeSelectedImageIndex;
        protected int nStateImageIndex;

        public LevelItem(int nId, string cName, Project oProject) : base(nId, oProject)
        {
            this.cName = cName ?? "";
        }

        /// <summary>
        /// Clipper form: nId, cName, oProject, then for the levels that have them the number, the
        /// parent's id and the number of members.
        /// </summary>
        /// <summary>Id and name as read from a row (any numeric id, any text name).</summary>
        public LevelItem(__Usual nId, __Usual cName, Project oProject) : this(nId.IsNil ? 0 : global::Library.Functions.FromDBToInt(nId), cName.IsNil ? "" : global::Library.Functions.FromDBToString(cName), oProject)
        {
        }

        [ClipperCallingConvention(new string[] { "nId", "cName", "oProject", "cNumber", "nParentID", "nNoMembers" })]
        public LevelItem(params __Usual[] args) : base(_Arg(args, 0).IsNil ? 0 : global::Library.Functions.FromDBToInt(_Arg(args, 0)), (Project)__Usual.ToObject(_Arg(args, 2)))
        {
            this.cName = _Arg(args, 1).IsNil ? "" : global::Library.Functions.FromDBToString(_Arg(args, 1));
            if (!_Arg(args, 4).IsNil)
            {
                this.nParentID = global::Library.Functions.FromDBToInt(_Arg(args, 4));
            }
            if (!_Arg(args, 5).IsNil)
            {
                this.nNoMembers = global::Library.Functions.FromDBToInt(_Arg(args, 5));
            }
        }

        private static __Usual _Arg(__Usual[] args, int n)
        {
            return (args != null && args.Length > n) ? args[n] : __Usual._NIL;
        }

        public virtual LevelItem Parent
        {
            get
            {
                return oParent;
            }
            set
            {
                oParent = value;
            }
        }

        public virtual int ParentID
        {
            get
            {
                return nParentID;
            }
            set
            {
                nParentID = value;
            }
        }

        public virtual __Array Children
        {
            get
            {
                return aChildren;
            }
        }

        public virtual bool HasChildren
        {
            get
            {
                return VulcanRTFuncs.Functions.ALen(aChildren) > 0;
            }
        }

        /// <summary>Children kept with the item but not shown as nodes of the tree.</summary>
        public virtual __Array ChildrenNotAdded
        {
            get
            {
                return aChildrenNotAdded;
            }
        }

        public virtual int NoMembers
        {
            get
            {
                return nNoMembers;
            }
            set
            {
                nNoMembers = value;
            }
        }

        /// <summary>Number of parents above the item; a root has depth 0.</summary>
        public virtual int Depth
        {
            get
            {
                int nDepth = 0;
                LevelItem oItem = this.oParent;
                while (oItem != null)
                {
                    nDepth++;
                    oItem = oItem.Parent;
                }
                return nDepth;
            }
        }

        /// <summary>Number of parents above the item of the same class; the uppermost is 0.</summary>
        public virtual int ClassDepth
        {
            get
            {
                int nDepth = 0;
                LevelItem oItem = this.oParent;
                while (oItem != null && oItem.GetType() == this.GetType())
                {
                    nDepth++;
                    oItem = oItem.Parent;
                }
                return nDepth;
            }
        }

        /// <summary>The child after this one under the same parent, or null.</summary>
        public virtual LevelItem NextSibling
        {
            get
            {
                if (oParent == null)
                {
                    return null;
                }
                __Array aSiblings = oParent.Children;
                int nPos = (int)VulcanRTFuncs.Functions.AScanExact(aSiblings, this);
                if (nPos == 0 || nPos >= (int)VulcanRTFuncs.Functions.ALen(aSiblings))
                {
                    return null;
                }
                return (LevelItem)__Usual.ToObject(aSiblings.__GetElement(nPos));
            }
        }

        public virtual bool IsSelected
        {
            get
            {
                return lIsSelected;
            }
            set
            {
                if (lIsSelected != value)
                {
                    lIsSelected = value;
                    OnPropertyChanged("IsSelected", false);
                }
            }
        }

        /// <summary>The factory of the item's children; null where the item has no children to make.</summary>
        public virtual LevelItemFactory Factory
        {
            get
            {
                return oFactory;
            }
            set
            {
                oFactory = value;
            }
        }

        public virtual string Label
        {
            get
            {
                return this.PostGetLabel(cName);
            }
        }

        /// <summary>Name of this kind of item as the user sees it.</summary>
        public virtual string TypeText
        {
            get
            {
                return "";
            }
        }

        /// <summary>Name of the kind of item a new child is.</summary>
        public virtual string ChildType
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Id of the item's node in a tree: its class and database id; an item without one (id 0: a zone, a new zone
        /// type) its class and a number of its own, so that such items of one class do not share a node id.
        /// </summary>
        public virtual string StrId
        {
            get
            {
                return VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.ClassName(this)) + (nID != 0 ? VulcanRTFuncs.Functions.AsString(nID) : "_" + nOwnNo.ToString());
            }
        }

        private static int nLastOwnNo;
        private readonly int nOwnNo = System.Threading.Interlocked.Increment(ref nLastOwnNo);

        /// <summary>StrId of the parent's node; empty for a root. Set it to place an item under a node that is not its parent object (e.g. a report under a fixed tree level).</summary>
        public virtual string ParentStrId
        {
            get
            {
                return cParentStrId ?? (oParent == null ? "" : oParent.StrId);
            }
            set
            {
                cParentStrId = value;
            }
        }

        private string cParentStrId;

        /// <summary>Context menu entries: arrays of {menu id, text, enabled}.</summary>
        public virtual __Array ContextMenuAIDs
        {
            get
            {
                return new __Array();
            }
        }

        public virtual int TreeImageIndex
        {
            get
            {
                return nTreeImageIndex;
            }
            set
            {
                nTreeImageIndex = value;
            }
        }

        public virtual int TreeSelectedImageIndex
        {
            get
            {
                return nTreeSelectedImageIndex;
            }
            set
            {
                nTreeSelectedImageIndex = value;
            }
        }

        public virtual int StateImageIndex
        {
            get
            {
                return nStateImageIndex;
            }
            set
            {
                nStateImageIndex = value;
            }
        }

        /// <summary>Cached GUI setup (flags, groups) of the item; none for a plain level.</summary>
        public virtual WindowCacheObject GUICache
        {
            get
            {
                return null;
            }
        }

        /// <summary>The label as shown: the given text, with the member count when there are members.</summary>
        public virtual string PostGetLabel(string cLabel)
        {
            if (nNoMembers > 0)
            {
                return cLabel + " (" + nNoMembers.ToString() + ")";
            }
            return cLabel;
        }

        /// <summary>Puts oItem last among the children and makes this its parent.</summary>
        public virtual LevelItem AppendChild(LevelItem oItem)
        {
            VulcanRTFuncs.Functions.AAdd(aChildren, oItem);
            oItem.Parent = this;
            return oItem;
        }

        public virtual bool RemoveChild(LevelItem oItem)
        {
            int nPos = (int)VulcanRTFuncs.Functions.AScanExact(aChildren, oItem);
            if (nPos == 0)
            {
                return false;
            }
            VulcanRTFuncs.Functions.ADel(aChildren, (uint)nPos);
            VulcanRTFuncs.Functions.ASize(aChildren, VulcanRTFuncs.Functions.ALen(aChildren) - 1u);
            if (oItem.Parent == this)
            {
                oItem.Parent = null;
            }
            return true;
        }

        public virtual LevelItem AppendChildNotAdded(LevelItem oItem)
        {
            VulcanRTFuncs.Functions.AAdd(aChildrenNotAdded, oItem);
            oItem.Parent = this;
            return oItem;
        }

        public virtual bool RemoveChildNotAdded(LevelItem oItem)
        {
            int nPos = (int)VulcanRTFuncs.Functions.AScanExact(aChildrenNotAdded, oItem);
            if (nPos == 0)
            {
                return false;
            }
            VulcanRTFuncs.Functions.ADel(aChildrenNotAdded, (uint)nPos);
            VulcanRTFuncs.Functions.ASize(aChildrenNotAdded, VulcanRTFuncs.Functions.ALen(aChildrenNotAdded) - 1u);
            return true;
        }

        /// <summary>
        /// Deletes the item: marks it deleted and saves; when that succeeds the item leaves its
        /// parent and HandleLevelItemRemoved runs. A failed save leaves the item as it was.
        /// </summary>
        public virtual bool Remove()
        {
            lDeleted = true;
            if (!this.Save())
            {
                lDeleted = false;
                return false;
            }
            if (oParent != null)
            {
                oParent.RemoveChild(this);
            }
            this.HandleLevelItemRemoved();
            return true;
        }

        /// <summary>Runs after the item has been removed from the tree.</summary>
        protected virtual void HandleLevelItemRemoved()
        {
        }

        /// <summary>
        /// Moves the level item oDBRecord (dropped on this item) here: its parent set and saved, then it leaves its old
        /// parent for this item's children. Not onto itself nor onto an item below it; a failed save leaves it where it was.
        /// </summary>
        public virtual bool MoveTo(DBRecord oDBRecord)
        {
            LevelItem oItem = oDBRecord as LevelItem;
            if (oItem == null || oItem == this || this._IsAnyParent(oItem))
            {
                return false;
            }
            LevelItem oOldParent = oItem.Parent;
            int nOldParentID = oItem.ParentID;
            oItem.Parent = this;
            oItem.ParentID = nID;
            oItem.HasChanged = true;
            if (!oItem.Save())
            {
                oItem.Parent = oOldParent;
                oItem.ParentID = nOldParentID;
                return false;
            }
            if (oOldParent != null)
            {
                oOldParent.RemoveChild(oItem);
            }
            AppendChild(oItem);
            return true;
        }

        /// <summary>True when oItem is this item's parent or any parent above it.</summary>
        public virtual bool _IsAnyParent(LevelItem oItem)
        {
            LevelItem oCurrent = this.oParent;
            while (oCurrent != null)
            {
                if (oCurrent == oItem)
                {
                    return true;
                }
                oCurrent = oCurrent.Parent;
            }
            return false;
        }

        /// <summary>
        /// cName when no child has that name, else cName followed by the lowest number from 2 up
        /// that no child has.
        /// </summary>
        public virtual string GetValidChildName(string cName)
        {
            string cTry = cName;
            int n = 1;
            while (this._HasChildNamed(cTry))
            {
                n++;
                cTry = cName + " " + n.ToString();
            }
            return cTry;
        }

        private bool _HasChildNamed(string cName)
        {
            foreach (__Usual uChild in aChildren)
            {
                LevelItem oChild = __Usual.ToObject(uChild) as LevelItem;
                if (oChild != null && global::Library.Functions.StrEquals(oChild.Name, cName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Adds to aResult every item below this one whose class is sClass.</summary>
        public virtual void RecursiveGetChildrenLevelsOfType(__Array aResult, __Symbol sClass)
        {
            foreach (__Usual uChild in aChildren)
            {
                LevelItem oChild = __Usual.ToObject(uChild) as LevelItem;
                if (oChild == null)
                {
                    continue;
                }
                if (VulcanRTFuncs.Functions.IsInstanceOf(oChild, sClass.ToString()))
                {
                    VulcanRTFuncs.Functions.AAdd(aResult, oChild);
                }
                oChild.RecursiveGetChildrenLevelsOfType(aResult, sClass);
            }
        }

        /// <summary>
        /// Links loose items into a tree by ParentID: each goes under the item with its parent's
        /// id, and items whose parent is empty or not among them go under oTopLevel.
        /// </summary>
        public static void BuildParentChildRelations(__Array aItems, LevelItem oTopLevel)
        {
            HashMap oMap = new HashMap((int)VulcanRTFuncs.Functions.ALen(aItems) * 2);
            foreach (__Usual uItem in aItems)
            {
                LevelItem oItem = (LevelItem)__Usual.ToObject(uItem);
                oMap.Put((uint)oItem.ID, oItem);
            }
            foreach (__Usual uItem in aItems)
            {
                LevelItem oItem = (LevelItem)__Usual.ToObject(uItem);
                if (oItem.ParentID == 0 || !oMap.ContainsKey((uint)oItem.ParentID))
                {
                    oTopLevel.AppendChild(oItem);
                }
                else
                {
                    ((LevelItem)__Usual.ToObject(oMap.Get((uint)oItem.ParentID))).AppendChild(oItem);
                }
            }
        }

        /// <summary>The item with id nId anywhere below this one (depth first); null when there is none.</summary>
        public virtual LevelItem FindChildByID(int nId)
        {
            foreach (__Usual uChild in aChildren)
            {
                LevelItem oChild = __Usual.ToObject(uChild) as LevelItem;
                if (oChild == null)
                {
                    continue;
                }
                if (oChild.ID == nId)
                {
                    return oChild;
                }
                LevelItem oFound = oChild.FindChildByID(nId);
                if (oFound != null)
                {
                    return oFound;
                }
            }
            return null;
        }

        /// <summary>The direct children as a typed array.</summary>
        public virtual LevelItem[] ChildrenArray
        {
            get
            {
                var aResult = new System.Collections.Generic.List<LevelItem>();
                foreach (__Usual uChild in aChildren)
                {
                    LevelItem oChild = __Usual.ToObject(uChild) as LevelItem;
                    if (oChild != null)
                    {
                        aResult.Add(oChild);
                    }
                }
                return aResult.ToArray();
            }
        }

        /// <summary>The first child item; null when the item has none.</summary>
        public virtual LevelItem FirstChild
        {
            get
            {
                return VulcanRTFuncs.Functions.ALen(aChildren) == 0 ? null : __Usual.ToObject(aChildren.__GetElement(0)) as LevelItem;
            }
        }
    }
}
