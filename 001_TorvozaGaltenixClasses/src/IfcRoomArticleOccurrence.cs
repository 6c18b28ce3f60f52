/*
 * Exposes an article occurrence in a room as flat values for display or export, each falling back
 * to an empty string, false or a zero float when the article or the containing item is missing.
 * Most values are read through the base class's Article, the name comes from the stored item, and
 * the room values come from the containing item. The element array is assigned from outside, and
 * its length is reported as the drawn count.
 */
namespace Torvoza.Galtenix.Classes
{
	public class IfcRoomArticleOccurrence : RoomArticleOccurrence
	{
		protected Vulcan.__Array aIfcElements;

		public IfcRoomArticleOccurrence(DBItem oItem, DBItem oOccursIn, EquipmentListType oListType, Project oProject)
			: base(oItem, oOccursIn, oListType, oProject)
		{
		}

		// Properties
		public virtual string ArticleBipText
		{
			get { return this.Article != null ? this.Article.BIPText : ""; }
		}

		public virtual string ArticlePriceReference
		{
			get { return this.Article != null ? this.Article.PriceReference : ""; }
		}

		public virtual string ArticleToBeDrawnText
		{
			get { return this.Article != null ? this.Article.ToBeDrawnText : ""; }
		}

		public virtual string RoomProjectName
		{
			get
			{
				Room oRoom;
				if (oOccursIn != null)
				{
					// The containing item is cast straight to Room, so any other DBItem kind here
					// makes this getter throw InvalidCastException.
					oRoom = (Room)(object)oOccursIn;
					return oRoom.ProjectName;
				}
				return "";
			}
		}

		public virtual bool ArticleToBeDrawn
		{
			get { return this.Article != null ? this.Article.ToBeDrawn : false; }
		}

		public virtual string ArticleBudgetGroup
		{
			get { return this.Article != null ? this.Article.BudgetGroup : ""; }
		}

		public virtual string ArticleName
		{
			get { return oItem != null ? oItem.Name : ""; }
		}

		public virtual Vulcan.__VOFloat ArticlePrice
		{
			// A zero VOFloat keeps the result numeric when no article is attached.
			get { return this.Article != null ? (Vulcan.__VOFloat)this.Article.Price : new Vulcan.__VOFloat(0d, 0, 0); }
		}

		public virtual string ArticleBimID
		{
			get { return this.Article != null ? this.Article.BimID : ""; }
		}

		public virtual string ArticleResponsibility
		{
			get { return this.Article != null ? this.Article.Responsibility : ""; }
		}

		public virtual Vulcan.__Array IfcElements
		{
			get { return aIfcElements; }
			set { aIfcElements = value; }
		}

		// Properties - Read only
		public virtual int NoDrawn
		{
			// The checked cast throws OverflowException instead of wrapping if the count exceeds
			// int range.
			get { return checked((int)VulcanRTFuncs.Functions.ALen(aIfcElements)); }
		}

		public virtual string RoomFunctionNumber
		{
			// Only the containing item is null-checked before the Room property is read.
			get { return oOccursIn != null ? this.Room.RoomFunctionNumber : ""; }
		}

		public virtual string RoomName
		{
			get { return oOccursIn != null ? this.Room.Name : ""; }
		}
	}
}
