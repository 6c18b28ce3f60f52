using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Reads the documents of a Tdb item (system, component, standard component or file folder):
/// GetFiles selects the item's rows of the Tdb file table through its files map and makes one
/// file record per row with _BuildFileRecords.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public abstract class GetTdbFilesForItemManager
{
    /// <summary>The Tdb documents' file table.</summary>
    protected const string cTdbFileTable = "tdb_file";

    protected DBItem oContainingItem;
    protected Project oProject;
    protected DBItem oTdbItem;

    public GetTdbFilesForItemManager(DBItem oContainingItem, Project oProject)
    {
        this.oContainingItem = oContainingItem;
        this.oTdbItem = oContainingItem;
        this.oProject = oProject;
    }

    /// <summary>The item whose files are read; the containing item unless set.</summary>
    public virtual DBItem TdbItem
    {
        get
        {
            return oTdbItem;
        }
        set
        {
            oTdbItem = value;
        }
    }

    /// <summary>The select of the files, with "?" for the values of _QueryParams.</summary>
    protected virtual string _Query()
    {
        string cSelect = "SELECT f.*, u.first_name, u.last_name, '{0}' AS table_name FROM " + cTdbFileTable + " f JOIN {0} m USING (fileid) LEFT JOIN users u ON (f.uploaded_by=u.username) WHERE {1}";
        if (oTdbItem is TdbStandardComponent)
        {
            return string.Format(cSelect, "tdb_standard_component_file_map", "m.component_id=?") + " ORDER BY document_name";
        }
        if (oTdbItem is TdbComponent)
        {
            // A component shows its own files and, read-only, those of its standard component.
            return string.Format(cSelect, "tdb_component_file_map", "m.component_id=?")
                + " UNION ALL " + string.Format(cSelect, "tdb_standard_component_file_map", "m.component_id=(SELECT standard_component_id FROM tdb_component WHERE id=?)")
                + " ORDER BY document_name";
        }
        if (oTdbItem is TdbFileFolder)
        {
            return string.Format(cSelect, ((TdbFileFolder)oTdbItem).IsComponentFolder ? "tdb_component_file_map" : "tdb_system_file_map", "m.folder_id=?") + " ORDER BY document_name";
        }
        return string.Format(cSelect, "tdb_system_file_map", "m.system_id=?") + " ORDER BY document_name";
    }

    protected virtual __Array _QueryParams()
    {
        if (oTdbItem is TdbComponent && !(oTdbItem is TdbStandardComponent))
        {
            return new __Array(new __Usual[] { oTdbItem.ID, oTdbItem.ID });
        }
        return new __Array(new __Usual[] { oTdbItem.ID });
    }

    /// <summary>The item's file records; empty when the item is not stored or the query fails.</summary>
    public virtual __Array GetFiles()
    {
        __Array aRet = new __Array();
        if (oTdbItem == null || VulcanRTFuncs.Functions.Empty(oTdbItem.ID))
        {
            return aRet;
        }
        SQLQuery oQuery = new SQLQuery(oProject.Connection, this._Query(), this._QueryParams(), false);
        if (oQuery.Success)
        {
            this._BuildFileRecords(oQuery, aRet, oProject.FileServiceManager);
        }
        oQuery.Close();
        return aRet;
    }

    /// <summary>Appends one file record per row from the current row to EOF to aRet.</summary>
    public abstract void _BuildFileRecords(SQLQuery oQuery, __Array aRet, FileServiceManager oFSM);
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GetTdbFilesForSystemManager : GetTdbFilesForItemManager
{
    public GetTdbFilesForSystemManager(DBItem oContainingItem, Project oProject) : base(oContainingItem, oProject)
    {
    }

    public override void _BuildFileRecords(SQLQuery oQuery, __Array aRet, FileServiceManager oFSM)
    {
        while (!oQuery.EOF)
        {
            TdbSystemFile oNewFile = new TdbSystemFile(oQuery.FieldGetByName("fileid"), oContainingItem, oProject);
            oNewFile.Load(oQuery);
            oNewFile.FileServiceManager = oFSM;
            VulcanRTFuncs.Functions.AAdd(aRet, new __Usual((object)oNewFile));
            oQuery.Skip(1);
        }
    }
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GetTdbFilesForStandardComponentManager : GetTdbFilesForItemManager
{
    public GetTdbFilesForStandardComponentManager(DBItem oContainingItem, Project oProject) : base(oContainingItem, oProject)
    {
    }

    public override void _BuildFileRecords(SQLQuery oQuery, __Array aRet, FileServiceManager oFSM)
    {
        while (!oQuery.EOF)
        {
            TdbFileStandardComponent oNewFile = new TdbFileStandardComponent(oQuery.FieldGetByName("fileid"), oContainingItem, oProject);
            oNewFile.Load(oQuery);
            oNewFile.FileServiceManager = oFSM;
            VulcanRTFuncs.Functions.AAdd(aRet, new __Usual((object)oNewFile));
            oQuery.Skip(1);
        }
    }
}

/// <summary>
/// Reads the documents of the systems or components of a classification folder in the project,
/// limited by file folder, contract and classification (tdb_get_file_records_from_meta).
/// FileTypesToGet names the kind: "systemFiles" or "componentFiles".
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GetTdbFilesForMetaDataManager : GetTdbFilesForItemManager
{
    protected string cFileTypesToGet = "";
    protected string cCompClassification = "";
    protected int nSystemClassification;
    protected int nFolderId;
    protected string cContractNo = "";

    public GetTdbFilesForMetaDataManager(DBItem oContainingItem, Project oProject) : base(oContainingItem, oProject)
    {
    }

    public virtual string FileTypesToGet
    {
        set
        {
            cFileTypesToGet = value;
        }
    }

    public virtual string CompClassification
    {
        set
        {
            cCompClassification = value;
        }
    }

    public virtual int SystemClassification
    {
        set
        {
            nSystemClassification = value;
        }
    }

    public virtual int FolderId
    {
        set
        {
            nFolderId = value;
        }
    }

    public virtual string ContractNo
    {
        set
        {
            cContractNo = value;
        }
    }

    protected override string _Query()
    {
        return "SELECT f.*, u.first_name, u.last_name, r.relation FROM tdb_get_file_records_from_meta(?, ?, ?, ?, ?, ?) r JOIN "
            + cTdbFileTable + " f USING (fileid) LEFT JOIN users u ON (f.uploaded_by=u.username) ORDER BY document_name";
    }

    /// <summary>An empty folder, contract or classification means no limit and is sent as NULL.</summary>
    protected override __Array _QueryParams()
    {
        return new __Array(new __Usual[] { oProject.Number, cFileTypesToGet, cCompClassification, nFolderId, cContractNo, nSystemClassification });
    }

    public override __Array GetFiles()
    {
        __Array aRet = new __Array();
        SQLQuery oQuery = new SQLQuery(oProject.Connection, this._Query(), this._QueryParams(),
            new __Array(new __Usual[] { false, false, false, true, true, true }));
        if (oQuery.Success)
        {
            this._BuildFileRecords(oQuery, aRet, oProject.FileServiceManager);
        }
        oQuery.Close();
        return aRet;
    }

    public override void _BuildFileRecords(SQLQuery oQuery, __Array aRet, FileServiceManager oFSM)
    {
        while (!oQuery.EOF)
        {
            FileRecord oNewFile;
            if (global::Library.Functions.FromDBToString(oQuery.FieldGetByName("relation")) == "tdb_component")
            {
                oNewFile = new TdbFileComponent(oQuery.FieldGetByName("fileid"), oContainingItem, oProject);
            }
            else
            {
                oNewFile = new TdbSystemFile(oQuery.FieldGetByName("fileid"), oContainingItem, oProject);
            }
            oNewFile.Load(oQuery);
            oNewFile.FileServiceManager = oFSM;
            VulcanRTFuncs.Functions.AAdd(aRet, new __Usual((object)oNewFile));
            oQuery.Skip(1);
        }
    }
}
