/*
 * Tree node that stands for one window cache object, or for none at the top. Children attached
 * without being added go into a local array, CacheFilter wraps the node's cache object in a
 * one-item filter, and StrId builds an id by walking the cache object's Parent chain. Load and
 * Save here only report false.
 */
using System;
using Vulcan;
using Functions = VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class GUICacheContainerLevel : LevelItem
    {

        /// <summary>
        /// Null for the top level, where the constructor then passes an empty label.
        /// </summary>
        protected WindowCacheObject oGUICache;
        /// <summary>
        /// LevelItems kept apart from the regular children, wrapped as __Usual and in insertion
        /// order; duplicates are not checked.
        /// </summary>
        protected __Array aNotAddedChildren;

        /// <summary>The tree node of a flag, group or group element of the window cache (named by its label).</summary>
        public GUICacheContainerLevel(WindowCacheObject oGUICache, Project oProject) : base(0, oGUICache == null ? "" : oGUICache.Label, oProject)
        {
            this.oGUICache = oGUICache;
            this.aNotAddedChildren = new __Array();
        }

        public override LevelItem AppendChildNotAdded(LevelItem oItem)
        {
            __Array aTmp = this.aNotAddedChildren;
            aTmp.__Add(new __Usual(oItem));
            // The item reports this node as its parent although it sits only in the not-added
            // list.
            oItem.Parent = this;

            return oItem;
        }

        public override bool RemoveChildNotAdded(LevelItem oItem)
        {

            // AScan gives the 1-based position of the first match or 0. ADel shifts later entries
            // down and ASize trims the freed last slot. The removed item keeps its Parent.
            uint nPos = Functions.AScan(this.aNotAddedChildren, oItem);
            if (nPos != 0)
            {
                Functions.ADel(this.aNotAddedChildren, nPos);
                Functions.ASize(aNotAddedChildren, Functions.ALen(this.aNotAddedChildren) - 1);
                return true;
            }

            return false;
        }

        public virtual SimpleDynCacheFilter CacheFilter
        {
            get
            {
                if(Functions.Empty(this.oGUICache))
                    return null;
                
                // Holds only this cache object, yet Include also accepts objects below it: a
                // group's filter passes its elements and their fields.
                SimpleDynCacheFilter oFilter = new SimpleDynCacheFilter(this.oProject, "");
                oFilter.Add(this.oGUICache);
                return oFilter;
            }
        }

        public override String Label
        {
            get
            {
                String cReturn;
                if (Functions.Empty(this.cName))
                    cReturn = " ";
                else
                    cReturn = this.cName;

                return cReturn;
            }
        }

        public override bool Load(SQLQuery oQuery)
        {
            bool lSuccess = false;

            return lSuccess;
        }

        public override __Array ChildrenNotAdded
        {
            get { return this.aNotAddedChildren; }
        }

        public override WindowCacheObject GUICache
        {
            get { return this.oGUICache; }
        }

        public override int TreeImageIndex
        {
            get { return 2; }
        }

        public override bool Save()
        {
            bool lSuccess = false;

            return lSuccess;
        }

        /// <summary>Node id in the tree: the class and the cache object's flag/group/element numbers (the top level: the class).</summary>
        public override string StrId
        {
            get
            {
                // Each step prepends its number, so ancestors come first. Object 3 under 2 under 1
                // gives the class name plus _1_2_3.
                WindowCacheObject oCache = this.oGUICache;
                string cId = "";
                for (; oCache != null; oCache = oCache.Parent)
                    cId = "_" + oCache.No + cId;
                return Functions.AsString(Functions.ClassName(this)) + cId;
            }
        }
    }
}
