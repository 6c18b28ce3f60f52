using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The sub-folders of a TIDA document folder (TdbViewWindow's folder view when the folder chosen in the folder tree has
/// folders under it): Load lists the folder's children. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbFolderRecordListWindow : DBRecordListWindow
{
    protected DBItem oFolder;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbFolderRecordListWindow(params __Usual[] a) : base(a)
    {
        AddSimpleColumnCON(Lang.GetLang("LANG_FOLDER"), new __Symbol("Name"), 300);
        BuildListView();
    }

    /// <summary>Lists the folders under oFolder.</summary>
    public virtual void Load(DBItem oFolder, bool lForceReload)
    {
        this.oFolder = oFolder;
        LevelItem oLevel = oFolder as LevelItem;
        __Array aFolders = new __Array();
        if (oLevel != null && oLevel.Children != null)
        {
            foreach (__Usual uChild in oLevel.Children)
            {
                if (__Usual.ToObject(uChild) is TdbFolder)
                    VulcanRTFuncs.Functions.AAdd(aFolders, uChild);
            }
        }
        Items = aFolders;
    }
}
