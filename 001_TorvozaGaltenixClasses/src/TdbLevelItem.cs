/*
 * Supplies the shared base for these level items: it loads description, GUID and system number
 * from a query row and exposes them as properties that set lHasChanged only when a value really
 * differs. Context menu, type text and factory members return placeholders and log a debug message
 * for items that do not override them.
 */
using System;
using Vulcan;
using static VulcanRTFuncs.Functions;
using static Library.Functions;

namespace Torvoza.Galtenix.Classes
{
    public abstract class TdbLevelItem : LevelItem
    {
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
		public TdbLevelItem(params Vulcan.__Usual[] a) : base(a) {
		}

        public TdbLevelItem(__Usual nId, __Usual cName, Project oProject) : base(nId, cName, oProject)
        {
        }

        protected String cDescription;
        protected String cGuid;
        protected String cNumber;

        // ---------------------------------------------------------------------

        public override __Array ContextMenuAIDs {
            // Logs the class name and returns an empty array so a missing override shows up
            // without failing.
            get
            {
				DebugOutput(AsString(ClassName(this)) + " must be implemented");
				return new __Array(new __Usual[0]);
			}
		}

        public override String TypeText { get { return "TdbLevelItem:TypeText overwrite this!"; } }

        public virtual String Description {
            get
            {
                return cDescription;
            }
            set
            {
                // Comparing first keeps unchanged assignments from marking the item dirty.
                if (!StrEquals(cDescription, value))
                {
                    lHasChanged = true;
                    cDescription = value;
                }
            }
        }

        public virtual String Guid {
            get
            {
                return cGuid;
            }
            set
            {
                if (!StrEquals(cGuid, value))
                {
                    lHasChanged = true;
                    cGuid = value;
                }
            }
        }

        public override LevelItemFactory Factory
        {
            // No factory exists at this level; callers get null.
            get
            {
                DebugOutput(AsString(this) + "NA");
				return null;
            }
        }

        public override String Label { get { return oProject.Name; } }

        public override Boolean Load(SQLQuery oQuery)
        {
            // Subclass Load methods rely on this false result to skip reading their own columns.
            if (Empty(oQuery) || oQuery.EOF)
            {
                DebugOutput("Empty query - aborting load");
                return false;
            }
            cDescription = FromDBToString(oQuery.FieldGetByName("description"));
            cGuid = FromDBToString(oQuery.FieldGetByName("guid"));
            cNumber = FromDBToString(oQuery.FieldGetByName("system_number"));
            return true;
        }

        public virtual String Number {
            get
            {
                return cNumber;
            }
            set
            {
                if (!StrEquals(cNumber, value))
                {
                    lHasChanged = true;
                    cNumber = value;
                }
            }
        }

        /// <summary>
        /// Every subclass that does not override this shares the same id string.
        /// </summary>
        public override String StrId { get { return "TdbRootItem"; } }

        public override Int32 TreeImageIndex { get { return 1; } }

    }
}
