using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The "pictures and documents" tab of an item's window (article, room level, existing equipment,
/// room): the item's pictures (note, by, when) and its documents (name, type, size, revision,
/// uploaded by), read from the item (DBItem.Images, DBItem.GetFiles) when the tab window loads
/// it. SetReadOnly marks the page read-only (the room page passes it on only with room rights
/// above 2). (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class PictureAndDocumentsTabPage : TabDialogPage
{
    protected Project oProject;
    protected DBItem oItem;
    protected ListView oPictureList;
    protected ListView oDocumentList;
    protected bool lReadOnly;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public PictureAndDocumentsTabPage(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        System.Windows.Forms.SplitContainer oSplit = new System.Windows.Forms.SplitContainer { Dock = System.Windows.Forms.DockStyle.Fill, Orientation = System.Windows.Forms.Orientation.Horizontal };
        this.Form.Controls.Add(oSplit);
        oPictureList = _NewList(oSplit.Panel1, new string[] { "NOTE", "USER", "TIME" }, new string[] { "LANG_NOTE", "LANG_USERNAME", "LANG_DATE" });
        oDocumentList = _NewList(oSplit.Panel2, new string[] { "NAME", "TYPE", "SIZE", "REVISION", "UPLOADEDBY" }, new string[] { "LANG_NAME", "LANG_TYPE", "LANG_SIZE", "LANG_REVISION", "LANG_CREATED_BY" });
        // The documents' menu: add a file (uploaded to the file service), open one, delete one.
        var oMenu = new System.Windows.Forms.ContextMenuStrip();
        var oAdd = oMenu.Items.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD"), null, (s, e) =>
        {
            var oDialog = new System.Windows.Forms.OpenFileDialog();
            if (oDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                AddDocument(oDialog.FileName);
        });
        oMenu.Items.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_OPEN"), null, (s, e) => OpenDocument());
        var oDelete = oMenu.Items.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), null, (s, e) => DeleteDocument());
        oMenu.Opening += (s, e) => { oAdd.Enabled = !lReadOnly && oItem != null; oDelete.Enabled = !lReadOnly; };
        oDocumentList.Surface.ContextMenuStrip = oMenu;
    }

    /// <summary>The document selected in the list; null when none is.</summary>
    public virtual FileRecord SelectedDocument
    {
        get { return __Usual.ToObject(oDocumentList.GetSelectedItem()) is ListViewItem oLVI ? __Usual.ToObject(oLVI.Value) as FileRecord : null; }
    }

    /// <summary>Uploads cFile as a new document of the item and lists it; false when the upload fails.</summary>
    public virtual bool AddDocument(string cFile)
    {
        bool lOk = oItem.NewFile().UploadFile(cFile, true);
        Refresh();
        return lOk;
    }

    /// <summary>Downloads the selected document and opens it with its program.</summary>
    public virtual void OpenDocument()
    {
        FileRecord oFile = SelectedDocument;
        string cPath = oFile == null ? null : oFile._DownloadFile(false);
        if (!string.IsNullOrEmpty(cPath))
            System.Diagnostics.Process.Start(cPath);
    }

    /// <summary>Deletes the selected document (its file on the file service too) and lists the rest.</summary>
    public virtual bool DeleteDocument()
    {
        FileRecord oFile = SelectedDocument;
        if (oFile == null)
            return false;
        oFile.Delete();
        bool lOk = oFile.Save();
        Refresh();
        return lOk;
    }

    public PictureAndDocumentsTabPage(Window oOwner, Project oProject) : this(new __Usual(oOwner), new __Usual(oProject))
    {
    }

    protected virtual ListView _NewList(System.Windows.Forms.Control oParent, string[] aColumns, string[] aCaptions)
    {
        ListView oList = new ListView(new __Usual[] { this, -1 });
        oList.Surface.Parent = oParent;
        oList.Surface.Dock = System.Windows.Forms.DockStyle.Fill;
        for (int i = 0; i < aColumns.Length; i++)
        {
            ListViewColumn oColumn = new ListViewColumn(new __Usual[] { 20, new HyperLabel(new __Usual[] { new __Symbol(aColumns[i]), Torvoza.Galtenix.Language.Language.GetLang(aCaptions[i]) }) });
            oList.AddColumn(oColumn);
        }
        return oList;
    }

    public virtual DBItem Item
    {
        get { return oItem; }
        set
        {
            oItem = value;
            Refresh();
        }
    }

    /// <summary>Shows the pictures and documents of the manager's item.</summary>
    public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
    {
        base.Load(oFieldDataManager, lForceReload);
        DBItem oNew = oFieldDataManager == null ? null : oFieldDataManager.Item;
        if (oNew == oItem && !lForceReload)
            return true;
        Item = oNew;
        return true;
    }

    /// <summary>Lists the item's pictures and documents again.</summary>
    public virtual void Refresh()
    {
        oPictureList.DeleteAll();
        oDocumentList.DeleteAll();
        if (oItem == null)
            return;
        __Array aImages = oItem.Images;
        if (aImages != null)
        {
            foreach (__Usual uImage in aImages)
            {
                DBItemPicture oPicture = __Usual.ToObject(uImage) as DBItemPicture;
                if (oPicture == null)
                    continue;
                ListViewItem oLVI = new ListViewItem();
                oLVI.SetText(oPicture.Note, new __Symbol("NOTE"));
                oLVI.SetText(oPicture.User, new __Symbol("USER"));
                oLVI.SetText(oPicture.Time, new __Symbol("TIME"));
                oLVI.Value = new __Usual(oPicture);
                oPictureList.AddItem(oLVI);
            }
        }
        __Array aFiles = oItem.GetFiles();
        if (aFiles != null)
        {
            foreach (__Usual uFile in aFiles)
            {
                FileRecord oFile = __Usual.ToObject(uFile) as FileRecord;
                if (oFile == null)
                    continue;
                ListViewItem oLVI = new ListViewItem();
                oLVI.SetText(oFile.Name, new __Symbol("NAME"));
                oLVI.SetText(oFile.TypeName, new __Symbol("TYPE"));
                oLVI.SetText(oFile.SizeAsText, new __Symbol("SIZE"));
                oLVI.SetText(oFile.RevisionText, new __Symbol("REVISION"));
                oLVI.SetText(oFile.UploadedBy, new __Symbol("UPLOADEDBY"));
                oLVI.Value = new __Usual(oFile);
                oDocumentList.AddItem(oLVI);
            }
        }
    }

    public virtual bool IsReadOnly
    {
        get { return lReadOnly; }
    }

    public virtual void SetReadOnly(bool lValue)
    {
        lReadOnly = lValue;
    }
}
