using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The Excel import of existing equipment (ExistingEquipmentView: its menu, or an .xls file dropped on it): each row of
/// the chosen sheet becomes a new existing equipment of the project, its columns matched to the equipment's attributes
/// (name, code, model, manufacturer, supplier, registration no., status, building, room, levels, price, value, comment;
/// the name is needed). The rows are saved in one transaction; a committed import lists the equipment in the view
/// again. (oOwner, oProject, oView)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ExistingArticleExcelImporterDialog : ExcelUpdaterDialog
{
    protected Window oView;

    public ExistingArticleExcelImporterDialog(Window oOwner, Project oProject, Window oView) : base(oOwner, oProject, true)
    {
        this.oView = oView;
        lEnableMatchedFields = true;
        this.Caption = Lang.GetLang("LANG_IMPORT_EXISTING_EQUIPMENT_FROM_EXCEL");
        cNumberOfRowsAffected = Lang.GetLang("LANG_EXISTING_EQUIPMENT_WERE_IMPORTED");
    }

    /// <summary>Reads the file (a file dropped on the view) as if the user had chosen it.</summary>
    public virtual bool SetFile(string cFile)
    {
        return LoadFile(cFile);
    }

    public override __Array BuildImportAttributes(params __Usual[] a)
    {
        __Array aAttributes = new __Array();
        string[,] aColumns = {
            { "LANG_NAME", "Name", "C" }, { "LANG_CODE", "ArticleCode", "C" }, { "LANG_MODEL", "Model", "C" },
            { "LANG_MANUFACTURER", "Manufacture", "C" }, { "LANG_SUPPLIER", "Supplier", "C" },
            { "LANG_REGISTRATION_NO", "RegistrationNo", "C" }, { "LANG_STATUS", "Status", "C" },
            { "LANG_CURRENT_BUILDING", "CurrentBuilding", "C" }, { "LANG_CURRENT_ROOMNAME", "CurrentRoom", "C" },
            { "LANG_CURRENT_LEVEL1", "CurrentLevel1", "C" }, { "LANG_CURRENT_LEVEL2", "CurrentLevel2", "C" }, { "LANG_CURRENT_LEVEL3", "CurrentLevel3", "C" },
            { "LANG_PRICE", "Price", "N" }, { "LANG_VALUE", "Value", "N" }, { "LANG_COMMENT", "Comment", "C" } };
        for (int i = 0; i < aColumns.GetLength(0); i++)
        {
            SimpleImportAttribute oAttribute = new SimpleImportAttribute(Lang.GetLang(aColumns[i, 0]), new __Symbol(aColumns[i, 1]), aColumns[i, 2], oProject);
            oAttribute.IsMandatory = i == 0;
            VulcanRTFuncs.Functions.AAdd(aAttributes, new __Usual(oAttribute));
        }
        return aAttributes;
    }

    /// <summary>A new existing equipment from the row; a row without a name is left out.</summary>
    public override bool ImportRow(__Array aRowData, __Array aAttributes)
    {
        ExistingArticle oEA = new ExistingArticle(new __Usual(oProject));
        foreach (__Usual uAttribute in aAttributes)
        {
            ImportAttribute oAttribute = (ImportAttribute)__Usual.ToObject(uAttribute);
            if (!oAttribute.ImportData(oEA, aRowData))
            {
                oLogger.LogErrCol(oAttribute, Lang.GetLang("LANG_ERROR_WHEN_IMPORTING_ATTRIBUTE"));
                return false;
            }
        }
        if (string.IsNullOrWhiteSpace(oEA.Name))
            return true;
        if (!oEA.Save())
        {
            oLogger.LogErr(Lang.GetLang("LANG_ERROR_SAVING_EXISTING_EQUIPMENT"));
            return false;
        }
        oLogger.CurrentRowAffected = true;
        oLogger.IncreaseAffectedRows(1);
        return true;
    }

    /// <summary>A committed import is listed in the view.</summary>
    public override void NotifyImportDone(bool lCommitted)
    {
        if (lCommitted && oView != null && VulcanRTFuncs.Functions.IsMethod(oView, "REFRESHLISTVIEW"))
            VulcanRTFuncs.Functions.Send(new __Usual(oView), new __Symbol("REFRESHLISTVIEW"));
    }
}
