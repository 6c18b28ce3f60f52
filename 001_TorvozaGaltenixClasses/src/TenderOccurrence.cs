/*
 * Represents one tender occurrence of an article, adding an option quantity and an agreement
 * number to the purchase occurrence it extends. The constructor unwraps its __Usual arguments and
 * casts them to the types the base expects. Save deletes the purchase_occurrence row by occurrence
 * ID when the object is marked deleted, and otherwise updates quantity, option quantity and owner
 * in tender_occurrence.
 */
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// The TenderOccurrence class.
	/// </summary>
	public class TenderOccurrence : PurchaseOccurrence
	{
		protected int nQuantityOption;
		protected string cAgreementNo = "";

		/// <summary>
		/// Each argument must hold an object of the cast type (DBItem, DBItem, Project, SQLQuery);
		/// an object of another type makes the cast throw.
		/// </summary>
		public TenderOccurrence(
				Vulcan.__Usual oItem
				, Vulcan.__Usual oOccursIn
				, Vulcan.__Usual oProject
				, Vulcan.__Usual oQuery
				, EquipmentListType oListType )
			: base(
				(DBItem) Vulcan.__Usual.ToObject(oItem)
				, (DBItem) Vulcan.__Usual.ToObject(oOccursIn)
				, (Project) Vulcan.__Usual.ToObject(oProject)
				, (SQLQuery) Vulcan.__Usual.ToObject(oQuery)
				, oListType
			)
		{
		}

		public virtual int QuantityOption
		{
			get
			{
				return nQuantityOption;
			}

			set
			{
				nQuantityOption = value;
			}
		}

		public override bool Load(SQLQuery oQuery)
		{
			bool lbResult = false;

			return lbResult;
		}

		public virtual string AgreementNo
		{
			get
			{
				return cAgreementNo;
			}

			set
			{
				cAgreementNo = value;
			}
		}

		public override bool Save()
		{
			SQLQuery oQuery;

			if (IsDeleted)
			{
				// A deleted occurrence returns the delete query's success without consulting the
				// change flag.
				oQuery = new SQLQuery( oProject.Connection
					,
					"DELETE FROM purchase_occurrence WHERE occurrence_id=? "
					,
					new Vulcan.__Array(new Vulcan.__Usual[] { nID })
				);

				bool lbResult = oQuery.Success;

				oQuery.Close();

				return lbResult;
			}

			// Quantity, option quantity and owner are written only when something changed; the
			// flag is cleared after a successful update so a second Save does nothing.
			if (lHasChanged)
			{
				oQuery = new SQLQuery( oProject.Connection
					,
					"UPDATE tender_occurrence SET quantity=?, quantity_option=?, owner=? WHERE occurrence_id=?"
					,
					new Vulcan.__Array(new Vulcan.__Usual[] { nQuantity, nQuantityOption, cOwner, nID })
					,
					new Vulcan.__Array(new Vulcan.__Usual[] { false, false, true, false })
				);

				if (!oQuery.Success)
				{
					return false;
				}

				lHasChanged = false;
			}

			// Reached when nothing changed or the update succeeded.
			return true;
		}

		public virtual TenderArticle TenderArticle
		{
			get
			{
				return (TenderArticle) oItem;
			}
		}

		public virtual int TenderId
		{
			get
			{
				// Relies on oItem being a TenderArticle; the cast in TenderArticle throws for any
				// other item.
				return TenderArticle.Tender.ID;
			}
		}
	}
}
