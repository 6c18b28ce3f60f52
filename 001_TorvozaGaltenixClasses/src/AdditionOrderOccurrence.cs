/*
 * Persists one addition order occurrence of an offered article. Save picks insert, delete, update
 * or nothing from the lNew, lDeleted and lHasChanged flags, checked in that order. Insert draws a
 * new ID from a sequence, saves a new offered article first so its ID exists, and then writes the
 * row. The write-only OrderId and AgreementId setters supply keys that only the insert uses, so
 * they must be set before the first Save.
 */
using Vulcan;
using VulcanRTFuncs;
using Npgsql;
using VulcanRT;
using Library;

namespace Torvoza.Galtenix.Classes
{
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  public class AdditionOrderOccurrence : OrderOccurrence
  {
        /// <summary>The occurrence of oItem in oOccursIn, read from the current row of oQuery when one is given.</summary>
        public AdditionOrderOccurrence(DBItem oItem, DBItem oOccursIn, Project oProject, SQLQuery oQuery)
            : base(new Vulcan.__Usual((object)oItem), new Vulcan.__Usual((object)oOccursIn), new Vulcan.__Usual((object)oProject), new Vulcan.__Usual((object)oQuery), null)
        {
        }


		public virtual int AgreementId {
			set { nAgreementId = value; }
		}

    public override bool Save() {
      SQLQuery oQuery;
      // A new occurrence deleted before it was saved has no row, so nothing is written.
      if (lNew && lDeleted) {
        return true;
      }
      if (lNew) {
        oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array { "purchase_occurrence_occurrence_id_seq" });
        if (!oQuery.Success) {
          oQuery.Close();
          return false;
        }

        // The ID is taken before the insert, so a retry after a failed insert draws a fresh ID.
        nID = (int)oQuery.FieldGet(1);

				// The occurrence's item must be an OfferedArticle, or this cast throws.
				var oa = (OfferedArticle)oItem;
				// Save OA before inserting new occurrence:
				if (oa.IsNew) {
					oa.Save();
				}

				// The flag array pairs one flag with each parameter, and only owner's is set, as
				// in the update below.
				oQuery = new SQLQuery(oProject.Connection, "INSERT INTO addition_order_occurrence(occurrence_id, order_id, agreement_id, tender_id, quantity, room_id, offered_article_id, owner) VALUES (?,?,?,?,?,?,?,?)",
					new __Array { nID, nOrderId, nAgreementId, oa.TenderId, nQuantity, nRoomId, oa.ID, cOwner },
					new __Array { false, false, false, false, false, false, false, true });

        if (oQuery.Success) {
          lNew = false;
          lHasChanged = false;
        }

      } else if (lDeleted) {
        // A successful delete leaves lDeleted set, so another Save issues the delete again.
        oQuery = new SQLQuery(oProject.Connection, "DELETE FROM addition_order_occurrence WHERE occurrence_id=? ", new __Array { nID });
      } else if (lHasChanged) {
        // only changes in this table are changes in quantity etc
        oQuery = new SQLQuery(oProject.Connection, "UPDATE addition_order_occurrence SET room_id=?, quantity=?, owner=? WHERE occurrence_id=?", new __Array { nRoomId, nQuantity, cOwner, nID }, new __Array { false, false, true, false });
        if (oQuery.Success) {
          lHasChanged = false;
        }
      } else {
        return true;
      }

      // The delete and update paths share this exit, which reports their query's outcome.
      var success = oQuery.Success;
      oQuery.Close();
      return success;
    }

		public virtual int OrderId {
			set { nOrderId = value; }
		}
	}
}
