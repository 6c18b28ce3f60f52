/*
 * Represents a standard component row and its links: it loads and saves the row in
 * tdb_standard_component, lists its classifications and the components that use it, and copies or
 * moves specification data and file mappings. Load either reads the current row of a caller's
 * query or runs its own lookup by ID. Save inserts, deletes or updates depending on the new,
 * deleted and changed flags. Copy chains Save, CopySpesificationFrom and a classification insert,
 * and the last two use the ID the new item holds after Save. The list properties run a query on
 * every read and build fresh arrays of loaded records.
 */
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Vulcan;

using System.Security.Permissions;
using Vulcan.VO;
using System.ServiceModel;
using Torvoza.Galtenix.Language;
using System.Windows.Forms;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TdbStandardComponent : TdbAbstractComponent
    {

        /// <summary>
        /// Each read runs a new query joining the link table to the classification table, ordered
        /// by code, so the result reflects the database at that moment and is not cached.
        /// </summary>
        public virtual __Array Classifications
        {
            get
            {
                __Array __retval;
                SQLQuery oQuery;
                __Array aClassifications = new __Array();

                oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM tdb_standard_component_classification JOIN tdb_component_classification USING (classification) WHERE standard_component =? ORDER BY classification", new __Array(this.nID), false);
                // On query failure an empty array is returned, so callers cannot tell a failed
                // query from a component with no classifications.
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    __retval = new __Array();
                }
                else
                {
                    while (oQuery.EOF == false)
                    {
                        // The record is constructed with the standard_component column as its ID,
                        // and its Load also stores that value as its standard component ID.
                        TdbStandardComponentClassification oClassification = new TdbStandardComponentClassification((int)oQuery.FieldGetByName("standard_component"), this.oProject);
                        // A row that fails to load shows an error box and stops the loop, and the
                        // classifications already added are still returned.
                        if (!oClassification.Load(oQuery))
                        {
                            new ErrorBox(__Usual._NIL, "ERROR: Unable to load std component classification. TdbStandardComponent:Classifications").Show();
                            break;
                        }
                        VulcanRTFuncs.Functions.AAdd(aClassifications, oClassification);
                        // Skip(1) advances the cursor; without it the loop would load the same row
                        // forever.
                        oQuery.Skip(1);
                    }
                    __retval = aClassifications;
                }
                return __retval;
            }
        }

        public TdbStandardComponent(int nId, Project oProject): base(nId, oProject)
        {
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public  override DBRecord Copy(params __Usual[] uArgs)
        {
            DBRecord __retval;
            // The copy starts with ID 0 and receives this component's descriptive, supplier and
            // manufacturer fields. It is flagged changed and editable before Save writes it.
            TdbStandardComponent oNewItem = new TdbStandardComponent(0, this.oProject);
            oNewItem.Name = this.cName;
            oNewItem.Description = this.cDescription;
            oNewItem.ManufacturerName = this.cManufacturerName;
            oNewItem.ManufacturerId = this.nManufacturerId;
            oNewItem.SupplierName = this.cSupplierName;
            oNewItem.SupplierId = this.nSupplierId;
            oNewItem.ProductName = this.cProductName;
            oNewItem.AlternativeNo = this.cAlternativeNo;
            oNewItem.HasChanged = true;
            oNewItem.Editable = true;
            oNewItem.Save();
            // Both the specification copy and the classification insert below use oNewItem.ID, so
            // they must run after Save.
            oNewItem.CopySpesificationFrom(this.nID);
            // One INSERT ... SELECT links every classification code of this component to the copy.
            SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO tdb_standard_component_classification (standard_component, classification) SELECT ?, classification FROM tdb_standard_component_classification WHERE standard_component = ?", new __Array(oNewItem.ID, this.ID), false);
            oQuery.Close();
            __retval = oNewItem;
            return __retval;
        }

        public virtual bool CopySpesificationFrom(int nFromId)
        {
            bool __retval;
            // An ID of 0 counts as empty and is refused with false.
            if (VulcanRTFuncs.Functions.Empty(nFromId))
            {
                global::Library.Functions.DebugOutput("ERROR: Unable to copy spec from empty id");
                __retval = false;
            }
            else
            {
                // Copying from itself shows a message and returns true without touching the
                // database.
                if (nFromId == this.nID)
                {
                    new InfoBox(__Usual._NIL, Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_UNABLE_TO_COPY_SPESIFICATION_FROM_SELF")).Show((__Usual)3);
                    __retval = true;
                }
                else
                {
                    // The copy itself is done by the database function
                    // tdb_copy_standard_component_spesification, given the source and target IDs.
                    // The method returns only whether the query succeeded.
                    SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT tdb_copy_standard_component_spesification(?,?)", new __Array(nFromId, this.nID), false);
                    bool lSuccess = oQuery.Success;
                    oQuery.Close();
                    __retval = lSuccess;
                }
            }
            return __retval;
        }

        public virtual bool CopySpesificationFromComponent(TdbComponent oComp)
        {
            bool __retval;
            // Both this component's ID and the source component must be non-empty, so a standard
            // component that still has ID 0 cannot receive data.
            if (VulcanRTFuncs.Functions.Empty(this.nID) || VulcanRTFuncs.Functions.Empty(oComp))
            {
                global::Library.Functions.DebugOutput("ERROR: empty comp or id: ", new __Usual(oComp), this.nID);
                __retval = false;
            }
            else
            {
                // Every data row that tdb_component_data returns for the source component is
                // inserted under this standard component's ID. The rows keep their field, group,
                // element and flag numbers and their text, numeric and logical values.
                SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO tdb_data_standard_component(standard_component_id, field_no, group_element_no, group_no, flag_no, text_data, numeric_data, logical_data) SELECT ?, dFrom.field_no, dFrom.group_element_no, dFrom.group_no, dFrom.flag_no, dFrom.text_data, dFrom.numeric_data, dFrom.logical_data FROM tdb_component_data(?) dFrom", new __Array(this.nID, oComp.ID), false);
                bool lSuccess = oQuery.Success;
                oQuery.Close();
                __retval = lSuccess;
            }
            return __retval;
        }

        public override bool Load(SQLQuery oQuery)
        {
            bool __retval;
            // lClose records whether this method opened the query itself. Only such a query is
            // closed, so a caller's query stays open and positioned for the caller's loop.
            bool lClose = false;

            if (VulcanRTFuncs.Functions.Empty(oQuery))
            {
                // The lookup by ID joins supplier twice, once for the supplier and once for the
                // manufacturer, and returns their names and organization numbers under separate
                // aliases.
                oQuery = new SQLQuery(this.oProject.Connection, " SELECT c.*, sup.name AS supplier_name, m.name AS manufacturer_name, sup.organization_no AS supplier_org_no, m.organization_no AS manufacturer_org_no  FROM tdb_standard_component c LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer  WHERE TRUE " + " AND c.id = ? " + "", new __Array(this.ID), false);
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    __retval = false;
                    return __retval;
                }
                lClose = true;
            }
            // At the end of the results the base load is skipped, but the method still returns
            // true and leaves the fields as they were.
            if (oQuery.EOF == false)
            {
                base.Load(oQuery);
            }
            // Editing is allowed from the user's TDB rights level: rights 1 or 2 give true, while
            // 3 gives false.
            if (this.oProject.User.TdbRights <= 2)
            {
                this.lEditable = true;
            }
            else
            {
                this.lEditable = false;
            }
            if (lClose)
            {
                oQuery.Close();
            }
            // Loading clears the changed flag, so a following Save does not write back what was
            // just read.
            this.lHasChanged = false;
            __retval = true;
            return __retval;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public  override FileRecord NewFile(params __Usual[] uArgs)
        {
            FileRecord __retval;
            FileServiceManager xManager = this.oProject.FileServiceManager;
            // The new file record has ID 0, is tied to this component and receives the project's
            // file service manager before it is returned.
            TdbFileStandardComponent oFile = new TdbFileStandardComponent(0, this, this.oProject);
            oFile.FileServiceManager = xManager;
            __retval = oFile;
            return __retval;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public  override __Array GetFiles(params __Usual[] uArgs)
        {
            __Array __retval;
            // The manager receives this component both through its constructor and through TdbItem
            // before GetFiles runs.
            GetTdbFilesForStandardComponentManager oGetTdbFilesForStandardComponent = new GetTdbFilesForStandardComponentManager(this , this.oProject);
            oGetTdbFilesForStandardComponent.TdbItem = this;
            __retval = oGetTdbFilesForStandardComponent.GetFiles();
            return __retval;
        }

        public virtual bool MoveFilesFromComponent(TdbComponent oComp)
        {
            bool __retval;
            if (VulcanRTFuncs.Functions.Empty(this.nID) || VulcanRTFuncs.Functions.Empty(oComp))
            {
                global::Library.Functions.DebugOutput("ERROR: empty comp or id: ", new __Usual(oComp), this.nID);
                __retval = false;
            }
            else
            {
                // The source component's file mappings are copied onto this standard component
                // first.
                SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO tdb_standard_component_file_map(fileid, component_id) SELECT dFrom.fileid, ? FROM tdb_component_file_map dFrom WHERE dFrom.component_id = ?", new __Array(this.nID, oComp.ID), false);
                bool lSuccess = oQuery.Success;
                oQuery.Close();
                // The source mappings are deleted only if the copy succeeded, so a failed copy
                // leaves them in place.
                if (lSuccess)
                {
                    oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM tdb_component_file_map WHERE component_id =? ", new __Array(oComp.ID), false);
                    lSuccess = oQuery.Success;
                    oQuery.Close();
                }
                __retval = lSuccess;
            }
            return __retval;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "sSym" })]
        public virtual __Usual NoIvarGet(params __Usual[] uArgs)
        {
            __Usual __retval;
            __Usual sSym = default(__Usual);
            // The symbol is taken from the first argument when one is passed; otherwise it keeps
            // its default.
            if (uArgs != null && uArgs.Length > 0)
            {
                sSym = uArgs[0];
            }
            // A read of an undefined member is logged with the symbol and this object, and yields
            // an empty string instead of raising an error.
            global::Library.Functions.DebugOutput("ERROR - NoIvarGet", sSym, new __Usual(this));
            __retval = "";
            return __retval;
        }

        public override __Array Occurrences
        {
            get
            {
                __Array __retval;
                SQLQuery oQuery;
                TdbComponent oItem;
                // document_count adds a component's own file mappings to those of its standard
                // component, and COALESCE turns a missing side into 0. For example, 2 own files
                // plus 3 standard component files give 5.
                __Array aOccurrences = new __Array();

                // Lists every component that references this standard component, with its system
                // location, room, suppliers, contract text, standard component fields and
                // editability from can_user_edit_in_tdb_contract. The classification table is
                // joined through the WHERE clause, so components whose classification has no match
                // in tdb_component_classification are left out.
                oQuery = new SQLQuery(this.oProject.Connection, " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, " + " std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count " + " FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " + " LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl " + " WHERE (cl.classification=c.classification) " + " AND c.standard_component_id =? ORDER BY c.component_number" + "", new __Array(this.ID), false);
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    __retval = new __Array();
                }
                else
                {
                    while (oQuery.EOF == false)
                    {
                        // Each row becomes a TdbComponent keyed by its id column and is loaded
                        // from the same cursor row.
                        oItem = new TdbComponent((int)oQuery.FieldGetByName("id"), this.oProject);
                        if (!oItem.Load(oQuery))
                        {
                            new ErrorBox(__Usual._NIL, "ERROR: Unable to load component. TdbStandardComponent:Occurrences").Show();
                            break;
                        }
                        VulcanRTFuncs.Functions.AAdd(aOccurrences, oItem);
                        oQuery.Skip(1);
                    }
                    __retval = aOccurrences;
                }
                return __retval;
            }
        }

        public override bool Save()
        {
            bool __retval;
            SQLQuery oQuery;
            // The new flag is checked first, so the deleted and changed flags matter only for
            // records that already exist.
            if (this.lNew)
            {
                // The ID is drawn from the sequence before the insert, so the object holds its ID
                // as soon as Save returns; Copy depends on this.
                oQuery = new SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new __Array("tdb_standard_component_id_seq"));
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    __retval = false;
                    return __retval;
                }
                this.nID = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
                oQuery.Close();
                oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO tdb_standard_component (id, name, description, manufacturer, supplier, product_name, alternative_no) VALUES (?,?,?,?,?,?,?)", new __Array(this.nID, this.cName, this.cDescription, this.nManufacturerId, this.nSupplierId, this.cProductName, this.cAlternativeNo), new __Array(false, true, true, true, true, true, true));
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    __retval = false;
                    return __retval;
                }
                // lNew is cleared only after the insert succeeds.
                this.lNew = false;
                oQuery.Close();
            }
            else
            {
                if (this.lDeleted)
                {
                    // Only the tdb_standard_component row is deleted here.
                    oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM tdb_standard_component WHERE id = ?", new __Array(this.nID), false);
                    if (!oQuery.Success)
                    {
                        oQuery.Close();
                        __retval = false;
                        return __retval;
                    }
                    oQuery.Close();
                }
                else
                {
                    // An existing, undeleted record without changes runs no query and returns
                    // true.
                    if (this.lHasChanged)
                    {
                        oQuery = new SQLQuery(this.oProject.Connection, "UPDATE tdb_standard_component SET name=?, description=?, manufacturer=?, supplier=?, product_name=?, alternative_no=? WHERE id = ?", new __Array(this.cName, this.cDescription, this.nManufacturerId, this.nSupplierId, this.cProductName, this.cAlternativeNo, this.nID), new __Array(true, true, true, true, true, true, false));
                        if (!oQuery.Success)
                        {
                            oQuery.Close();
                            __retval = false;
                            return __retval;
                        }
                        oQuery.Close();
                        // The changed flag is cleared only after the UPDATE succeeds.
                        this.lHasChanged = false;
                    }
                }
            }
            __retval = true;
            return __retval;
        }
    }
}
