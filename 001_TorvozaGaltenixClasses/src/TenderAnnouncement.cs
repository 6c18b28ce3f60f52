/*
 * Holds one announcement of a tender (announcer, reference and date) and writes it to the
 * tender_announcement table. Property setters mark the object changed only when a value really
 * differs. Save picks insert, delete or update from the lNew and lDeleted flags it inherits from
 * DBItem. An insert first draws a new id from a database sequence and, once the row is in, locks
 * the owning Tender and saves it. Announcers stands apart from the stored row: it lists the names
 * a caller can choose from.
 */
namespace Torvoza.Galtenix.Classes {
    using global::System;

    public class TenderAnnouncement : global::Torvoza.Galtenix.Classes.DBItem {
        /// <summary>The announcement nId of the tender nTenderId (oTender when the caller has it).</summary>
        public TenderAnnouncement(global::Vulcan.__Usual nId, global::Vulcan.__Usual nTenderId, Project oProject, global::Torvoza.Galtenix.Classes.Tender oTender)
            : base(nId.IsNil ? 0 : global::Library.Functions.FromDBToInt(nId), oProject) {
            this.nTenderId = global::Library.Functions.FromDBToInt(nTenderId);
            // oTender stays null when the three-argument constructor is used; Save needs it only
            // after a successful insert of a new announcement.
            this.oTender = oTender;
        }

        public TenderAnnouncement(global::Vulcan.__Usual nId, global::Vulcan.__Usual nTenderId, Project oProject) : this(nId, nTenderId, oProject, null) {
        }

        
        protected string cAnnouncer;
        
        protected string cReference;
        
        protected int nTenderId;
        
        protected global::Vulcan.__VODate dAnnouncementDate;
        
        protected global::Torvoza.Galtenix.Classes.Tender oTender;
        public virtual global::Vulcan.__VODate AnnouncementDate {
            get {
                global::Vulcan.__VODate result = this.dAnnouncementDate;
                return result;
            }
            set {
                // Only a date that differs from the stored one sets lHasChanged, so assigning the
                // same value again leaves the object unchanged for Save; the other setters follow
                // the same rule.
                if ((this.dAnnouncementDate != value)) {
                    this.dAnnouncementDate = value;
                    this.lHasChanged = true;
                }
            }
        }
        
        public virtual int TenderId {
            get {
                int result = this.nTenderId;
                return result;
            }
            set {
                // Changing the tender id marks the object changed, but only the insert in Save
                // writes tender_id; the update branch leaves the stored tender_id as it is.
                if ((this.nTenderId != value)) {
                    this.nTenderId = value;
                    this.lHasChanged = true;
                }
            }
        }
        
        public virtual string Announcer {
            get {
                string result = this.cAnnouncer;
                return result;
            }
            set {
                if ((this.cAnnouncer != value)) {
                    this.cAnnouncer = value;
                    this.lHasChanged = true;
                }
            }
        }
        
        /// <summary>
        /// Runs a new query on every read and returns the name column of every tender_announcers
        /// row in name order, unrelated to this announcement's own Announcer; a failed query yields
        /// an empty array rather than null.
        /// </summary>
        public virtual global::Vulcan.__Array Announcers {
            get {
                global::Vulcan.__Array result = default(global::Vulcan.__Array);
                global::SQLQuery oQuery = null;
                global::Vulcan.__Array aOfficials = new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                        });
                oQuery = new global::SQLQuery(this.oProject.Connection, "SELECT * FROM tender_announcers ORDER BY name", new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                                }), false);
                if (oQuery.Success) {
                    while (!oQuery.EOF) {
                        global::VulcanRTFuncs.Functions.AAdd(aOfficials, oQuery.FieldGetByName("name"));
                        oQuery.Skip(1);
                    }
                    oQuery.Close();
                    result = aOfficials;
                }
                else {
                    oQuery.Close();
                    result = new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                                });
                }
                return result;
            }
        }
        public virtual string Reference {
            get {
                string result = this.cReference;
                return result;
            }
            set {
                if ((this.cReference != value)) {
                    this.cReference = value;
                    this.lHasChanged = true;
                }
            }
        }
        public override bool Load(global::SQLQuery oQuery) {
            bool result = default(bool);
            return result;
        }
        
        public override bool Save() {
            bool result = default(bool);
            global::SQLQuery oQuery = null;
            bool lOk = false;
            // For a new announcement an id is reserved from the sequence first, because the INSERT
            // supplies announcement_id explicitly.
            if (this.lNew) {
                oQuery = new global::SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                                "supplier_contact_id_seq"}));
                // If no id can be fetched, Save returns false at once; nothing has been written
                // and lNew stays true.
                if (!oQuery.Success) {
                    oQuery.Close();
                    result = false;
                    return result;
                }
                // nID is assigned before the insert runs, so after a failed insert the object
                // keeps this id but stays new, and the next Save draws another one.
                this.nID = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
                oQuery.Close();
                oQuery = new global::SQLQuery(this.oProject.Connection, "INSERT INTO tender_announcement (announcement_id, tender_id, announcer, reference, announcement_date) VALUES (?,?,?,?,?)", new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                                        this.nID,
                                        this.nTenderId,
                                        this.cAnnouncer,
                                        this.cReference,
                                        this.dAnnouncementDate}), new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                                        false,
                                        false,
                                        true,
                                        true,
                                        true}));
                // Only a successful insert locks the owning tender and saves it, so oTender must
                // be set for a new announcement.
                if (oQuery.Success) {
                    this.oTender.Locked = true;
                    this.oTender.Save();
                }
            }
            else if (this.lDeleted) {
                oQuery = new global::SQLQuery(this.oProject.Connection, "DELETE FROM tender_announcement WHERE announcement_id = ?", new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                                this.nID}), false);
            }
            else {
                oQuery = new global::SQLQuery(this.oProject.Connection, "UPDATE tender_announcement SET announcer=?, reference=?, announcement_date=? WHERE announcement_id=?", new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                                        this.cAnnouncer,
                                        this.cReference,
                                        this.dAnnouncementDate,
                                        this.nID}), new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                                        true,
                                        true,
                                        true,
                                        false}));
            }
            // All three branches end here: success clears lNew and lHasChanged, failure leaves
            // both flags as they were, and the query is closed either way.
            if (oQuery.Success) {
                this.lNew = false;
                lOk = true;
                this.lHasChanged = false;
            }
            oQuery.Close();
            result = lOk;
            return result;
        }
    }
}
