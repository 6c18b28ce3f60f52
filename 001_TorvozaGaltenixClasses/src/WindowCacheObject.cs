/*
 * Cached window objects form a parent/child tree, each with a label and a position among its
 * siblings. Subclasses supply the tree itself through NewChild, Parent and Children, and handle
 * copying, removing and sorting; most base versions only log an error and return null. Changing
 * Label or Position marks the object as changed, and a position change also sets its parent's
 * MustSort flag. MoveChildInFrontOf renumbers siblings and then calls SortChildren, which can use
 * SortCacheObjectsArray. Save and Load just return false.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using __Usual = global::Vulcan.__Usual;
using Functions = global::VulcanRTFuncs.Functions;
using _Library = global::Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract class WindowCacheObject : DBRecord
	{
		// vars needed by properties
		protected bool lMustSort = true;
		protected string cNo = "";
		protected string cLabel = "";

		#region "Public Methods"

		[ClipperCallingConvention(new string[] { })]
		public WindowCacheObject(params __Usual[] _) : base(0, null)
		{
			// The base DBRecord gets 0 and null, and all flags start cleared, so a fresh object
			// counts as neither new, deleted nor changed.
			lDeleted = false;
			lNew = false;
			lHasChanged = false;
		}

		public abstract WindowCacheObject NewChild();

		public virtual void AppendChild(WindowCacheObject oChild)
		{
			__Array aChildren = this.Children;
			Functions.AAdd(aChildren, oChild);
			// Position is computed after AAdd, so with two existing children the length is 3 and
			// the new child gets 4.
			oChild.Position = checked((int)(Functions.ALen(aChildren) + 1));
		}

		public virtual WindowCacheObject CopyCache(uint nCopyIndex, DynamicCacheManager oManager)
		{
			_Library.Functions.DebugOutput("ERROR: Must be overwritten", new __Usual(this));
			return null;
		}

		public virtual void CopyFrom(WindowCacheObject oCache, DynamicCacheManager oManager)
		{
			_Library.Functions.DebugOutput("ERROR: Must be overwritten");
		}

		public virtual void RemoveChild(WindowCacheObject oChild)
		{
			_Library.Functions.DebugOutput("ERROR: Must be overwritten");
		}

		public virtual void MoveChildInFrontOf(WindowCacheObject oWC, WindowCacheObject oWCInfrontOf)
		{
			__Array aChildren = this.Children;
			uint nLen = Functions.ALen(aChildren);
			// Positions are reassigned from 1 in array order, skipping oWC. When oWCInfrontOf is
			// reached, oWC takes its slot and it moves up one. Example: for A, B, C, moving C in
			// front of A gives C=1, A=2, B=3.
			int nPos = 1;
			for (uint i = 1; i <= nLen; i = checked(i + 1))
			{
				WindowCacheObject oChild = (WindowCacheObject)__Usual.ToObject(aChildren.__GetElement(checked((int)i - 1)));
				if ((object)oChild == (object)oWC)
				{
					continue;
				}
				if ((object)oChild == (object)oWCInfrontOf)
				{
					oWC.Position = nPos;
					oWCInfrontOf.Position = checked(nPos + 1);
					nPos = checked(nPos + 2);
				}
				else
				{
					oChild.Position = nPos;
					nPos = checked(nPos + 1);
				}
			}
			// With no target, oWC takes the next number after all other children and ends up last.
			if (Functions.Empty(oWCInfrontOf))
			{
				oWC.Position = nPos;
			}
			// The flag is set whether or not any Position actually changed.
			lMustSort = true;
			this.SortChildren();
		}

		public override bool Save()
		{
			return false;
		}

		#endregion

		#region "Public properties"

		public virtual bool MustSort
		{
			get
			{
				return lMustSort;
			}
			set
			{
				lMustSort = value;
			}
		}

		public virtual string Label
		{
			get
			{
				return cLabel;
			}
			set
			{
				// Assigning an equal label leaves the change flag untouched.
				if (!_Library.Functions.StrEquals(value, this.cLabel))
				{
					this.lHasChanged = true;
					this.cLabel = value;
				}
			}
		}

		public override bool Load(SQLQuery oQuery)
		{
			return false;
		}

		protected int nPosition;
		public virtual int Position
		{
			get
			{
				return nPosition;
			}
			set
			{
				// Only a real change marks the record and its parent. The setter needs Parent to
				// return a non-null object, which only a subclass provides.
				if (value != this.nPosition)
				{
					this.lHasChanged = true;
					this.Parent.MustSort = true;
					this.nPosition = value;
				}
			}
		}

		public virtual string No
		{
			get
			{
				return "";
			}
		}

		public virtual WindowCacheObject Parent
		{
			get
			{
				_Library.Functions.DebugOutput("ERROR : must be overwritten to return the parent cache object");
				return null;
			}
		}

		public virtual WindowCacheObject PasteCache(WindowCacheObject oCopyFrom, DynamicCacheManager oManager)
		{
			WindowCacheObject oNewChild = this.NewChild();
			if (Functions.Empty(oNewChild))
			{
				return null;
			}
			// A child of a different class than the source is deleted and detached again, so a
			// failed paste leaves no stray child.
			if (Functions.ClassName(oNewChild) != Functions.ClassName(oCopyFrom))
			{
				oNewChild.Delete();
				this.RemoveChild(oNewChild);
				return null;
			}
			oNewChild.CopyFrom(oCopyFrom, oManager);
			return oNewChild;
		}

		public virtual void SetNewParent(WindowCacheObject oNewParent, DynamicCacheManager oManager, Project oProject)
		{
			_Library.Functions.DebugOutput("ERROR : must be overwritten!");
		}

		public virtual void SortCacheObjectsArray(__Array a)
		{
			int i = 0;
			int j = 0;

			// This is an insertion sort by each element's Position, read through IVarGet. n is the
			// last 1-based index compared, so arrays with fewer than two elements return at once.
			// Example: positions 3,1,2 become 1,3,2 and then 1,2,3.
			int n = checked((int)Functions.ALen(a));
			n = checked(n - 1);
			if (n < 1)
			{
				return;
			}
			for (i = 1; i <= n; i = checked(i + 1))
			{
				if (Functions.IVarGet(__Usual.ToObject(a.__GetElement(i - 1)), "Position") > Functions.IVarGet(__Usual.ToObject(a.__GetElement(checked(i + 1 - 1))), "Position"))
				{
					__Usual temp = a.__GetElement(checked(i + 1 - 1));
					j = i;
					// Larger neighbours shift one slot to the right. The strict comparison keeps
					// equal positions in their existing order.
					while (j > 0 && Functions.IVarGet(__Usual.ToObject(a.__GetElement(checked(j - 1))), "Position") > Functions.IVarGet(__Usual.ToObject(temp), "Position"))
					{
						checked
						{
							a.__SetElement(a.__GetElement(j - 1), j + 1 - 1);
						}
						j = checked(j - 1);
					}
					checked
					{
						a.__SetElement(temp, j + 1 - 1);
					}
				}
			}
		}

		public virtual __Array Children
		{
			get
			{
				_Library.Functions.DebugOutput("ERROR: Must be overwritten");
				return null;
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void SortChildren(params __Usual[] _)
		{
			// The base version only prints a message and does not reorder anything.
			Functions.QOut("WindowCacheObject:SortChildren() must be implemented by its subclasses.");
			return;
		}

		#endregion

	}
}
