/*
 * Compares equipment planned in the database with equipment found in an IFC model reached through
 * an EDMI connection, and imports IFC property values into dynamic fields. _DoCheckEquipment
 * drives the comparison: _GetDbIfcEquipmentInRoom reads planned occurrences with SQL,
 * _GetIfcEquipmentInRoom reads model elements with an EDMI instance query, and
 * _MergeIfcArticleOccurrences joins both lists by room function number and BimID before each pair
 * is graded by severity. _ImportDynData writes one query result of property values into a
 * FieldDataManager, resolving each property to a field through GetFieldCache. GetFieldCache needs
 * BuildIfcPropertyNameFieldCacheMap to have run first, since it throws while the name map is still
 * null. All work goes through the Project given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using System.Collections;
using edmiNET.edmiCOM;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{

    public class IfcReader
    {
        protected Project oProject;
        /// <summary>
        /// Taken from the project's EDM once, at construction, and used only by GetAttributeValues;
        /// _GetIfcEquipmentInRoom reads oProject.EDM afresh at each call instead.
        /// </summary>
        protected EDMIConnection oConnection = null;
        /// <summary>
        /// Maps "pset###property" keys to field ids; null until BuildIfcPropertyNameFieldCacheMap
        /// runs, which GetFieldCache checks before any lookup.
        /// </summary>
        private Dictionary<string, DynFieldIdData> oIfcPropertyNameFieldCacheMap;

        /// <summary>
        /// Only the first argument is read, and it is cast to Project; any further arguments are
        /// ignored.
        /// </summary>
        public IfcReader(params __Usual[] aArgs)
        {
            __Usual uProject = default(__Usual);
            if (aArgs != null && aArgs.Length > 0)
            {
                uProject = aArgs[0];
            }
            oProject = (Project)__Usual.ToObject(uProject);
            oConnection = oProject.EDM;
        }

        /// <summary>
        /// Fills the name map from the flag, group, group element and field tables of the chosen
        /// spec prefix, with one entry per distinct pair of property set name and property name.
        /// </summary>
        protected virtual void BuildIfcPropertyNameFieldCacheMap(string cSpecTablePrefix)
        {
            // The map is replaced before the prefix is checked, so after an unsupported prefix
            // throws, GetFieldCache finds an empty map rather than a null one and does not throw.
            oIfcPropertyNameFieldCacheMap = new Dictionary<string, DynFieldIdData>();
            if (cSpecTablePrefix != "rfp" && cSpecTablePrefix != "article")
            {
                throw new ApplicationException("Unsupported cSpecTablePrefix: " + cSpecTablePrefix);
            }
            // Appends " - " plus the field label, or " (" plus the field type and ")" when the
            // label is null, because concatenating null gives null and COALESCE moves on. For
            // group "Doors", element "Frame", a null field label and type "N", the property name
            // becomes "Doors - Frame (N)".
            string cNameExpr = " COALESCE(' - ' || field.field_label, ' (' || field.type || ')')";

            // When no property name is configured, the set name falls back to "Pset_galteNix_" plus
            // the flag name with spaces turned into underscores. For example, flag "Room data"
            // gives "Pset_galteNix_Room_data". When a property name is configured, the stored set
            // name is used as is and may be null.
            string cSql = "SELECT flag_no, group_no, group_element_no, field_no, " +
                "CASE WHEN ifc_property_name IS NULL THEN COALESCE (ifc_propertyset_name, 'Pset_galteNix_' || replace(flag.name, ' ', '_')) ELSE ifc_propertyset_name END AS pset_name, " +
                "field.guid as ifd_guid, " +
                " CASE WHEN ifc_property_name IS NOT NULL THEN ifc_property_name " +
                      "WHEN length(trim(element.group_element_label)) > 0 THEN COALESCE(g.group_label||' - ','') || element.group_element_label || " + cNameExpr +
                      "WHEN length(trim(g.group_label)) > 0 THEN g.group_label || " + cNameExpr +
                      "ELSE flag.name || " + cNameExpr + " END as property_name " +
           " FROM XXX_flag flag" +
           " JOIN XXX_group g USING (flag_no)" +
           " JOIN XXX_group_element element USING (flag_no, group_no)" +
           " JOIN XXX_field field USING (flag_no, group_no, group_element_no)";
            // Each XXX in the query text becomes the prefix, so "rfp" reads rfp_flag, rfp_group,
            // rfp_group_element and rfp_field.
            cSql = Functions.StrTran(cSql, "XXX", cSpecTablePrefix);

            // A failed query leaves the map empty without any error, so later name lookups all
            // miss and only GUID lookups in GetFieldCache can still find a field.
            SQLQuery oDbCache = new SQLQuery(oProject.Connection, cSql, new __Array(), false);
            if (!oDbCache.Success)
            {
                return;
            }
            while (!oDbCache.EOF)
            {
                // Redundant composition, but made if more easy to read the code
                string cKey = oDbCache.FieldGetStringByName("pset_name") + "###" +
                    oDbCache.FieldGetStringByName("property_name");

                DynFieldIdData oData = new DynFieldIdData(
                     oDbCache.FieldGetStringByName("pset_name"),
                     oDbCache.FieldGetStringByName("property_name"),
                     oDbCache.FieldGetStringByName("flag_no"),
                     oDbCache.FieldGetStringByName("group_no"),
                     oDbCache.FieldGetStringByName("group_element_no"),
                     oDbCache.FieldGetStringByName("field_no")
                 );

                // Rows whose key was already seen are dropped, so for a duplicated pset and
                // property name the first row returned wins.
                if (!oIfcPropertyNameFieldCacheMap.ContainsKey(cKey))
                {
                    oIfcPropertyNameFieldCacheMap.Add(cKey, oData);
                }
                oDbCache.Skip(1);
            }
        }

        /// <summary>
        /// Builds one IfcEquipmentCheckResult per merged occurrence whose planned quantity differs
        /// from its drawn count, passing the same room and article filters to both readers.
        /// </summary>
        public virtual __Array _DoCheckEquipment(Room oRoom, Article oArticle)
        {
            bool doBeDrawn = true;
            __Array aMachineResult;
            __Array aDbResult;
            __Array aArticleOccurence;
            __Array aResult;

            IfcRoomArticleOccurrence oRoomArticleOccurrence;
            uint n;
            int nSeverity;
            string cSeverity = "";
            // Database rows are read with no to-be-drawn filter and without loading spaces, so
            // articles that need no modelling still reach the severity checks below.
            aDbResult = _GetDbIfcEquipmentInRoom(oRoom, oArticle, false, false);
            aMachineResult = _GetIfcEquipmentInRoom(oRoom, oArticle);

            // The database list comes first in the merged result; model occurrences that match no
            // database occurrence follow it.
            aArticleOccurence = _MergeIfcArticleOccurrences(aDbResult, aMachineResult);
            aResult = new __Array();

            for (n = 1; n <= Functions.ALen(aArticleOccurence); n++)
            {
                oRoomArticleOccurrence = (IfcRoomArticleOccurrence)__Usual.ToObject(aArticleOccurence.__GetElement((int)n - 1));

                // An occurrence whose planned Quantity equals NoDrawn is in agreement and yields
                // no result.
                if (oRoomArticleOccurrence.Quantity != oRoomArticleOccurrence.NoDrawn)
                {
                    if (Functions.IsInstanceOfUsual(new __Usual(oRoomArticleOccurrence.Article), "ARTICLE"))
                    {
                        // An article that need not be modelled and has nothing drawn is skipped,
                        // even when its planned quantity is above zero.
                        if (!oRoomArticleOccurrence.Article.ToBeDrawn
                            && oRoomArticleOccurrence.NoDrawn == 0)
                        {
                            continue;
                        }
                    }

                    nSeverity = 0;
                    cSeverity = "";
                    // Severity is chosen in order: 3 whenever the article is to be drawn, 2 when
                    // it is not but has a planned quantity, 1 when it is not and nothing is
                    // planned, otherwise 0 with empty text. For example, Quantity 2, NoDrawn 1,
                    // ToBeDrawn false gives 2, while Quantity 0, NoDrawn 3, ToBeDrawn false gives
                    // 1.
                    if (oRoomArticleOccurrence.Article.ToBeDrawn == doBeDrawn)
                    {
                        nSeverity = 3;
                        cSeverity = Language.Language.GetLang("LANG_SEVERITY_WRONG_TO_BE_MODELED");
                    }
                    else if (!oRoomArticleOccurrence.Article.ToBeDrawn && oRoomArticleOccurrence.Quantity > 0)
                    {
                        nSeverity = 2;
                        cSeverity = Language.Language.GetLang("LANG_SEVERITY_WRONG_NOT_TO_BE_MODELED");
                    }
                    else if (oRoomArticleOccurrence.Quantity == 0)
                    {
                        nSeverity = 1;
                        cSeverity = Language.Language.GetLang("LANG_SEVERITY_EQUIPMENT_IS_NOT_MATCHED");
                    }

                    IfcEquipmentCheckResult oCheckResult = new IfcEquipmentCheckResult(0, oProject);

                    oCheckResult.severity = nSeverity;
                    oCheckResult.severity_text = cSeverity;

                    // The planned quantity goes to galtenix_quantity and the model's NoDrawn to
                    // bim_quantity, so the two counts can be shown side by side.
                    oCheckResult.room_func_no = oRoomArticleOccurrence.RoomFunctionNumber;
                    oCheckResult.room_name = oRoomArticleOccurrence.RoomName;
                    oCheckResult.article_func_no = oRoomArticleOccurrence.ArticleNumber;
                    oCheckResult.article_name = oRoomArticleOccurrence.ArticleName;
                    oCheckResult.galtenix_quantity = oRoomArticleOccurrence.Quantity;
                    oCheckResult.bim_quantity = oRoomArticleOccurrence.NoDrawn;

                    // The article and room references are set only when the occurrence holds an
                    // Article or Room instance; otherwise they stay at the result's defaults.
                    if (Functions.IsInstanceOfUsual(new __Usual(oRoomArticleOccurrence.Article), "ARTICLE"))
                    {
                        oCheckResult.oArticle = (Article)oRoomArticleOccurrence.Article;
                    }

                    if (Functions.IsInstanceOfUsual(new __Usual(oRoomArticleOccurrence.Room), "ROOM"))
                    {
                        oCheckResult.oRoom = (Room)oRoomArticleOccurrence.Room;
                    }

                    Functions.AAdd(aResult, oCheckResult);
                }
            }
            return aResult;
        }

        /// <summary>
        /// Resolves an imported property to a field: by IFD GUID when one is given, else by
        /// property set and property name through the map, returning null when neither path finds
        /// it.
        /// </summary>
        protected virtual FieldCache GetFieldCache(string cIfdGuid, string cPropertySetName, string cPropertyName, WindowCache oCache)
        {
            if (this.oIfcPropertyNameFieldCacheMap == null)
            {
                throw new ApplicationException("Unable to get field cache from ifc property values. BuildIfcPropertyNameFieldCacheMap() must be called first.");
            }

            // A non-empty GUID decides alone; the name map is not consulted even if the GUID
            // lookup finds nothing.
            if (!Functions.Empty(cIfdGuid))
            {
                return oCache.GetFieldByGUID(cIfdGuid);
            }
            // Same "###" key layout as in BuildIfcPropertyNameFieldCacheMap; pset
            // "Pset_galteNix_Room_data" with property "Width" gives
            // "Pset_galteNix_Room_data###Width".
            string cMapKey = cPropertySetName + "###" + cPropertyName;
            if (oIfcPropertyNameFieldCacheMap.ContainsKey(cMapKey))
            {
                DynFieldIdData oData = oIfcPropertyNameFieldCacheMap[cMapKey];
                return oCache.GetField(oData.FlagNo, oData.GroupNo, oData.GroupElementNo, oData.FieldNo);
            }
            return null;
        }

        /// <summary>
        /// Reads planned occurrences from the database in one of two modes: with an article, one
        /// occurrence per room and list type where the article occurs; otherwise, one occurrence
        /// per article group in the given room. Each carries the summed quantity and an empty
        /// IfcElements array ready for merging with model data.
        /// </summary>
        public virtual __Array _GetDbIfcEquipmentInRoom(Room oForRoom, Article oForArticle, bool lOnlyToBeDrawn, bool lLoadSpacesToRooms)
        {
            __Array aResult;

            __Array aDest1;
            SQLQuery oQ;
            string cSql = "";

            // With neither filter there is nothing to select, so an empty array is returned
            // without a query.
            if (Functions.Empty(oForRoom) && Functions.Empty(oForArticle))
            {
                return new __Array();
            }

            __Array aRes = new __Array();

            // True whenever an article is given; the room argument is then ignored and the query
            // lists rooms that hold the article.
            bool lSelectingArticlesInRoom = !Functions.Empty(oForArticle);
            __Array aParams;

            if (lSelectingArticlesInRoom)
            {
                // A to-be-drawn filter on an article that need not be drawn cannot match anything,
                // so the query is skipped.
                if (lOnlyToBeDrawn && !oForArticle.ToBeDrawn)
                {
                    aResult = new __Array();
                    return aResult;
                }
                
                // Sums the article's occurrence rows per room and equipment list type, joins room
                // and project data, and sorts by room function number.
                cSql =
                     "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, " +
                     "     r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, " +
                     "    r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, " +
                     "    (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists " +
                     ", p.name as project_name, o.project_id,  o.equipment_list_type_id,  sum(o.quantity) as quantity " +
                     "FROM room r JOIN article_occurence('article-only-room',?) o ON r.id=o.room_id JOIN project p ON (p.id=o.project_id) " +
                     " WHERE o.project_id=? " +
                     " GROUP BY r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, " +
                     "    r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note, r.created, r.rfp_created, r.equipment_created, r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, " +
                     "    r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction , room_rfp_type, p.name, o.project_id , o.equipment_list_type_id " +
                     " ORDER BY r.room_func_no ";

                // Bound in order to the two ? marks: the article ID goes to article_occurence and
                // the project number to o.project_id.
                aParams = new __Array(oForArticle.ID, oProject.Number);
            }
            else
            {
                // Groups by bim_id, or article_func_no when bim_id is null, together with room
                // function number and list type. A group holding several distinct articles gets
                // article_id 0, null flags and price, and concatenated text, so it stands for the
                // shared BimID rather than one article.
                cSql = @"SELECT COALESCE(a.bim_id,a.article_func_no) as bim_id,sum(o.quantity) AS quantity, o.equipment_list_type_id,
                        case when count(DISTINCT a.article_id) = 1 then max(a.article_func_no) else concat(a.article_func_no) end as article_func_no,
                        case when count(DISTINCT a.article_id) = 1 then max(a.name) else concat(a.name) end as name,
                        case when count(DISTINCT a.article_id) = 1 then max(a.article_id) else 0 end as article_id,
                        case when count(DISTINCT a.article_id) = 1 then bool_and(a.to_be_drawn) else null end as to_be_drawn,
                        case when count(DISTINCT a.article_id) = 1 then max(a.price) else null end as price,
                        case when count(DISTINCT a.article_id) = 1 then max(a.responsibility) else concat(a.responsibility) end as responsibility,
                        case when count(DISTINCT a.article_id) = 1 then max(a.budget_group) else concat(a.budget_group) end as budget_group,
                        case when count(DISTINCT a.article_id) = 1 then bool_and(a.bip) else null end as bip,
                        case when count(DISTINCT a.article_id) = 1 then max(a.price_reference) else concat(a.price_reference) end as price_reference
                        FROM article_occurence('room',?) o,
                    article a WHERE a.article_id=o.article_id ";
                // The to-be-drawn filter is applied in SQL only in room mode; article mode handled
                // it before building the query.
                if (lOnlyToBeDrawn) { cSql += " AND to_be_drawn IS TRUE "; }
                // GROUP BY 1 and ORDER BY 3 refer to select-list positions: the bim_id expression
                // and equipment_list_type_id.
                cSql += "GROUP BY o.room_func_no, o.equipment_list_type_id, 1 ORDER BY 3";
                aParams = new __Array(new __Usual[] { oForRoom.ID });
            }
            oQ = new SQLQuery(oProject.Connection,
                cSql, aParams);
            if (oQ.Success)
            {
                Room oRoom;
                Article oArticle;

                aDest1 = new __Array();

                while (!oQ.EOF)
                {
                    // Article mode builds a Room from the full row and keeps the given article;
                    // room mode builds an Article from the grouped columns and keeps the given
                    // room.
                    if (!Functions.Empty(oForArticle))
                    {
                        oRoom = new Room(oQ.FieldGetIntByName("id"), oProject, oQ, true);
                        oRoom.ProjectNo = oQ.FieldGetStringByName("project_id");
                        oRoom.ProjectName = oQ.FieldGetStringByName("project_name");
                        oArticle = oForArticle;

                    }
                    else
                    {
                        // A row grouping several articles yields an Article with ID 0, which
                        // _MergeIfcArticleOccurrences may later swap for a loaded article with the
                        // same BimID.
                        oArticle = new Article((int)oQ.FieldGetByName("article_id"), oProject, null, false);
                        oArticle.ArticleNumber = oQ.FieldGetStringByName("article_func_no");
                        oArticle.Name = oQ.FieldGetStringByName("name");
                        oArticle.Price = (double)global::Library.Functions.FromDBToFloat(oQ.FieldGetByName("price"));
                        oArticle.Responsibility = oQ.FieldGetStringByName("responsibility");
                        oArticle.BudgetGroup = oQ.FieldGetStringByName("budget_group");
                        oArticle.BIP = global::Library.Functions.FromDBToLogic(oQ.FieldGetByName("bip"));
                        oArticle.PriceReference = oQ.FieldGetStringByName("price_reference");
                        oArticle.ToBeDrawn = global::Library.Functions.FromDBToLogic(oQ.FieldGetByName("to_be_drawn"));
                        oArticle._BimID = oQ.FieldGetStringByName("bim_id");
                        oRoom = oForRoom;
                    }

                    IfcRoomArticleOccurrence oRoomArticleOccurrence = new IfcRoomArticleOccurrence(
                        oArticle,
                        oRoom,
                        oProject.RoomPreferencesManager.EquipmentListTypeByID(oQ.FieldGetIntByName("equipment_list_type_id")),
                        oProject
                    );

                    // Quantity holds the summed planned count; IfcElements starts empty and is
                    // filled when model elements are merged in.
                    oRoomArticleOccurrence.Quantity = oQ.FieldGetIntByName("quantity");
                    oRoomArticleOccurrence.IfcElements = new __Array();

                    oRoomArticleOccurrence.Project = oProject;
                    oRoomArticleOccurrence.Editable = false;
                    oRoomArticleOccurrence.HasChanged = false;

                    Functions.AAdd(aRes, oRoomArticleOccurrence);

                    if (lLoadSpacesToRooms)
                    {
                        Functions.AAdd(aDest1, oRoom);
                    }

                    oQ.Skip(1);
                }
                oQ.Close();

                // Spaces for the collected rooms are read in one IfcRoomReader call after the
                // query is closed, and only when at least one row was read.
                if (lLoadSpacesToRooms && !Functions.Empty(aDest1))
                {
                    IfcRoomReader oRoomReader = new IfcRoomReader(new __Usual(oProject));
                    oRoomReader.ReadAndAssignSpacesToRooms(aDest1, false);
                }
                aResult = aRes;
            }
            else
            {
                // A failed query is still closed and yields an empty array.
                oQ.Close();
                aResult = new __Array();
            }
            return aResult;
        }

        /// <summary>
        /// Reads IFC elements through an EDMI instance query and groups them into occurrences with
        /// Quantity 0 and the matching elements in IfcElements. With an article or element type,
        /// elements of those types are grouped by the room function number of their containing
        /// space; with a room or space, elements in that space are grouped by BimID.
        /// </summary>
        public virtual __Array _GetIfcEquipmentInRoom(DBItem oForRoom, DBItem oForArticle)
        {
            Room oRoom;
            Article oArticle;
            IfcElement oIfcElement;
            __Array aRes;
            RemoteQuery oRemoteQuery;
            IfcConfiguration oConfiguration;
            EDMIConnection oEDM;
            QueryResult oQ;

            __Array aDest1 = null;
            __Array oAttrAttributeNameCheck;

            string cSql = "";
            string cWhere = "";
            string cOrderBy = "";
            Torvoza.Galtenix.Classes.IfcRoomArticleOccurrence oRoomArticle = null;

            int n, nTypeCount;
            long lInstanceId = 0;
            string c_myCellData = "";
            string cBimId = "";
            Torvoza.Galtenix.Classes.DBItem oCreatingDBItem, oAssociatedDBItem;

            long lSpaceId;
            Torvoza.Galtenix.Classes.IfcSpace oSpace;

            string cErr = "";
            string cErrLang = "";

            if (Functions.Empty(oForRoom) && Functions.Empty(oForArticle))
            {
                return new __Array();
            }

            // The article filter is checked before the room filter, so when both are given the
            // room does not narrow the query.
            if (Functions.IsInstanceOfUsual(new __Usual(oForArticle), "ARTICLE"))
            {
                Article oDbArticle = (Article)oForArticle;
                cBimId = oDbArticle.BimID;

                // An article with no IFC element types cannot match model elements, so nothing is
                // queried.
                if (Functions.Empty(oDbArticle.IfcElementTypes))
                {
                    // Then no ifctype is associated to this article.
                    return new __Array();
                }
                aDest1 = oDbArticle.IfcElementTypes;
            }
            else if (Functions.IsInstanceOfUsual(new __Usual(oForArticle), "IFCELEMENTTYPE"))
            {
                aDest1 = new __Array(new __Usual[] { new __Usual(oForArticle) });
                cBimId = ((IfcElementType)oForArticle)._BIMID;
            }
            else if (Functions.IsInstanceOfUsual(new __Usual(oForRoom), "ROOM"))
            {
                Room oDbRoom = (Room)oForRoom;
                if (Functions.Empty(oDbRoom.IfcSpace))
                {
                    // Then no ifc-space is associated to this room.
                    return new __Array();
                }
                lInstanceId = (long)oDbRoom.IfcSpace.ID;
            }
            else if (Functions.IsInstanceOfUsual(new __Usual(oForRoom), "IFCSPACE"))
            {
                lInstanceId = oForRoom.ID;
            }

            // When neither filter resolved to a space instance id or a type list, a debug line is
            // written and an empty array returned.
            if (Functions.Empty(lInstanceId) && Functions.Empty(aDest1))
            {
                global::Library.Functions.DebugOutput("ERROR - unable to get instance id for objects. room:", new __Usual(oForRoom), "article:", new __Usual(oForArticle));
                return new __Array();
            }

            oEDM = oProject.EDM;
            // Without an EDM connection on the project the model cannot be queried.
            if (Functions.Empty(oEDM))
            {
                return new __Array();
            }
            oRemoteQuery = oEDM.Query;
            oConfiguration = oEDM.Configuration;

            // RoomFunctionNumber and at least one BimID entry are required below; the other
            // attributes are read with GetAttributeDefault, which takes a default attribute name
            // as third argument.
            IfcConfigurationAttribute oIfcSpaceRoomFunctionNumber = oConfiguration.GetAttribute("IfcSpace", "RoomFunctionNumber");
            IfcConfigurationAttribute oIfcSpaceName = oConfiguration.GetAttributeDefault("IfcSpace", "Name", "Name");

            IfcConfigurationAttribute oIfcElementTypeBimId = oConfiguration.GetAttribute("IfcElementType", "BimID");
            IfcConfigurationAttribute oIfcElementTypeArticleNumber = oConfiguration.GetAttributeDefault("IfcElementType", "ArticleNumber", "Name");
            IfcConfigurationAttribute oIfcElementTypeName = oConfiguration.GetAttributeDefault("IfcElementType", "Name", "Name");

            IfcConfigurationAttribute oIfcElementBimId = oConfiguration.GetAttribute("IfcElement", "BimID");
            IfcConfigurationAttribute oIfcElementArticleNumber = oConfiguration.GetAttributeDefault("IfcElement", "ArticleNumber", "Name");
            IfcConfigurationAttribute oIfcElementName = oConfiguration.GetAttributeDefault("IfcElement", "Name", "Name");

            // A missing room function number on IfcSpace, or a BimID missing on both element types
            // and elements, stops the read; both messages are joined by a blank line into one
            // ErrorBox.
            if (Functions.Empty(oIfcSpaceRoomFunctionNumber) || (Functions.Empty(oIfcElementTypeBimId) && Functions.Empty(oIfcElementBimId)))
            {
                cErr = "";
                if (Functions.Empty(oIfcSpaceRoomFunctionNumber))
                {
                    cErrLang = Language.Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE");
                    cErr = global::Library.Functions.StringMergeArray(cErrLang, new __Array("IfcSpace", "RoomFunctionNumber", oConfiguration.Name));
                }
                if (Functions.Empty(oIfcElementTypeBimId) && Functions.Empty(oIfcElementBimId))
                {
                    if (!Functions.Empty(cErr))
                    {
                        cErr += "\r\n\r\n";
                    }
                    cErr += global::Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE"),
                        new __Array("IfcElementType or IfcElement", "BimID", oConfiguration.Name));
                }
                new ErrorBox(__Usual._NIL, cErr).Show();
                return new Vulcan.__Array();
            }

            // Select items use "path->alias" so cells can later be read by alias; element_name
            // also serves as the fallback grouping key.
            cSql = "GlobalId, Name->element_name, ";
            if (!Functions.Empty(oForArticle))
            {
                // Selecting machine IFC principalt by element types.

                cSql = cSql + "ContainedInStructure[xpfIndex('xpfGetInstanceTypeName(RelatingStructure)=''IFCSPACE''')].RelatingStructure.GlobalId->space_guid, " +
                    "xpfinstanceidtointeger(ContainedInStructure[xpfIndex('xpfGetInstanceTypeName(RelatingStructure)=''IFCSPACE''')].RelatingStructure)->space_id, " +
                    oIfcSpaceRoomFunctionNumber.GetEdmiSelect("ContainedInStructure[xpfIndex('xpfGetInstanceTypeName(RelatingStructure)=''IFCSPACE''')].RelatingStructure") + ", " +
                    oIfcSpaceName.GetEdmiSelect("ContainedInStructure[xpfIndex('xpfGetInstanceTypeName(RelatingStructure)=''IFCSPACE''')].RelatingStructure");

                // Selects room information in case that spaces are not modelled
                cSql = cSql + ", xpfGetInstanceTypeName(ContainedInStructure[1].RelatingStructure)->contained_type_name, " +
                   "ContainedInStructure[1].RelatingStructure.name->contained_name";

                // With a type BimID configured, elements are matched by the instance id of their
                // defining type; for types with IDs 101 and 205 the filter reads
                // "(…RelatingType)=101 OR (…RelatingType)=205".
                if (!Functions.Empty(oIfcElementTypeBimId))
                {
                    nTypeCount = (int)Functions.ALen(aDest1);
                    cWhere = "";
                    for (n = 1; n <= nTypeCount; n++)
                    {
                        if (n > 1)
                        {
                            cWhere = cWhere + " OR ";
                        }
                        cWhere = cWhere + "(xpfinstanceidtointeger(IsDefinedBy[xpfIndex('xpfGetInstanceTypeName(self)=''IFCRELDEFINESBYTYPE''')].RelatingType)=" +
                            Functions.AsString(Functions.IVarGet(__Usual.ToObject(aDest1.__GetElement(n - 1)), "ID")) + ")";
                    }
                }
                else
                {
                    // Without a type BimID, elements are matched on their own BimID against the
                    // filter's BimID, with single quotes doubled so the value stays one string
                    // literal.
                    cWhere = oIfcElementBimId.SelectStatement + "='" + (cBimId ?? "").Replace("'", "''") + "'";
                }
                // Rows are sorted and grouped by the room function number of the containing space.
                cOrderBy = oIfcSpaceRoomFunctionNumber.SelectAs;
                oAttrAttributeNameCheck = new __Array(new __Usual[] { oIfcSpaceRoomFunctionNumber.SelectAs });
            }
            else
            {
                // Selecting machine IFC principalt by element types.
                if (!Functions.Empty(oIfcElementTypeBimId))
                {
                    // The defining type's GlobalId, BimID, name and article number are selected,
                    // and the type BimID column becomes the grouping key.
                    string cBasePath = "IsDefinedBy[xpfIndex('xpfGetInstanceTypeName(self)=''IFCRELDEFINESBYTYPE''')].RelatingType";
                    cSql = cSql + cBasePath +
                        ".GlobalId->type_globalid, " + oIfcElementTypeBimId.GetEdmiSelect(cBasePath) + ", " +
                        oIfcElementTypeName.GetEdmiSelect(cBasePath) + ", " +
                        oIfcElementTypeArticleNumber.GetEdmiSelect(cBasePath);
                    cOrderBy = oIfcElementTypeBimId.SelectAs;
                    oAttrAttributeNameCheck = new __Array(new __Usual[] { oIfcElementTypeBimId.SelectAs });
                }
                else
                {
                    // Without a type BimID the element's own attributes are read with an empty
                    // base path, and the element BimID is the grouping key.
                    cSql = cSql + oIfcElementBimId.GetEdmiSelect("") + ", " +
                        oIfcElementArticleNumber.GetEdmiSelect("") + ", " +
                        oIfcElementName.GetEdmiSelect("");
                    cOrderBy = oIfcElementBimId.SelectAs;
                    oAttrAttributeNameCheck = new __Array(new __Usual[] { oIfcElementBimId.SelectAs });
                }

                // Room mode keeps only elements contained in the space whose instance id was
                // resolved above.
                cWhere =
                    "xpfinstanceidtointeger(ContainedInStructure[xpfIndex('xpfGetInstanceTypeName(RelatingStructure)=''IFCSPACE''')].RelatingStructure)=" + lInstanceId.ToString();
            }

            oRemoteQuery.OrderBy = cOrderBy;

            oQ = oRemoteQuery.SelectInstances("IfcElement", cSql, cWhere, 0, 0, "", "", "", 32768);

            // A failed call or a result with no rows gives an empty array.
            if (!oEDM.Success() || oQ.NumberOfRows == 0)
            {
                return new __Array();
            }
            aRes = new __Array();

            oRoomArticle = null;

            // Maps each non-empty grouping key to its occurrence, so later rows with the same key
            // join it.
            Hashtable hRoomKeyObject = new Hashtable();

            for (n = 0; n <= oQ.NumberOfRows - 1; n++)
            {
                oIfcElement = new IfcElement(oQ.RowInstanceId(n), oQ.CellTextByName(n, "element_name"), oProject);
                oIfcElement.GUID = Functions.AsString(oQ.CellTextByName(n, "GlobalId"));
                uint i;

                // Takes the first key column whose text is neither empty nor "0"; with the single
                // key column used here that is simply its value.
                uint nAttrCheckCount = Functions.ALen(oAttrAttributeNameCheck);
                for (i = 1; i <= nAttrCheckCount; i++)
                {
                    c_myCellData = oQ.CellTextByName(n, (string)oAttrAttributeNameCheck.__GetElement((int)i - 1));
                    if (!Functions.Empty(c_myCellData) && c_myCellData != "0")
                    {
                        break;
                    }
                }

                // Falls back to the element name; "0" counts as no value, so such rows end with an
                // empty key.
                if (Functions.Empty(c_myCellData) || c_myCellData == "0")
                {
                    c_myCellData = oQ.CellTextByName(n, "element_name");
                    if (c_myCellData == "0")
                    {
                        c_myCellData = "";
                    }
                }

                if (hRoomKeyObject.ContainsKey(c_myCellData))
                {
                    oRoomArticle = (IfcRoomArticleOccurrence)hRoomKeyObject[c_myCellData];
                    Functions.AAdd(oRoomArticle.IfcElements, oIfcElement);
                }
                else
                {
                    if (!Functions.Empty(oForArticle))
                    {
                        // Article mode: a room with ID 0 built from the key and the containing
                        // space's name, with project data copied from this reader's project.
                        oRoom = new Room(0, oProject, null, false);
                        oRoom.RoomFunctionNumber = c_myCellData;
                        oRoom.Name = oQ.CellTextByName(n, oIfcSpaceName.SelectAs);
                        oRoom.ProjectNo = oProject.Number;
                        oRoom.ProjectName = oProject.Name;
                        lSpaceId = (long)Functions.Val(oQ.CellTextByName(n, "space_id"));
                        // A zero space id means the element lies in no space; the key is then
                        // cleared and the room takes the type name and name of the first
                        // containing structure, so such elements are not grouped and each gets its
                        // own occurrence.
                        if (!Functions.Empty(lSpaceId))
                        {
                            oSpace = new IfcSpace((int)lSpaceId, 0, oProject);
                            oSpace.GUID = oQ.CellTextByName(n, "space_guid");
                            oRoom.IfcSpace = oSpace;
                        }
                        else
                        {
                            c_myCellData = "";
                            oRoom.RoomFunctionNumber = oQ.CellTextByName(n, "contained_type_name");
                            oRoom.Name = oQ.CellTextByName(n, "contained_name");
                        }
                        oCreatingDBItem = oForArticle;
                        oAssociatedDBItem = oRoom;
                    }
                    else
                    {
                        // Room mode: an Article with ID 0 holding the number, name and BimID read
                        // from the type, or from the element when no type BimID is configured.
                        oArticle = new Article(0, oProject, null, false);

                        if (!Functions.Empty(oIfcElementTypeBimId))
                        {
                            oArticle.ArticleNumber = oQ.CellTextByName(n, oIfcElementTypeArticleNumber.SelectAs);
                            oArticle.Name = oQ.CellTextByName(n, oIfcElementTypeName.SelectAs);
                            oArticle._BimID = oQ.CellTextByName(n, oIfcElementTypeBimId.SelectAs);
                        }
                        else
                        {
                            oArticle.ArticleNumber = oQ.CellTextByName(n, oIfcElementArticleNumber.SelectAs);
                            oArticle.Name = oQ.CellTextByName(n, oIfcElementName.SelectAs);
                            oArticle._BimID = oQ.CellTextByName(n, oIfcElementBimId.SelectAs);
                        }

                        oCreatingDBItem = oArticle;
                        oAssociatedDBItem = oForRoom;
                    }
                    oRoomArticle = new IfcRoomArticleOccurrence(
                        oCreatingDBItem,
                        oAssociatedDBItem,
                        null,
                        oProject
                    );
                    // Model occurrences carry no planned quantity; their count is held in
                    // IfcElements.
                    oRoomArticle.Quantity = 0;

                    oRoomArticle.IfcElements = new __Array(new __Usual[] { new __Usual(oIfcElement) });

                    oRoomArticle.Project = oProject;
                    oRoomArticle.Editable = false;
                    oRoomArticle.HasChanged = false;

                    // Empty keys are never stored, so every row with an empty key starts a new
                    // occurrence.
                    if (!Functions.Empty(c_myCellData))
                    {
                        hRoomKeyObject.Add(c_myCellData, oRoomArticle);
                    }
                    Functions.AAdd(aRes, oRoomArticle);
                }
            }
            return aRes;
        }

        /// <summary>
        /// Writes each property row of oResSpec into oFM's item, then deletes existing field data
        /// the import did not touch, and returns the logger's warning text.
        /// </summary>
        public virtual string _ImportDynData(QueryResult oResSpec, FieldDataManager oFM, WindowCache oCache)
        {
            string cWarning;

            int nRow, nFieldNo, nFieldNoMax;
            __Array aAssignedModels = new Vulcan.__Array();
            object oData;
            DynamicFieldData oField;
            FieldCache oFC;
            string cTmp = "";

            // Every problem is logged here, and the collected warnings are the return value.
            __Usual oLogger = new __Usual(new MsgLogger());

            nFieldNoMax = oResSpec.NumberOfRows;

            // Starts from the field data already held for each flag in the cache; entries matched
            // by an imported row are removed below, and whatever remains is deleted after a
            // successful save.
            for (nFieldNo = 1; nFieldNo <= Functions.ALen(oCache.Flags); nFieldNo++)
            {
                global::Library.Functions.AAppend(aAssignedModels,
                    oFM.Get((string)Functions.IVarGet(__Usual.ToObject(oCache.Flags.__GetElement(nFieldNo - 1)), "FlagNo")));
            }

            // Import to new model
            for (nRow = 0; nRow <= nFieldNoMax - 1; nRow++)
            {
                // The value type follows field_type exactly: "C" text, "l" logical, "N" numeric;
                // any other code, including another letter case, is logged and the row skipped.
                if (oResSpec.CellTextByName(nRow, "field_type") == "C")
                {
                    oData = oResSpec.CellTextByName(nRow, "text_data");
                }
                else if (oResSpec.CellTextByName(nRow, "field_type") == "l")
                {
                    oData = oResSpec.CellByName(nRow, "logical_data").Value.boolVal == 2;
                }
                else if (oResSpec.CellTextByName(nRow, "field_type") == "N")
                {
                    oData = __Usual.ToObject(Functions.Val(oResSpec.CellTextByName(nRow, "numeric_data")));
                }
                else
                {
                    Functions.__InternalSend(oLogger, "LogErr", Language.Language.GetLang("LANG_UNKNOWN_FIELD_TYPE") + ": " +
                        oResSpec.CellTextByName(nRow, "property_name") + "(" +
                        oResSpec.CellTextByName(nRow, "ifd_guid") + ")");
                    continue;
                }

                // Message prefix naming the field, its GUID and, when non-empty, the value; only
                // the unknown-field log below uses it.
                cTmp = "\r\n" +
                    Language.Language.GetLang("LANG_FIELD") + ": " +
                    oResSpec.CellTextByName(nRow, "property_name") + " (" +
                    oResSpec.CellTextByName(nRow, "ifd_guid") + ") " +
                    (Functions.Empty(oData) ? "" : (Language.Language.GetLang("LANG_VALUE") + ": " + Functions.AsString(oData))) + "\r\n" +
                    Language.Language.GetLang("LANG_ERROR") + ": ";

                // GUID first, then property set and property name; this throws unless
                // BuildIfcPropertyNameFieldCacheMap has run.
                oFC = GetFieldCache(
                    oResSpec.CellTextByName(nRow, "ifd_guid"),
                    oResSpec.CellTextByName(nRow, "pset_name"),
                    oResSpec.CellTextByName(nRow, "property_name"), oCache
                );

                if (Functions.Empty(oFC))
                {
                    Functions.__InternalSend(oLogger, "LogErr", "\r\n" + cTmp +
                        Language.Language.GetLang("LANG_UNKNOWN_FIELD") +
                        String.Format(". (Pset: {0}, Prop: {1}, GUID: {2}", oResSpec.CellTextByName(nRow, "pset_name"),
                            oResSpec.CellTextByName(nRow, "property_name"),
                            oResSpec.CellTextByName(nRow, "ifd_guid")
                        )
                    );
                    continue;
                }

                // Looks for existing field data with the same flag, group, element and field
                // numbers; a match is removed from the list so it is kept rather than deleted
                // after saving.
                nFieldNo = (int)Functions.AScan(aAssignedModels, new FieldCacheMatchBlock(oFC));

                if (nFieldNo > 0)
                {
                    oField = (DynamicFieldData)__Usual.ToObject(aAssignedModels.__GetElement(nFieldNo - 1));
                    // ADel shifts later elements left and leaves nil in the last slot, which ASize
                    // then cuts off.
                    Functions.ADel(aAssignedModels, (uint)nFieldNo);
                    Functions.ASize(aAssignedModels, Functions.ALen(aAssignedModels) - 1u);
                }

                DynamicImportAttribute oImportAttribute = new DynamicImportAttribute(oFC, oFM, oProject);
                oImportAttribute.Logger = (MsgLoggerBase)__Usual.ToObject(oLogger);
                // A failed import is logged and the loop moves on; the value is not retried.
                if (!oImportAttribute.ImportDataValue(oFM.Item, oData, null, null, null))
                {
                    Functions.__InternalSend(oLogger, "LogErr", "Error importing data to field");
                    continue;
                }
            }

            // All imported values are saved in one call after the loop.
            SaveResult nSaveResult = oFM.SaveOptimized();

            // On save failure the leftover field data is left alone, so a failed save deletes
            // nothing.
            if (nSaveResult == SaveResult.SAVE_FAILURE)
            {
                Functions.__InternalSend(oLogger, "LogErr", Language.Language.GetLang("LANG_ERROR_SAVING_FIELD"));
                cWarning = (String)Functions.__InternalSend(oLogger, "GetWarningMessage", "");
            }
            else
            {
                for (nFieldNo = 1; nFieldNo <= Functions.ALen(aAssignedModels); nFieldNo++)
                {
                    oField = (DynamicFieldData)__Usual.ToObject(aAssignedModels.__GetElement(nFieldNo - 1));
                    // Leftover fields matched by no row are deleted and saved; read-only ones are
                    // kept and reported by group name.
                    if (!oField.ReadOnly)
                    {
                        oField.Delete();
                        oField.Save();
                    }
                    else
                    {
                        oFC = oCache.GetField(oField.FlagNo, oField.GroupNo, oField.GroupElementNo, oField.FieldNo);
                        Functions.__InternalSend(oLogger, "LogErr", "\r\n\r\n" + Language.Language.GetLang("LANG_FIELD") + ": " + oFC.FieldGroupName + "\r\n" +
                                Language.Language.GetLang("LANG_FIELD_IS_READONLY"));
                    }
                }
                cWarning = (String)Functions.__InternalSend(oLogger, "GetWarningMessage", "");
            }
            return cWarning;
        }

        /// <summary>
        /// Joins model occurrences into database occurrences that share room function number and
        /// article BimID, appends unmatched model occurrences, and swaps ID-less articles for
        /// database articles found by BimID.
        /// </summary>
        public virtual __Array _MergeIfcArticleOccurrences(__Array aInDb, __Array aInModel)
        {
            __Array aRes;
            __Array aIn;
            IfcRoomArticleOccurrence oDbOccurence;
            IfcRoomArticleOccurrence oO;
            uint n, m, nDbOccurrenceCount, nRoomArticleOccurrenceCount;

            __Array aGlobalIds = new __Array();

            StringBuilder cSql = new StringBuilder("WHERE COALESCE(bim_id,article_func_no) IN (");

            nRoomArticleOccurrenceCount = Functions.ALen(aInModel);
            nDbOccurrenceCount = Functions.ALen(aInDb);

            // The result starts as a shallow copy of aInDb, so merged elements are written into
            // the database occurrence objects themselves.
            aIn = Functions.ACloneShallow(aInDb);

            for (n = 1; n <= nRoomArticleOccurrenceCount; n++)
            {
                oO = (IfcRoomArticleOccurrence)__Usual.ToObject(aInModel.__GetElement((int)n - 1));

                bool lMerged = false;

                // There is no break: a model occurrence joins every database occurrence that
                // matches, not only the first.
                for (m = 1; m <= nDbOccurrenceCount; m++)
                {
                    oDbOccurence = (IfcRoomArticleOccurrence)__Usual.ToObject(aInDb.__GetElement((int)m - 1));
                    if (oDbOccurence.Room.RoomFunctionNumber == oO.Room.RoomFunctionNumber
                        && oDbOccurence.Article.BimID == oO.Article.BimID)
                    {
                        // An empty list is replaced by the model's array object itself; otherwise
                        // the model elements are appended to it.
                        if (Functions.Empty(oDbOccurence.IfcElements))
                        {
                            oDbOccurence.IfcElements = oO.IfcElements;
                        }
                        else
                        {
                            global::Library.Functions.AAppend(oDbOccurence.IfcElements, oO.IfcElements);
                        }
                        lMerged = true;
                    }

                }
                if (!lMerged)
                {
                    Functions.AAdd(aIn, oO);

                    // Unmatched model articles with ID 0 and a BimID are queued for lookup, each
                    // adding one ? to the IN list; two such articles give "IN (?, ?)".
                    if (!Functions.Empty(oO.Article) && Functions.Empty(oO.Article.ID) && !Functions.Empty(oO.Article.BimID))
                    {
                        Functions.AAdd(aGlobalIds, oO.Article.BimID);
                        if (Functions.ALen(aGlobalIds) > 1)
                        {
                            cSql.Append(", ");
                        }

                        cSql.Append("?");
                    }
                }
            }
            cSql.Append(")");

            if (!Functions.Empty(aGlobalIds))
            {
                // Selects articles whose bim_id, or article_func_no when bim_id is null, is in the
                // list, with aGlobalIds bound to the ? marks in order.
                SQLQuery oQ = new SQLQuery(oProject.Connection,
                    @"SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count " +
                    " FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " +
                    cSql.ToString(), aGlobalIds, false);
                Hashtable oGlobalHT = new Hashtable();

                if (oQ.Success)
                {
                    while (!oQ.EOF)
                    {
                        Article oArticle;
                        oArticle = new Article((int)oQ.FieldGetByName("article_id"), oProject, oQ, true);

                        // When several articles share a BimID, the first row returned is kept.
                        if (!oGlobalHT.Contains(oArticle.BimID))
                        {
                            oGlobalHT.Add(oArticle.BimID, oArticle);
                        }
                        oQ.Skip(1);
                    }
                }
                oQ.Close();

                n = Functions.ALen(aIn);
                // Every occurrence in the result, database ones included, whose article has ID 0
                // and a BimID found in the lookup gets the loaded article in its place.
                for (m = 1; m <= n; m++)
                {
                    IfcRoomArticleOccurrence oOccurrence = (IfcRoomArticleOccurrence)__Usual.ToObject(aIn.__GetElement((int)m - 1));

                    // Scope down oArticle for readability
                    var oArticle = oOccurrence.Article;

                    if (Functions.Empty(oArticle.ID) && !Functions.Empty(oArticle.BimID))
                    {
                        if (oGlobalHT.Contains(oArticle.BimID))
                        {
                            oOccurrence.Article = (Article)oGlobalHT[oArticle.BimID];
                        }
                    }
                }
            }
            aRes = aIn;
            return aRes;
        }

        /// <summary>
        /// Finds one attribute of an IFC instance by name, ignoring case; each row is a name and
        /// value pair, the first matching row's value is returned as text, and "" when no name
        /// matches.
        /// </summary>
        public virtual string GetAttributeValue(int nInstanceID, __Usual cAttributeName)
        {
            string cResult = "";
            string strKeyName = "";
            __Array oAttributeData = GetAttributeValues(nInstanceID);

            uint n;

            uint attrCount = Functions.ALen(oAttributeData);
            for (n = 1; n <= attrCount; n++)
            {
                strKeyName = Functions.Lower((string)oAttributeData.__GetElement(new int[] { (int)n - 1, 0 }));
                if (strKeyName == Functions.Lower((string)cAttributeName))
                {
                    cResult = Functions.AsString(oAttributeData.__GetElement(new int[] { (int)n - 1, 1 }));
                    break;
                }
            }
            return cResult;
        }

        /// <summary>
        /// Runs the named query GetAttribValuesForId with "galtenix" on the connection taken at
        /// construction, passing the instance id, and returns the result as an array.
        /// </summary>
        public virtual __Array GetAttributeValues(int nInstanceID)
        {
            QueryResult oResSpec = oConnection.ExecuteQuerySimple("galtenix", "GetAttribValuesForId",
                new __Array(new __Usual[] { nInstanceID }), false);
            __Array aData = oConnection.GetQueryResultAsArray(oResSpec);
            return aData;
        }

        /// <summary>
        /// Codeblock for AScan that matches an element whose FlagNo, GroupNo, GroupElementNo and
        /// FieldNo all equal those of the wrapped FieldCache.
        /// </summary>
        private sealed class FieldCacheMatchBlock : Codeblock
        {
            private FieldCache oFC;

            internal FieldCacheMatchBlock(FieldCache oFieldCache) : base(1)
            {
                oFC = oFieldCache;
            }

            public override __Usual Eval(params __Usual[] aArgs)
            {
                // Members are read by name with IVarGet, so any object exposing those four members
                // can match.
                object o = __Usual.ToObject(Codeblock._BlockArg(aArgs, 0));
                return Functions.IVarGet(o, "FlagNo") == (__Usual)oFC.FlagNo &&
                    Functions.IVarGet(o, "GroupNo") == (__Usual)oFC.GroupNo &&
                    Functions.IVarGet(o, "GroupElementNo") == (__Usual)oFC.GroupElementNo &&
                    Functions.IVarGet(o, "FieldNo") == (__Usual)oFC.FieldNo;
            }
        }

        /// <summary>The project whose model the reader reads.</summary>
        public virtual Project Project
        {
            get { return oProject; }
        }
    }
}
