/*
 * Holds one occurrence of an offered article in a room under an agreement, stored as a row of
 * agreement_occurrence. The constructor takes the room id from the occurs-in item and, when a
 * query is given, the agreement id from the query's current row. The QuantityOption and RoomId
 * setters mark the object changed only when the value differs. Save picks a single statement from
 * the new, deleted and changed flags: an insert with an id drawn from a sequence, a delete, an
 * update, or nothing at all.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class AgreementOccurrence : PurchaseOccurrence
    {
        /// <summary>
        /// Written to agreement_id only when a new row is inserted; the update statement leaves
        /// that column alone.
        /// </summary>
        protected int nAgreementId;
        protected int nQuantityOption;
        /// <summary>
        /// Held as a usual because it is read by name from the occurs-in object's ID.
        /// </summary>
        protected Vulcan.__Usual nRoomId;

        public AgreementOccurrence(Vulcan.__Usual oItem, Vulcan.__Usual oOccursIn, Vulcan.__Usual oProject, 
                Vulcan.__Usual oQuery, EquipmentListType oListType) : 
                base((DBItem)Vulcan.__Usual.ToObject(oItem), (DBItem)Vulcan.__Usual.ToObject(oOccursIn), (Project)Vulcan.__Usual.ToObject(oProject), (SQLQuery)Vulcan.__Usual.ToObject(oQuery), 
                        oListType)
        {
            // The ID is read by name rather than through a typed property, so any occurs-in object
            // with an ID member works here.
            nRoomId = VulcanRTFuncs.Functions.IVarGet((object)Vulcan.__Usual.ToObject(oOccursIn), (Vulcan.__Symbol)new Vulcan.__Symbol("ID"));
            // With no query, the agreement id stays 0 until AgreementId is set.
            if (!VulcanRTFuncs.Functions.Empty(oQuery))
            {
                SQLQuery tmpoQuery = (SQLQuery)Vulcan.__Usual.ToObject(oQuery);
                nAgreementId = (int)tmpoQuery.FieldGetByName("agreement_id");
            }
        }

        public virtual int AgreementId
        {
            set
            {
                nAgreementId = value;
            }
        }

        public virtual OfferedArticle OfferedArticle
        {
            set
            {
                this.oItem = value;
            }
        }

        public virtual int QuantityOption
        {
            get
            {
                int Return = (int)0;
                
                Return = (int)this.nQuantityOption;
                
                return Return;
            }
            set
            {
                // Assigning the same value leaves lHasChanged as it was, so Save can skip the
                // update.
                if (value != nQuantityOption)
                {
                    this.lHasChanged = true;
                    nQuantityOption = value;
                }
            }
        }

        /// <summary>
        /// Reads nothing from the query and always returns false; the state comes from the
        /// constructor and the setters instead.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            bool Return = false;
            return Return;
        }

        public override bool Save()
        {
            SQLQuery tmpoQuery;
            
            bool lReturn = true;
            
            // A record deleted before it was ever saved has no row, so there is nothing to write.
            if (lNew && lDeleted)
            {
                return true;
            }
            if (lNew)
            {
                // The id of the new row is drawn from the purchase occurrence sequence before the
                // insert, so this object knows its own id. If that query fails, it is closed and
                // Save returns false.
                tmpoQuery = new SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new Vulcan.__Array(new Vulcan.__Usual[] {
                                    (string)"purchase_occurrence_occurrence_id_seq"}));
                if (!tmpoQuery.Success)
                {
                    tmpoQuery.Close();
                    return false;
                }
                // Column 1 is the single value that nextval returns.
                nID = (int)tmpoQuery.FieldGet(1);
                // oItem must be an OfferedArticle at this point. An unsaved article is saved first
                // so that its ID exists for offered_article_id.
                OfferedArticle offeredArticle = (OfferedArticle)(object)oItem;
                if (offeredArticle.IsNew)
                {
                    offeredArticle.Save();
                }
                // The second array pairs one flag with each value, in the same order. Here only
                // the owner value is flagged.
                tmpoQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO agreement_occurrence(occurrence_id, agreement_id, tender_id, quantity, quantity_option, room_id, offered_article_id, owner) VALUES (?,?,?,?,?,?,?,?)", new Vulcan.__Array(new Vulcan.__Usual[] {
                                    nID, 
                                    nAgreementId, 
                                    offeredArticle.TenderId, 
                                    nQuantity, 
                                    nQuantityOption, 
                                    nRoomId, 
                                    ((DBRecord)offeredArticle).ID, 
                                    cOwner}), new Vulcan.__Array(new Vulcan.__Usual[] {
                                    false, 
                                    false, 
                                    false, 
                                    false, 
                                    false, 
                                    false, 
                                    false, 
                                    true}));
                
                // The flags are cleared only when the insert succeeded.
                if (tmpoQuery.Success)
                {
                    this.lNew = false;
                    this.lHasChanged = false;
                }
            }
            else
            {
                // A deleted record that was never saved has already returned above.
                if (lDeleted)
                {
                    // An existing row marked deleted is removed by its occurrence id alone.
                    tmpoQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM agreement_occurrence WHERE occurrence_id=?", new Vulcan.__Array(new Vulcan.__Usual[] {
                                        nID}));
                }
                else
                {
                    if (this.lHasChanged)
                    {
                        // The update rewrites the room, both quantities, the owner and the offered
                        // article; the agreement and tender columns stay as they were. Only
                        // room_id and owner are flagged in the second array.
                        tmpoQuery = new SQLQuery(this.oProject.Connection, "UPDATE agreement_occurrence SET room_id=?, quantity=?, quantity_option=?, owner=?, offered_article_id=? WHERE occurrence_id=?", new Vulcan.__Array(new Vulcan.__Usual[] {
                                            nRoomId, 
                                            nQuantity, 
                                            nQuantityOption, 
                                            cOwner, 
                                            ((DBRecord)oItem).ID, 
                                            nID}), new Vulcan.__Array(new Vulcan.__Usual[] {
                                            true, 
                                            false, 
                                            false, 
                                            true, 
                                            false, 
                                            false}));
                        // The flag is cleared only when the update succeeded.
                        if (tmpoQuery.Success)
                        {
                            this.lHasChanged = false;
                        }
                    }
                    else
                    {
                        // An existing record that has not changed runs no query and counts as
                        // success.
                        return true;
                    }
                }
            }
            // The result of whichever insert, delete or update ran is returned, and that query is
            // closed here.
            lReturn = tmpoQuery.Success;
            tmpoQuery.Close();
            return lReturn;
        }

        public virtual int RoomId
        {
            set
            {
                // The new int is compared as a usual with the stored room id; an equal value
                // leaves the changed flag untouched.
                if ((Vulcan.__Usual)value != nRoomId)
                {
                    this.lHasChanged = true;
                    nRoomId = (Vulcan.__Usual)value;
                }
            }
        }

    }
}
