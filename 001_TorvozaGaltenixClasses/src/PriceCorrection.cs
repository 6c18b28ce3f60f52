/*
 * A price correction row belonging to one offered article. The Comment, Currency and Value setters
 * flag a change only when the new value differs. Load fills the fields and clears the change flag.
 * Save picks insert, delete, update or nothing from lNew, lDeleted and lHasChanged, checked in
 * that order, and clears the change flag after any successful write.
 */
using Vulcan;
using Npgsql;
using Library;

namespace Torvoza.Galtenix.Classes {
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  public class PriceCorrection : DBRecord {

    // OfferedArticle object
    protected OfferedArticle oOfferedArticle;
    protected __VOFloat nValue = 0;
    protected string cComment = "";
    protected string cCurrency = "";


		public virtual string Comment {
			get { return cComment; }
			set {
				// Setting the current text again leaves the object unchanged, so Save issues no
				// update.
				if (!Functions.StrEquals(value, cComment)) {
					cComment = value;
					lHasChanged = true;
				}
			}
		}

		public virtual string Currency {
			get { return cCurrency; }
			set {
				if (!Functions.StrEquals(value, cCurrency)) {
					cCurrency = value;
					lHasChanged = true;
				}
			}
		}



    public PriceCorrection(OfferedArticle oOfferedArticle, int nId, Project oProject) : base(nId, oProject) {
      this.oOfferedArticle = oOfferedArticle;

    }

		public virtual __VOFloat Value {
      get { return nValue; }
			set {
				if (value != nValue) {
					nValue = value;
					lHasChanged = true;
				}
			}
    }

    /*
 * Load
 * Params: SQLQuery from query result
 * Loads object from db resultset
 */
    public override bool Load(SQLQuery oQuery) {

      // An empty query returns false and leaves the fields untouched.
      if (VulcanRTFuncs.Functions.Empty(oQuery)) {
        return false;
      }

			cComment = Functions.FromDBToString(oQuery.FieldGetByName("comment"));
			nValue = Functions.FromDBToFloat(oQuery.FieldGetByName("value"));
			cCurrency = Functions.FromDBToString(oQuery.FieldGetByName("currency"));

			// Freshly loaded values match the database, so the object is not treated as changed.
			lHasChanged = false;
      return true;
    }


    /*
    * Save
    * Saves object (if new, deleted or changed)
    */

    public override bool Save() {
      SQLQuery oQuery;

      if (lNew)  {
        // The ID comes from the sequence before the insert, so nID is known to the caller after a
        // successful Save.
        oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array { "price_correction_id_seq"}, false);
        if (!oQuery.Success) {
          oQuery.Close();
          return false;
        }
        nID = Functions.FromDBToInt(oQuery.FieldGet(1));
        oQuery.Close();
				oQuery = new SQLQuery(oProject.Connection, "INSERT INTO price_correction (id, offered_article_id, comment, value, currency) VALUES (?,?,?,?,?)",
					new __Array { nID, oOfferedArticle.ID, cComment, nValue, cCurrency },
					new __Array { false, false, true, false, false });
        // A failed insert leaves lNew true, so the next Save retries with a fresh sequence ID.
        lNew = !oQuery.Success;
      } else if (lDeleted) {
        // A successful delete leaves lDeleted set, so a later Save repeats the delete.
        oQuery = new SQLQuery(oProject.Connection, "DELETE FROM price_correction WHERE id = ?", new __Array { nID }, false);
      } else if (lHasChanged) {
				oQuery = new SQLQuery(oProject.Connection, "UPDATE price_correction SET comment=?, value=?, currency=? WHERE id=?", 
					new __Array { cComment, nValue, cCurrency, ID }, 
					new __Array { true, false,false,false });
      } else {
        return true;
      }

      if (!oQuery.Success) {
        oQuery.Close();
        return false;
      }
      // This is reached after a successful insert, delete or update, and it clears the change flag
      // in each of those cases.
      lHasChanged = false;
      oQuery.Close();
      return true;
    }
  }
}
