/*
 * Loads, saves and deletes one row of the standard_room table and exposes the equipment, images,
 * files, zones and change stamps that hang off that room, always through parameterised SQLQuery
 * calls on the project connection. Each constructor fills the fields through Load, either with its
 * own SELECT or from a row the caller already has, and then sets the zone and description table
 * names. GetArticleOccurrences reads equipment rows, works out for each one whether it can be
 * edited and what its status text is, and then sorts them in memory. Save chooses between insert,
 * delete and update from the lNew, lDeleted and lHasChanged flags. SetZone keeps the in-memory
 * aZones list in step with the zone table, which LoadZoneInfo reads lazily.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using static Library.Functions;
using static Torvoza.Galtenix.Language.Language;
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// A standard room shares one creation stamp across all its sections, and most of its change
    /// stamps are read from the log tables named in the SQL below.
    /// </summary>
    public class StandardRoom : AbstractRoom
    {
        /// <summary>
        /// Read from the description column in Load and written by the plain INSERT and by the
        /// UPDATE in Save; the Description setter marks the room dirty when it changes.
        /// </summary>
        protected string cDescription = "";
        /// <summary>
        /// Read from template_type; an empty value means an ordinary standard room, and "E" in
        /// either case marks an equipment template. The value decides which of the three INSERT
        /// statements Save uses.
        /// </summary>
        private string cTemplateType = "";
        /// <summary>
        /// Written only by the equipment-template INSERT in Save; Load does not read it and the
        /// UPDATE does not write it, so the value only reaches the database when the room is first
        /// inserted.
        /// </summary>
        private int nEquipmentListTypeId;

        /// <summary>
        /// Any id that is not Empty triggers Load with no query, so the room row is read at once;
        /// an empty id leaves name, description and template type blank.
        /// </summary>
        public StandardRoom(int nID, Project oProject)
            :
            base(nID, oProject)
        {
            cDescription = "";
            cTemplateType = "";
            if (!Empty(nID))
            {
                // The cast selects the SQLQuery overload; passing null makes Load run its own
                // SELECT by nID and close it afterwards.
                Load((SQLQuery)null);
            }
            // These names are set after Load because Load does not use them; LoadZoneInfo and
            // SetZone join cZoneTable straight into their SQL text.
            cZoneTable = "zone_std_room_map";
            cRoomDescriptionTable = "standard_room_description";
        }

        /// <summary>
        /// Same as the constructor above, except that passing false for lLoadAttributes skips the
        /// database read, which leaves an object that has only its id and project until Load is
        /// called.
        /// </summary>
        public StandardRoom(int nID, Project oProject, bool lLoadAttributes)
            :
            base(nID, oProject)
        {
            cDescription = "";
            cTemplateType = "";
            if (!(Empty(nID)) && lLoadAttributes)
            {
                Load((SQLQuery)null);
            }
            cZoneTable = "zone_std_room_map";
            cRoomDescriptionTable = "standard_room_description";
        }

        /// <summary>
        /// Builds the room from the current row of a query the caller already holds; the id column
        /// is cast to int. Load reads that row without closing the query, so the caller keeps
        /// ownership of it and must position it first.
        /// </summary>
        public StandardRoom(SQLQuery oQuery, Project oProject)
            :
            base((int)oQuery.FieldGetByName("id"), oProject)
        {
            Load(oQuery);
            cZoneTable = "zone_std_room_map";
            cRoomDescriptionTable = "standard_room_description";
        }

        /// <summary>
        /// The setter marks the room changed only when StrEquals reports a different value, so
        /// assigning the same text does not cause an UPDATE on the next Save.
        /// </summary>
        public string Description
        {
            get
            {
                return cDescription;
            }
            set
            {
                if (!StrEquals(cDescription, value))
                {
                    lHasChanged = true;
                    cDescription = value;
                }
            }
        }

        /// <summary>
        /// Returns one StandardRoomArticleOccurrence per equipment row of this room. lWithSubs
        /// picks the "room" or "room-no-subarticle" mode that is passed as the first argument of
        /// article_occurence. A given list type adds its id as a third argument, while null leaves
        /// it out. If the query fails the result is an empty array, not null.
        /// </summary>
        public override __Array GetArticleOccurrences(bool lWithSubs, FieldQueryParts oQueryParts, EquipmentListType oListType)
        {
            __Array result;

            // Both values are reset at the top of each row, so editability and status never carry
            // over from one article to the next.
            dynamic lMoveArticle = true;
            dynamic cStatus = "";
            dynamic cTableName;
            if (lWithSubs)
            {
                cTableName = "room";
            }
            else
            {
                cTableName = "room-no-subarticle";
            }
            __Array aParam;
            dynamic cFrom = "";
            // The number of ? placeholders must match aParam: two without a list type, three with
            // one. oQueryParts.JoinParams are merged after these values because the extra join
            // text is appended after the FROM clause.
            if (oListType == null)
            {
                cFrom = "article_occurence(?,?)";
                aParam = new __Array(new object[] { cTableName, nID });
            }
            else
            {
                cFrom = "article_occurence(?,?,?)";
                aParam = new __Array(new object[] { cTableName, nID, oListType.Id });
            }
            // oQueryParts.Select is appended straight after the last listed column, so for the SQL
            // to be valid its text has to start with a comma.
            dynamic cSQL = "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, " + "tendergroup_name(a.tender_id) as tender_level_name, " + "(select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, " + "(SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count " + ",o.quantity_id" + ",o.quantity" + ",o.priority" + ",o.table_name" + ",o.status" + ",o.equipment_list_type_id" + ",o.project_id" + ",o.gross" + ",o.net" + ",o.net_price" + ",o.gross_price" + ",o.no_subarticle " + ",o.owner" + ",o.to_tender" + ",o.comment" + ",o.existing_quantity" + ",o.responsibility" + ",real_existing_quantity" + ",o.sub_article_parent_id ";
            if (!Empty(oQueryParts))
            {
                cSQL = cSQL + oQueryParts.Select;
            }
            // The self-join to article as sub_parent only supplies the parent's function number
            // for the ORDER BY below.
            cSQL = cSQL + " FROM " + cFrom 
                + " o JOIN article a USING (article_id) " +
                "LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " +
                "LEFT JOIN article sub_parent ON (o.sub_article_parent_id = sub_parent.article_id) ";
            if (!Empty(oQueryParts))
            {
                cSQL += oQueryParts.Join;
                aParam = ArrayMerge(aParam, oQueryParts.JoinParams);
            }
            // Sub-articles sort under their parent: the parent number joined to the row's own
            // number, e.g. "A10"||"05" gives "A1005", which falls right after "A10". For rows with
            // no parent the join gives NULL, so COALESCE uses the row's own number. Rows are then
            // ordered by priority. The ASort further down replaces this order in the returned
            // array.
            cSQL = cSQL + " ORDER BY COALESCE(sub_parent.article_func_no||o.article_func_no,o.article_func_no), " + 
                "o.priority";
            dynamic oQuery = new SQLQuery(oProject.Connection, cSQL, aParam);
            if (!oQuery.Success)
            {
                oQuery.Close();
                result = new __Array();
            }
            else
            {
                var aOccurrences = new __Array();
                while (!oQuery.EOF)
                {
                    lMoveArticle = true;
                    cStatus = "";
                    // Users whose EquipmentRights are above 2 get every row read-only. Other users
                    // are checked against the row's responsibility at level 2, and a failure both
                    // locks the row and adds the other-responsibility text to its status.
                    if (oProject.User.EquipmentRights > 2)
                    {
                        lMoveArticle = false;
                    }
                    else
                    {
                        if (!oProject.User.HasResponsibilityPermission(oQuery.FieldGetStringByName("responsibility"), 2))
                        {
                            lMoveArticle = false;
                            cStatus = AppendTextWithComma(cStatus, GetLang("LANG_OTHER_RESPONSIBILITY"));
                        }
                    }
                    // Rows that come from article_sub_article are always locked, whatever the
                    // user's rights, and their own status column is appended to the status text.
                    if (AsString(oQuery.FieldGetByName("table_name")) == "article_sub_article")
                    {
                        cStatus = AppendTextWithComma(cStatus, AsString(oQuery.FieldGetByName("status")));
                        lMoveArticle = false;
                    }
                    // A positive no_subarticle count only adds text, such as "3 " followed by the
                    // localised sub-articles label; it does not change whether the row is
                    // editable.
                    if (oQuery.FieldGetByName("no_subarticle") > 0)
                    {
                        cStatus = AppendTextWithComma(cStatus, AsString(oQuery.FieldGetByName("no_subarticle")) + " " + GetLang("LANG_SUB_ARTICLES"));
                    }
                    // The current query row is passed to Article so that the a.* columns selected
                    // above can be used for it.
                    var oArticle = new Article((int)oQuery.FieldGetByName("article_id"), oProject, oQuery, true);
                    StandardRoomArticleOccurrence oArticleOccurrence;
                    // A given list type is used for every occurrence; without one, each row's
                    // equipment_list_type_id is looked up through the room preferences manager.
                    if (oListType != null)
                    {
                        oArticleOccurrence = new StandardRoomArticleOccurrence(oArticle, this, oListType, oProject);
                    }
                    else
                    {
                        oArticleOccurrence = new StandardRoomArticleOccurrence(oArticle, this, oProject.RoomPreferencesManager.EquipmentListTypeByID(oQuery.FieldGetIntByName("equipment_list_type_id")), oProject);
                    }
                    oArticleOccurrence.Project = oProject;
                    oArticleOccurrence.Quantity = FromDBToInt(oQuery.FieldGetByName("quantity"));
                    oArticleOccurrence.Editable = lMoveArticle;
                    oArticleOccurrence.ID = FromDBToInt(oQuery.FieldGetByName("quantity_id"));
                    oArticleOccurrence.Priority = Trim(FromDBToString(oQuery.FieldGetByName("priority")));
                    oArticleOccurrence.Comment = FromDBToString(oQuery.FieldGetByName("comment"));
                    oArticleOccurrence.Owner = FromDBToString(oQuery.FieldGetByName("owner"));
                    // HasChanged is set after the other properties are filled in, so a freshly
                    // read occurrence starts out unchanged no matter what the setters above did.
                    oArticleOccurrence.FromStandardRoom = false;
                    // A row counts as a sub-article when its sub_article_parent_id is positive; a
                    // zero or missing parent id leaves it a top-level article.
                    oArticleOccurrence.SubArticle = oQuery.FieldGetIntByName("sub_article_parent_id") > 0;
                    oArticleOccurrence.HasChanged = false;
                    oArticleOccurrence.ToTender = FromDBToLogic(oQuery.FieldGetByName("to_tender"));
                    if (oArticleOccurrence.ToTender)
                    {
                        cStatus = AppendTextWithComma(cStatus, GetLang("LANG_IN_PURCHASE"));
                    }
                    // The extra columns are paired by position: element i-1 of SelectAs names the
                    // column, and element i-1 of FieldCaches receives its value. The loop counts
                    // from 1 in the Vulcan style, and FieldCaches must be at least as long as
                    // SelectAs.
                    if (!Empty(oQueryParts))
                    {
                        for (int i = 1; i <= ALen(oQueryParts.SelectAs); i++)
                        {
                            oArticleOccurrence.AddDynData((FieldCache)__Usual.ToObject(oQueryParts.FieldCaches.__GetElement(i - 1)), oQuery.FieldGetByName((string)oQueryParts.SelectAs.__GetElement(i - 1)));
                        }
                    }
                    // Status is assigned last because the in-purchase text may be appended after
                    // the ToTender value has been read.
                    oArticleOccurrence.Status = cStatus;
                    AAdd(aOccurrences, oArticleOccurrence);
                    oQuery.Skip(1);
                }
                // The query is closed before the order strings are built. Each occurrence gets the
                // whole list through GetSubOrderString, so every element must already be in the
                // array before the loop starts.
                oQuery.Close();
                for (int iTemp = 1; iTemp <= ALen(aOccurrences); iTemp++)
                { 
                    var occ = (StandardRoomArticleOccurrence)__Usual.ToObject(aOccurrences.__GetElement(iTemp - 1));
                    occ.OrderString = occ.GetSubOrderString(string.Empty, aOccurrences);
                }
                // Sorts by OrderString using OrderStringComparer, and the sorted array becomes the
                // result.
                aOccurrences = ASort(aOccurrences, __Usual._NIL, __Usual._NIL, new OrderStringComparer());

                result = aOccurrences;
            }
            return result;
        }

        /// <summary>
        /// Returns the room row's creation time from Load, not cEquipmentCreated, which
        /// GetLastChangedEquipment fills.
        /// </summary>
        public string EquipmentCreated
        {
            get
            {
                return cCreated;
            }
        }

        public string EquipmentCreatedBy
        {
            get
            {
                return cCreatedBy;
            }
        }

        /// <summary>
        /// Only a different id marks the room changed. Save writes this value only when it inserts
        /// an equipment template.
        /// </summary>
        public int EquipmentListTypeId
        {
            get
            {
                return nEquipmentListTypeId;
            }
            set
            {
                if ((nEquipmentListTypeId != value
                    ))
                {
                    nEquipmentListTypeId = value;
                    lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// Each read runs a new query; it returns null when the query fails and an empty array when
        /// the room has no images. Images are ordered by position and then by time. The users join
        /// is a LEFT JOIN, so an image whose username has no matching user is still listed.
        /// </summary>
        public sealed override __Array Images
        {
            get
            {
                __Array result;
                dynamic aImages = new __Array();
                dynamic oQuery = new SQLQuery(oProject.Connection, "SELECT id, time, username, last_name ||', '||first_name as full_name, note, position FROM standard_room_image LEFT JOIN users USING (username) WHERE room_id=? ORDER BY position, time", new __Array(new object[] { nID }), false);
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    result = null;
                }
                else
                {
                    while (!oQuery.EOF)
                    {
                        StandardRoomPicture oImage;
                        dynamic s = FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
                        oImage = new StandardRoomPicture(oProject, oQuery.FieldGetIntByName("id"), s, oQuery.FieldGetStringByName("full_name"), oQuery.FieldGetStringByName("note"), oQuery.FieldGetIntByName("position"));
                        AAdd(aImages, oImage);
                        oQuery.Skip(1);
                    }
                    oQuery.Close();
                    result = aImages;
                }
                return result;
            }
        }

        /// <summary>
        /// The subquery finds the newest log time for this room, and the outer query returns the
        /// rows at that time; the first of them supplies the user. The id is passed twice, once for
        /// each placeholder. With no log rows the created values are copied; if the query fails,
        /// the fields keep their previous values.
        /// </summary>
        public override void GetLastChangedRoomSurfaceTreatment(params __Usual[] a)
        {

            SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT username, time FROM log_room_surface_treatment_data_std_room WHERE time=(SELECT MAX(time) FROM log_room_surface_treatment_data_std_room WHERE room=?) AND room=?", new Vulcan.__Array(new Vulcan.__Usual[] { AsString(ID), AsString(ID) }));
            if (!oQuery.Success)
            {
                oQuery.Close();
            }
            else
            {
                if (oQuery.RowCount > 0)
                {
                    cRoomSurfaceTreatmentChanged = FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
                    cRoomSurfaceTreatmentChangedBy = FromDBToString(oQuery.FieldGetByName("username"));
                }
                else
                {
                    cRoomSurfaceTreatmentChanged = cRoomSurfaceTreatmentCreated;
                    cRoomSurfaceTreatmentChangedBy = cRoomSurfaceTreatmentCreatedBy;
                }
                oQuery.Close();
            }
        }

        /// <summary>
        /// True only for a non-empty template type equal to "E" when case is ignored, so "e" also
        /// counts.
        /// </summary>
        public bool IsEquipmentTemplate
        {
            get
            {
                if (!Empty(cTemplateType))
                {
                    return String.Compare(cTemplateType, "E", true) == 0;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Like RFPCreated and the other created getters, this returns the single creation stamp of
        /// the standard_room row.
        /// </summary>
        public sealed override string RoomSurfaceTreatmentCreated
        {
            get
            {
                return cCreated;
            }
        }

        /// <summary>
        /// Each read returns a new, unsaved picture with id 0, empty texts and position 0, tied to
        /// this project.
        /// </summary>
        public sealed override DBItemPicture NewImageObject
        {
            get
            {
                DBItemPicture result = new StandardRoomPicture(oProject, 0, "", "", "", 0);
                return result;
            }
        }

        /// <summary>
        /// Before anything is copied into this room, its current occurrences for the list type are
        /// checked. If there are any, the user must confirm; answering no returns false and nothing
        /// is copied. Otherwise the base class does the copy.
        /// </summary>
        public override bool CopyEquipmentFrom(int nFromRoom, EquipmentListType oListType)
        {
            bool result;
            __Array aOccurences = GetArticleOccurrences(true, null, oListType);
            if (!Empty(aOccurences))
            {
                if (!YesNoWarningBox(GetLang("LANG_WARNING"), string.Format(GetLang("LANG_COPY_TO_NON_EMPTY_STANDARD_ROOM"), RoomFunctionNumber), null))
                {
                    return false;
                }
            }
            result = base.CopyEquipmentFrom(nFromRoom, oListType);
            return result;
        }

        public sealed override string RFPCreated
        {
            get
            {
                return cCreated;
            }
        }

        /// <summary>
        /// With an empty query, Load runs its own SELECT by nID, returns false when that fails or
        /// finds no row, and closes the query itself. With a supplied query it reads the current
        /// row, leaves the query open and always returns true. It does not touch lHasChanged or
        /// lNew; LoadFromFuncNo clears those itself.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            bool result;
            bool lClose = false;
            if (Empty(oQuery))
            {
                lClose = true;
                oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM standard_room s WHERE s.id=?", new __Array(new object[] { nID }));
                if (!oQuery.Success || oQuery.EOF)
                {
                    oQuery.Close();
                    return false;
                }
            }
            cName = FromDBToString(oQuery.FieldGetByName("name"));
            cDescription = FromDBToString(oQuery.FieldGetByName("description"));
            cCreatedBy = FromDBToString(oQuery.FieldGetByName("created_by"));
            // The creation time is kept as formatted text, and the created getters and the change
            // fallbacks copy that text.
            cCreated = FormatDateTimeString(oQuery.FieldGetDateTimeByName("created"));
            cRoomFunctionNumber = FromDBToString(oQuery.FieldGetByName("room_func_no"));
            nProgrammedSqm = FromDBToFloat(oQuery.FieldGetByName("programmed_sqm"));
            cTemplateType = FromDBToString(oQuery.FieldGetByName("template_type"));
            cNote = FromDBToString(oQuery.FieldGetByName("room_note"));
            if (lClose)
            {
                oQuery.Close();
            }
            result = true;
            return result;
        }

        /// <summary>
        /// Returns an unsaved file record with id 0, attached to this room and given the project's
        /// file service manager.
        /// </summary>
        public override FileRecord NewFile(params __Usual[] a)
        {
            FileRecord result;
            dynamic oFileServiceManager = oProject.FileServiceManager;
            var file = new StandardRoomFile(0, this, oProject);
            file.FileServiceManager = oFileServiceManager;
            result = file;
            return result;
        }

        public sealed override string RFPCreatedBy
        {
            get
            {
                return cCreatedBy;
            }
        }

        /// <summary>
        /// The RFP type, the surface-treatment type and EquipmentTypeFor all return the constant 1
        /// for a standard room, whatever list type is passed.
        /// </summary>
        public sealed override int RFPType
        {
            get
            {
                int result = 1;
                return result;
            }
        }

        public sealed override string RoomSurfaceTreatmentCreatedBy
        {
            get
            {
                return cCreatedBy;
            }
        }

        public sealed override int RoomSurfaceTreatmentType
        {
            get
            {
                int result = 1;
                return result;
            }
        }


        /// <summary>
        /// As with Description, only a value that differs under StrEquals marks the room changed.
        /// The value feeds IsEquipmentTemplate and Save's INSERT choice.
        /// </summary>
        public string TemplateType
        {
            get
            {
                return cTemplateType;
            }
            set
            {
                if (!StrEquals(value, cTemplateType))
                {
                    cTemplateType = value;
                    lHasChanged = true;
                }
            }
        }

        public override int EquipmentTypeFor(EquipmentListType oListType)
        {
            int result = 1;
            return result;
        }

        /// <summary>
        /// Wraps the localised standard-room label in parentheses, whatever the list type.
        /// </summary>
        public override string EquipmentTypeTextFor(EquipmentListType oListType)
        {
            string result = "(" + GetLang("LANG_STANDARD_ROOM") + ")";
            return result;
        }

        /// <summary>
        /// lZonesLoaded is set before the query runs, so a failed query is not retried and aZones
        /// keeps its earlier value. Each entry is [zone_type, zone, true]; ZoneTypeMatcher reads
        /// index 0 and SetZone reads and writes index 1.
        /// </summary>
        public sealed override void LoadZoneInfo()
        {
            if (!(lZonesLoaded))
            {
                lZonesLoaded = true;
                dynamic oQuery = new SQLQuery(oProject.Connection, "SELECT zone,zone_type FROM " + cZoneTable + " WHERE room=?", new __Array(new object[] { nID }));
                if (!oQuery.Success)
                {
                    oQuery.Close();
                }
                else
                {
                    aZones = new __Array();
                    while (!oQuery.EOF)
                    {
                        AAdd(aZones, new __Array(new object[] { FromDBToString(oQuery.FieldGetByName("zone_type")), FromDBToString(oQuery.FieldGetByName("zone")), true }));
                        oQuery.Skip(1);
                    }
                    oQuery.Close();
                }
            }
        }

        /// <summary>
        /// Builds the target room with the loading constructor and checks the target's occurrences,
        /// so the confirmation names the target's function number. Declining returns false before
        /// the base copy runs.
        /// </summary>
        public override bool CopyEquipment(int nToRoom, EquipmentListType oListType)
        {
            bool result;
            var oRoom = new StandardRoom(nToRoom, oProject);
            __Array aOccurences = oRoom.GetArticleOccurrences(true, null, oListType);
            if (!Empty(aOccurences))
            {
                if (!YesNoWarningBox(GetLang("LANG_WARNING"), string.Format(GetLang("LANG_COPY_TO_NON_EMPTY_STANDARD_ROOM"), oRoom.RoomFunctionNumber), null))
                {
                    return false;
                }
            }
            result = base.CopyEquipment(nToRoom, oListType);
            return result;
        }

        /// <summary>
        /// Four scalar subqueries over the version table give the earliest version_start and its
        /// user as created, and the latest ones as modified. Each subquery takes the room id and
        /// the list type id, so eight values are passed in that repeating order, and oListType must
        /// not be null. A SELECT without FROM yields one row whenever it succeeds.
        /// </summary>
        public override void GetLastChangedEquipment(EquipmentListType oListType)
        {
            SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT (select version_start FROM article_std_room_quantity_version where room_id = ? AND equipment_list_type_id = ? ORDER BY version_start LIMIT 1) AS created, (select username FROM article_std_room_quantity_version where room_id = ? AND equipment_list_type_id = ? ORDER BY version_start LIMIT 1) AS created_by, (select version_start FROM article_std_room_quantity_version where room_id = ? AND equipment_list_type_id = ? ORDER BY version_start DESC LIMIT 1) as modified,(select username FROM article_std_room_quantity_version where room_id = ? AND equipment_list_type_id = ? ORDER BY version_start DESC LIMIT 1) as modified_by", new Vulcan.__Array(new Vulcan.__Usual[] { AsString(ID), oListType.Id, AsString(ID), oListType.Id, AsString(ID), oListType.Id, AsString(ID), oListType.Id }));
            if (!oQuery.Success)
            {
                oQuery.Close();
            }
            else
            {
                if (oQuery.RowCount != 0)
                {
                    cEquipmentCreated = FormatDateTimeString(oQuery.FieldGetDateTimeByName("created"));
                    cEquipmentCreatedBy = FromDBToString(oQuery.FieldGetByName("created_by"));
                    cEquipmentChanged = FormatDateTimeString(oQuery.FieldGetDateTimeByName("modified"));
                    cEquipmentChangedBy = FromDBToString(oQuery.FieldGetByName("modified_by"));
                }
                oQuery.Close();
            }
        }

        /// <summary>
        /// Builds an occurrence in memory only, marked new and editable and given the project's
        /// default priority; it is not saved or added to any list here.
        /// </summary>
        public override ArticleOccurrence CreateOccurrence(DBItem oItem, DBItem oOccursIn, EquipmentListType oListType)
        {
            ArticleOccurrence result;
            var newoccurrence = new StandardRoomArticleOccurrence(oItem, oOccursIn, oListType, oProject);
            newoccurrence.IsNew = true;
            newoccurrence.Editable = true;
            newoccurrence.Priority = oProject.GetDefaultPriority();
            result = newoccurrence;
            return result;
        }


        /// <summary>
        /// Lists the room's files joined with their map rows and uploading users, ordered by
        /// document name. Each file loads itself from the current row and gets the project's file
        /// service manager. Returns null when the query fails.
        /// </summary>
        public override __Array GetFiles(params __Usual[] a)
        {
            __Array result;
            FileServiceManager oFileServiceManager = oProject.FileServiceManager;
            __Array aFiles = new __Array();
            SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM standard_room_file JOIN standard_room_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE room_id = ? ORDER BY document_name", new __Array(new object[] { nID }), false);
            if (!oQuery.Success)
            {
                oQuery.Close();
                result = null;
            }
            else
            {
                while (!oQuery.EOF)
                {
                    var oFile = new StandardRoomFile((int)oQuery.FieldGetByName("fileid"), this, oProject);
                    ((FileRecord)oFile).Load(oQuery);
                    oFile.FileServiceManager = oFileServiceManager;
                    AAdd(aFiles, oFile);
                    oQuery.Skip(1);
                }
                oQuery.Close();
                result = aFiles;
            }
            return result;
        }

        /// <summary>
        /// Takes the newest entry from each of four logs (room, RFP data, equipment quantities and
        /// surface treatment), then keeps the newest of those four. The room id is passed once per
        /// subquery. If every log is empty, the created stamp is used; if the query fails, the
        /// fields keep their values.
        /// </summary>
        public override void GetLastChanged(params __Usual[] a)
        {
            dynamic oQuery;
            dynamic cSQL = "";
            cSQL = "SELECT * FROM (" + 
                "SELECT username, time FROM log_standard_room WHERE room=? " + 
                "ORDER BY time DESC LIMIT 1" + 
                ") core UNION ALL (" + 
                "SELECT username, time FROM log_rfp_data_std_room WHERE room=? " +
                "ORDER BY time DESC LIMIT 1" + 
                ") UNION ALL (" + 
                "SELECT username, time FROM log_article_std_room_quantity WHERE room_id=? " +
                "ORDER BY time DESC LIMIT 1" + 
                ") UNION ALL (" + 
                "SELECT username, time FROM log_room_surface_treatment_data_std_room WHERE room=? " +
                "ORDER BY time DESC LIMIT 1" + 
                ") ORDER BY time DESC LIMIT 1";
            oQuery = new SQLQuery(oProject.Connection, cSQL, new __Array(new object[] { nID, nID, nID, nID }));
            if (!oQuery.Success)
            {
                oQuery.Close();
            }
            else
            {
                if (!oQuery.EOF)
                {
                    cChanged = FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
                    cChangedBy = FromDBToString(oQuery.FieldGetByName("username"));
                }
                else
                {
                    cChanged = cCreated;
                    cChangedBy = cCreatedBy;
                }
                oQuery.Close();
            }
        }

        /// <summary>
        /// Reads the newest RFP log entry, falling back to the RFP created stamp. On success it
        /// also overwrites cChanged and cChangedBy, so after this call the general change stamp
        /// shows the RFP change rather than the one from GetLastChanged.
        /// </summary>
        public override void GetLastChangedRFP(params __Usual[] a)
        {
            dynamic oQuery;
            oQuery = new SQLQuery(oProject.Connection, "SELECT username, time FROM log_rfp_data_std_room WHERE room=? ORDER BY time DESC LIMIT 1", new __Array(new object[] { ID }));
            if (!oQuery.Success)
            {
                oQuery.Close();
            }
            else
            {
                if (oQuery.RowCount > 0)
                {
                    cRFPChanged = FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
                    cRFPChangedBy = (string)FromDBToString(oQuery.FieldGetByName("username"));
                }
                else
                {
                    cRFPChanged = RFPCreated;
                    cRFPChangedBy = RFPCreatedBy;
                }
                oQuery.Close();
                cChanged = cRFPChanged;
                cChangedBy = cRFPChangedBy;
            }
        }

        /// <summary>
        /// The function number is trimmed first, and a blank one returns false without a query.
        /// Only exactly one matching row is accepted; none or several return false and leave the
        /// object unchanged.
        /// </summary>
        public virtual bool LoadFromFuncNo(string cFuncNo)
        {
            bool result;
            cFuncNo = AllTrim(cFuncNo);
            if (0 == Len(cFuncNo))
            {
                result = false;
            }
            else
            {
                bool lReturn;
                SQLQuery oQuery;
                oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM standard_room s WHERE room_func_no=?", new __Array(new object[] { cFuncNo }));
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    result = false;
                }
                else if (oQuery.RowCount != 1)
                {
                    oQuery.Close();
                    result = false;
                }
                else
                {
                    // The id is taken from the row before Load, and the flags are cleared
                    // afterwards, so the next Save updates this row instead of inserting a new
                    // one.
                    nID = (int)oQuery.FieldGetByName("id");
                    lReturn = Load(oQuery);
                    lHasChanged = false;
                    lNew = false;
                    oQuery.Close();
                    result = lReturn;
                }
            }
            return result;
        }

        /// <summary>
        /// The flags are checked in a fixed order: lNew, then lDeleted, then lHasChanged. Only the
        /// first that holds is acted on, and an unchanged room returns true without touching the
        /// database.
        /// </summary>
        public override bool Save()
        {
            bool result;
            dynamic oQuery;
            if (lNew)
            {
                // The id is drawn from room_id_seq before the INSERT so that the statement can
                // supply it. If the INSERT then fails, nID already holds the new sequence value.
                oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(new object[] { "room_id_seq" }));
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    result = false;
                }
                else
                {
                    nID = (int)oQuery.FieldGet(1);
                    // An empty template type writes description and programmed area. An equipment
                    // template writes the template type and list type id instead. Any other
                    // template type writes the template type with neither.
                    if (Empty(cTemplateType))
                    {
                        oQuery = new SQLQuery(oProject.Connection, "INSERT INTO standard_room (id, name, description, room_func_no, programmed_sqm, room_note) VALUES (?,?,?,?,?,?)", new Vulcan.__Array(new Vulcan.__Usual[] { nID, cName, cDescription, cRoomFunctionNumber, nProgrammedSqm, cNote }), new Vulcan.__Array(new Vulcan.__Usual[] { false, true, true, true, false, true }));
                    }
                    else if (IsEquipmentTemplate)
                    {
                        oQuery = new SQLQuery(oProject.Connection, "INSERT INTO standard_room (id, name, template_type, room_func_no, room_note, equipment_list_type_id) VALUES (?,?,?,?,?,?)", new Vulcan.__Array(new Vulcan.__Usual[] { nID, cName, cTemplateType, cRoomFunctionNumber, cNote, nEquipmentListTypeId }), new Vulcan.__Array(new Vulcan.__Usual[] { false, true, true, true, true, false }));
                    }
                    else
                    {
                        oQuery = new SQLQuery(oProject.Connection, "INSERT INTO standard_room (id, name, template_type, room_func_no, room_note) VALUES (?,?,?,?,?)", new Vulcan.__Array(new Vulcan.__Usual[] { nID, cName, cTemplateType, cRoomFunctionNumber, cNote }), new Vulcan.__Array(new Vulcan.__Usual[] { false, true, true, true, true }));
                    }
                    if (!oQuery.Success)
                    {
                        oQuery.Close();
                        result = false;
                    }
                    else
                    {
                        // Re-reads the row so that columns the INSERT does not set, such as
                        // created and created_by, come from the database. The change stamps are
                        // then refreshed before the room stops counting as new.
                        Load((SQLQuery)null);
                        oQuery.Close();
                        GetLastChanged();
                        lNew = false;
                        result = true;
                    }
                }
            }
            else if (lDeleted)
            {
                // Deletes by id and returns whether the statement succeeded.
                oQuery = new SQLQuery(oProject.Connection, "DELETE FROM standard_room WHERE id=?", new __Array(new object[] { AsString(nID) }));
                var returnValue = oQuery.Success;
                oQuery.Close();
                result = returnValue;
            }
            else if (!(lHasChanged))
            {
                result = true;
            }
            else
            {
                // The UPDATE writes description, area and template type for every kind of room,
                // but not the equipment list type id.
                oQuery = new SQLQuery(oProject.Connection, "UPDATE standard_room SET name=?, description=?, programmed_sqm=?, template_type=?, room_func_no=?, room_note=? WHERE id=?", new __Array(new object[] { cName, cDescription, nProgrammedSqm, cTemplateType, cRoomFunctionNumber, cNote, nID }), new __Array(new object[] { true, true, false, true, true, true, false }));
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    result = false;
                }
                else
                {
                    oQuery.Close();
                    // Reloading after the update refreshes the fields from the database, and
                    // GetLastChanged then picks up the new log entry.
                    Load((SQLQuery)null);
                    GetLastChanged();
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// n is the 1-based position of the zone type in aZones, or 0 when it is absent. An empty
        /// name on an existing, non-empty entry deletes it; a name for a missing type inserts it; a
        /// different name for an existing type renames it. The result is true only when the
        /// database and aZones were both changed.
        /// </summary>
        public override bool SetZone(string cType, string cName)
        {
            bool result;
            uint n;

            bool lChanged = false;
            LoadZoneInfo();
            n = AScanExact(aZones, new ZoneTypeMatcher(cType));
            if (n != 0 && Empty(cName) && !Empty(aZones.__GetElement(new int[] { (int)n - 1, 1 })))
            {

                var oQuery = new SQLQuery(oProject.Connection, "DELETE FROM " + cZoneTable + " WHERE room=? AND zone_type=?", new Vulcan.__Array(new Vulcan.__Usual[] { nID, cType }));
                if (oQuery.Success)
                {
                    // ADel shifts the later entries down and leaves an empty slot at the end,
                    // which ASize then removes.
                    ADel(aZones, n);
                    ASize(aZones, ALen(aZones) - 1u);
                    lChanged = true;
                }
                oQuery.Close();

            }
            else if (n < 1 && !Empty(cName))
            {
                SQLQuery oQuery;

                // Before a zone type is added, the RFP data rows of this room that belong to zones
                // of that type are counted. If there are any, the user must agree; agreeing
                // deletes those rows before the zone is inserted, and declining or any failure
                // returns false.
                oQuery = new SQLQuery(oProject.Connection, "SELECT count(*) " 
                 + " FROM rfp_zone_view v JOIN rfp_data_std_room d USING (flag_no, group_no, group_element_no) WHERE d.room=? AND v.type=?", new Vulcan.__Array(new Vulcan.__Usual[] { nID, cType }));
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return false;
                }
                // Field 1 holds the count from the SELECT above.
                if (oQuery.FieldGet(1) > 0)
                {
                    if (!YesNoBox(GetLang("LANG_WARNING"), StringMerge(GetLang("LANG_SOLVE_ERROR_212"), cRoomFunctionNumber), oProject.ShellWindow))
                    {
                        oQuery.Close();
                        return false;
                    }
                    oQuery.Close();
                    oQuery = new SQLQuery(oProject.Connection, "DELETE FROM rfp_data_std_room USING rfp_zone_view WHERE rfp_data_std_room.flag_no=rfp_zone_view.flag_no AND rfp_data_std_room.group_no=rfp_zone_view.group_no AND rfp_data_std_room.group_element_no=rfp_zone_view.group_element_no AND rfp_data_std_room.room=? AND rfp_zone_view.type=?", new Vulcan.__Array(new Vulcan.__Usual[] { nID, cType }));
                    if (!oQuery.Success)
                    {
                        oQuery.Close();
                        return false;
                    }
                }
                oQuery.Close();
                oQuery = new SQLQuery(oProject.Connection, "INSERT INTO " + cZoneTable + " (room, zone_type, zone) VALUES (?,?,?) ", new Vulcan.__Array(new Vulcan.__Usual[] { nID, cType, cName }));
                if (oQuery.Success)
                {
                    // The new entry has only type and name, unlike the three-element entries that
                    // LoadZoneInfo builds; index 0 and index 1 are the only parts SetZone and the
                    // matcher read.
                    AAdd(aZones, new Vulcan.__Array(new Vulcan.__Usual[] { cType, cName }));
                    lChanged = true;
                }
                oQuery.Close();

            }
            else if (n != 0 && !Empty(cName) && !StrEquals(cName, (string)aZones.__GetElement(new int[] { (int)n - 1, 1 })))
            {
                var oQuery = new SQLQuery(oProject.Connection, "UPDATE " + cZoneTable + " SET zone=? WHERE room=? AND zone_type=?", new Vulcan.__Array(new Vulcan.__Usual[] { cName, nID, cType }));
                if (oQuery.Success)
                {
                    aZones.__SetElement(cName, new int[] { (int)n - 1, 1 });
                    lChanged = true;
                }
                oQuery.Close();
            }
            result = lChanged;
            return result;
        }

        /// <summary>
        /// Compares the newest RFP log time with RFPChanged and returns the logging user when the
        /// log is later, otherwise an empty string. Both values are formatted strings compared with
        /// string.Compare, so the order follows the text produced by FormatDateTimeString. An empty
        /// log leaves cUpdated empty, so the result is empty.
        /// </summary>
        public override string TabWindowUpdatedByOtherUser(params __Usual[] a)
        {
            string result;
            dynamic oQuery;
            dynamic cUpdated = "";
            dynamic cRoomChanged = "";
            dynamic cUpdatedBy = "";
            oQuery = new SQLQuery(Project.Connection, "SELECT username, time FROM log_rfp_data_std_room WHERE room=? ORDER BY time DESC LIMIT 1", new Vulcan.__Array(new Vulcan.__Usual[] { ID }));
            if (!oQuery.Success)
            {
                oQuery.Close();
                result = "";
            }
            else
            {
                cUpdated = "";
                cUpdatedBy = "";
                if (!oQuery.EOF)
                {
                    cUpdated = FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
                    cUpdatedBy = FromDBToString(oQuery.FieldGetByName("username"));
                }
                cRoomChanged = RFPChanged;
                oQuery.Close();
                if (string.Compare(cUpdated, cRoomChanged) > 0)
                {
                    result = cUpdatedBy;
                }
                else
                {
                    result = "";
                }
            }
            return result;
        }

        /// <summary>
        /// Lists the equipment of every list type, sub-articles included, without extra query
        /// parts.
        /// </summary>
        public override __Array Occurrences
        {
            get
            {
                __Array result = GetArticleOccurrences(true, null, null);
                return result;
            }
        }

        /// <summary>
        /// A one-argument block for AScanExact that matches a zone entry whose element 0 equals the
        /// wanted type, using Vulcan's inexact equality.
        /// </summary>
        private sealed class ZoneTypeMatcher : Codeblock
        {
            private readonly string cType;

            internal ZoneTypeMatcher(string cType)
                :
                base(1)
            {
                this.cType = cType;
            }

            public override __Usual Eval(params __Usual[] a)
            {
                __Usual x = Codeblock._BlockArg(a, 0);
                return __Usual.__InexactEquals(((__Array)x).__GetElement(0), cType);
            }
        }

        /// <summary>
        /// A two-argument block for ASort that returns true when the first item's OrderString sorts
        /// before the second's. The property is read by name at runtime, so each element must
        /// expose OrderString.
        /// </summary>
        private sealed class OrderStringComparer : Codeblock
        {
            internal OrderStringComparer()
                :
                base(2)
            {
            }

            public override __Usual Eval(params __Usual[] a)
            {
                __Usual x = Codeblock._BlockArg(a, 0);
                __Usual y = Codeblock._BlockArg(a, 1);
                return IVarGet(__Usual.ToObject(x), "OrderString") < IVarGet(__Usual.ToObject(y), "OrderString");
            }
        }
    }
}
