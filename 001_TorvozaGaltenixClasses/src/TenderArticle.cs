/*
 * Represents an article as it appears in one tender: general article data from the Article base
 * plus the tender-specific name, price, lifetime, comments, conclusion and evaluation note from
 * the tender_article row. Load reads the base data and then LoadPartly, which either uses the
 * caller's query row or runs its own query keyed on article id and tender id. OfferedArticles,
 * EvaluationMatrix and Occurrences run new SQL on every read and return Vulcan arrays.
 * OfferedArticles also fills each offered article's evaluation values through
 * _LoadEvaluationMatrixValues, matched by the private OfferedArticleIdBlock. Save writes only
 * tender_article columns, and only when something changed.
 */
namespace Torvoza.Galtenix.Classes {
    using global::System;

    public class TenderArticle : global::Torvoza.Galtenix.Classes.Article {
        /// <summary>
        /// The tender article of the current row of oQuery (article_id) in the tender oTender;
        /// with lLoad the row is read into it.
        /// </summary>
        public TenderArticle(Project oProject, global::SQLQuery oQuery, LevelItem oTender, bool lLoad)
            : base(oQuery == null ? 0 : global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("article_id")), oProject, oQuery, false) {
            // The tender arrives as a LevelItem and is cast to Tender, so a LevelItem of another
            // kind makes the cast throw. The base is built with false and reads nothing. With
            // lLoad, this.Load reads base and tender_article columns from the same current row,
            // which must then carry the aliases LoadPartly asks for (ta_price, ta_name, lifetime
            // and the rest).
            this.oTender = (global::Torvoza.Galtenix.Classes.Tender)oTender;
            if (lLoad) {
                this.Load(oQuery);
            }
        }

        /// <summary>
        /// Unwraps a tender passed as a Vulcan usual and forwards to the LevelItem constructor.
        /// </summary>
        public TenderArticle(Project oProject, global::SQLQuery oQuery, Vulcan.__Usual uTender, bool lLoad)
            : this(oProject, oQuery, (LevelItem)Vulcan.__Usual.ToObject(uTender), lLoad) {
        }

        /// <summary>
        /// Positional Clipper-style entry point: a[0] to a[2] are required and cast in order, and
        /// lLoad is false when no fourth argument is given.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject", "oQuery", "oTender", "lLoad" })]
        public TenderArticle(params Vulcan.__Usual[] a)
            : this((Project)Vulcan.__Usual.ToObject(a[0]), (global::SQLQuery)Vulcan.__Usual.ToObject(a[1]), (LevelItem)Vulcan.__Usual.ToObject(a[2]), a.Length > 3 && (bool)a[3]) {
        }

        /// <summary>
        /// The article nArticleId as a tender article of oTender; with lLoad the article's row is read,
        /// and its tender_article row too when a tender is given (without one there is none to read).
        /// </summary>
        public TenderArticle(Project oProject, int nArticleId, LevelItem oTender, bool lLoad)
            : base(nArticleId, oProject) {
            this.oTender = (global::Torvoza.Galtenix.Classes.Tender)oTender;
            if (lLoad) {
                if (oTender == null) {
                    base.Load(null);
                } else {
                    this.Load(null);
                }
            }
        }

        
        /// <summary>
        /// The owning tender; LoadPartly without a query, Save, the evaluation matrix, occurrences
        /// and offered articles all read its ID, so it must be set before any of them runs.
        /// </summary>
        protected global::Torvoza.Galtenix.Classes.Tender oTender;
        
        protected int nLifetime;
        
        protected string cProgressComment;
        
        protected string cConclusion;
        
        protected string cLifeTimeComment;
        
        protected string cEvaluationNote;
        /// <summary>
        /// Fills evaluation-matrix values into offered articles already built by OfferedArticles.
        /// One query returns a row per top-level offered article and criterion for this article and
        /// tender, ordered by offered_article_id then criteria, so each offered article's rows are
        /// consecutive. Because the WHERE tests tem columns, offered articles without criteria for
        /// this article produce no rows, and em columns are NULL where no value is stored. A failed
        /// query returns quietly and leaves the articles untouched.
        /// </summary>
        public virtual void _LoadEvaluationMatrixValues(global::Vulcan.__Array aOfferedArticlesArray) {
            int nOfferedArticleId = 0;
            global::SQLQuery oQuery = null;
            global::Torvoza.Galtenix.Classes.OfferedArticle oOa = null;
            int nFoundOa = 0;
            oQuery = new global::SQLQuery(this.oProject.Connection, @"SELECT tem.criteria, tem.weight, em.value, em.comment, oa.offered_article_id FROM offered_article oa LEFT JOIN tender_article_evaluation_matrix_criteria tem ON (oa.tender_id=tem.tender_id AND oa.article_id = tem.article_id) LEFT JOIN evaluation_matrix em ON (tem.tender_id=em.tender_id and tem.article_id=em.article_id and tem.criteria=em.criteria AND em.offered_article=oa.offered_article_id) WHERE tem.article_id=? AND tem.tender_id=? AND oa.part_of IS NULL ORDER BY oa.offered_article_id, tem.criteria", new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                            this.nID,
                            this.oTender.ID}), false);
            if (!oQuery.Success) {
                oQuery.Close();
                return;
            }
            for (int luSubsNo = 1; (luSubsNo <= global::VulcanRTFuncs.Functions.ALen(aOfferedArticlesArray)); luSubsNo = (luSubsNo + 1)) {
                oOa = ((global::Torvoza.Galtenix.Classes.OfferedArticle)(global::Vulcan.__Usual.ToObject(aOfferedArticlesArray.__GetElement((luSubsNo - 1)))));
                global::Library.Functions.DebugOutput(new global::Vulcan.__Usual[] {
                                "OfferedArticle: ",
                                oOa.ID});
            }
            global::Library.Functions.DebugOutput(new global::Vulcan.__Usual[] {
                        oQuery.RowCount});
            global::Library.Functions.DebugOutput(new global::Vulcan.__Usual[] {
                        @"SELECT tem.criteria, tem.weight, em.value, em.comment, oa.offered_article_id FROM offered_article oa LEFT JOIN tender_article_evaluation_matrix_criteria tem ON (oa.tender_id=tem.tender_id AND oa.article_id = tem.article_id) LEFT JOIN evaluation_matrix em ON (tem.tender_id=em.tender_id and tem.article_id=em.article_id and tem.criteria=em.criteria AND em.offered_article=oa.offered_article_id) WHERE tem.article_id=? AND tem.tender_id=? AND oa.part_of IS NULL ORDER BY oa.offered_article_id, tem.criteria"});
            // Each row is matched to an array element by ID through AScan, which gives a 1-based
            // position, or 0 when no element matches.
            while ((oQuery.EOF == false)) {
                nOfferedArticleId = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id"));
                nFoundOa = ((int)(global::VulcanRTFuncs.Functions.AScan(new global::Vulcan.__Usual[] {
                                aOfferedArticlesArray,
                                (global::Vulcan.__Usual)(global::Vulcan.Codeblock)new OfferedArticleIdBlock(nOfferedArticleId)})));
                // A row with no matching offered article is logged and skipped, so the remaining
                // rows still load.
                if ((nFoundOa == 0)) {
                    global::Library.Functions.DebugOutput(new global::Vulcan.__Usual[] {
                                "ERROR: unable to find offeredarticle for item. offered_article_id, articleid, tenderid: ",
                                nOfferedArticleId,
                                this.nID,
                                this.oTender.ID});
                    oQuery.Skip(1);
                    continue;
                }
                // This branch calls no Skip, so moving the cursor past the matched rows is left to
                // OfferedArticle.LoadEvaluationMatrixValues; the loop ends only when the query
                // reaches EOF.
                oOa = ((global::Torvoza.Galtenix.Classes.OfferedArticle)(global::Vulcan.__Usual.ToObject(aOfferedArticlesArray.__GetElement((nFoundOa - 1)))));
                oOa.LoadEvaluationMatrixValues(oQuery);
            }
            oQuery.Close();
        }
        
        public virtual string Conclusion {
            get {
                string result = this.cConclusion;
                return result;
            }
            set {
                // Only a value that StrEquals finds different from the stored text sets
                // lHasChanged; the other string setters below work the same way.
                if ((global::Library.Functions.StrEquals(value, this.cConclusion) == false)) {
                    this.cConclusion = value;
                    this.lHasChanged = true;
                }
            }
        }
        /// <summary>
        /// Lists the criteria and weights defined for this article in its tender, ordered by
        /// criteria, as EvaluationMatrixRecord objects with no id, a value of 0 and an empty
        /// comment, not tied to any offered article. Returns null when the query fails but an empty
        /// array when there are no criteria, so callers must handle both.
        /// </summary>
        public virtual global::Vulcan.__Array EvaluationMatrix {
            get {
                global::Vulcan.__Array result = default(global::Vulcan.__Array);
                global::Vulcan.__Array aArray = new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                        });
                global::Torvoza.Galtenix.Classes.EvaluationMatrixRecord oEvaluationMatrixRecord = null;
                global::SQLQuery oQuery = new global::SQLQuery(this.oProject.Connection, "SELECT tem.criteria, tem.weight FROM tender_article_evaluation_matrix_criteria tem WHERE tem.article_id=? AND tem.tender_id=? ORDER BY tem.criteria", new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                                this.nID,
                                this.Tender.ID}), false);
                if (!oQuery.Success) {
                    oQuery.Close();
                    result = null;
                    return result;
                }
                while ((oQuery.EOF == false)) {
                    oEvaluationMatrixRecord = new global::Torvoza.Galtenix.Classes.EvaluationMatrixRecord(global::Vulcan.__Usual._NIL, oQuery.FieldGetByName("criteria"), global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("weight")), 0, "", this.oProject);
                    global::VulcanRTFuncs.Functions.AAdd(aArray, oEvaluationMatrixRecord);
                    oQuery.Skip(1);
                }
                oQuery.Close();
                result = aArray;
                return result;
            }
        }
        public virtual string EvaluationNote {
            get {
                string result = this.cEvaluationNote;
                return result;
            }
            set {
                if ((global::Library.Functions.StrEquals(value, this.cEvaluationNote) == false)) {
                    this.cEvaluationNote = value;
                    this.lHasChanged = true;
                }
            }
        }
        /// <summary>
        /// Article number and name joined by " - ": "12.4" and "Chair" give "12.4 - Chair"; when
        /// the article was loaded with a tender, both values come from LoadPartly.
        /// </summary>
        public virtual string Label {
            get {
                string cLabel = this.cArticleNumber+" - "+this.cName;
                return cLabel;
            }
        }
        /// <summary>
        /// Passes straight through to Article's Price; the tender-specific value arrives through
        /// nPrice, which LoadPartly fills from ta_price.
        /// </summary>
        public override double Price {
            get {
                double result = base.Price;
                return result;
            }
            set {
                base.Price = value;
            }
        }
        /// <summary>
        /// Reads the article data through the base and then the tender_article data. The result is
        /// true even when LoadPartly fails, for example when the tender has no row for this
        /// article.
        /// </summary>
        public override bool Load(global::SQLQuery oQueryIn) {
            base.Load(oQueryIn);
            this.LoadPartly(oQueryIn);
            bool lRet = true;
            return lRet;
        }
        
        public virtual int Lifetime {
            get {
                int result = this.nLifetime;
                return result;
            }
            set {
                if ((value != this.nLifetime)) {
                    this.nLifetime = value;
                    this.lHasChanged = true;
                }
            }
        }
        public virtual string LifeTimeComment {
            get {
                string result = this.cLifeTimeComment;
                return result;
            }
            set {
                if ((global::Library.Functions.StrEquals(value, this.cLifeTimeComment) == false)) {
                    this.cLifeTimeComment = value;
                    this.lHasChanged = true;
                }
            }
        }
        /// <summary>
        /// A null or empty oQueryIn makes the method query tender_article joined with article by
        /// this article id and the tender's ID; it then returns false, with nothing changed, if
        /// that query fails or finds no row. A passed-in query is read at its current row without
        /// such checks and left open for the caller; only a query opened here is closed.
        /// </summary>
        public virtual bool LoadPartly(global::SQLQuery oQueryIn) {
            bool result = default(bool);
            bool lClose = false;
            if (global::VulcanRTFuncs.Functions.Empty(oQueryIn)) {
                oQueryIn = new global::SQLQuery(this.oProject.Connection, "SELECT a.article_func_no, a.bim_id,  ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion  FROM tender_article ta JOIN article a USING (article_id) WHERE ta.article_id=? AND ta.tender_id=?", new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                                this.nID,
                                this.oTender.ID}));
                if ((oQueryIn.Success == false) 
                            || (oQueryIn.EOF == true)) {
                    oQueryIn.Close();
                    result = false;
                    return result;
                }
                lClose = true;
            }
            // Article number and BIM id come from article, while price and name come from
            // tender_article and overwrite whatever the base set, so both reflect this tender.
            this.cArticleNumber = global::Library.Functions.FromDBToString(oQueryIn.FieldGetByName("article_func_no"));
            this.cBimID = global::Library.Functions.FromDBToString(oQueryIn.FieldGetByName("bim_id"));
            this.nPrice = ((double)(global::Library.Functions.FromDBToFloat(oQueryIn.FieldGetByName("ta_price"))));
            this.nLifetime = global::Library.Functions.FromDBToInt(oQueryIn.FieldGetByName("lifetime"));
            this.cLifeTimeComment = global::Library.Functions.FromDBToString(oQueryIn.FieldGetByName("lifetime_comment"));
            this.cConclusion = global::Library.Functions.FromDBToString(oQueryIn.FieldGetByName("conclusion"));
            this.cEvaluationNote = global::Library.Functions.FromDBToString(oQueryIn.FieldGetByName("note"));
            this.cProgressComment = global::Library.Functions.FromDBToString(oQueryIn.FieldGetByName("progress_comment"));
            this.cName = global::Library.Functions.FromDBToString(oQueryIn.FieldGetByName("ta_name"));
            if (lClose) {
                oQueryIn.Close();
            }
            result = true;
            return result;
        }
        /// <summary>
        /// Builds one TenderOccurrence per row of the purchase_occurrence function for this tender
        /// and project number, limited to this article and sorted by room function number. Each
        /// occurrence carries a Room filled from the same row. A failed query gives an empty array.
        /// </summary>
        public override global::Vulcan.__Array Occurrences {
            get {
                global::Vulcan.__Array result = default(global::Vulcan.__Array);
                global::SQLQuery oQuery = null;
                global::Torvoza.Galtenix.Classes.TenderOccurrence oTenderOccurrence = null;
                global::Vulcan.__Array aOccurrences = new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                        });
                global::Torvoza.Galtenix.Classes.Room oRoom = null;
                string cAgreementText = "";
                // The offered_article subquery is DISTINCT on article and tender, so several
                // offers still join as at most one row and don't duplicate occurrences. Despite
                // its alias, offered_article_id holds that subquery's article id and is set only
                // when some offer exists.
                string cSql = @"SELECT r.id, r.name, r.room_func_no, r.arcitect_no,  p.occurrence_id as occurrence_id, p.equipment_list_type_id, p.tender_quantity as quantity, p.tender_quantity_option AS quantity_option, p.owner, p.quantity_id,  p.equipment_list_type_id, oa.article_id as offered_article_id, agreement_quantity AS aoc_quantity, ordered_quantity as oocc_quantity, ag.name as agreement_name, ag.no as agreement_no , order_count , consignation_count, received_quantity  FROM purchase_occurrence('tender',?,?) p  JOIN room r ON p.room_id = r.id   LEFT JOIN (SELECT DISTINCT article_id, tender_id FROM offered_article) AS oa ON (p.article_id=oa.article_id AND oa.tender_id=p.tender_id) LEFT JOIN agreement ag USING (agreement_id) WHERE p.article_id=?  ORDER BY r.room_func_no";
                oQuery = new global::SQLQuery(this.oProject.Connection, cSql, new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                                this.oTender.ID,
                                this.oProject.Number,
                                this.ID}));
                if (oQuery.Success == false) {
                    oQuery.Close();
                    result = aOccurrences;
                    return result;
                }
                while ((oQuery.EOF == false)) {
                    oRoom = new global::Torvoza.Galtenix.Classes.Room(((int)(oQuery.FieldGetByName("id"))), this.oProject, oQuery, false);
                    oRoom.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
                    oRoom.RoomFunctionNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
                    oRoom.ArcitectNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
                    oTenderOccurrence = new global::Torvoza.Galtenix.Classes.TenderOccurrence(new Vulcan.__Usual(this), new Vulcan.__Usual(oRoom), new Vulcan.__Usual(this.oProject), new Vulcan.__Usual(oQuery), this.oProject.RoomPreferencesManager.EquipmentListTypeByID(oQuery.FieldGetIntByName("equipment_list_type_id")));
                    oTenderOccurrence.Quantity = ((int)(oQuery.FieldGetByName("quantity")));
                    oTenderOccurrence.QuantityOption = ((int)(oQuery.FieldGetByName("quantity_option")));
                    oTenderOccurrence.Owner = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("owner"));
                    // Agreement text is set only when agreement_no isn't NIL: "A7" with the name
                    // "Frame" gives "A7 - Frame", and with an empty name just "A7".
                    if ((global::Vulcan.__Usual.__InexactNotEquals(oQuery.FieldGetByName("agreement_no"), global::Vulcan.__Usual._NIL) == true)) {
                        cAgreementText = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("agreement_name"));
                        oTenderOccurrence.AgreementNo = (global::Library.Functions.FromDBToString(oQuery.FieldGetByName("agreement_no")) + (((cAgreementText.Length == 0) ? "" : " - ")+cAgreementText));
                    }
                    // The first matching case sets the status, checked in this order: 10 when
                    // order and consignation counts are equal and something was received; 11 when
                    // anything is consigned and received; 5 when an ordered quantity exists; 4
                    // when an agreement quantity exists; 3 when an offer exists; otherwise 2. For
                    // example, order_count 2, consignation_count 1 and received 3 give 11, while
                    // counts of 2 and 2 give 10.
                    if ((global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) == global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count"))) 
                                && (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0)) {
                        oTenderOccurrence.StatusIndex = 10;
                    } else if (((global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count")) > 0) 
                                && (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0))) {
                        oTenderOccurrence.StatusIndex = 11;
                    } else if ((global::Vulcan.__Usual.__InexactNotEquals(oQuery.FieldGetByName("oocc_quantity"), global::Vulcan.__Usual._NIL) == true)) {
                        oTenderOccurrence.StatusIndex = 5;
                    } // Ordreantal
                    else if ((global::Vulcan.__Usual.__InexactNotEquals(oQuery.FieldGetByName("aoc_quantity"), global::Vulcan.__Usual._NIL) == true)) {
                        oTenderOccurrence.StatusIndex = 4;
                    } // Aftaleantal
                    else if ((global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")) > 0)) {
                        oTenderOccurrence.StatusIndex = 3;
                    }
                    else {
                        oTenderOccurrence.StatusIndex = 2;
                    }
                    global::VulcanRTFuncs.Functions.AAdd(aOccurrences, oTenderOccurrence);
                    oQuery.Skip(1);
                }
                oQuery.Close();
                result = aOccurrences;
                return result;
            }
        }
        /// <summary>
        /// Loads the top-level offered articles (part_of NULL) for this article in its tender,
        /// cheapest first by price converted to the base currency. Each row yields an Offer for its
        /// supplier and tender, and an OfferedArticle linked to that offer and to this tender
        /// article, which reads the rest of the row itself. A failed query gives an empty array. On
        /// success the evaluation values are filled by a second query, run after this one is
        /// closed.
        /// </summary>
        public virtual global::Vulcan.__Array OfferedArticles {
            get {
                global::Vulcan.__Array result = default(global::Vulcan.__Array);
                global::SQLQuery oQuery = null;
                global::Torvoza.Galtenix.Classes.OfferedArticle oArticle = null;
                global::Torvoza.Galtenix.Classes.Offer oOffer = null;
                global::Vulcan.__Array aArticles = new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                        });
                oQuery = new global::SQLQuery(this.oProject.Connection, @"SELECT oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value , o.supplier_id as supplier_id, s.name as supplier_name FROM offered_article oa JOIN offer o USING (supplier_id, tender_id) JOIN supplier s USING (supplier_id) LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) WHERE oa.tender_id=? AND oa.article_id=? AND oa.part_of IS NULL ORDER BY currency_calculated_price", new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                                this.Tender.ID,
                                this.nID}), false);
                if (oQuery.Success == false) {
                    oQuery.Close();
                    result = aArticles;
                    return result;
                }
                while ((oQuery.EOF == false)) {
                    // A separate Offer object is created for every row, even when several rows
                    // share a supplier.
                    oOffer = new global::Torvoza.Galtenix.Classes.Offer(oQuery.FieldGetByName("supplier_id"), oQuery.FieldGetByName("tender_id"), "", this.oProject,false);
                    oArticle = new global::Torvoza.Galtenix.Classes.OfferedArticle(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")), this.oProject, oOffer, this);
                    oArticle.SupplierName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_name"));
                    oArticle.Load(oQuery);
                    global::VulcanRTFuncs.Functions.AAdd(aArticles, oArticle);
                    oQuery.Skip(1);
                }
                oQuery.Close();
                this._LoadEvaluationMatrixValues(aArticles);
                result = aArticles;
                return result;
            }
        }
        /// <summary>
        /// Returns a new Article for the same id on every read, independent of this object; its
        /// values come from its own construction, not from the tender-specific data held here.
        /// </summary>
        public virtual global::Torvoza.Galtenix.Classes.Article PlannedArticle {
            get {
                global::Torvoza.Galtenix.Classes.Article pArticle = new global::Torvoza.Galtenix.Classes.Article(this.nID, this.oProject, null, true);
                return pArticle;
            }
        }
        public virtual string ProgressComment {
            get {
                string result = this.cProgressComment;
                return result;
            }
            set {
                if ((global::Library.Functions.StrEquals(value, this.cProgressComment) == false)) {
                    this.cProgressComment = value;
                    this.lHasChanged = true;
                }
            }
        }
        /// <summary>
        /// Returns true without touching the database when no property changed. Otherwise it
        /// updates this article's tender_article row for the tender with lifetime, lifetime
        /// comment, note, conclusion, progress comment and name, returns whether the update
        /// succeeded, and clears lHasChanged after the attempt.
        /// </summary>
        public override bool Save() {
            bool result = default(bool);
            global::SQLQuery oQuery = null;
            if (this.lHasChanged) {
                oQuery = new global::SQLQuery(this.oProject.Connection, "UPDATE tender_article SET lifetime=?, lifetime_comment=?, note=?, conclusion=?, progress_comment=?, name=? WHERE article_id=? AND tender_id=?", new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                                        this.nLifetime,
                                        this.cLifeTimeComment,
                                        this.cEvaluationNote,
                                        this.cConclusion,
                                        this.cProgressComment,
                                        this.cName,
                                        this.nID,
                                        this.oTender.ID}), new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                                        true,
                                        true,
                                        true,
                                        true,
                                        true,
                                        true,
                                        false,
                                        false}));
                result = oQuery.Success;
                this.lHasChanged = false;
                oQuery.Close();
            }
            else {
                result = true;
            }
            return result;
        }
        [global::Vulcan.Internal.ClipperCallingConvention(new string[] {
                    "cOptFlagNo"})]
        public virtual global::Vulcan.__Usual SaveDynamicFieldData(params global::Vulcan.__Usual[] a) {
            global::Vulcan.__Usual result = default(global::Vulcan.__Usual);
            global::Vulcan.__Usual cOptFlagNo = default(global::Vulcan.__Usual);
            if ((a != null) && (a.Length > 0)) {
                cOptFlagNo = a[0];
            }
            result = new global::Vulcan.__Usual(true);
            return result;
        }
        
        public virtual global::Torvoza.Galtenix.Classes.Tender Tender {
            get {
                global::Torvoza.Galtenix.Classes.Tender result = this.oTender;
                return result;
            }
        }
        /// <summary>
        /// Tender number and name joined by " - "; oTender must be set.
        /// </summary>
        public virtual string TenderDescription {
            get {
                string result = ((this.oTender.No + " - ") 
                            + this.oTender.Name);
                return result;
            }
        }
        /// <summary>
        /// Fixed localized label for the type, looked up under the LANG_TENDER_ARTICLE key.
        /// </summary>
        public virtual string TypeText {
            get {
                string result = global::Torvoza.Galtenix.Language.Language.GetLang("LANG_TENDER_ARTICLE");
                return result;
            }
        }
        
        /// <summary>
        /// One-parameter codeblock for AScan: it yields true when an element's ID instance variable
        /// equals the offered article id the block was built with.
        /// </summary>
        private sealed class OfferedArticleIdBlock : global::Vulcan.Codeblock {
            
            private int nOfferedArticleId;
            
            internal OfferedArticleIdBlock(int nOfferedArticleId) : 
                    base(1) {
                this.nOfferedArticleId = nOfferedArticleId;
            }
            
            private global::Vulcan.__Usual Matches(global::Vulcan.__Usual oa) {
                return ((global::Vulcan.__Usual)(global::VulcanRTFuncs.Functions.IVarGet(global::Vulcan.__Usual.ToObject(oa), "ID") == (global::Vulcan.__Usual)this.nOfferedArticleId));
            }
            
            /// <summary>
            /// Eval takes the first argument AScan passes, the array element, and returns the
            /// comparison as a usual.
            /// </summary>
            public override global::Vulcan.__Usual Eval(params global::Vulcan.__Usual[] a) {
                global::Vulcan.__Usual result = this.Matches(global::Vulcan.Codeblock._BlockArg(a, 0));
                return result;
            }
        }
    }
}
