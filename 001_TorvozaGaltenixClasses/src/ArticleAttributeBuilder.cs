/*
 * Describes article attributes for searching, listing, importing and exporting. It also defines
 * search and export attributes that turn dynamic field metadata or extra joins into SQL fragments
 * and positional parameters. ArticleAttributeBuilder loads budget groups and tender groups from
 * the database once and caches them. It passes them as option lists to the descriptors that
 * _BuildAttribs returns. DynamicFieldSearchAttribute picks an operator class and data column
 * whenever a FieldCache is assigned, and its two subclasses reuse or overwrite that choice, so
 * FieldCache must be set before any where condition is built. ExportAttributeExtra carries a join
 * text whose placeholders are filled from its own parameter array.
 */
namespace Torvoza.Galtenix.Classes {
    using Vulcan;
    using Torvoza.Galtenix.Library;
    using static VulcanRTFuncs.Functions;
    using Language = Torvoza.Galtenix.Language.Language;

    /// <summary>
    /// Builds the article attribute list and caches two database-backed option lists used by it.
    /// FilterPurchaseData changes the purchase join, so it has to be set before _BuildAttribs runs.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class ArticleAttributeBuilder : AttributeBuilder {
        /// <summary>
        /// Cache for BudgetGroups; it stays unset until the property is first read.
        /// </summary>
        private __Array aBudgetGroups;

        /// <summary>
        /// Cache for TenderGroups, filled the same lazy way as aBudgetGroups.
        /// </summary>
        private __Array aTenderGroups;

        /// <summary>
        /// Read only by _BuildAttribs when it picks between the two purchase_occurrence join texts.
        /// </summary>
        private bool lFilterPurchaseData = false;

        public ArticleAttributeBuilder(Project oProject) : base(oProject) {
        }

        /// <summary>
        /// Each element is a two-item array {label, value}, for example the row no "21", name
        /// "Walls" gives {"21 - Walls", "21"}. Rows keep the database order by no.
        /// </summary>
        public virtual __Array BudgetGroups {
            get {
                __Array aResult;
                // Empty is true for an unset value and for an array with no elements. So when the
                // query fails or returns no rows, the cache stays empty and the next read queries
                // the database again.
                if (Empty((__Usual)this.aBudgetGroups)) {
                    SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM budget_group ORDER BY no", new __Array(new __Usual[0]), (__Usual)false);
                    // The cache is reset before reading, so a failed query still yields an empty
                    // array and not an unset value.
                    this.aBudgetGroups = new __Array(new __Usual[0]);
                    if (oQuery.Success) {
                        while (true) {
                            // Stops at end of result set; each pass reads the current row and then
                            // Skip(1) moves on.
                            if ((((cSQLSelect)oQuery).EOF ? 0 : 1) == 0) {
                                break;
                            }
                            // The label joins the number and the name; the value is the bare
                            // number, read a second time from the same row.
                            AAdd(this.aBudgetGroups, (__Usual)new __Array(new __Usual[]{global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("no")) + " - " + global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("name")), global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("no"))}));
                            ((cSQLSelect)oQuery).Skip(1);
                        }
                    }
                    ((cSQLSelect)oQuery).Close();
                }
                // After the first successful load, every read returns the same array instance.
                aResult = this.aBudgetGroups;
                return aResult;
            }
        }

        /// <summary>
        /// Single-letter table alias for articles; it matches the "a." used in the filtered
        /// purchase join below.
        /// </summary>
        internal override string ColumnPrefix => "a";

        /// <summary>
        /// Rows of type 'T' or 'S' only, each stored as {no, level_id}, so the visible text is the
        /// tender group number and the stored value is the level id.
        /// </summary>
        public virtual __Array TenderGroups {
            get {
                __Array aResult;
                if (Empty((__Usual)this.aTenderGroups)) {
                    // tendergroup_no is a database function applied per row; the query has no
                    // ORDER BY, so the order is whatever the database returns.
                    SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT level_id, tendergroup_no(level_id) as no FROM article_tender_structure WHERE type='T' OR type='S'", new __Array(new __Usual[0]), (__Usual)false);
                    this.aTenderGroups = new __Array(new __Usual[0]);
                    if (oQuery.Success) {
                        while (true) {
                            if ((((cSQLSelect)oQuery).EOF ? 0 : 1) == 0) {
                                break;
                            }
                            // Unlike BudgetGroups, the label is only the number, with no name
                            // appended.
                            AAdd(this.aTenderGroups, (__Usual)new __Array(new __Usual[]{global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("no")), global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("level_id"))}));
                            ((cSQLSelect)oQuery).Skip(1);
                        }
                    }
                    ((cSQLSelect)oQuery).Close();
                }
                aResult = this.aTenderGroups;
                return aResult;
            }
        }

        /// <summary>
        /// Plain flag with no side effect on set; it only matters if set before _BuildAttribs is
        /// called.
        /// </summary>
        public virtual bool FilterPurchaseData {
            get {
                bool lResult = this.lFilterPurchaseData;
                return lResult;
            }
            set {
                this.lFilterPurchaseData = value;
            }
        }

        public override string ExportPrefix { internal get { return "article"; } }

        internal override string SearchPrefix => "a";

        /// <summary>
        /// Returns a fresh array of attribute descriptors in display order. Conditional blocks
        /// depend on project settings and on FilterPurchaseData. SQL expressions use "XX." for the
        /// article table; other prefixes such as "n." and "ao." refer to their own aliases.
        /// </summary>
        internal override __Array _BuildAttribs() {
            int nGroup = 3;
            string cNkknPrefix = "";
            string cName = "";
            string cJoin = "";
            __Array aAttribs = new __Array(new __Usual[0]);
            __Array aJoinParams;
            AllAttribInfo oAttrib;

            // The descriptor is added first and changed afterwards. That works because the array
            // holds the same object reference, so later property changes still reach the list
            // entry.
            oAttrib = new AllAttribInfoBasic(Language.GetLang("LANG_ARTICLE_NO"), 1, new __Symbol("ARTICLENUMBER"), 10, "CP", "XX.article_func_no", "article_func_no", 3);
            AAdd(aAttribs, oAttrib);
            oAttrib.CanImportAttribute = false;
            AAdd(aAttribs, new AllAttribInfoBasic(Language.GetLang("LANG_NAME"), 3, new __Symbol("NAME"), 28, "C", "XX.name", "", 3));
            AAdd(aAttribs, new AllAttribInfoBasic(Language.GetLang("LANG_BIM_ID"), 4, new __Symbol("_BIMID"), 10, "C", "XX.bim_id", "", 3));
            AAdd(aAttribs, new AllAttribInfoBasic(Language.GetLang("LANG_PRICE"), 3, new __Symbol("PRICE"), 10, "P", "XX.price", "", 3));
            oAttrib = new AllAttribInfoBasic(Language.GetLang("LANG_PRICE_DATE"), 4, new __Symbol("PRICEDATE"), 10, "D", "XX.price_date", "", 3);
            AAdd(aAttribs, oAttrib);
            oAttrib.CanImportAttribute = false;
            AAdd(aAttribs, new AllAttribInfoBasic(Language.GetLang("LANG_PRICE_COMMENT"), 4, new __Symbol("PRICECOMMENT"), 14, "C", "XX.price_comment", "", 3));
            AAdd(aAttribs, new AllAttribInfoBasic(Language.GetLang("LANG_REFERENCE"), 4, new __Symbol("PRICEREFERENCE"), 10, "C", "XX.price_reference", "", 3));
            // Option list comes from the project; the budget attribute below uses the cached
            // BudgetGroups, which triggers the database load on first build.
            AAdd(aAttribs, new AllAttribInfo(Language.GetLang("LANG_RESPONSIBILITY"), nGroup, 3, new __Symbol("RESPONSIBILITY"), 0, new __Symbol((string)null), default(__Usual), 6, "S", "XX.responsibility", "", "", false, null, this.oProject.ArticleResponsibility, 3));
            AAdd(aAttribs, new AllAttribInfo(Language.GetLang("LANG_BUDGET"), nGroup, 3, new __Symbol("BUDGETGROUP"), 0, new __Symbol((string)null), default(__Usual), 6, "S", "XX.budget_group", "", "", false, null, this.BudgetGroups, 3));

            // The tender group text is computed by a database function on the article's tender_id
            // and is marked not importable; the number column below carries the import.
            oAttrib = new AllAttribInfoBasic(Language.GetLang("LANG_TENDER_GROUP"), 4, new __Symbol("TENDERLEVELTEXT"), 10, "C", "tendergroup_name(XX.tender_id)", "tender_group", 3);
            AAdd(aAttribs, oAttrib);
            oAttrib.CanImportAttribute = false;
            cName = Language.GetLang("LANG_TENDER_GROUP") + " " + Language.GetLang("LANG_NO");
            // The number column has no symbol of its own. Import instead goes through the custom
            // attribute under TENDERLEVEL, with TenderGroups as options, so imported values are
            // matched against level ids.
            oAttrib = new AllAttribInfo(cName, nGroup, 4, default(__Symbol), 3, new __Symbol((string)null), default(__Usual), 8, "C", "tendergroup_no(XX.tender_id)", "tender_group_no", "", false, new __Array(new __Usual[0]), null, 2);
            AAdd(aAttribs, oAttrib);
            oAttrib.CustomImportAttribute = new SimpleImportAttribute(cName, new __Symbol("TENDERLEVEL"), "S", this.oProject, this.TenderGroups);

            // Displayed under BIPTEXT but imported as logical values under BIP through the custom
            // import attribute; to_be_drawn follows the same pattern.
            oAttrib = new AllAttribInfoBasic(Language.GetLang("LANG_BIP"), 3, new __Symbol("BIPTEXT"), 5, "L", "XX.bip", "bip", 3);
            AAdd(aAttribs, oAttrib);
            oAttrib.CustomImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_BIP"), new __Symbol("BIP"), "L", this.oProject);
            oAttrib = new AllAttribInfoBasic(Language.GetLang("LANG_TO_BE_DRAWN"), 4, new __Symbol("TOBEDRAWNTEXT"), 5, "L", "XX.to_be_drawn", "to_be_drawn", 3);
            AAdd(aAttribs, oAttrib);
            oAttrib.CustomImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_TO_BE_DRAWN"), new __Symbol("TOBEDRAWN"), "L", this.oProject);

            // The three NKKN columns appear only when the project enables them, and none of them
            // can be imported. The name and description read from the "n" alias, not from the
            // article row.
            if (this.oProject.IsShowNKKN) {
                // The trailing space separates the prefix from each appended label, e.g. prefix
                // plus code label.
                cNkknPrefix = Language.GetLang("LANG_NKKN") + " ";
                oAttrib = new AllAttribInfoBasic(cNkknPrefix + Language.GetLang("LANG_CODE"), 4, new __Symbol("NKKNGROUPID"), 8, "C", "XX.nkkn_group", "", 3);
                AAdd(aAttribs, oAttrib);
                oAttrib.CanImportAttribute = false;
                oAttrib = new AllAttribInfoBasic(cNkknPrefix + Language.GetLang("LANG_NAME"), 4, new __Symbol("NKKNGROUP"), 8, "C", "n.name", "nkkn_name", 2);
                AAdd(aAttribs, oAttrib);
                oAttrib.CanImportAttribute = false;
                oAttrib = new AllAttribInfoBasic(cNkknPrefix + Language.GetLang("LANG_DESCRIPTION"), 4, new __Symbol("NKKNDESCRIPTION"), 8, "C", "n.description", "nkkn_description", 2);
                AAdd(aAttribs, oAttrib);
                oAttrib.CanImportAttribute = false;
            }

            AAdd(aAttribs, new AllAttribInfoBasic(Language.GetLang("LANG_NOTE"), 4, new __Symbol("NOTE"), 14, "C", "XX.spesification_note", "", 3));

            // The NS3420 columns appear only when the project enables them for articles, and all
            // four are read-only for import.
            if (this.oProject.IsShowNS3420ForArticle) {
                oAttrib = new AllAttribInfoBasic(Language.GetLang("LANG_TIDA_NS3420") + " - " + Language.GetLang("LANG_CODE"), 4, new __Symbol("NS3420CODE"), 8, "C", "XX.ns3420_code", "", 3);
                AAdd(aAttribs, oAttrib);
                oAttrib.CanImportAttribute = false;
                oAttrib = new AllAttribInfoBasic(Language.GetLang("LANG_TIDA_NS3420") + " - " + Language.GetLang("LANG_NS_RUNNO"), 4, new __Symbol("NS3420POSTNO"), 8, "C", "XX.ns3420_runno", "", 3);
                AAdd(aAttribs, oAttrib);
                oAttrib.CanImportAttribute = false;
                oAttrib = new AllAttribInfoBasic(Language.GetLang("LANG_TIDA_NS3420") + " - " + Language.GetLang("LANG_NS_TEXT"), 4, new __Symbol("NS3420TEXT"), 12, "C", "XX.ns3420_text", "", 3);
                AAdd(aAttribs, oAttrib);
                oAttrib.CanImportAttribute = false;
                oAttrib = new AllAttribInfoBasic(Language.GetLang("LANG_TIDA_NS3420") + " - " + Language.GetLang("LANG_NS_SUB_TEXT"), 4, new __Symbol("NS3420SUBTEXT"), 12, "C", "XX.ns3420_sub_text", "", 3);
                AAdd(aAttribs, oAttrib);
                oAttrib.CanImportAttribute = false;
            }

            // Correlated subquery counts sub-articles whose parent is this article; zero when none
            // exist.
            oAttrib = new AllAttribInfo(Language.GetLang("LANG_NUMBER_OF_SUB_ARTICLES"), nGroup, 4, new __Symbol("NOSUBARTICLES"), 3, new __Symbol((string)null), default(__Usual), 8, "I", "(select count(*) from article_sub_article sub where sub.parent_id = XX.article_id)", "YYno_sub_articles", "", false, new __Array(new __Usual[0]), null, 2);
            AAdd(aAttribs, oAttrib);
            oAttrib.CanImportAttribute = false;
            // "count(*) > 0" yields a SQL boolean, matching the "L" type, true when at least one
            // file mapping exists.
            oAttrib = new AllAttribInfo(Language.GetLang("LANG_HAS_DOCUMENTS"), nGroup, 4, new __Symbol("NOSUBDOCS"), 3, new __Symbol((string)null), default(__Usual), 8, "L", "(select count(*) > 0 from article_file_map file where file.article_id = XX.article_id)", "YYno_docs", "", false, new __Array(new __Usual[0]), null, 2);
            AAdd(aAttribs, oAttrib);
            oAttrib.CanImportAttribute = false;

            // With filtering, aggregates are grouped per article and offered article, and the join
            // matches both. COALESCE to 0 lets a null offered_article_id on both sides match,
            // since NULL = NULL is not true in SQL.
            if (this.lFilterPurchaseData) {
                // max over the CASE gives 1 if any occurrence row of the group has an
                // occurrence_id, otherwise 0; sums add all rows returned by purchase_occurrence.
                cJoin = "(SELECT article_id, offered_article_id, sum(gross_quantity) AS quantity, sum(gross_quantity) AS gross, sum(net_quantity) AS net, sum(planned_gross_price) AS gross_price, sum(planned_net_price) AS net_price, sum(existing_quantity) AS existing, max(case when occurrence_id IS NOT NULL then 1 else 0 END) AS to_tender from purchase_occurrence(?,?,?) group by 1,2) ao ON (ao.article_id=a.article_id  AND COALESCE(ao.offered_article_id,0)=COALESCE(a.offered_article_id,0))";
            } else {
                // Without filtering, rows are summed per article only and joined on article_id
                // alone.
                cJoin = "(SELECT article_id, sum(gross_quantity) AS quantity, sum(gross_quantity) AS gross, sum(net_quantity) AS net, sum(planned_gross_price) AS gross_price, sum(planned_net_price) AS net_price, sum(existing_quantity) AS existing, max(case when occurrence_id IS NOT NULL then 1 else 0 END) AS to_tender from purchase_occurrence(?,?,?) group by 1) ao ON (XX.article_id = ao.article_id)";
            }
            // Bound in order to the three ? placeholders of purchase_occurrence(?,?,?): the two
            // fixed strings first, then the project number. This single array instance is shared
            // by all six purchase attributes below.
            aJoinParams = new __Array(new __Usual[]{"article-occurence-type", "article-occurence-restriction", (__Usual)this.oProject.Number});

            // Places a separator entry before the purchase quantity attributes in the list.
            AAdd(aAttribs, new AllAttribInfoSearchSeparator(new __Usual[0]));
            // COALESCE turns a missing joined row into 0, so an article with no purchase
            // occurrences shows quantity 0 and not null.
            oAttrib = new AllAttribInfo(Language.GetLang("LANG_QUANTITY_GROSS"), nGroup, 4, new __Symbol("AO_GROSS"), 3, new __Symbol((string)null), default(__Usual), 8, "I", "COALESCE(ao.gross,0)", "ao_gross", cJoin, true, aJoinParams, null, 2);
            AAdd(aAttribs, oAttrib);
            oAttrib.CanImportAttribute = false;
            oAttrib = new AllAttribInfo(Language.GetLang("LANG_QUANTITY_NET"), nGroup, 4, new __Symbol("AO_NET"), 3, new __Symbol((string)null), default(__Usual), 8, "I", "COALESCE(ao.net,0)", "ao_net", cJoin, true, aJoinParams, null, 2);
            AAdd(aAttribs, oAttrib);
            oAttrib.CanImportAttribute = false;
            oAttrib = new AllAttribInfo(Language.GetLang("LANG_GROSS_PRICE"), nGroup, 4, new __Symbol("AO_GROSS_PRICE"), 3, new __Symbol((string)null), default(__Usual), 10, "P", "COALESCE(ao.gross_price,0)", "ao_gross_price", cJoin, true, aJoinParams, null, 2);
            AAdd(aAttribs, oAttrib);
            oAttrib.CanImportAttribute = false;
            oAttrib = new AllAttribInfo(Language.GetLang("LANG_NET_PRICE"), nGroup, 4, new __Symbol("AO_NET_PRICE"), 3, new __Symbol((string)null), default(__Usual), 10, "P", "COALESCE(ao.net_price,0)", "ao_net_price", cJoin, true, aJoinParams, null, 2);
            AAdd(aAttribs, oAttrib);
            oAttrib.CanImportAttribute = false;
            oAttrib = new AllAttribInfo(Language.GetLang("LANG_EXSITING_QUANTITY"), nGroup, 4, new __Symbol("AO_EXISTING_QUANTITY"), 3, new __Symbol((string)null), default(__Usual), 8, "I", "COALESCE(ao.existing,0)", "ao_existing_quantity", cJoin, true, aJoinParams, null, 2);
            AAdd(aAttribs, oAttrib);
            oAttrib.CanImportAttribute = false;
            // An article without joined purchase rows gets to_tender 0 through COALESCE, so the
            // expression is false and not null.
            oAttrib = new AllAttribInfo(Language.GetLang("LANG_HAS_OCCURRENCE_IN_TENDER"), nGroup, 4, new __Symbol("AO_TO_TENDER"), 3, new __Symbol((string)null), default(__Usual), 8, "L", "(COALESCE(ao.to_tender, 0) = 1)", "ao_to_tender", cJoin, true, aJoinParams, null, 2);
            // Search selects use this CASE form in place of the comparison expression; both give
            // true only when to_tender is 1.
            oAttrib.cSpesialSelectForSearchSelect = "CASE WHEN COALESCE(ao.to_tender,0) = 1 THEN TRUE ELSE FALSE END";
            oAttrib.CanImportAttribute = false;
            AAdd(aAttribs, oAttrib);

            // True when at least one standard room quantity row references the article.
            oAttrib = new AllAttribInfo(Language.GetLang("LANG_STD_OCCURENCES"), nGroup, 4, new __Symbol("HASOCCURRENCESINTEMPLATE"), 3, new __Symbol((string)null), default(__Usual), 8, "L", "(select count(*) > 0 from article_std_room_quantity std_qty where std_qty.article_id = XX.article_id)", "YYhas_occurrences_in_template", "", false, new __Array(new __Usual[0]), null, 2);
            AAdd(aAttribs, oAttrib);
            oAttrib.CanImportAttribute = false;

            oAttrib = new AllAttribInfoBasic(Language.GetLang("LANG_CREATED"), 4, new __Symbol("CREATED"), 10, "DT", "XX.created", "", 3);
            AAdd(aAttribs, oAttrib);
            oAttrib.CanImportAttribute = false;
            oAttrib = new AllAttribInfoBasic(Language.GetLang("LANG_CREATED_BY"), 4, new __Symbol("CREATEDBY"), 10, "C", "XX.created_by", "", 3);
            AAdd(aAttribs, oAttrib);
            oAttrib.CanImportAttribute = false;
            // Takes the newest log_article row by time; when the article has no log rows, the
            // subquery yields null.
            oAttrib = new AllAttribInfoBasic(Language.GetLang("LANG_CHANGED"), 4, new __Symbol("CHANGED"), 10, "DT", "(SELECT time FROM log_article WHERE article_id=XX.article_id ORDER BY time DESC LIMIT 1)", "article_changed", 3);
            AAdd(aAttribs, oAttrib);
            oAttrib.CanImportAttribute = false;
            // Same row choice as the changed time above, so both columns describe the same latest
            // log entry unless two entries share the newest time.
            oAttrib = new AllAttribInfoBasic(Language.GetLang("LANG_CHANGED_BY"), 4, new __Symbol("CHANGEDBY"), 10, "C", "(SELECT username FROM log_article WHERE article_id=XX.article_id ORDER BY time DESC LIMIT 1)", "article_changed_by", 3);
            AAdd(aAttribs, oAttrib);
            oAttrib.CanImportAttribute = false;

            return aAttribs;
        }
    }

    /// <summary>
    /// Search attribute whose data attribute is the dynamic table prefix followed by four field
    /// keys, with no column suffix, and which adds no join clause.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class DynExcelSearchAttribute : DynamicFieldSearchAttribute {
        protected string cDynTablePrefix = "";

        /// <summary>
        /// An empty prefix is only logged, and the object is still built. The data attribute built
        /// later would then consist of the four key numbers alone.
        /// </summary>
        public DynExcelSearchAttribute(Project oProject, string cName, string cDynTablePrefix) : base(oProject, cName) {
            this.cDynTablePrefix = cDynTablePrefix;
            if (Empty((__Usual)cDynTablePrefix)) {
                global::Library.Functions.DebugOutput(new __Usual[]{(__Usual)"ERROR: Empty table prefix. Search will fail!"});
            }
        }

        public override FieldCache FieldCache {
            set {
                base.FieldCache = value;
                // Runs after the base setter, so the operator class and name chosen there stay,
                // but the data attribute is replaced. For example, prefix "x" and keys 1, 2, 3, 4
                // give "x1234". This also overrides the date cast that the base builds for type
                // "P".
                this.cDataAttribute = string.Concat((object)this.cDynTablePrefix, (object)value.FlagNo, (object)value.GroupNo, (object)value.GroupElementNo, (object)value.FieldNo);
            }
        }

        /// <summary>
        /// Returns an empty string, so this attribute contributes no inner join.
        /// </summary>
        public override string GetFromJoinClause(__Array aParams) {
            string cResult = "";
            return cResult;
        }

        /// <summary>
        /// Returns an empty string and leaves aParams unchanged, so this attribute contributes no
        /// left join and no parameters.
        /// </summary>
        public override string GetFromLeftJoinClause(__Array aParams) {
            string cResult = "";
            return cResult;
        }
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class DynReportSearchAttribute : DynamicFieldSearchAttribute {
        public DynReportSearchAttribute(Project oProject, string cName) : base(oProject, cName) {
        }

        /// <summary>
        /// Appends parameters to aParams in placeholder order: flag, group, group element, field,
        /// then the compared value. The caller's array must already hold any earlier parameters of
        /// the statement in matching order.
        /// </summary>
        public override string GetWhereCondition(__Array aParams, string cOperator, __Usual uValue) {
            string cResult;
            string cWhere = "";
            string cValue = "";
            // Uses the column without table alias, so the surrounding query must have exactly one
            // table supplying these column names.
            cWhere = "flag_no=? AND group_no=? AND group_element_no=? AND field_no=? AND " + this.cDataAttributeNoTable + " " + cOperator + " ?";
            AAdd(aParams, this.oFieldCache.FlagNo);
            AAdd(aParams, this.oFieldCache.GroupNo);
            AAdd(aParams, this.oFieldCache.GroupElementNo);
            AAdd(aParams, this.oFieldCache.FieldNo);
            // InStr is true when "LIKE" is contained in the operator, so both LIKE and ILIKE take
            // the pattern path.
            if (InStr("LIKE", cOperator)) {
                // The pattern path turns " wa*ll " into "wa*ll" by trimming, then "wa%ll", then
                // "%wa%ll%". Blank input stays "" with no wildcards added.
                cValue = AsString(uValue);
                cValue = AllTrim(cValue);
                cValue = StrTran(new __Usual[]{(__Usual)cValue, (__Usual)"*", (__Usual)"%"});
                if (cValue.Length != 0) {
                    cValue = "%" + cValue + "%";
                }
                AAdd(aParams, cValue);
            } else {
                // Non-pattern operators bind the value unchanged, with no trimming or wildcard
                // handling.
                AAdd(aParams, uValue);
            }
            cResult = cWhere;
            return cResult;
        }

        /// <summary>
        /// Returns an empty string, so no inner join is added for this attribute.
        /// </summary>
        public override string GetFromJoinClause(__Array aParams) {
            string cResult = "";
            return cResult;
        }

        /// <summary>
        /// Returns an empty string and adds no parameters for a left join.
        /// </summary>
        public override string GetFromLeftJoinClause(__Array aParams) {
            string cResult = "";
            return cResult;
        }
    }

    /// <summary>
    /// Base for dynamic field searches; assigning FieldCache sets the display name, the operator
    /// class, any value options and both the bare and the aliased data column.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class DynamicFieldSearchAttribute : AbstractSearchAttribute {
        /// <summary>
        /// Set only through the FieldCache setter; subclasses read its key numbers when building
        /// SQL.
        /// </summary>
        protected FieldCache oFieldCache;

        /// <summary>
        /// Bare column name chosen by field type, used where no table alias is wanted.
        /// </summary>
        protected string cDataAttributeNoTable = "";

        /// <summary>
        /// Combined with the four field keys to form the table alias in the FieldCache setter; it
        /// starts as an empty string.
        /// </summary>
        protected string cDynAliasPrefix = "";

        public DynamicFieldSearchAttribute(Project oProject, string cName) : base(oProject, cName) {
        }

        public virtual FieldCache FieldCache {
            get {
                FieldCache oResult = this.oFieldCache;
                return oResult;
            }
            set {
                string cAlias = "";
                this.oFieldCache = value;
                // Alias is the prefix followed by flag, group, element and field numbers with no
                // separators; e.g. prefix "d" and keys 1, 2, 3, 4 give "d1234".
                cAlias = string.Concat((object)this.cDynAliasPrefix, (object)this.oFieldCache.FlagNo, (object)this.oFieldCache.GroupNo, (object)this.oFieldCache.GroupElementNo, (object)this.oFieldCache.FieldNo);
                this.cName = value.FieldGroupName;
                // Type codes are compared case-sensitively, so "l" selects logical while any
                // unmatched code, including "L", falls to the text branch.
                if (value.Type == "N") {
                    this.oOperatorClass = new OperatorClassNumeric(new __Usual[0]);
                    this.cDataAttributeNoTable = "numeric_data";
                } else if (value.Type == "P") {
                    this.oOperatorClass = new OperatorClassDate(new __Usual[0]);
                    this.cDataAttributeNoTable = "text_data";
                    this.cDataAttribute = cAlias + "." + this.cDataAttributeNoTable;
                    // Empty text is mapped to NULL before the ::date cast, since casting an empty
                    // string to date raises an error in the database.
                    this.cDataAttribute = "(CASE WHEN " + this.cDataAttribute + " = '' THEN NULL ELSE " + this.cDataAttribute + " END)::date";
                    // The early return keeps the date expression above from being overwritten by
                    // the plain column assignment at the end of the setter.
                    return;
                } else if (value.Type == "l") {
                    this.oOperatorClass = new OperatorClassLogic(new __Usual[0]);
                    // Two fixed options map the yes label to true and the no label to false.
                    this.aValueOptions = new __Array(new __Usual[]{new __Array(new __Usual[]{Torvoza.Galtenix.Language.Language.GetLang("LANG_YES"), (__Usual)true}), new __Array(new __Usual[]{Torvoza.Galtenix.Language.Language.GetLang("LANG_ANSWER_NO"), (__Usual)false})});
                    this.cDataAttributeNoTable = "logical_data";
                } else if (value.Type == "R") {
                    // GuiNum 6 uses the field's enumeration as-is with a text selection operator.
                    // Every other GuiNum gets a selection operator, with a "not set" option
                    // holding "" placed before the enumeration.
                    if (value.GuiNum == 6d) {
                        this.oOperatorClass = new OperatorClassTextSelection(new __Usual[0]);
                        this.aValueOptions = value.DataEnum;
                    } else {
                        this.oOperatorClass = new OperatorClassSelection(new __Usual[0]);
                        this.aValueOptions = global::Library.Functions.ArrayMerge(new __Array(new __Usual[]{new __Array(new __Usual[]{Torvoza.Galtenix.Language.Language.GetLang("LANG_NOTSET"), ""})}), value.DataEnum);
                    }
                    this.cDataAttributeNoTable = "text_data";
                } else {
                    this.oOperatorClass = new OperatorClassText(new __Usual[0]);
                    this.cDataAttributeNoTable = "text_data";
                }
                // Reached by every type except "P", giving alias.column such as
                // "d1234.numeric_data".
                this.cDataAttribute = cAlias + "." + this.cDataAttributeNoTable;
            }
        }

        /// <summary>
        /// Logs an error and returns null; a subclass must override it for callers to get an
        /// attribute back.
        /// </summary>
        public virtual DynamicFieldSearchAttribute GetSearchAttribute(Vulcan.VO.Window oOwnerWin) {
            global::Library.Functions.DebugOutput(new __Usual[]{(__Usual)"ERROR: must be overwritten"});
            DynamicFieldSearchAttribute oResult = null;
            return oResult;
        }
    }

    /// <summary>
    /// Export attribute that also carries a join text and the parameters bound to that join's
    /// placeholders.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class ExportAttributeExtra : ExportAttribute {
        /// <summary>
        /// Values for the placeholders in cTableAndJoin, in the same order; empty when the join has
        /// none.
        /// </summary>
        protected __Array aJoinParams;

        protected string cTableAndJoin = "";

        public ExportAttributeExtra(
                string cAttributeSelect,
                string cSelectAs,
                string cLanguage,
                int nIncludeOption,
                int nType,
                string cFormatType,
                string cTableAndJoin,
                __Array aJoinParams) : base(cAttributeSelect, cSelectAs, cLanguage, nIncludeOption, nType, cFormatType) {
            this.cTableAndJoin = cTableAndJoin;
            this.aJoinParams = aJoinParams;
        }

        public virtual string TableAndJoin {
            get {
                string cResult = this.cTableAndJoin;
                return cResult;
            }
        }

        /// <summary>
        /// Each call appends the join parameters to aParams again. Calling it more than once for
        /// one statement would leave extra parameters, so it should run once per query, in the same
        /// position as its join text.
        /// </summary>
        public virtual string GetFromLeftJoinClause(__Array aParams) {
            // Parameters are appended only when the array is non-empty; the join text is returned
            // either way, even if it is an empty string.
            if ((Empty((__Usual)this.aJoinParams) ? 0 : 1) != 0) {
                global::Library.Functions.AAppend(aParams, this.aJoinParams);
            }
            string cResult = this.cTableAndJoin;
            return cResult;
        }
    }
}
