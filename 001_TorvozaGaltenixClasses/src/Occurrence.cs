/*
 * Base for records that tie an item to the item it occurs in under an equipment list type; each
 * one starts with ID 0 and is flagged as neither new, deleted nor changed. Save does nothing and
 * returns false. Status text is chosen from the new, changed and deleted flags in that order of
 * priority, while the numeric status and sub-status are set from outside and read back as icon
 * indexes.
 */
namespace Torvoza.Galtenix.Classes
{
	public abstract class Occurrence : DBItem
	{
		// Fields
		protected DBItem oItem;
		protected DBItem oOccursIn;
		protected EquipmentListType oListType;

		protected int nStatus;
		protected int nSubStatus;

		// Methods & Access
		public Occurrence(DBItem oItem, DBItem oOccursIn, EquipmentListType oListType, Project oProject)
			: base(0, oProject)
		{
			this.oItem = oItem;
			this.oOccursIn = oOccursIn;
			this.oListType = oListType;

			lNew = false;
			lDeleted = false;
			lHasChanged = false;
		}

		public virtual bool DELETED
		{
			set
			{
				// The deleted flag changes only when the value differs and Editable allows it;
				// otherwise the assignment is silently dropped.
				if (value != lDeleted && this.Editable)
				{
					lDeleted = value;
				}
			}
		}

		public new virtual int ID
		{
			get { return base.ID; }
			// Writes the inherited field directly, while the getter reads back through base.ID.
			set { nID = value; }
		}

		public virtual EquipmentListType ListType
		{
			get { return this.oListType; }
		}

		public virtual string EquipmentListName
		{
			get { return oListType != null ? oListType.Name : ""; }
		}

		public virtual DBItem Item
		{
			get { return oItem; }
		}

		public virtual DBItem OccursIn
		{
			get { return oOccursIn; }
		}

		public virtual int OverlayIconIndex
		{
			get { return this.nSubStatus; }
		}

		public override bool Save()
		{
			return false;
		}

		public virtual string Status
		{
			get
			{
				if (IsNew)
				{
					return Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW");
				}
				else if (HasChanged)
				{
					return Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGED");
				}
				else if (IsDeleted)
				{
					return Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETED");
				}
				else
				{
					return "";
				}
			}
			// An occurrence keeps no status text of its own; the kinds that do override this.
			set
			{
			}
		}

		public virtual int StatusIconIndex
		{
			get { return this.nStatus; }
		}

		public virtual int StatusIndex
		{
			get { return this.nStatus; }
			set { nStatus = value; }
		}

		public virtual int SubStatusIndex
		{
			set { nSubStatus = value; }
		}
	}
}
