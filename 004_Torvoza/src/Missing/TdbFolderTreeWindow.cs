using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The document folder tree of TIDA (TdbViewWindow's folder view, and the source tree of the folder choice dialog):
/// the folders of the folder top item's factory under one top item. Add / SelectLevelItem / double click are the
/// hooks the choice dialog's tree uses (here they select the node). (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbFolderTreeWindow : TdbTreeWindow
{
    protected TdbFolderTopItem oTopItem;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbFolderTreeWindow(params __Usual[] a) : base(a)
    {
    }

    /// <summary>Reads the folders again and shows them.</summary>
    [ClipperCallingConvention(new string[] { })]
    public override void BuildTreeView(params __Usual[] a)
    {
        oTreeView.DeleteAll();
        aTopLevelItems = new __Array();
        oTopItem = new TdbFolderTopItem(0, Torvoza.Galtenix.Language.Language.GetLang("LANG_FOLDER"), new __Usual(oProject));
        LevelItemFactory oFactory = oTopItem.Factory;
        _ShowLevels(oTopItem, oFactory, oFactory.ProjectIDParam ? new __Array(new __Usual[] { oProject.Number }) : new __Array());
    }

    /// <summary>Takes the selected folder (the choice dialog's tree passes it on).</summary>
    public virtual void Add()
    {
        TreeViewItem oItem = GetSelectedItem();
        if (oItem != null && __Usual.ToObject(oItem.Value) is LevelItem)
            SelectLevelItem((LevelItem)__Usual.ToObject(oItem.Value));
    }

    /// <summary>Selects oLI's node.</summary>
    public virtual void SelectLevelItem(LevelItem oLI)
    {
        if (oLI == null)
            return;
        oTreeView.Expand(Functions.String2Symbol(oLI.ParentStrId));
        oTreeView.SelectItem(Functions.String2Symbol(oLI.StrId));
    }

    /// <summary>Downloads the files of the selected folder into a directory the user chooses (1344); its folders' files into sub-directories named after them.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void DownloadAllFiles(params __Usual[] a)
    {
        LevelItem oLevel = GetSelectedLevelItem();
        StandardFolderDialog oDialog = new StandardFolderDialog(new __Usual(this), Torvoza.Galtenix.Language.Language.GetLang("LANG_TIDA_DOWNLOAD_ALL_FILES"));
        if (oLevel != null && oDialog.Show())
            _DownloadFiles(oLevel, (string)oDialog.FolderName);
    }

    /// <summary>Saves the file records of oFolder's files (GetFiles: its folders and files) into cFolder.</summary>
    protected virtual void _DownloadFiles(LevelItem oFolder, string cFolder)
    {
        foreach (__Usual uFile in oFolder.GetFiles())
        {
            object oFile = __Usual.ToObject(uFile);
            if (oFile is FileRecord)
                ((FileRecord)oFile).SaveToFolder(cFolder);
            else if (oFile is TdbFolder)
                _DownloadFiles((TdbFolder)oFile, System.IO.Directory.CreateDirectory(System.IO.Path.Combine(cFolder, ((TdbFolder)oFile).Name)).FullName);
        }
    }

    [ClipperCallingConvention(new string[] { "oCon", "wKeyCode" })]
    public virtual __Usual OnKey(params __Usual[] a)
    {
        return __Usual._NIL;
    }
}
