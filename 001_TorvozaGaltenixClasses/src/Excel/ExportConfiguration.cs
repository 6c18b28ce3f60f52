/*
 * Holds one saved Excel export setup (export type, name, filter, included column names, template
 * file and sheet and cell placement) and keeps it in sync with the excel_export_configuration
 * table. Load fills the fields from a query row. Save then inserts, deletes or updates the row
 * depending on the lNew, lDeleted and lHasChanged flags from DBItem. Setters raise
 * OnPropertyChanged only when the value actually differs. The template bytes are read from the
 * database on first access and are written on update only after being assigned through
 * TemplateFile. Export columns and options are in-memory lists filled by the Create methods; they
 * drive the select clause, header labels, row count and column formats, and Save never writes
 * them.
 */
#pragma warning restore 1591
#pragma warning disable 1591
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.Data;
using global::System.Linq;
using global::System.Text;
using global::System.Xml.Linq;
using global::Vulcan;
using global::Vulcan.Internal;
using global::Vulcan.VO;


namespace Torvoza.Galtenix.Classes.Excel
{

public class ExportConfiguration : DBItem
{
    private string cDescription = "";
    /// <summary>
    /// Has no setter; it is filled only from the database, by Load or by the read-back after an
    /// insert, in FormatDateTimeString form.
    /// </summary>
    private string cCreatedAt = "";
    private bool lBuiltIn;
    private string cDataStartCell = "";
    private bool lShared;
    private string[] oIncludedColumns; //array of field names
    /// <summary>
    /// Stays -1 until it is set or loaded; it is stored as sheet_no.
    /// </summary>
    private int nSheetNumber = -1;
    private IList<ExportColumn> oExportColumns;
    private IList<ExportOption> oExportOptions;
    private string cTemplateFileName = "";
    private byte[] oTemplateFile; // contains a template file that the user choosed
    private bool lIncludeDeletedRooms;
    private string cFilter = "";
    private bool lSkipWritingColumnHeaders;
    /// <summary>
    /// Set by the TemplateFile setter and cleared after a successful update; only while it is true
    /// does the UPDATE include template_file. An insert writes the bytes regardless.
    /// </summary>
    private bool lUploadTemplateFile = false;
    //contains the path of the template file as stored in the database (might be an UNC path)
    private string cPathToSavedTemplateFile = "";
    //contains the path to the file as selected by the user. It's unkown wether this is also the final path that will be stored. It might be an UNC path of a user path
    private string cPathToSelectedTemplateFile = "";
    /// <summary>
    /// The two-argument constructor leaves this at the enum's default value. Save stores its
    /// ToString text and Load reads it back with Enum.Parse, so the stored text must be the name of
    /// an enum member.
    /// </summary>
    private ExportType oExportType;

    //The header row count always is 2 BUT in cases when an dynamic gui attribute is found we add extra 2 
    private int HEADER_ROW_COUNT_DEFAULT = 2;
    /// <summary>
    /// GetHeaderRowCount returns this as soon as any column is an ExportColumnDynGUI, and
    /// GetHeaderLabels then builds four label rows instead of two.
    /// </summary>
    private int HEADER_ROW_COUNT_DYN_GUI = 4;
    /// <summary>
    /// Passes id 0 to the base and does not set the export type; Save, ExportHasExportOptions and
    /// CreateCopy all read that type.
    /// </summary>
    public ExportConfiguration(Project oProject, bool lBuiltIn) : base(0, oProject)
    {
        this.lBuiltIn = lBuiltIn;
        oExportColumns = new List<ExportColumn>();
        oExportOptions = new List<ExportOption>();
        this.lIncludeDeletedRooms = false;
    }

    public ExportConfiguration(Project oProject, bool lBuiltIn, ExportType oExportType) : base(0, oProject)
    {
        this.lBuiltIn = lBuiltIn;
        this.oExportType = oExportType;
        oExportColumns = new List<ExportColumn>();
        oExportOptions = new List<ExportOption>();
        this.lIncludeDeletedRooms = false;
    }

    public virtual string Description
    {
        get
        {
            return cDescription;
        }
        set
        {
            // StrEqualsNulls guards the change notification, so assigning an equal string raises
            // nothing.
            if (!global::Library.Functions.StrEqualsNulls(cDescription, value))
            {
                cDescription = value;
                OnPropertyChanged("Description");
            }
        }
    }

    public virtual bool BuiltIn
    {
        get
        {
            return lBuiltIn;
        }
    }

    public virtual string DataStartCell
    {
        get
        {
            return cDataStartCell;
        }
        set
        {
            if (!global::Library.Functions.StrEqualsNulls(cDataStartCell, value))
            {
                cDataStartCell = value;
                OnPropertyChanged("DataStartCell");
            }
        }
    }

    public virtual string CreatedAt
    {
        get
        {
            return cCreatedAt;
        }
    }

    /// <summary>
    /// Hides the base member with new. Load and Save overwrite cCreatedBy directly from the
    /// database, bypassing this setter.
    /// </summary>
    public new virtual string CreatedBy
    {
        get
        {
            return cCreatedBy;
        }
        set
        {
            if (!global::Library.Functions.StrEqualsNulls(cCreatedBy, value))
            {
                cCreatedBy = value;
                OnPropertyChanged("CreatedBy");
            }
        }
    }

    public override bool Editable
    {
        get
        {
            bool lReturn;
            // Built-in configurations are never editable. A user with AdmRights 1 can edit any
            // other configuration, and everyone else only those whose creator matches their user
            // name exactly, as == is case-sensitive.
            if (lBuiltIn)
            {
                lReturn = false;
            }
            else if (oProject.User.AdmRights == 1)
            {
                lReturn = true;
            }
            else
            {
                lReturn = cCreatedBy == oProject.User.UserName;
            }
            return lReturn;
        }
    }

    public override bool Save()
    {
        string cSQLStmt = "";

        __Array saValue;
        __Array saParameters;

        // The branches are checked in the order new, deleted, changed, and only one runs; a new
        // record that is also flagged deleted gets inserted.
        if (lNew)
        {
            //create a new database entry
            cSQLStmt = "INSERT INTO excel_export_configuration (type, name, description, shared, filter, columns, template_file, template_file_name, sheet_no, data_start_cell, skip_writing_column_headers) values (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?) RETURNING id";
            saValue = new __Array(new __Usual[] { this.oExportType.ToString(), this.cName, this.cDescription, this.lShared, this.cFilter, new Vulcan.__Usual(this.oIncludedColumns), new Vulcan.__Usual(this.oTemplateFile), this.cTemplateFileName, this.nSheetNumber, this.cDataStartCell, this.lSkipWritingColumnHeaders });
            // Holds one flag per value, in the same order as saValue and the placeholders; a value
            // added to the statement needs a flag at the same position.
            saParameters = new __Array(new __Usual[] { false, false, true, false, true, false, true, true, true, true, false });
            var oQuery = new SQLQuery(this.oProject.Connection, cSQLStmt, saValue, saParameters);

            if (!oQuery.Success)
            {
                oQuery.Close();
                return false;
            }
            // RETURNING id makes the new key the first field of the result.
            nID = (int)oQuery.FieldGet(1);
            lNew = false;

            oQuery.Close();
            // After an insert with template bytes, the path the user picked becomes the saved path
            // and the selection is emptied.
            if (this.oTemplateFile != null)
            {
                cPathToSavedTemplateFile = cPathToSelectedTemplateFile;
                cPathToSelectedTemplateFile = "";
            }

            // created_at and created_by are not part of the insert, so they are read back from the
            // new row to match the database.
            cSQLStmt = "SELECT created_at, created_by FROM excel_export_configuration WHERE id=?";
            saValue = new __Array(new __Usual[] { this.nID });
            saParameters = new __Array(new __Usual[] { false });
            oQuery = new SQLQuery(this.oProject.Connection, cSQLStmt, saValue, saParameters);
            if (!oQuery.Success)
            {
                oQuery.Close();
                return false;
            }
            this.cCreatedAt = global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("created_at"));
            this.cCreatedBy = oQuery.FieldGetStringByName("created_by");
            oQuery.Close();
        }
        else if (lDeleted)
        {
            cSQLStmt = "DELETE FROM excel_export_configuration WHERE id=?";
            var oQuery = new SQLQuery(this.oProject.Connection, cSQLStmt, new __Array(new __Usual[] { this.nID }), false);
            if (!oQuery.Success)
            {
                oQuery.Close();
                return false;
            }
            oQuery.Close();
        }
        else if (lHasChanged)
        {
            // template_file is left out of the base statement, so bytes that were only loaded
            // lazily are not written back.
            cSQLStmt = "UPDATE excel_export_configuration SET type=?, name=?, description=?, shared=?, filter=?, columns=?, template_file_name=?, sheet_no=?, data_start_cell=?, skip_writing_column_headers=?";
            saValue = new __Array(new __Usual[] { this.oExportType.ToString(), this.cName, this.cDescription, this.lShared, this.cFilter, new Vulcan.__Usual(this.oIncludedColumns), this.cTemplateFileName, this.nSheetNumber, this.cDataStartCell, this.lSkipWritingColumnHeaders });
            saParameters = new __Array(new __Usual[] { false, false, true, false, true, false, true, true, true, false });
            // Example: with an upload, ten values plus template_file plus id gives twelve values
            // and twelve flags; without one, eleven of each.
            if (lUploadTemplateFile)
            {
                cSQLStmt = cSQLStmt + ", template_file=?";
                VulcanRTFuncs.Functions.AAdd(saValue, this.oTemplateFile);
                VulcanRTFuncs.Functions.AAdd(saParameters, true);
            }
            // WHERE is appended last, so the id must be the last value added.
            cSQLStmt = cSQLStmt + " WHERE id=?";
            VulcanRTFuncs.Functions.AAdd(saValue, this.nID);
            VulcanRTFuncs.Functions.AAdd(saParameters, false);
            var oQuery = new SQLQuery(this.oProject.Connection, cSQLStmt, saValue, saParameters);
            if (!oQuery.Success)
            {
                oQuery.Close();
                return false;
            }
            oQuery.Close();
            lHasChanged = false;
            // Unlike the insert branch, this also requires a non-empty selected path, so an empty
            // selection does not overwrite the saved path.
            if (this.oTemplateFile != null && !VulcanRTFuncs.Functions.Empty(this.cPathToSelectedTemplateFile))
            {
                cPathToSavedTemplateFile = cPathToSelectedTemplateFile;
                cPathToSelectedTemplateFile = "";
            }
            lUploadTemplateFile = false;
        }
        return true;

    }

    public virtual int ExportColumnCount
    {
        get
        {
            return oExportColumns.Count;
        }
    }

    public virtual string PathToSelectedTemplateFile
    {
        get
        {
            return cPathToSelectedTemplateFile;
        }
        set
        {
            if (!global::Library.Functions.StrEqualsNulls(cPathToSelectedTemplateFile, value))
            {
                cPathToSelectedTemplateFile = value;
                OnPropertyChanged("PathToSelectedTemplateFile", false); //should be not stored in the database
            }
        }
    }

    public virtual IList<ExportColumn> ExportColumns
    {
        get
        {
            return oExportColumns;
        }
    }

    public virtual string[] IncludedColumns
    {
        get
        {
            return oIncludedColumns;
        }
        set
        {
            // CompareStringArrays returning true means the arrays are treated as equal, so nothing
            // changes and no notification is raised.
            if (global::Library.Functions.CompareStringArrays(oIncludedColumns, value))
            {
                return;
            }
            oIncludedColumns = value;
            OnPropertyChanged("IncludedColumns");
        }
    }

    public virtual bool ExportHasExportOptions
    {
        get
        {
            bool lReturn;
            // Only RoomFunction2Excel reports that it has no export options; every other type
            // reports that it has them.
            switch (this.oExportType)
            {
                case ExportType.RoomFunction2Excel:
                    lReturn = false;
                    break;
                default:
                    lReturn = true;
                    break;
            }

            return lReturn;
        }
    }

    public virtual int ExportOptionCount
    {
        get
        {
            return oExportOptions.Count;
        }
    }

    public virtual void CreateExportColumnDynGUI(DynamicExportAttribute oAttribute)
    {
        ExportColumn oExportColumn;
        oExportColumn = new ExportColumnDynGUI(oAttribute);
        oExportColumns.Add(oExportColumn);
    }

    public virtual IList<ExportOption> ExportOptions
    {
        get
        {
            return oExportOptions;
        }
    }

    public virtual ExportType ExportType
    {
        get
        {
            return oExportType;
        }
    }

    public virtual string TemplateFileName
    {
        get
        {
            return cTemplateFileName;
        }
        set
        {
            if (!global::Library.Functions.StrEqualsNulls(cTemplateFileName, value))
            {
                cTemplateFileName = value;
                OnPropertyChanged("TemplateFileName");
            }
        }
    }

    /// <summary>
    /// Refreshes only filter and columns. Other fields stay as they are, and on a failed query the
    /// old values are kept.
    /// </summary>
    public virtual void Reload()
    {
        SQLQuery oQuery;
        string cQuery;

        cQuery = "SELECT filter, columns FROM excel_export_configuration WHERE id = ? ORDER BY name";
        oQuery = new SQLQuery(oProject.Connection, cQuery, new __Array(new __Usual[] { nID }));
        if (oQuery.Success)
        {
            cFilter = oQuery.FieldGetStringByName("filter");
            oIncludedColumns = (string[])__Usual.ToObject(oQuery.FieldGetByName("columns"));
        }
        oQuery.Close();
    }

    public virtual string Filter
    {
        get
        {
            return cFilter;
        }
        set
        {
            if (!global::Library.Functions.StrEqualsNulls(cFilter, value))
            {
                cFilter = value;
                OnPropertyChanged("Filter");
            }
        }
    }

    public virtual byte[] TemplateFile
    {
        get
        {
            // Loads the bytes only while the field is null. If the row is missing or the column
            // holds nothing, the field stays null and each later read queries again.
            if (oTemplateFile == null)
            {
                var oQuery = new SQLQuery(oProject.Connection, "SELECT template_file FROM excel_export_configuration WHERE id=?", new __Array(new __Usual[] { nID }), new Vulcan.__Usual((object)null), false);
                if (oQuery.Success)
                {
                    if (!oQuery.EOF)
                    {
                        oTemplateFile = (byte[])__Usual.ToObject(oQuery.FieldGetByName("template_file"));
                    }
                }
                oQuery.Close();
            }
            return oTemplateFile;
        }
        set
        {
            // Raises the upload flag and the notification on every assignment, even if the same
            // bytes are assigned again.
            lUploadTemplateFile = true;
            oTemplateFile = value;
            OnPropertyChanged("TemplateFile");
        }
    }

    public virtual bool IncludeDeletedRooms
    {
        get
        {
            return lIncludeDeletedRooms;
        }
        set
        {
            // Raises no change notification, and Save does not write this value, so it lives only
            // in memory.
            lIncludeDeletedRooms = value;
        }
    }

    public virtual bool HasTemplateFile
    {
        get
        {
            bool lReturn;
            // Differs from UseTemplateFile in its third check: here a stored file name counts,
            // there the selected path does.
            lReturn = oTemplateFile != null || !string.IsNullOrEmpty(this.PathToSavedTemplateFile) || !string.IsNullOrEmpty(cTemplateFileName);
            return lReturn;
        }
    }

    public override string Name
    {
        get
        {
            return cName;
        }
        set
        {
            if (!global::Library.Functions.StrEqualsNulls(cName, value))
            {
                cName = value;
                OnPropertyChanged("Name");
            }
        }
    }

    public virtual bool Shared
    {
        get
        {
            return lShared;
        }
        set
        {
            if (lShared != value)
            {
                lShared = value;
                OnPropertyChanged("Shared");
            }
        }
    }

    public virtual string PathToSavedTemplateFile
    {
        get
        {
            return cPathToSavedTemplateFile;
        }
        set
        {
            if (!global::Library.Functions.StrEqualsNulls(cPathToSavedTemplateFile, value))
            {
                cPathToSavedTemplateFile = value;
                OnPropertyChanged("PathToSavedTemplateFile", false); //should be not stored in the database
            }
        }
    }

    public virtual int SheetNumber
    {
        get
        {
            return nSheetNumber;
        }
        set
        {
            if (nSheetNumber != value)
            {
                nSheetNumber = value;
                OnPropertyChanged("SheetNumber");
            }
        }
    }

    public virtual string BuildSelectClause()
    {
        string cReturn = "";
        int nIter;
        ExportColumn oExportColumn;

        cReturn = "";
        for (nIter = 0; nIter <= oExportColumns.Count - 1; nIter++)
        {
            oExportColumn = oExportColumns[nIter];
            var oAttribut = oExportColumn.ExportAttribute;
            // CUSTOMDATA attributes add their SelectAs text and all others their SelectName,
            // joined by ", ". Example: a plain column with SelectName "r.name" followed by a
            // custom one with SelectAs "x AS y" gives "r.name, x AS y"; an empty list gives "".
            if (oAttribut.Type == (int)ExportAttribute.eAttributeType.CUSTOMDATA)
            {
                cReturn += (cReturn.Length == 0 ? "" : ", ") + oAttribut.SelectAs;
            }
            else
            {
                cReturn += (cReturn.Length == 0 ? "" : ", ") + oAttribut.SelectName;
            }
        }
        return cReturn;
    }

    public virtual bool SkipWritingColumnHeaders
    {
        get
        {
            return lSkipWritingColumnHeaders;
        }
        set
        {
            if (lSkipWritingColumnHeaders != value)
            {
                lSkipWritingColumnHeaders = value;
                OnPropertyChanged("SkipWritingColumnHeaders");
            }
        }
    }

    public virtual bool SkipWritingProjectHeaders
    {
        get
        {
            // Project headers are skipped whenever a template is in use.
            return UseTemplateFile;
        }
    }

    private bool UseTemplateFile
    {
        get
        {
            // Reads the field, not the TemplateFile property, so no database load is triggered. A
            // loaded configuration whose bytes were never fetched still counts as using a template
            // through its saved path.
            return !VulcanRTFuncs.Functions.Empty(this.oTemplateFile) || !VulcanRTFuncs.Functions.Empty(this.cPathToSavedTemplateFile) || !VulcanRTFuncs.Functions.Empty(this.cPathToSelectedTemplateFile);
        }
    }

    public virtual void CleanUp()
    {
        // Empties only the column and option lists; the stored settings are kept.
        oExportColumns.Clear();
        oExportOptions.Clear();
    }

    public virtual ExportConfiguration CreateCopy()
    {
        ExportConfiguration oCopy;

        // The copy is never built-in and keeps the export type. Export columns and options are not
        // copied.
        oCopy = new ExportConfiguration(this.Project, false, this.ExportType);
        oCopy.Name = this.Name;
        oCopy.Description = this.Description;
        oCopy.Shared = this.Shared;
        oCopy.Filter = this.Filter;
        if (UseTemplateFile)
        {
            oCopy.DataStartCell = this.DataStartCell;
            // Reading TemplateFile here may load the bytes from the database, and assigning them
            // sets the copy's upload flag so they are written on its next update.
            oCopy.TemplateFile = this.TemplateFile;
            oCopy.TemplateFileName = this.TemplateFileName;
            oCopy.SheetNumber = this.SheetNumber;
            oCopy.PathToSavedTemplateFile = this.PathToSavedTemplateFile;
            oCopy.PathToSelectedTemplateFile = this.PathToSelectedTemplateFile;
            oCopy.SkipWritingColumnHeaders = this.SkipWritingColumnHeaders;
        }
        if (this.IncludedColumns != null)
        {
            // Gives the copy its own array, so changing entries in the copy leaves the source
            // untouched.
            oCopy.IncludedColumns = new string[IncludedColumns.Length];
            System.Array.Copy(this.IncludedColumns, oCopy.IncludedColumns, this.IncludedColumns.Length);
        }
        // Resets the flags after the setters above raised their change notifications, so the copy
        // is saved by insert and not by update.
        oCopy.lNew = true;
        oCopy.lHasChanged = false;
        return oCopy;
    }

    public virtual void CreateExportColumnAttribute(ExportAttribute oAttribute, string cModuleName)
    {
        ExportColumn oExportColumn;
        oExportColumn = new ExportColumnAttribute(oAttribute, cModuleName);
        oExportColumns.Add(oExportColumn);
    }

    public virtual void CreateExportOption(string cLabel, __Usual uValue, ExporterType oExporterType)
    {
        ExportOption oExportOption;
        // Unwraps the __Usual so the option stores a plain object.
        oExportOption = new ExportOption(cLabel, __Usual.ToObject(uValue), oExporterType);
        oExportOptions.Add(oExportOption);
    }

    public virtual ExportOption FindExportOption(string cLabel)
    {
        ExportOption oReturn;
        if (oExportOptions == null || oExportOptions.Count == 0)
        {
            oReturn = null;
        }
        else
        {
            // Returns the first option whose label matches exactly, or null when none does.
            for (var nIter = 0; nIter <= oExportOptions.Count - 1; nIter++)
            {
                if (oExportOptions[nIter].Label == cLabel)
                {
                    return oExportOptions[nIter];
                }
            }
            oReturn = null;
        }
        return oReturn;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Array GetColumnFormats(params __Usual[] args)
    {
        __Array aColumnFormats;

        aColumnFormats = new __Array(new __Usual[0]);
        // One format per column, in list order; args is ignored.
        for (var nIter = 0; nIter <= oExportColumns.Count - 1; nIter++)
        {
            VulcanRTFuncs.Functions.AAdd(aColumnFormats, oExportColumns[nIter].ColumnFormat);
        }
        return aColumnFormats;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Array GetHeaderLabels(params __Usual[] args)
    {
        __Array aHeaderLabels;
        ExportColumn oExportColumn;

        // Builds two or four empty rows, as GetHeaderRowCount decides; each column then appends
        // its own labels into those rows.
        if (this.GetHeaderRowCount() == HEADER_ROW_COUNT_DYN_GUI)
        {
            aHeaderLabels = new __Array(new __Usual[] { new __Array(new __Usual[0]), new __Array(new __Usual[0]), new __Array(new __Usual[0]), new __Array(new __Usual[0]) });
        }
        else
        {
            aHeaderLabels = new __Array(new __Usual[] { new __Array(new __Usual[0]), new __Array(new __Usual[0]) });
        }

        if (oExportColumns == null || oExportColumns.Count == 0)
        {
            return aHeaderLabels;
        }
        for (var uiIter = 0; uiIter <= oExportColumns.Count - 1; uiIter++)
        {
            oExportColumn = oExportColumns[uiIter];
            oExportColumn.AddHeaderLabels(aHeaderLabels);
        }
        return aHeaderLabels;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual int GetHeaderRowCount(params __Usual[] args)
    {
        if (oExportColumns == null)
        {
            return HEADER_ROW_COUNT_DEFAULT;	//still constant "2"
        }
        for (var nIter = 0; nIter <= oExportColumns.Count - 1; nIter++)
        {
            // The type check is done by class name, and a single DynGUI column anywhere in the
            // list is enough for four rows.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(oExportColumns[nIter]), "EXPORTCOLUMNDYNGUI"))
            {
                return HEADER_ROW_COUNT_DYN_GUI;
            }
        }
        return HEADER_ROW_COUNT_DEFAULT;
    }

    public override bool Load(SQLQuery oQuery)
    {
        nID = oQuery.FieldGetIntByName("id");
        // Enum.Parse throws if the stored type text names no member of ExportType.
        oExportType = (Torvoza.Galtenix.Classes.Excel.ExportType)System.Enum.Parse(typeof(Torvoza.Galtenix.Classes.Excel.ExportType), oQuery.FieldGetStringByName("type"));
        cName = oQuery.FieldGetStringByName("name");
        cDescription = oQuery.FieldGetStringByName("description");
        cCreatedAt = global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("created_at"));
        cCreatedBy = oQuery.FieldGetStringByName("created_by");
        lShared = oQuery.FieldGetBoolByName("shared");
        cFilter = oQuery.FieldGetStringByName("filter");
        // The template bytes and both template paths are not read here; the bytes come later from
        // the TemplateFile getter.
        oIncludedColumns = (string[])__Usual.ToObject(oQuery.FieldGetByName("columns"));
        cTemplateFileName = oQuery.FieldGetStringByName("template_file_name");
        nSheetNumber = oQuery.FieldGetIntByName("sheet_no");
        cDataStartCell = oQuery.FieldGetStringByName("data_start_cell");
        lSkipWritingColumnHeaders = oQuery.FieldGetBoolByName("skip_writing_column_headers");
        // Always returns true; clearing the flags makes a freshly loaded record need no save.
        lNew = false;
        lHasChanged = false;
        return true;
    }
}
}
