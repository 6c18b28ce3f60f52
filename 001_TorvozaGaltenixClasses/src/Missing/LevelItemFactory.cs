using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Makes the items of one kind of tree: Query selects their rows, Create makes an item of one
    /// row, CreateChild makes a new, unsaved child under a parent, and GetAll loads a whole tree
    /// where a factory builds it itself.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class LevelItemFactory
    {
        protected Project oProject;

        /// <summary>Extra condition a factory's Query adds with AND; empty for none.</summary>
        protected string cExtraWhere = "";

        /// <summary>Values of the "?" a factory's Query adds beyond the usual ones.</summary>
        protected __Array aExtraParams = new __Array();

        /// <summary>Whether the project id is the first value of the Query's parameters.</summary>
        protected bool lProjectIDParam = true;

        /// <summary>Whether the values that limit the items come before aExtraParams in the Query's parameters.</summary>
        public virtual bool LimitItemParamsBeforeExtraParams { get; set; }

        public virtual __Array ExtraParams
        {
            get
            {
                return aExtraParams;
            }
        }

        public virtual bool ProjectIDParam
        {
            get
            {
                return lProjectIDParam;
            }
        }

        public LevelItemFactory(Project oProject)
        {
            this.oProject = oProject;
        }

        [ClipperCallingConvention(new string[] { "oProject" })]
        public LevelItemFactory(params __Usual[] args)
        {
            if (args != null && args.Length > 0)
            {
                this.oProject = (Project)__Usual.ToObject(args[0]);
            }
        }

        public virtual Project Project
        {
            get
            {
                return oProject;
            }
        }

        /// <summary>The select that gives one row per item.</summary>
        public virtual string Query
        {
            get
            {
                return "";
            }
        }

        /// <summary>The item of the current row of oQuery; null when this factory makes none.</summary>
        public virtual LevelItem Create(SQLQuery oQuery, Project oProject)
        {
            return null;
        }

        /// <summary>A new child of oParent (first argument); null when this factory makes none.</summary>
        [ClipperCallingConvention(new string[] { "oParent", "oProject", "nType" })]
        public virtual LevelItem CreateChild(params __Usual[] args)
        {
            return null;
        }

        /// <summary>The root of the whole tree for factories that build it themselves, else null.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual LevelItem GetAll(params __Usual[] args)
        {
            return null;
        }
    }
}
