using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The Excel importers that make new items (rooms, articles) on a level tree: one column per level
/// name of the tree (_AddLevelAttribs puts them first among the custom attributes). A row's level
/// cells are the path from the top (oTopLevel, read by the kind's BeforeImport) down to the item's
/// level; a level of the path that does not exist yet is made with oLevelFactory — not under a
/// level that holds items itself (cErrMsgUnableToAddLevelBecauseHasItems). The new items take
/// their ids from the kind's sequence: _ReadCurrentId before the run, nCurrentId counted up per
/// item, _SetCurrentId after it. The run is one transaction. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ExcelImporterWithLevelsDialog : ExcelUpdaterDialog
{
    protected LevelItem oTopLevel;
    protected LevelItemFactory oLevelFactory;
    protected LevelItem oCurrentLevel;
    protected int nCurrentId;
    protected __Array aLevelAttribs = new __Array();
    protected string cErrMsgUnableToAddLevelBecauseHasItems = "";

    public ExcelImporterWithLevelsDialog(Window oOwner, Project oProject) : base(oOwner, oProject, true)
    {
    }

    /// <summary>A custom attribute per level name (top level first).</summary>
    protected virtual void _AddLevelAttribs(__Array aLevelNames)
    {
        aLevelAttribs = new __Array();
        foreach (__Usual uName in aLevelNames)
        {
            CustomImportAttribute oAttrib = new CustomImportAttribute(Functions.AsString(uName), oProject);
            Functions.AAdd(aLevelAttribs, new __Usual(oAttrib));
            Functions.AAdd(aCustomAttributes, new __Usual(oAttrib));
        }
    }

    /// <summary>
    /// Finds (or makes) the level of the row: oCurrentLevel is the deepest level named by the
    /// row's level cells (a blank cell ends the path); null when a level could not be added below a
    /// level holding items (logged). False only when a new level could not be saved.
    /// </summary>
    protected virtual bool _ReadLevels(__Array aRowData)
    {
        LevelItem oLevel = oTopLevel;
        foreach (__Usual uAttrib in aLevelAttribs)
        {
            ImportAttribute oAttrib = (ImportAttribute)__Usual.ToObject(uAttrib);
            if (!oAttrib.IncludeInImport || oAttrib.DataColInRow < 1 || oAttrib.DataColInRow > (int)Functions.ALen(aRowData))
                continue;
            string cName = Functions.AllTrim(global::Library.Functions.FromExcelToString(aRowData[oAttrib.DataColInRow - 1]));
            if (Functions.Empty(cName))
                break;
            LevelItem oChild = null;
            foreach (__Usual uChild in oLevel.Children)
            {
                LevelItem oItem = __Usual.ToObject(uChild) as LevelItem;
                if (oItem != null && string.Equals(Functions.AllTrim(oItem.Name), cName, StringComparison.CurrentCultureIgnoreCase))
                {
                    oChild = oItem;
                    break;
                }
            }
            if (oChild == null)
            {
                if (oLevel.NoMembers > 0)
                {
                    oLogger.LogErr(cErrMsgUnableToAddLevelBecauseHasItems + ": " + oLevel.Name);
                    oCurrentLevel = null;
                    return true;
                }
                oChild = oLevelFactory.CreateChild(new __Usual(oLevel), new __Usual(oProject));
                if (oChild == null)
                {
                    oCurrentLevel = null;
                    return true;
                }
                oChild.Name = cName;
                // A room or article level is saved only with a number (the tree asks the user for
                // it): a level made here takes the next position under its parent.
                if (oChild is RoomLevel)
                    ((RoomLevel)oChild).Number = Functions.AsString(Functions.ALen(oLevel.Children) + 1);
                else if (oChild is ArticleLevel)
                    ((ArticleLevel)oChild).Number = Functions.AsString(Functions.ALen(oLevel.Children) + 1);
                if (!oChild.Save())
                {
                    oLogger.LogErr(Lang.GetLang("LANG_ERROR_SAVING_LEVEL") + ": " + cName);
                    return false;
                }
                oLevel.AppendChild(oChild);
            }
            oLevel = oChild;
        }
        oCurrentLevel = oLevel;
        return true;
    }

    /// <summary>The next value of the sequence cSequence becomes nCurrentId.</summary>
    protected virtual bool _ReadCurrentId(string cSequence)
    {
        SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?::regclass) AS id", new __Array(new __Usual[] { cSequence }));
        bool lOk = oQuery.Success && !oQuery.EOF;
        if (lOk)
            nCurrentId = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("id"));
        oQuery.Close();
        return lOk;
    }

    /// <summary>The sequence cSequence goes on at nCurrentId (the first id not handed out).</summary>
    protected virtual bool _SetCurrentId(string cSequence)
    {
        SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT setval(?::regclass, ?, false)", new __Array(new __Usual[] { cSequence, nCurrentId }));
        bool lOk = oQuery.Success;
        oQuery.Close();
        return lOk;
    }
}
