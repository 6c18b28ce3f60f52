/*
 * Loads, edits and saves one row of tdb_component together with its room, system,
 * standard-component data, relations, attached files and IFC instance links. Load fills the fields
 * from a joined query row, either one it runs itself or one a caller has already positioned.
 * Setters change fields and raise lHasChanged, and some also raise lReloadNumberAfterUpdate. Save
 * then inserts, deletes or updates the row according to lNew, lDeleted and lHasChanged. When
 * nStandardComponentID is non-zero, the manufacturer, supplier, product and alternative-number
 * getters return copies taken from the standard component. Relations, IFC data, the system object
 * and the standard component are fetched on demand.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using LibFunctions = Library.Functions;
using RTFunctions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TdbComponent : TdbAbstractComponent
    {
        /// <summary>
        /// Quantity written to the quantity column. It is reset to 0 when IsTypeUnique is set to
        /// false.
        /// </summary>
        protected int nQuantity;
        /// <summary>
        /// Room id as stored in room_id; 0 means no room. It is kept beside oRoom, and Save writes
        /// only this id.
        /// </summary>
        protected int nRoomID;
        /// <summary>
        /// Room object built in Load from the joined room columns, or assigned through the Room
        /// setter. It is null when nRoomID is 0 after Load.
        /// </summary>
        protected Room oRoom;
        /// <summary>
        /// Count of files mapped to this component plus files mapped to its standard component, as
        /// computed by the file_count subquery in the load queries. It is read-only here.
        /// </summary>
        protected int nDocumentCount;
        /// <summary>
        /// Id of the linked standard component. A value greater than 0 makes IsStandard true, and a
        /// non-zero value switches the manufacturer, supplier, product and alternative-number
        /// getters to the cStd* fields.
        /// </summary>
        protected int nStandardComponentID;
        protected int nSystemID;
        /// <summary>
        /// System object, resolved lazily by the System getter. When it is null, Copy falls back to
        /// nSystemID, and Delete skips detaching from the system.
        /// </summary>
        protected TdbAbstractSystem oSystem;
        /// <summary>
        /// IFC GUIDs for this component, filled once by LoadIfcData. Null means not yet loaded, and
        /// it is the only flag LoadIfcData checks.
        /// </summary>
        private IList<string> guidsInDb;
        /// <summary>
        /// IFC objects matched for this component. It is filled in the same LoadIfcData call as
        /// guidsInDb and is never filled on its own.
        /// </summary>
        private __Array ifcObjectsMatched;
        /// <summary>
        /// Stored as is_unique. The public IsTypeUnique property exposes the inverse of this flag,
        /// so true here means IsTypeUnique is false.
        /// </summary>
        protected bool lIsUnique = true;
        protected string cResponsibility = "";
        protected string cStatus = "";
        protected string cQuantityUnit = "";
        protected string cContractNo = "";
        protected string cContractText = "";
        protected string cRunNo = "";
        protected string cLocationDescription = "";
        protected string cNumber = "";
        protected string cClassification = "";
        protected string cClassificationName = "";
        /// <summary>
        /// Raised by the setters for run number, classification, system and IsTypeUnique. An update
        /// in Save then rereads component_number from the database and clears the flag.
        /// </summary>
        protected bool lReloadNumberAfterUpdate = false;
        /// <summary>
        /// The cStd* fields hold the standard component's name, manufacturer, supplier, product and
        /// alternative number. They come from the std_* columns in Load or from the
        /// StandardComponent setter.
        /// </summary>
        protected string cStdName = "";
        protected string cStdManufacturerName = "";
        protected string cStdSupplierName = "";
        protected string cStdManufacturerOrgNo = "";
        protected string cStdSupplierOrgNo = "";
        protected string cStdProductName = "";
        protected string cStdAlternativeNo = "";
        /// <summary>
        /// System location as loaded from sys.location. The Location getter uses it only when
        /// oSystem is not a TdbSystem.
        /// </summary>
        protected string cSysLocation = "";

        public TdbComponent(int nId, Project oProject) : base(nId, oProject)
        {
            // Query for the latest log entry of this component: the username and time of the
            // newest tdb_component_log row, with one placeholder for the component id.
            cLastChangedQuery = "SELECT username, time FROM tdb_component_log WHERE component_id = ? ORDER BY time DESC LIMIT 1";
        }

        /// <summary>
        /// Returns false only when its own query fails or finds no row. A caller-supplied query is
        /// read at its current row, is not advanced and is not closed, so the caller keeps
        /// ownership of it and its position.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            bool lCloseQuery = false;

            // A component whose system is already deleted is left unloaded, but the call still
            // reports success.
            if (oSystem != null && oSystem.IsDeleted)
            {
                return true;
            }

            if (oQuery == null)
            {
                // The comma join with tdb_component_classification acts as an inner join, so a
                // component whose classification has no row there is not found. In that case Load
                // returns false through the EOF check.
                oQuery = new SQLQuery(oProject.Connection,
                    " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, " +
                    " std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count " +
                    " FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " +
                    " LEFT JOIN room r ON (r.id=c.room_id) " +
                    "LEFT JOIN supplier sup ON sup.supplier_id=c.supplier " +
                    "LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
                    "LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) " +
                    "LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id " +
                    "LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier " +
                    "LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer " +
                    "LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count " +
                    "FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files " +
                    "FULL OUTER JOIN " +
                    "(SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files " +
                    "USING (component_id)) AS file_count ON (file_count.item_id = c.id)," +
                    " tdb_component_classification cl " +
                    " WHERE (cl.classification=c.classification) " +
                    " AND c.id = ? ",
                    new __Array(new __Usual[] { ID }),
                    false);

                if (!oQuery.Success || oQuery.EOF)
                {
                    oQuery.Close();
                    return false;
                }

                // Only a query opened here is closed at the end. Without this flag a caller's
                // query would be closed in the middle of its iteration.
                lCloseQuery = true;
            }

            // The base class reads its own shared columns first. The fields below then read the
            // columns specific to components from the same row.
            base.Load(oQuery);

            cRunNo = LibFunctions.FromDBToString(oQuery.FieldGetByName("no"));
            cLocationDescription = LibFunctions.FromDBToString(oQuery.FieldGetByName("location_description"));
            nSystemID = LibFunctions.FromDBToInt(oQuery.FieldGetByName("system"));
            nStandardComponentID = LibFunctions.FromDBToInt(oQuery.FieldGetByName("standard_component_id"));
            cNumber = LibFunctions.FromDBToString(oQuery.FieldGetByName("component_number"));
            cClassification = LibFunctions.FromDBToString(oQuery.FieldGetByName("classification"));
            cClassificationName = LibFunctions.FromDBToString(oQuery.FieldGetByName("classification_name"));
            cQuantityUnit = LibFunctions.FromDBToString(oQuery.FieldGetByName("quantity_unit"));
            nQuantity = LibFunctions.FromDBToInt(oQuery.FieldGetByName("quantity"));
            lIsUnique = LibFunctions.FromDBToLogic(oQuery.FieldGetByName("is_unique"));
            cResponsibility = LibFunctions.FromDBToString(oQuery.FieldGetByName("responsibility"));
            cStatus = LibFunctions.FromDBToString(oQuery.FieldGetByName("status"));
            cContractNo = LibFunctions.FromDBToString(oQuery.FieldGetByName("contract_no"));
            cContractText = LibFunctions.FromDBToString(oQuery.FieldGetByName("contract_text"));
            // document_count comes from a LEFT JOIN, so it is null for a component with no files
            // either directly or through its standard component.
            nDocumentCount = oQuery.FieldGetIntByName("document_count");
            cNS3420Code = LibFunctions.FromDBToString(oQuery.FieldGetByName("ns3420_code"));
            cNS3420Text = LibFunctions.FromDBToString(oQuery.FieldGetByName("ns3420_text"));
            cNS3420Version = LibFunctions.FromDBToString(oQuery.FieldGetByName("ns3420_revision"));
            cNS3420SubText = LibFunctions.FromDBToString(oQuery.FieldGetByName("ns3420_sub_text"));
            nNS3420PostNo = LibFunctions.FromDBToInt(oQuery.FieldGetByName("ns3420_runno"));
            nRoomID = LibFunctions.FromDBToInt(oQuery.FieldGetByName("room_id"));

            // The room object is built from the columns joined in the same row, so no separate
            // room query is needed here.
            if (nRoomID != 0)
            {
                oRoom = new Room(nRoomID, oProject, null, false);
                oRoom.RoomFunctionNumber = LibFunctions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
                oRoom.ArcitectNumber = LibFunctions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
                oRoom.Name = LibFunctions.FromDBToString(oQuery.FieldGetByName("room_name"));
                oRoom.Description = LibFunctions.FromDBToString(oQuery.FieldGetByName("room_description"));
                oRoom.UserRoomNumber = LibFunctions.FromDBToString(oQuery.FieldGetByName("user_room_no"));
            }
            else
            {
                oRoom = null;
            }

            // Users whose TdbRights is above 2 never get an editable component. For all other
            // users, editability comes from the can_user_edit_in_tdb_contract result for the
            // component's contract.
            if (!(oProject.User.TdbRights > 2))
            {
                lEditable = LibFunctions.FromDBToLogic(oQuery.FieldGetByName("editable"));
            }
            else
            {
                lEditable = false;
            }

            cStdName = LibFunctions.FromDBToString(oQuery.FieldGetByName("std_name"));
            cStdManufacturerName = LibFunctions.FromDBToString(oQuery.FieldGetByName("std_manufacturer_name"));
            cStdSupplierName = LibFunctions.FromDBToString(oQuery.FieldGetByName("std_supplier_name"));
            cStdManufacturerOrgNo = LibFunctions.FromDBToString(oQuery.FieldGetByName("std_manufacturer_org_no"));
            cStdSupplierOrgNo = LibFunctions.FromDBToString(oQuery.FieldGetByName("std_supplier_org_no"));
            cStdProductName = LibFunctions.FromDBToString(oQuery.FieldGetByName("std_product_name"));
            cStdAlternativeNo = LibFunctions.FromDBToString(oQuery.FieldGetByName("std_alternative_no"));
            cSysLocation = LibFunctions.FromDBToString(oQuery.FieldGetByName("location"));

            if (lCloseQuery)
            {
                oQuery.Close();
            }

            // The field assignments above may have gone through code that marks changes, so a
            // freshly loaded component is marked as unchanged before returning.
            lHasChanged = false;
            return true;
        }

        /// <summary>
        /// Exposes the inverse of lIsUnique. The setter acts only when the new value differs from
        /// what the getter returns. For example, with lIsUnique true the getter gives false;
        /// setting true flips lIsUnique to false and raises both flags.
        /// </summary>
        public virtual bool IsTypeUnique
        {
            get
            {
                return !lIsUnique;
            }
            set
            {
                if (lIsUnique == value)
                {
                    lIsUnique = !value;
                    lHasChanged = true;
                    lReloadNumberAfterUpdate = true;
                    // Setting it to false also clears quantity and unit through their setters, so
                    // those fields are marked as changed only if they held something.
                    if (!value)
                    {
                        // Standard data not used -> remove quantity and quantity unit
                        Quantity = 0;
                        QuantityUnit = "";
                    }
                }
            }
        }

        /// <summary>
        /// Triggers the one-time IFC load on first access. Later reads return the same cached list.
        /// </summary>
        public virtual IList<string> IfcGuids
        {
            get
            {
                LoadIfcData();
                return guidsInDb;
            }
        }

        /// <summary>
        /// Follows IsTypeUnique rather than the field: it returns the localized "no" when lIsUnique
        /// is true, and the "yes" text otherwise.
        /// </summary>
        public virtual string IsTypeUniqueText
        {
            get
            {
                if (lIsUnique)
                {
                    return Language.Language.GetLang("LANG_ANSWER_NO");
                }
                else
                {
                    return Language.Language.GetLang("LANG_YES");
                }
            }
        }

        /// <summary>
        /// IsUnique, IsStandard and IsStandardComponent all test nStandardComponentID against zero.
        /// They use different comparisons, which only differ in result for a negative id.
        /// </summary>
        public virtual bool IsUnique
        {
            get
            {
                return nStandardComponentID <= 0;
            }
        }

        public virtual bool IsStandard
        {
            get
            {
                return nStandardComponentID > 0;
            }
        }

        public virtual string Location
        {
            get
            {
                // A loaded TdbSystem object takes precedence. Otherwise the location cached from
                // the load query's sys.location column is returned.
                if (oSystem is TdbSystem)
                {
                    TdbSystem oSys = (TdbSystem)oSystem;
                    return oSys.Location;
                }
                else
                {
                    return cSysLocation;
                }
            }
            set
            {
            }
        }

        /// <summary>
        /// A non-null value copies the standard component's id and descriptive data and clears the
        /// component's own manufacturer and supplier data. A null value resets the id to 0 and
        /// clears the names, product, alternative number and standard name.
        /// </summary>
        public virtual TdbStandardComponent StandardComponent
        {
            set
            {
                if (value != null)
                {
                    nStandardComponentID = value.ID;
                    cStdAlternativeNo = value.AlternativeNo;
                    cStdManufacturerName = value.ManufacturerName;
                    cStdManufacturerOrgNo = value.ManufacturerOrgNo;
                    cStdName = value.Name;
                    cStdProductName = value.ProductName;
                    cStdSupplierName = value.SupplierName;
                    cStdSupplierOrgNo = value.SupplierOrgNo;

                    // Clear all factory information
                    cManufacturerName = "";
                    cSupplierName = "";
                    cManufacturerOrgNo = "";
                    cSupplierOrgNo = "";
                    cAlternativeNo = "";
                    cProductName = "";
                }
                else
                {
                    nStandardComponentID = 0;

                    cManufacturerName = "";
                    cSupplierName = "";
                    cAlternativeNo = "";
                    cProductName = "";
                    cStdName = "";
                }
            }
        }

        public virtual int StandardComponentId
        {
            get
            {
                return nStandardComponentID;
            }
        }

        public virtual string QuantityStrVal
        {
            get
            {
                return nQuantity.ToString();
            }
        }

        public virtual int Quantity
        {
            get
            {
                return nQuantity;
            }
            set
            {
                if (value != nQuantity)
                {
                    nQuantity = value;
                    lHasChanged = true;
                }
            }
        }

        public virtual string RoomFuncNoAndArchitectNo
        {
            get
            {
                string cRet;

                cRet = "";

                if (oRoom != null)
                {
                    cRet = oRoom.RoomFunctionNumber;

                    if (!RTFunctions.Empty(oRoom.ArcitectNumber))
                    {
                        cRet += " / " + oRoom.ArcitectNumber;
                    }

                    if (!RTFunctions.Empty(oRoom.UserRoomNumber))
                    {
                        cRet += " / " + oRoom.UserRoomNumber;
                    }
                }

                return cRet;
            }
        }

        public virtual string LocationDescription
        {
            get
            {
                return cLocationDescription;
            }
            set
            {
                if (!LibFunctions.StrEquals(value, cLocationDescription))
                {
                    cLocationDescription = value;
                    lHasChanged = true;
                }
            }
        }

        public virtual string RoomName
        {
            get
            {
                if (oRoom != null)
                {
                    return oRoom.FullName;
                }
                return "";
            }
        }

        public virtual string RoomArchitectNumber
        {
            get
            {
                if (oRoom != null)
                {
                    return oRoom.ArcitectNumber;
                }
                return "";
            }
        }

        public virtual string Label
        {
            get
            {
                return cNumber + " - " + cName;
            }
        }

        /// <summary>
        /// Links this component to oStdComp in the database through tdb_make_standard. Local fields
        /// change only after that call succeeds. Any failing step returns false and leaves the
        /// object as it was.
        /// </summary>
        public virtual bool MakeStandard(TdbStandardComponent oStdComp, bool lCheckForComponentType)
        {
            SQLQuery oSql;
            bool lExists;
            TdbStandardComponentClassification oStdComponentType;
            int nStdId;

            nStdId = oStdComp.ID;

            // With the check on, the standard component must carry this component's
            // classification. If it does not, the user is asked to confirm, and a new
            // TdbStandardComponentClassification row is saved before linking.
            if (lCheckForComponentType)
            {
                // Check if this standard component has the component type
                oSql = new SQLQuery(oProject.Connection, "SELECT count(*) FROM tdb_standard_component_classification WHERE standard_component = ? AND classification = ? ",
                    new __Array(new __Usual[] { nStdId, cClassification }),
                    false);

                if (!oSql.Success)
                {
                    oSql.Close();
                    return false;
                }

                // The count query returns one row, so a count above 0 means the standard component
                // already has this classification.
                lExists = LibFunctions.FromDBToInt(oSql.FieldGet(1)) > 0;
                oSql.Close();

                if (!lExists)
                {
                    // Confim
                    if (new TextBox(__Usual._NIL, "", LibFunctions.StringMerge(Language.Language.GetLang("LANG_CONFIRM_ADD_COMPONENT_TYPE_TO_STANDARD_COMPONENT"), cClassification), 4).Show() != (__Usual)6)
                    {
                        return false;
                    }

                    oStdComponentType = new TdbStandardComponentClassification(0, oProject);
                    oStdComponentType.Classification = cClassification;
                    oStdComponentType.StandardComponentId = nStdId;
                    if (!oStdComponentType.Save())
                    {
                        return false;
                    }
                }
            }

            oSql = new SQLQuery(oProject.Connection, "SELECT tdb_make_standard(?,?)",
                new __Array(new __Usual[] { ID, nStdId }),
                false);

            if (!oSql.Success)
            {
                oSql.Close();
                return false;
            }

            oSql.Close();

            // Runs through the setter, so the standard data is copied and the component's own
            // manufacturer and supplier fields are cleared locally.
            StandardComponent = oStdComp;

            return true;
        }

        /// <summary>
        /// Detaches the component from its standard component in the database with tdb_make_unique.
        /// lKeepData is passed through to that function. The local id and standard fields are
        /// cleared only when the call succeeds.
        /// </summary>
        public virtual void MakeUnique(bool lKeepData)
        {
            SQLQuery oSql;
            oSql = new SQLQuery(oProject.Connection, "SELECT tdb_make_unique(?,?)",
                new __Array(new __Usual[] { ID, lKeepData }),
                false);

            if (oSql.Success)
            {
                nStandardComponentID = 0;
                StandardComponent = null;
            }

            oSql.Close();
        }

        /// <summary>
        /// For a standard component this returns the standard's manufacturer. The component's own
        /// value is used only when nStandardComponentID is 0.
        /// </summary>
        public override string ManufacturerName
        {
            get
            {
                if (nStandardComponentID != 0)
                {
                    // Standard component
                    return cStdManufacturerName;
                }

                return cManufacturerName;
            }
        }

        public override string ManufacturerOrgNo
        {
            get
            {
                if (nStandardComponentID != 0)
                {
                    return cStdManufacturerOrgNo;
                }

                return cManufacturerOrgNo;
            }
        }

        public virtual string Number
        {
            get
            {
                return cNumber;
            }
            set
            {
                if (!LibFunctions.StrEquals(value, cNumber))
                {
                    cNumber = value;
                    lHasChanged = true;
                }
            }
        }

        public virtual string QuantityUnit
        {
            get
            {
                return cQuantityUnit;
            }
            set
            {
                if (!LibFunctions.StrEquals(value, cQuantityUnit))
                {
                    cQuantityUnit = value;
                    lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// The parameterless Save reloads from the database after a failed update.
        /// </summary>
        public override bool Save()
        {
            return Save(true);
        }

        /// <summary>
        /// Chooses the operation by state: insert when lNew is set, delete when lDeleted is set,
        /// update when lHasChanged is set, and otherwise nothing but a true result. If the update
        /// fails and the argument is true, Load(null) restores the stored values and discards
        /// unsaved edits.
        /// </summary>
        public virtual bool Save(bool lReloadIfNotSuccessfullUpdate)
        {
            SQLQuery oSql;
            __Array aData;
            __Array aLogData;
            bool lNotStandard;

            // Despite its name, lNotStandard is true when a standard component is linked. In that
            // case the manufacturer, supplier, product and alternative-number columns are written
            // as 0 or "".
            lNotStandard = nStandardComponentID != 0;

            // A new component gets the first entry of the manager's element status options, or an
            // empty status when there are none. This happens before aData is built, so the insert
            // uses it.
            if (lNew)
            {
                __Array aOptions = ((TdbManager)oProject.TdbManager).ElementStatusOptions;
                if (aOptions != null && RTFunctions.ALen(aOptions) != 0)
                {
                    cStatus = (string)aOptions.__GetElement(0);
                }
                else
                {
                    cStatus = string.Empty;
                }
            }

            // Values are in column order and match the column lists of both the INSERT and the
            // UPDATE below: 23 values, to which the id is added first for the insert or last for
            // the WHERE clause of the update.
            aData = new __Array(new __Usual[] {
                cRunNo,
                cClassification,
                nSystemID,
                cName,
                cDescription,
                cLocationDescription,
                nQuantity,
                cQuantityUnit,
                lIsUnique,
                nRoomID,
                cResponsibility,
                cStatus,
                cContractNo,
                lNotStandard ? 0 : nManufacturerId, // Manufacturer supplier id. 0 if standard component
                lNotStandard ? 0 : nSupplierId, // Supplier supplier id. 0 if standard component
                lNotStandard ? "" : cProductName, // Product name
                lNotStandard ? "" : cAlternativeNo, // Alternative no
                oProject.Number,
                cNS3420Code,
                cNS3420Text,
                cNS3420Version,
                cNS3420SubText,
                nNS3420PostNo });

            // One flag per value in aData, in the same order. It is merged with an extra false at
            // the same position as the id, so both arrays stay aligned with the placeholders. The
            // first flag is lNew itself.
            aLogData = new __Array(new __Usual[] {
                lNew,
                true,
                false,
                true,
                true,
                true,
                true,
                true,
                false,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                false,
                true,
                true,
                true,
                true,
                true });

            if (lNew)
            {
                // INSERT
                // Get id_seq
                oSql = new SQLQuery(oProject.Connection, "SELECT nextval(?)",
                    new __Array(new __Usual[] { "tdb_component_id_seq" }));

                if (!oSql.Success)
                {
                    oSql.Close();
                    return false;
                }

                nID = LibFunctions.FromDBToInt(oSql.FieldGet(1));
                oSql.Close();

                // Insert data
                oSql = new SQLQuery(oProject.Connection, "INSERT INTO tdb_component " +
                    "(id, no, classification, system, name, description, location_description, quantity, quantity_unit, is_unique, room_id, responsibility, status, contract_no, manufacturer, supplier, product_name, alternative_no, project_id, ns3420_code, ns3420_text, ns3420_revision, ns3420_sub_text, ns3420_runno) " +
                    "VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)",
                    LibFunctions.ArrayMerge(new __Array(new __Usual[] { nID }), aData),
                    LibFunctions.ArrayMerge(new __Array(new __Usual[] { false }), aLogData));

                if (!oSql.Success)
                {
                    oSql.Close();
                    return false;
                }

                oSql.Close();

                // Get run no
                oSql = new SQLQuery(oProject.Connection, "SELECT component_number, no, ns3420_runno FROM tdb_component WHERE id=?",
                    new __Array(new __Usual[] { nID }));

                cNumber = LibFunctions.FromDBToString(oSql.FieldGetByName("component_number"));
                cRunNo = LibFunctions.FromDBToString(oSql.FieldGetByName("no"));
                nNS3420PostNo = LibFunctions.FromDBToInt(oSql.FieldGetByName("ns3420_runno"));
                oSql.Close();

                // The object now counts as stored, so the next Save with changes performs an
                // update instead of a second insert.
                lNew = false;
                return true;
            }
            else if (lDeleted)
            {
                // DELETE
                oSql = new SQLQuery(oProject.Connection, "DELETE FROM tdb_component WHERE id=?",
                    new __Array(new __Usual[] { nID }));

                if (!oSql.Success)
                {
                    oSql.Close();
                    return false;
                }

                oSql.Close();

                return true;
            }

            // A component that is neither new nor deleted is written only when a setter or
            // _CopyFrom has marked it as changed.
            if (lHasChanged)
            {
                // UPDATE
                oSql = new SQLQuery(oProject.Connection, "UPDATE tdb_component SET " +
                    "no=?, classification=?, system=?, name=?, description=?, location_description=?, quantity=?, quantity_unit=?, is_unique=?, room_id=?, responsibility=?, status=?, contract_no=?, manufacturer=?, supplier=?, product_name=?, alternative_no=?, project_id=?, ns3420_code=?, ns3420_text=?, ns3420_revision=?, ns3420_sub_text=?, ns3420_runno=? " +
                    "WHERE id=?",
                    LibFunctions.ArrayMerge(aData, new __Array(new __Usual[] { nID })),
                    LibFunctions.ArrayMerge(aLogData, new __Array(new __Usual[] { false })));

                if (!oSql.Success)
                {
                    oSql.Close();
                    if (lReloadIfNotSuccessfullUpdate)
                    {
                        Load(null);
                    }
                    return false;
                }

                oSql.Close();

                // Run number, classification, system or type-uniqueness changed, so the
                // component_number held in the database may differ from the copy in cNumber. It is
                // fetched again here.
                if (lReloadNumberAfterUpdate)
                {
                    // Get component number
                    oSql = new SQLQuery(oProject.Connection, "SELECT component_number, no FROM tdb_component WHERE id=?",
                        new __Array(new __Usual[] { nID }));

                    if (!oSql.Success || oSql.EOF)
                    {
                        oSql.Close();
                        return false;
                    }

                    cNumber = LibFunctions.FromDBToString(oSql.FieldGetByName("component_number"));

                    oSql.Close();

                    lReloadNumberAfterUpdate = false;
                }

                lHasChanged = false;
            }

            return true;
        }

        public virtual string RoomUserRoomNo
        {
            get
            {
                if (oRoom != null)
                {
                    return oRoom.UserRoomNumber;
                }
                return "";
            }
        }

        /// <summary>
        /// Builds a new list on every read. It contains component-to-component connections in
        /// either direction, followed by component-to-system connections where this component is
        /// the relating side. Each related item is loaded from the same row that carries the
        /// relation columns.
        /// </summary>
        public virtual __Array Relations
        {
            get
            {
                __Array aRet;
                SQLQuery oSql;
                TdbConnection oConn;
                TdbComponent oComp;
                TdbSystem oSys;
                TdbManager oTdbManager;

                // Starts empty, so a failed query simply leaves out that kind of relation.
                aRet = new __Array(new __Usual[0]);

                oTdbManager = (TdbManager)oProject.TdbManager;

                // Query all component and system relations
                oSql = new SQLQuery(oProject.Connection,
                    " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, " +
                    " std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count " +
                    ", rel.* " +
                    " FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " +
                    " LEFT JOIN room r ON (r.id=c.room_id) " +
                    "LEFT JOIN supplier sup ON sup.supplier_id=c.supplier " +
                    "LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
                    "LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) " +
                    "LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id " +
                    "LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier " +
                    "LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer " +
                    "LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count " +
                    "FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files " +
                    "FULL OUTER JOIN " +
                    "(SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files " +
                    "USING (component_id)) AS file_count ON (file_count.item_id = c.id)," +
                    " tdb_component_classification cl " +
                    ", tdb_component_relation rel " +
                    " WHERE (cl.classification=c.classification) " +
                    " AND rel.relating_component = ? AND rel.related_component = c.id " +
                    " UNION ALL " +
                    " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, " +
                    " std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count " +
                    ", rel.* " +
                    " FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " +
                    " LEFT JOIN room r ON (r.id=c.room_id) " +
                    "LEFT JOIN supplier sup ON sup.supplier_id=c.supplier " +
                    "LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
                    "LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) " +
                    "LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id " +
                    "LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier " +
                    "LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer " +
                    "LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count " +
                    "FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files " +
                    "FULL OUTER JOIN " +
                    "(SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files " +
                    "USING (component_id)) AS file_count ON (file_count.item_id = c.id)," +
                    " tdb_component_classification cl " +
                    ", tdb_component_relation rel " +
                    " WHERE (cl.classification=c.classification) " +
                    " AND rel.related_component = ? AND rel.relating_component = c.id " +
                    " ORDER BY component_number",
                    new __Array(new __Usual[] { nID, nID }),
                    false);

                if (oSql.Success)
                {
                    while (!oSql.EOF)
                    {
                        oComp = new TdbComponent((int)oSql.FieldGetByName("id"), oProject);

                        // Load reads the current row without advancing it. The loop then advances
                        // with Skip. A load failure shows an error and stops, returning the
                        // connections built so far.
                        if (!oComp.Load(oSql))
                        {
                            new ErrorBox(__Usual._NIL, "ERROR: Unable to load component. TdbComponent:Relations").Show();
                            break;
                        }

                        // The relating column decides direction. When this component is the
                        // relating one, the loaded component goes first in the connection and this
                        // one second; otherwise the order is reversed.
                        if (oSql.FieldGetByName("relating_component") == (__Usual)nID)
                        {
                            oConn = new TdbComponentConnection(oComp, this, LibFunctions.FromDBToString(oSql.FieldGetByName("role")), oProject);
                        }
                        else
                        {
                            oConn = new TdbComponentConnection(this, oComp, LibFunctions.FromDBToString(oSql.FieldGetByName("role")), oProject);
                        }

                        // These connections come from stored relation rows, so they are marked as
                        // not new.
                        oConn.IsNew = false;

                        RTFunctions.AAdd(aRet, oConn);

                        oSql.Skip(1);
                    }
                }

                oSql.Close();

                // Query all component and system relations
                oSql = new SQLQuery(oProject.Connection,
                    "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, " +
                    "m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, " +
                    "file_count.file_count AS document_count , rel.* " +
                    " FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " +
                    " LEFT JOIN room r ON (r.id=t.room_id) " +
                    "LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) " +
                    "LEFT JOIN supplier sup ON sup.supplier_id=t.supplier " +
                    "LEFT JOIN supplier m ON m.supplier_id=t.manufacturer " +
                    "LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) , tdb_component_system_relation rel " +
                    " WHERE relating_component = ? AND rel.related_system = t.id ORDER BY system_number ",
                    new __Array(new __Usual[] { nID }),
                    false);

                if (oSql.Success)
                {
                    while (!oSql.EOF)
                    {
                        oSys = oTdbManager.CreateSystem(oSql);

                        // The first row the manager cannot turn into a system ends the loop, and
                        // only the earlier system connections are kept.
                        if (oSys == null)
                        {
                            break;
                        }

                        oConn = new TdbComponentSystemConnection(oSys, this, LibFunctions.FromDBToString(oSql.FieldGetByName("role")), oProject);
                        oConn.IsNew = false;

                        RTFunctions.AAdd(aRet, oConn);

                        oSql.Skip(1);
                    }
                }

                oSql.Close();

                return aRet;
            }
        }

        public virtual Room Room
        {
            get
            {
                return oRoom;
            }
            // Keeps oRoom and nRoomID in step, where null means room id 0. The change flag is
            // raised even when the same room is assigned again.
            set
            {
                if (value == null)
                {
                    // No room
                    oRoom = null;
                    nRoomID = 0;
                }
                else
                {
                    oRoom = value;
                    nRoomID = value.ID;
                }
                lHasChanged = true;
            }
        }

        public virtual bool IsStandardComponent
        {
            get
            {
                return nStandardComponentID != 0;
            }
        }

        public virtual string RoomFuncNo
        {
            get
            {
                if (oRoom != null)
                {
                    return oRoom.RoomFunctionNumber;
                }
                return "";
            }
        }

        public virtual int RoomId
        {
            get
            {
                return nRoomID;
            }
            // Only the id changes here. oRoom is not touched, so RoomName and the other room
            // getters go on describing the previously held room object until the next load.
            set
            {
                if (value != nRoomID)
                {
                    lHasChanged = true;
                    nRoomID = value;
                }
            }
        }

        public virtual string RunNo
        {
            get
            {
                return cRunNo;
            }
            // A new run number raises lReloadNumberAfterUpdate, so the next update rereads
            // component_number.
            set
            {
                if (!LibFunctions.StrEquals(value, cRunNo))
                {
                    cRunNo = value;
                    lHasChanged = true;
                    lReloadNumberAfterUpdate = true;
                }
            }
        }

        public virtual __Array IfcObjects
        {
            get
            {
                LoadIfcData();
                return ifcObjectsMatched;
            }
        }

        /// <summary>
        /// Fills guidsInDb and ifcObjectsMatched through the project's TdbManager on the first call
        /// only. Nothing in this class sets guidsInDb back to null, so both lists are loaded at
        /// most once per instance.
        /// </summary>
        private void LoadIfcData()
        {
            if (guidsInDb == null)
            {
                guidsInDb = new List<string>();
                ifcObjectsMatched = new __Array(new __Usual[0]);
                TdbManager oTdbManager = (TdbManager)oProject.TdbManager;
                oTdbManager.GetIfcDataForComponent(this, guidsInDb, ifcObjectsMatched);
            }
        }

        /// <summary>
        /// Saves the component first and then replaces its IFC instance links in one command. For a
        /// deleted component, a failed save or a failed link query, it returns false.
        /// </summary>
        public virtual bool SaveAndUpdateGuids(string[] guids)
        {
            if (Save() && !IsDeleted)
            {
                // Delete previous links
                SQLQuery oSql;
                // The existing links are always deleted. An empty guids array therefore leaves the
                // component with no links at all.
                StringBuilder sb = new StringBuilder("DELETE FROM tdb_component_import_instances WHERE component = ?;");
                __Array aParams = new __Array(new __Usual[] { nID });
                if (guids.Length > 0)
                {
                    // existing components
                    sb.Append("INSERT INTO tdb_component_import_instances (component, instance_guid) VALUES ");
                    // Each GUID adds one "(?,?)" group and two parameters. For example, GUIDs a
                    // and b give "VALUES (?,?),(?,?)" with parameters nID, nID, a, nID, b, where
                    // the first nID belongs to the DELETE.
                    for (int i = 0; i < guids.Length; i++)
                    {
                        sb.Append("(?,?)");
                        if (i != guids.Length - 1)
                        {
                            sb.Append(",");
                        }
                        RTFunctions.AAdd(aParams, nID); // nID = component
                        RTFunctions.AAdd(aParams, guids[i]);
                    }
                }
                oSql = new SQLQuery(oProject.Connection, sb.ToString(), aParams);
                if (oSql.Success)
                {
                    oSql.Close();
                    return true;
                }
                else
                {
                    oSql.Close();
                }
            }
            return false;
        }

        public virtual string StandardComponentName
        {
            get
            {
                return cStdName;
            }
        }

        public virtual string Status
        {
            get
            {
                return cStatus;
            }
            set
            {
                if (!LibFunctions.StrEquals(cStatus, value))
                {
                    lHasChanged = true;
                    cStatus = value;
                }
            }
        }

        /// <summary>
        /// For a standard component this returns the standard's supplier name. The component's own
        /// supplier name is used only when nStandardComponentID is 0.
        /// </summary>
        public override string SupplierName
        {
            get
            {
                if (nStandardComponentID != 0)
                {
                    // Standard component
                    return cStdSupplierName;
                }

                return cSupplierName;
            }
        }

        public override string SupplierOrgNo
        {
            get
            {
                if (nStandardComponentID != 0)
                {
                    // Standard component
                    return cStdSupplierOrgNo;
                }

                return cSupplierOrgNo;
            }
        }

        public virtual TdbAbstractSystem System
        {
            get
            {
                // The system is resolved on first access through the manager. The checked cast
                // makes a negative nSystemID throw OverflowException instead of wrapping around.
                if (oSystem == null)
                {
                    TdbManager oTdbManager = (TdbManager)oProject.TdbManager;
                    oSystem = oTdbManager.GetOrCreateSystem(checked((uint)nSystemID));
                }
                return oSystem;
            }
            set
            {
                // Assigning a different system updates both the object and the id, and flags
                // component_number for a reload after the next update.
                if (oSystem != value)
                {
                    lHasChanged = true;
                    oSystem = value;
                    nSystemID = value.ID;
                    lReloadNumberAfterUpdate = true;
                }
            }
        }

        public virtual int SystemID
        {
            get
            {
                return nSystemID;
            }
        }

        /// <summary>
        /// Sets the system id alone, without marking a change or touching oSystem. Copy uses it
        /// when the source has no system object loaded.
        /// </summary>
        public virtual int __SystemID
        {
            set
            {
                nSystemID = value;
            }
        }

        /// <summary>
        /// Refreshes cNumber from the stored row. If the query fails or finds no row, the old value
        /// is kept.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void UpdateComponentNo(params __Usual[] args)
        {
            SQLQuery oSql;

            // Get component number
            oSql = new SQLQuery(oProject.Connection, "SELECT component_number, no FROM tdb_component WHERE id=?",
                new __Array(new __Usual[] { nID }));

            if (oSql.Success && !oSql.EOF)
            {
                cNumber = LibFunctions.FromDBToString(oSql.FieldGetByName("component_number"));
            }

            oSql.Close();
        }

        public virtual string ContractNo
        {
            get
            {
                return cContractNo;
            }
            set
            {
                if (!LibFunctions.StrEquals(value, cContractNo))
                {
                    cContractNo = value;
                    lHasChanged = true;
                }
            }
        }

        public override string AlternativeNo
        {
            get
            {
                if (nStandardComponentID != 0)
                {
                    // Standard component
                    return cStdAlternativeNo;
                }

                return cAlternativeNo;
            }
        }

        public virtual string ClassificationId
        {
            get
            {
                return cClassification;
            }
            set
            {
                if (!LibFunctions.StrEquals(cClassification, value))
                {
                    cClassification = value;
                    lHasChanged = true;
                    lReloadNumberAfterUpdate = true;
                }
            }
        }

        public virtual string ClassificationName
        {
            get
            {
                return cClassificationName;
            }
        }

        /// <summary>
        /// Changes the classification code and its display name together, whereas ClassificationId
        /// changes only the code. An assignment with the same code is ignored, even if its name
        /// differs.
        /// </summary>
        public virtual TdbComponentClassificationRecord ClassificationRec
        {
            set
            {
                if (!LibFunctions.StrEquals(cClassification, value.Classification))
                {
                    cClassification = value.Classification;
                    cClassificationName = value.ClassificationName;
                    lHasChanged = true;
                    lReloadNumberAfterUpdate = true;
                }
            }
        }

        public virtual string Responsibility
        {
            get
            {
                return cResponsibility;
            }
            set
            {
                if (!LibFunctions.StrEquals(value, cResponsibility))
                {
                    cResponsibility = value;
                    lHasChanged = true;
                }
            }
        }

        public override string ProductName
        {
            get
            {
                if (nStandardComponentID != 0)
                {
                    // Standard component
                    return cStdProductName;
                }

                return cProductName;
            }
        }

        public virtual string ClassificationCode
        {
            get
            {
                return ClassificationId;
            }
        }

        public virtual string ContractText
        {
            get
            {
                return cContractText;
            }
        }

        /// <summary>
        /// Copies the specification of component nFromId into this one through
        /// tdb_copy_component_spesification. A zero id returns false. Copying from itself, or into
        /// a component with a standard, only shows a message and still returns true.
        /// </summary>
        public virtual bool CopySpesificationFrom(int nFromId)
        {
            if (nFromId == 0)
            {
                LibFunctions.DebugOutput("ERROR: Unable to copy spec from empty id");
                return false;
            }
            else if (nFromId == nID)
            {
                new InfoBox(__Usual._NIL, Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_UNABLE_TO_COPY_SPESIFICATION_FROM_SELF")).Show(3);
                return true;
            }
            else if (IsStandard)
            {
                new InfoBox(__Usual._NIL, Language.Language.GetLang("LANG_ERROR"), LibFunctions.StringMerge(Language.Language.GetLang("LANG_UNABLE_TO_COPY_SPESIFICATION_TO_COMPONENT_WITH_STANDARD"), Number)).Show(3);
                return true;
            }
            else
            {
                SQLQuery oSql = new SQLQuery(oProject.Connection, "SELECT tdb_copy_component_spesification(?,?)",
                    new __Array(new __Usual[] { nFromId, nID }),
                    false);
                bool lSuccess = oSql.Success;
                oSql.Close();
                return lSuccess;
            }
        }

        /// <summary>
        /// Creates, saves and returns a new component carrying this one's data, its standard link,
        /// the dynamic data copied by tdb_copy_component, and links to its files that are not
        /// read-only. Failures after the first save are not reported through the return value.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override DBRecord Copy(params __Usual[] args)
        {
            SQLQuery oSql;
            TdbComponent oNewComp;
            FileRecord oFile;
            FileRecord oNewFile;
            __Array aFiles;

            oNewComp = new TdbComponent(0, oProject);
            oNewComp._CopyFrom(this);

            // Set new component to be editable
            oNewComp.Editable = true;

            // Insert new component so we can get a new id
            if (oSystem == null)
            {
                oNewComp.__SystemID = nSystemID;
            }
            else
            {
                oSystem.AddComponent(oNewComp);
            }
            // The insert gives the copy its id. MakeStandard, tdb_copy_component and the file
            // mapping below all use oNewComp.ID, so they must come after this call.
            oNewComp.Save();

            // Copy standard if any
            if (nStandardComponentID > 0)
            {
                // The classification check is skipped because the source component already used
                // this standard with the same classification.
                oNewComp.MakeStandard(GetStandardComponent(), false);
            }

            // Copy all dyn data
            oSql = new SQLQuery(oProject.Connection, "SELECT tdb_copy_component(?,?)",
                new __Array(new __Usual[] { nID, oNewComp.ID }),
                false);

            if (!oSql.Success)
            {
                LibFunctions.DebugOutput("ERROR: error in copying dyn data");
            }

            oSql.Close();

            // Copy all connected files
            aFiles = GetFiles();
            uint nFileCount = RTFunctions.ALen(aFiles);
            // The loop counts from 1 while the array elements are read from 0, hence i - 1.
            // Read-only files are skipped; every other file gets a new record on the copy that
            // points to the existing file id.
            for (uint i = 1; i <= nFileCount; i++)
            {
                oFile = (FileRecord)__Usual.ToObject(aFiles.__GetElement((int)i - 1));

                // Do not copy read only files
                if (!oFile.ReadOnly)
                {
                    oNewFile = oNewComp.NewFile();
                    oNewFile._InsertInFileMap(oFile.ID);
                }
            }

            return oNewComp;
        }

        /// <summary>
        /// Reads through the source's public getters. For a standard source, the manufacturer,
        /// supplier, product and alternative number therefore come from its standard data. Run
        /// number, component number, status and system are not copied, and the result is marked as
        /// changed.
        /// </summary>
        public virtual void _CopyFrom(TdbComponent oComp)
        {
            cName = oComp.Name;
            cDescription = oComp.Description;
            // IsTypeUnique is the inverse of lIsUnique, so negating it again copies the source's
            // lIsUnique unchanged.
            lIsUnique = !oComp.IsTypeUnique;
            nQuantity = oComp.Quantity;
            cQuantityUnit = oComp.QuantityUnit;
            cLocationDescription = oComp.LocationDescription;
            nStandardComponentID = oComp.StandardComponentId;
            cResponsibility = oComp.Responsibility;
            cManufacturerName = oComp.ManufacturerName;
            cManufacturerOrgNo = oComp.ManufacturerOrgNo;
            nManufacturerId = oComp.ManufacturerId;
            cSupplierName = oComp.SupplierName;
            cSupplierOrgNo = oComp.SupplierOrgNo;
            nSupplierId = oComp.SupplierId;
            cProductName = oComp.ProductName;
            cAlternativeNo = oComp.AlternativeNo;
            cNS3420Code = oComp.NS3420Code;
            cNS3420Text = oComp.NS3420Text;
            cNS3420Version = oComp.NS3420Version;
            cNS3420SubText = oComp.NS3420SubText;
            nNS3420PostNo = oComp.NS3420PostNo;
            cClassification = oComp.ClassificationId;
            cClassificationName = oComp.ClassificationName;
            TdbManager oTdbManager = (TdbManager)oProject.TdbManager;
            // The contract number goes through the manager's GetContractNo rather than being
            // copied directly.
            cContractNo = oTdbManager.GetContractNo(oComp.ContractNo);
            // Assigned through the Room setter so that nRoomID follows the room object.
            Room = oComp.Room;
            lHasChanged = true;
        }

        public virtual int DocumentCount
        {
            get
            {
                return nDocumentCount;
            }
        }

        /// <summary>
        /// Returns null when no standard is linked. Otherwise it builds and loads a new
        /// TdbStandardComponent on every call. The result of its Load is not checked.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual TdbStandardComponent GetStandardComponent(params __Usual[] args)
        {
            if (nStandardComponentID == 0)
            {
                return null;
            }

            TdbStandardComponent oComp = new TdbStandardComponent(nStandardComponentID, oProject);

            oComp.Load(null);

            return oComp;
        }

        /// <summary>
        /// Returns an unsaved file record with id 0 that belongs to this component. Files of
        /// standard components get overlay icon index 1.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override FileRecord NewFile(params __Usual[] args)
        {
            FileRecord oRet;
            TdbFileComponent oFile;
            FileServiceManager oFileServiceManager = oProject.FileServiceManager;

            oFile = new TdbFileComponent(0, this, oProject);
            oFile.FileServiceManager = oFileServiceManager;

            if (IsStandard)
            {
                oFile.OverlayIconIndex = 1;
            }

            oRet = oFile;
            return oRet;
        }

        [ClipperCallingConvention(new string[] { })]
        public override __Array GetFiles(params __Usual[] args)
        {
            __Array aRet;

            GetTdbFilesForComponentManager oManager = new GetTdbFilesForComponentManager(this, oProject);
            oManager.TdbItem = this;
            aRet = oManager.GetFiles();

            return aRet;
        }

        /// <summary>
        /// Detaches the component from its loaded system before the base deletion. When no system
        /// object is loaded, that step is skipped.
        /// </summary>
        public override void Delete()
        {
            if (oSystem != null)
            {
                // Delete reference from old system
                oSystem.DeleteComponent(this);
            }

            base.Delete();
        }

        /// <summary>
        /// Finds the components of the project that are linked to any of the given IFC instance
        /// GUIDs, ordered by component number. Each component is loaded from its own row, and a
        /// load failure stops the scan, returning the components gathered so far.
        /// </summary>
        public static ArrayList GetComponentsFromGuids(Project oProject, string[] guids)
        {
            StringBuilder sbPlaceholders = new StringBuilder();
            // The project number is the first parameter and fills c.project_id = ?. The GUIDs
            // follow in the order of the IN list placeholders.
            __Array aParams = new __Array(new __Usual[] { oProject.Number });

            for (int i = 0; i < guids.Length; i++)
            {
                // Every GUID except the last adds "?,". For three GUIDs the IN list is "?,?,?".
                if (i != guids.Length - 1)
                {
                    sbPlaceholders.Append("?,");
                }
                else
                {
                    sbPlaceholders.Append("?");
                }
                RTFunctions.AAdd(aParams, guids[i]);
            }

            string cPlaceholders = sbPlaceholders.ToString();
            string cQuery =
                " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, " +
                " std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count " +
                " FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " +
                " LEFT JOIN room r ON (r.id=c.room_id) " +
                "LEFT JOIN supplier sup ON sup.supplier_id=c.supplier " +
                "LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
                "LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) " +
                "LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id " +
                "LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier " +
                "LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer " +
                "LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count " +
                "FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files " +
                "FULL OUTER JOIN " +
                "(SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files " +
                "USING (component_id)) AS file_count ON (file_count.item_id = c.id)," +
                " tdb_component_classification cl " +
                " WHERE (cl.classification=c.classification) " +
                " AND c.project_id = ? AND c.id IN (SELECT component FROM tdb_component_import_instances WHERE instance_guid IN (" + cPlaceholders + "))" +
                " ORDER BY component_number";

            SQLQuery oSql = new SQLQuery(oProject.Connection, cQuery, aParams, false);
            ArrayList aRet = new ArrayList();

            if (oSql.Success)
            {
                while (!oSql.EOF)
                {
                    TdbComponent oComp = new TdbComponent((int)oSql.FieldGetByName("id"), oProject);
                    if (!oComp.Load(oSql))
                    {
                        break;
                    }
                    aRet.Add(oComp);
                    oSql.Skip(1);
                }
            }

            oSql.Close();
            return aRet;
        }
    }
}
