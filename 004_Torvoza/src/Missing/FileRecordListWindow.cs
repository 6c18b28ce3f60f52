using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The documents of a TIDA item (TdbViewWindow's file view: the files of the folder chosen in the folder tree): Load
/// reads the item's file records (GetTdbFilesFor*Manager) and lists name, type, size and who uploaded them when.
/// (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class FileRecordListWindow : DBRecordListWindow
{
    protected DBItem oItem;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public FileRecordListWindow(params __Usual[] a) : base(a)
    {
        AddSimpleColumnCON(Lang.GetLang("LANG_NAME"), new __Symbol("Name"), 250);
        AddSimpleColumnCON(Lang.GetLang("LANG_TYPE"), new __Symbol("TypeName"), 100);
        AddSimpleColumnCON(Lang.GetLang("LANG_UPLOADEDFILE"), new __Symbol("Uploaded"), 120);
        AddSimpleColumnCON("", new __Symbol("SizeAsText"), 80);
        AddSimpleColumnCON("", new __Symbol("UploadedBy"), 120);
        BuildListView();
    }

    /// <summary>Lists the files of oItem (read again each time; lForceReload is kept for the callers' form).</summary>
    public virtual void Load(DBItem oItem, bool lForceReload)
    {
        this.oItem = oItem;
        if (oItem == null)
        {
            Items = new __Array();
            return;
        }
        GetTdbFilesForItemManager oManager = oItem is TdbFolder
            ? (GetTdbFilesForItemManager)new GetTdbFilesForFolderManager(oItem, oProject)
            : new GetTdbFilesForComponentManager(oItem, oProject);
        Items = oManager.GetFiles();
    }

    /// <summary>The item whose files are listed.</summary>
    public virtual DBItem Item
    {
        get { return oItem; }
    }
}
