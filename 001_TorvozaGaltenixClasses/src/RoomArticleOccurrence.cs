/*
 * Holds one article's occurrence in a room and keeps it in step with the database. Load reads a
 * query row into flags, quantities and ids, and builds a comma-joined status text. LoadPurchase
 * sets the procurement stage from the order, agreement and tender columns. Save and
 * SaveSkipOccurrenceData both go through DoSave, which inserts, deletes or updates the row and can
 * also save per-occurrence field data through a manager that is created on first use.
 * GetSubOrderString walks up parent occurrences to build an ordering key, and ArticleNumber
 * indents sub articles by the number of '#' separators in OrderString.
 */
using System;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes { 
    public class RoomArticleOccurrence : AbstractRoomArticleOccurrence {
        /// <summary>
        /// Starts as a zero-length array, since (0) + 1 - 1 is 0. ExistingEquipment fills it once
        /// and then serves the cached contents; the query runs again only while the array is still
        /// empty.
        /// </summary>
        protected __Array aExistingEquipment = new __Array(new __Usual[(0) + 1 - 1]);
        private Boolean lIsDerived;
        private Boolean lCanSwapArticleOnSub;
        private Int32 nEquipmentListTypeCode;
        private Int32 nParentOccurrenceId;
        protected Int32 nExistingQuantity;
        protected Int32 nNetQuantity;
        protected Boolean lExistingQuantityIsReal;
        protected Boolean lOccurrenceDataIsEditable;
        protected Int32 nOfferedArticleID;
        protected OfferedArticle oOfferedArticle;
        /// <summary>
        /// Stays null until the OccurrenceFieldDataManager property first creates it, so code
        /// should read it through that property.
        /// </summary>
        ArticleOccurrenceFieldDataManager oOccurrenceFieldDataManager;
        private Int32 nOccurrenceID;
        private Int32 nOriginalArticleID;

        /// <summary>
        /// The existing quantity starts at zero and is not marked real; Load later overwrites both
        /// from the query row.
        /// </summary>
        public RoomArticleOccurrence(DBItem oItem, DBItem oOccursIn, EquipmentListType	oListType, Project oProject) : base (oItem, oOccursIn, oListType, oProject) {
            nExistingQuantity = 0;
            this.lExistingQuantityIsReal = false;
        }

        public override Boolean HasChanged { 
            get {
                // Reading this goes through the property, so it can create the field data manager
                // as a side effect. It reports a change if either the base flag or any field data
                // has changed.
                return base.HasChanged || (!Functions.Empty(this.OccurrenceFieldDataManager) ? OccurrenceFieldDataManager.HasAnyFieldDataChanged() : false);
            }

            set { 
                // The setter writes only the base flag, so setting false does not clear the field
                // data's own change state.
                base.HasChanged = value;
            }
        }


        public override String ArticleNumber { 
            get {
                String		s_get__ArticleNumber = default(String);
                if (!Functions.Empty(this.Article)) {
                    if (!Functions.Empty(this.oOfferedArticle)) {
                        if (!Functions.Empty(this.oOfferedArticle.AlternativeToNo)) {
                            // An alternative offer takes precedence over sub-article indenting.
                            // For example, article number "A12" with AlternativeToNo "3" gives
                            // "A12.3".
                            s_get__ArticleNumber = "" + (Article.ArticleNumber) + "." + (oOfferedArticle.AlternativeToNo);
                            return s_get__ArticleNumber;
                        }
                    }
                    if (SubArticle) {
                        Int32 nCount = 0;

                        // Sub articles are indented four spaces per '#' in OrderString. For
                        // example, "X#Y#Z" has two, so PadL adds 8 spaces before the article
                        // number.
                        nCount = (Int32)(Functions.Occurs("#", this.OrderString));
                        s_get__ArticleNumber = (Functions.PadL("", (4 * nCount)))+Article.ArticleNumber;
                    }
                    else {
                        s_get__ArticleNumber = Article.ArticleNumber;
                    }
                }
                else {
                    // With no Article, the offered article's number is used, or else an empty
                    // string.
                    if (!Functions.Empty(this.oOfferedArticle)) {
                        s_get__ArticleNumber = oOfferedArticle.ArticleNumber;
                    }
                    else {
                        s_get__ArticleNumber = "";
                    }
                }
                return s_get__ArticleNumber;
            }
        }


        public override OccurrenceStatusColor StatusColor { 
            get {
                OccurrenceStatusColor		s_get__StatusColor = default (OccurrenceStatusColor);

                // The row is grey only when it cannot be edited, has no pending change, cannot
                // swap its article and has no editable field data.
                if ((((
                    !base.Editable)	&& 
                    !HasChanged)	&& 
                    (!CanSwapArticleOnSub))	&& 
                    !IsOccurrenceDataEditable) {
                    s_get__StatusColor = OccurrenceStatusColor.Grey;
                }
                else {
                    // The checks run in order, so a changed derived row shows red, not orange.
                    if ((IsNew)	|| 
                        (	base.IsDeleted	|| HasChanged)	) {
                        s_get__StatusColor = OccurrenceStatusColor.Red;
                    }
                    else if ((IsDerived	|| 
                        nOriginalArticleID > 0)) {
                        s_get__StatusColor = OccurrenceStatusColor.Orange;
                    }
                    else {
                        s_get__StatusColor = OccurrenceStatusColor.Black;
                    }
                }

                return s_get__StatusColor;
            }
        }

        /// <summary>
        /// Load compares this code with 3 for editable standard and room rows, and with 2 to block
        /// article swapping on sub articles.
        /// </summary>
        public virtual Int32 EquipmenListTypeCode { 
            get {
                return this.nEquipmentListTypeCode;
            }

            set { 
                nEquipmentListTypeCode = value;
            }
        }

        public virtual Boolean ExistingQuantityIsReal { 
            get {
                return this.lExistingQuantityIsReal;
            }

            set { 
                this.lExistingQuantityIsReal = value;
            }
        }


        public virtual OfferedArticle OfferedArticle { 
            get {
                return this.oOfferedArticle;
            }

            set { 
                this.oOfferedArticle = value;
            }
        }

        public virtual Boolean IsOccurrenceDataEditable { 
            get {
                return this.lOccurrenceDataIsEditable;
            }
        }

        public virtual Boolean CanSwapArticleOnSub { 
            get {
                return this.lCanSwapArticleOnSub;
            }

            set { 
                lCanSwapArticleOnSub = value;
            }
        }

        public virtual Boolean IsDerived { 
            get {
                return this.lIsDerived;
            }

            set { 
                lIsDerived = value;
            }
        }

        public virtual __Array ExistingEquipment	{  
            get {
                __Array			s_get__ExistingEquipment = default(__Array);

                // Returns null unless the existing quantity is flagged real, which Load sets from
                // real_existing_quantity, and is above zero.
                if (lExistingQuantityIsReal && (nExistingQuantity>0)) {
                    if (Empty(aExistingEquipment)) {
                        Library.cSQLConnection      hDBC;

                        hDBC = oProject.Connection;
                        // Rows are matched on this occurrence's ID together with its room and
                        // article, and each row carries its image count and the room and article
                        // columns.
                        SQLQuery    oSQLSelect = new SQLQuery(hDBC, 
                            @"SELECT e.*, (SELECT count(*) FROM existing_article_image WHERE existing_article_id=e.id) as image_count, r.name AS room_name, r.room_func_no, r.arcitect_no, r.user_room_no, a.article_func_no, a.name AS to_article_name, a.price as to_article_price  FROM article_existing_equipment e LEFT OUTER JOIN room r ON e.room_id=r.id LEFT OUTER JOIN article a USING (article_id) WHERE quantity_id=? AND room_id=? AND article_id=?",
                        new __Array(new __Usual[]{nID, Room.ID, Article.ID}), false );
                        if (!oSQLSelect.Success)
                        {
                            oSQLSelect.Close();
                            // On a failed query the cache stays empty, so the next read queries
                            // again.
                            s_get__ExistingEquipment = null;
                            return s_get__ExistingEquipment;
                        }
                        while (!(oSQLSelect.EOF))
                        {
                            // Each row becomes an ExistingArticle built from the project and the
                            // query positioned on that row, and Skip(1) moves to the next row
                            // until EOF.
                            AAdd(aExistingEquipment, new ExistingArticle(new __Usual(oProject), __Usual._NIL, new __Usual(oSQLSelect)));
                            oSQLSelect.Skip(1);
                        }
                    }
                    s_get__ExistingEquipment = aExistingEquipment;
                }
                else
                {
                    s_get__ExistingEquipment = null;
                }

                return s_get__ExistingEquipment;
            }
        }

        public virtual Int32 ExistingQuantity { 
            get {
                return this.nExistingQuantity;
            }

            set {
                // Only a real change of value marks the occurrence dirty. Load calls this setter
                // and then clears HasChanged at its end, so loading leaves no pending change.
                if (nExistingQuantity != value)
                {
                    nExistingQuantity = value;
                    this.lHasChanged = true;
                }
            }
        }

        public virtual Int32 NetQuantity { 
            get {
                return this.nNetQuantity;
            }

            set { 
                nNetQuantity = value;
            }
        }

        public virtual Int32 OfferedArticleID { 
            get {
                return this.nOfferedArticleID;
            }

            set { 
                nOfferedArticleID = value;
            }
        }

        public virtual ArticleOccurrenceFieldDataManager OccurrenceFieldDataManager { 
            get {
                // The manager is built only when an item exists, so an occurrence without oItem
                // gets an empty manager, and DoSave then skips saving field data.
                if (Functions.Empty(this.oOccurrenceFieldDataManager) && !Functions.Empty(this.oItem))
                {
                    this.oOccurrenceFieldDataManager = new ArticleOccurrenceFieldDataManager(this.oItem.Project);
                    // The manager is linked back to this occurrence so it can read its ids, and
                    // DoSave calls ReInitializeSettings again after an insert.
                    this.oOccurrenceFieldDataManager.Item = this;
                }
                return this.oOccurrenceFieldDataManager;
            }
        }

        public override Boolean Load(SQLQuery oQuery) {

            String					sCleanStatus="";

            // Editable starts true, and each later check can lower or raise it. Users with
            // EquipmentRights above 2 lose it. Other users keep it only if they hold level-2
            // permission for the row's responsibility, which also enables field data editing.
            Editable = true;
            if ((oProject.User.EquipmentRights)>2) {
                Editable = false;
            }
            else {
                if (oProject.User.HasResponsibilityPermission((oQuery.FieldGetStringByName("responsibility")), 2))
                {
                    lOccurrenceDataIsEditable = true;
                }
                else {
                    Editable = false;
                    sCleanStatus = (global::Library.Functions.AppendTextWithComma(sCleanStatus, Language.Language.GetLang("LANG_OTHER_RESPONSIBILITY")));
                }
            }

            // table_name tells where the row came from, and each source overrides the Editable
            // value from the rights check. For example, a user with EquipmentRights 3 who loads a
            // "std_derived" row ends up with Editable true again at that branch.
            String      sTemp = Functions.AsString(oQuery.FieldGetByName("table_name"));
            EquipmenListTypeCode = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("equipment_type_code"));
            if (sTemp==("article_std_room_quantity")) {
                FromStandardRoom = true;
                sCleanStatus = (global::Library.Functions.AppendTextWithComma(sCleanStatus, Language.Language.GetLang("LANG_FROM_STD_ROM")));
                // Standard-room rows can be edited only under list type code 3.
                if ((EquipmenListTypeCode)==3)
                {
                    Editable = true;
                }
                else {
                    Editable = false;
                }
            }
            else if (sTemp==("article_sub_article")) {
                sCleanStatus = (global::Library.Functions.AppendTextWithComma(sCleanStatus, string.Concat(Language.Language.GetLang("LANG_SUB_ARTICLE_FOR"), " ", (Functions.AsString(oQuery.FieldGetByName("sub_parent_article_func_no"))))));
                Editable = false;
                SubArticle = true;
                // Sub articles are never edited directly, but their article can be swapped except
                // under list type code 2. Tender locking further down can still withdraw the swap.
                if ((EquipmenListTypeCode)!=2) {
                    CanSwapArticleOnSub = true;
                }
            }
            else if (sTemp==("std_derived")) {
                sCleanStatus = (global::Library.Functions.AppendTextWithComma(sCleanStatus, Language.Language.GetLang("LANG_DERIVED")));
                Editable = true;
                IsDerived = true;
                FromStandardRoom = true;
            }
            else if ((sTemp==("article_room_quantity")		&& 
                (EquipmenListTypeCode)==3)) {
                Editable = true;
                IsDerived = true;
            }
            // A positive count adds a note such as "1 " with the lowercased singular word, or "3 "
            // with the plural word.
            Int32			nVal = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("planned_no_subarticle"));

            if (nVal > 0) {
                sCleanStatus = (global::Library.Functions.AppendTextWithComma(sCleanStatus, string.Concat(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("planned_no_subarticle"))," ",
                    (nVal<=1?Language.Language.GetLang("LANG_SUB_ARTICLE").ToLower():Language.Language.GetLang("LANG_SUB_ARTICLES").ToLower()))));
            }
            nOriginalArticleID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("original_article_id"));
            if (nOriginalArticleID > 0) {
                sCleanStatus = (global::Library.Functions.AppendTextWithComma(sCleanStatus, (
                    (Language.Language.GetLang("LANG_REPLACES")+" ")+global::Library.Functions.FromDBToString(oQuery.FieldGetByName("swapped_article_func_no")))));
            }

            // An offered article with no article_id behind it is read-only.
            if (__Usual.__InexactNotEquals(oQuery.FieldGetByName("offered_article_id"), __Usual._NIL)) {
                if (oQuery.FieldGetByName("article_id") == __Usual._NIL) {
                    Editable = false;
                }
            }

            nOccurrenceID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("ps_id"));
            ParentOccurrenceId = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("parent_occurrence_id"));
            ID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity_id"));
            Priority = (global::Library.Functions.FromDBToString(oQuery.FieldGetByName("planned_priority")));
            lToTender = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("in_procurement"));
            Comment = (global::Library.Functions.FromDBToString(oQuery.FieldGetByName("planned_comment")));
            Quantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("gross_quantity"));
            // This setter may raise lHasChanged, which is cleared at the end of Load.
            ExistingQuantity = global::Library.Functions.FromDBToInt((oQuery.FieldGetByName("existing_quantity")));
            NetQuantity = global::Library.Functions.FromDBToInt((oQuery.FieldGetByName("net_quantity")));
            Owner = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("owner"));
            // This recomputes SubArticle from sub_article_parent_id and overrides the value set in
            // the "article_sub_article" branch.
            SubArticle = oQuery.FieldGetIntByName("sub_article_parent_id") > 0;
            OfferedArticleID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id"));
            // Users with TenderRights 1 take the stored tender_lock. Other users are locked
            // whenever the row is in procurement. A locked row loses both editing and article
            // swapping.
            if (oProject.User.TenderRights == 1)
            {
                lTenderLocked = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("tender_lock"));
            }
            else if (lToTender)
            {
                lTenderLocked = true;
            }
            else
            {
                lTenderLocked = false;
            }
            if (lTenderLocked)
            {
                Editable = false;
                CanSwapArticleOnSub = false;
            }
            // A positive real existing quantity enables ExistingEquipment loading and adds a note
            // such as "2 " followed by the existing-quantity text.
            if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("real_existing_quantity")) > 0)
            {
                ExistingQuantityIsReal = true;
                sCleanStatus = (global::Library.Functions.AppendTextWithComma(sCleanStatus, 
                    string.Concat(Functions.AsString(oQuery.FieldGetByName("real_existing_quantity")), " ",
                    Language.Language.GetLang("LANG_EXISTING"))));
            }
            // This runs after the tender lock and may overwrite OfferedArticleID for
            // addition-order or agreement rows.
            LoadPurchase(oQuery);
            // A row without quantity_id has no planned quantity behind it. It gets no editing at
            // all, and its note depends on whether agreement_quantity is present.
            if (oQuery.FieldGetByName("quantity_id") == __Usual._NIL)
            {
                Editable = false;
                lOccurrenceDataIsEditable = false;
                if (oQuery.FieldGetByName("agreement_quantity") == __Usual._NIL)
                {
                    sCleanStatus = (global::Library.Functions.AppendTextWithComma(sCleanStatus, Language.Language.GetLang("LANG_ADDTION_ORDER")));
                }
                else
                {
                    sCleanStatus = (global::Library.Functions.AppendTextWithComma(sCleanStatus, Language.Language.GetLang("LANG_NEW_IN_AGREEMENT")));
                }
            }
            // This clears the dirty state raised by the setters above, then appends the collected
            // notes to any existing Status.
            HasChanged = false;
            Status = (global::Library.Functions.AppendTextWithComma(Status, sCleanStatus));

            return true;
        }

        private void LoadPurchase(SQLQuery oQuery) {
            // The branches are checked in order and the first match sets the stage: 10 when all
            // orders are in consignation, 11 when some are, 6 for an addition order, 5 when
            // ordered, 4 for an agreement, 2 for a tender, and 1 otherwise.
            StatusIndex = 1;
            // All ordered pieces in consignation (an occurrence not ordered is not received).
            if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) == global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count")) && global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) > 0)
            {
                // For example, an order_count of 4 with a consignation_count of 4 gives 10, while
                // 4 with 2 falls through to 11. A count of 0 with 0 skips both.
                StatusIndex = 10;
            }
            else if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count")) > 0)
            {
                StatusIndex = 11;
                // cStatus reads as the received quantity followed by the lowercased consignation
                // text, for example "2 " followed by "in consignation" in the user's language.
                cStatus = (global::Library.Functions.FromDBToString(oQuery.FieldGetByName("received_quantity"))) + " " + Language.Language.GetLang("LANG_IN") + " " + (Language.Language.GetLang("LANG_CONSIGNATION")).ToLower();
            }
            else if (__Usual.__InexactNotEquals(oQuery.FieldGetByName("addition_order_quantity"), __Usual._NIL))
            {
                StatusIndex = 6;
                OfferedArticleID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id"));
            }
            else if (__Usual.__InexactNotEquals(oQuery.FieldGetByName("ordered_quantity"), __Usual._NIL))
            {
                StatusIndex = 5;
            }
            else if (__Usual.__InexactNotEquals(oQuery.FieldGetByName("agreement_quantity"), __Usual._NIL))
            {
                StatusIndex = 4;
                this.OfferedArticleID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id"));
                // Option text is added only for a positive option quantity, and the tender branch
                // further down works the same way.
                if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("agreement_quantity_option")) > 0)
                {
                    cStatus = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("agreement_quantity_option")) + " " + Language.Language.GetLang("LANG_IN") + " " + (Language.Language.GetLang("LANG_OPTION")).ToLower();
                }
            }
            else if (__Usual.__InexactNotEquals(oQuery.FieldGetByName("tender_quantity"), __Usual._NIL))
            {
                StatusIndex = 2;
                if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("tender_quantity_option")) > 0)
                {
                    cStatus = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("tender_quantity_option")) + " " + Language.Language.GetLang("LANG_IN") + " "  + (Language.Language.GetLang("LANG_OPTION")).ToLower();
                }
            }
        }

        /// <summary>
        /// Builds the key as the trimmed ArticleNumber plus OccurrenceID, then appends "#" and the
        /// child's key when one is passed in. For example, a child with "B2" and id 7 under a
        /// parent with "A1" and id 5 yields "A15#B27".
        /// </summary>
        public virtual String GetSubOrderString(String cInput, __Array a)
        {
            String			s_GetSubOrderString = default(String);
            Int32			nParentArticleOccurenceId = this.ParentOccurrenceId;

            String			cOrder;
            Int32			nIndex;

            cOrder = Functions.AllTrim(this.ArticleNumber) + this.OccurrenceID.ToString();
            if (!Empty(cInput))
            {
                cOrder = cOrder + "#" + cInput;
            }
            if (SubArticle)
            {
                // AScan returns a 1-based index, or 0 when no element has the parent's
                // OccurrenceID, which is why the element is read at nIndex - 1. If no parent is
                // found, the key built so far is returned.
                nIndex = (Int32)Functions.AScan(a, new ParentOccurrenceMatch(nParentArticleOccurenceId));
                if (nIndex > 0)
                {
                    // The child copies its parent's flags before the parent recurses to its own
                    // parent, so the child gets the parent's values as they were before this call.
                    this.FromStandardRoom = ((RoomArticleOccurrence)__Usual.ToObject(a.__GetElement(nIndex - 1))).FromStandardRoom;
                    this.IsDerived = ((RoomArticleOccurrence)__Usual.ToObject(a.__GetElement(nIndex - 1))).IsDerived;
                    return ((RoomArticleOccurrence)__Usual.ToObject(a.__GetElement(nIndex - 1))).GetSubOrderString(cOrder, a);
                }
            }
            s_GetSubOrderString = (String)cOrder;
            return s_GetSubOrderString;
        }

        private Boolean DoSave(Boolean lSaveOccurrenceData) {
            Boolean			s_DoSave = default(Boolean);
            SQLQuery		oSQLSelect = default(SQLQuery);
            SaveResult		n = default(SaveResult);

            // Read-only standard-room or sub-article rows never insert, update or delete the
            // quantity row. Only the article swap and the field data are saved for them.
            if ((
                !(Editable)		&& 
                (FromStandardRoom	|| SubArticle)))
            {
                if ((
                    (((!(Editable)		&& 
                        SubArticle)		&& 
                        this.CanSwapArticleOnSub)		&& 
                        this.lHasChanged)))
                {
                    // The swap changes only article_id on the occurrence row, and lHasChanged is
                    // cleared only after the update succeeds.
                    oSQLSelect = new SQLQuery(oItem.Project.Connection, 
                        @"UPDATE occurrence SET article_id=? WHERE occurrence_id = ? ",
                        new __Array(new __Usual[]{Article.ID, this.nOccurrenceID}), false
                    );
                    if (!oSQLSelect.Success)
                    {
                        oSQLSelect.Close();
                        return false;
                    }
                    oSQLSelect.Close();
                    this.lHasChanged = false;
                }

                if (Empty(this.OccurrenceFieldDataManager))
                {
                    s_DoSave = true;
                }
                else
                {
                    if (lSaveOccurrenceData)
                    {
                        n = OccurrenceFieldDataManager.SaveOptimized();
                        // The field data save counts as successful whether there was nothing to
                        // save or it saved.
                        s_DoSave = (((n==(SaveResult.NO_CHANGES))	|| 
                            n==(SaveResult.SAVE_SUCCESS)));
                    }
                }
            }
            else
            {
                if (lNew)
                {
                    // An insert returns the new quantity_id into nID, and the manager is then
                    // reinitialized so it works with the new id.
                    oSQLSelect = new SQLQuery(this.oItem.Project.Connection, 
                        @"INSERT INTO article_room_quantity (room_id, article_id, quantity, existing_quantity, comment, owner, priority, equipment_list_type_id) VALUES (?,?,?,?,?,?,?,?) RETURNING quantity_id",
                        new __Array(new __Usual[]{oOccursIn.ID, Article.ID, nQuantity, nExistingQuantity, cComment, cOwner, cPriority, oListType.Id}),
                        (__Usual)new __Array(new __Usual[]{false, false, false, false, true, true, false, false})
                    );
                    if (!oSQLSelect.Success)
                    {
                        oSQLSelect.Close();
                        return false;
                    }
                    nID = global::Library.Functions.FromDBToInt(oSQLSelect.FieldGet(1));
                    oSQLSelect.Close();
                    OccurrenceFieldDataManager.ReInitializeSettings(this);
                }
                else if ((lDeleted	&& 
                    Editable))
                {
                    // A missing nID stops the delete and shows an error box instead.
                    if (Empty(nID))
                    {
                        new ErrorBox(__Usual._NIL, Language.Language.GetLang("LANG_COULD_NOT_DELETE_OCCURRENCE")).Show();
                        return false;
                    }
                    if ((Editable	&& 
                        FromStandardRoom))
                    {
                        // Standard-room rows are deleted from the occurrence table, matched by
                        // quantity, room and article. Other rows are deleted from
                        // article_room_quantity by quantity_id alone.
                        oSQLSelect = new SQLQuery(oItem.Project.Connection, 
                            @"DELETE FROM occurrence WHERE quantity_id=? AND room_id=? AND article_id=?",
                            new __Array(new __Usual[]{nID, oOccursIn.ID, Article.ID}) 
                        );
                    }
                    else
                    {
                        oSQLSelect = new SQLQuery(oItem.Project.Connection, 
                            @"DELETE FROM article_room_quantity WHERE quantity_id=?",
                            new __Array(new __Usual[]{nID}) 
                        );
                    }
                    if (!oSQLSelect.Success)
                    {
                        oSQLSelect.Close();
                        return false;
                    }
                    oSQLSelect.Close();
                }
                else if ((lHasChanged	&& 
                    Editable))
                {
                    if ((Editable	&& 
                        FromStandardRoom))
                    {
                        // Standard-room rows are updated by their occurrence id, and other rows by
                        // quantity_id.
                        oSQLSelect = new SQLQuery(oItem.Project.Connection, 
                            @"UPDATE occurrence SET article_id=?, quantity=?, existing_quantity=?, comment=?, owner=?, priority=? WHERE occurrence_id = ? ",
                            new __Array(new __Usual[]{Article.ID, nQuantity, nExistingQuantity, cComment, cOwner, cPriority, this.nOccurrenceID}),
                            (__Usual)new __Array(new __Usual[]{false, false, false, true, true, true, false }) 
                        );
                    }
                    else
                    {
                        oSQLSelect = new SQLQuery(oItem.Project.Connection, 
                            @"UPDATE article_room_quantity SET article_id=?, quantity=?, existing_quantity=?, comment=?, owner=?, priority=? WHERE quantity_id=?",
                            new __Array(new __Usual[]{Article.ID, nQuantity, nExistingQuantity, this.cComment, this.cOwner, cPriority, nID}),
                            (__Usual)new __Array(new __Usual[]{false, false, false, true, true, true, false }) 
                        );
                    }
                    if (!oSQLSelect.Success)
                    {
                        oSQLSelect.Close();
                        return false;
                    }
                    oSQLSelect.Close();
                }
                // A failed field data save fails the save and leaves the flags set.
                if ((lSaveOccurrenceData	&& 
                    !lDeleted && 
                    !Empty(OccurrenceFieldDataManager))) {

                    n = this.OccurrenceFieldDataManager.SaveOptimized();
                    if (!(n == SaveResult.NO_CHANGES || n == SaveResult.SAVE_SUCCESS))
                        return false;
                }
                // The flags are cleared only after every write has succeeded, so any earlier
                // return of false leaves them set for a retry.
                lNew = false;
                this.lHasChanged = false;
                return true;
            }

            return s_DoSave;
        }

        public virtual Boolean SaveSkipOccurrenceData() {
            Boolean s__SaveSkipOccurrenceData = default(Boolean);
            // Writes the row but skips the field data manager's save.
            Boolean		n = DoSave(false);

            s__SaveSkipOccurrenceData = n;
            return s__SaveSkipOccurrenceData;
        }

        public override Boolean Save()
        {
            Boolean			s_Save = default(Boolean);
            // Writes the row together with its field data.
            Boolean			n = DoSave(true);

            s_Save = n;
            return s_Save;
        }

        public override String Name { 
            get {
                String		s_get__Name = default(String);

                // Falls back from the item's name to the offered article's name, then to an empty
                // string.
                if (!Empty(this.oItem)) {
                    s_get__Name = oItem.Name;
                }
                else if (!Empty(this.oOfferedArticle)) {
                    s_get__Name = oOfferedArticle.Name;
                }
                else {
                    s_get__Name = "";
                }
                return s_get__Name;
            }
        }

        public virtual Int32 OccurrenceID { 
            get {
                return this.nOccurrenceID;
            }
        }

        public virtual Int32 OriginalArticleID { 
            get {
                return this.nOriginalArticleID;
            }
        }

        public virtual Int32 ParentOccurrenceId { 
            get {
                return this.nParentOccurrenceId;
            }

            set {
                nParentOccurrenceId = value;
            }
        }

        /// <summary>
        /// This is a one-argument codeblock for AScan that reads each element's OccurrenceID by
        /// name and compares it with the stored parent id.
        /// </summary>
        private sealed class ParentOccurrenceMatch : Codeblock {
            private Int32 nParentId;

            internal ParentOccurrenceMatch(Int32 nParentOccurrenceId) : base(1) {
                nParentId = nParentOccurrenceId;
            }

            public override __Usual Eval(params __Usual[] aArgs) {
                __Usual uElement = Codeblock._BlockArg(aArgs, 0);
                // Equality is the only test here, so a parent id of 0 matches the first element
                // whose OccurrenceID is 0.
                return IVarGet(__Usual.ToObject(uElement), "OccurrenceID") == (__Usual)nParentId;
            }
        }
    }
}
