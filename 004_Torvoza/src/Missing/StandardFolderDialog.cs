using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// The folder chooser of the file importers (FileImportDialog.ChooseFolder): Show asks for a
/// folder and is true when one was chosen; FolderName is the chosen folder (empty when none).
/// (oOwner, cTitle)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class StandardFolderDialog
{
    protected Window oOwner;
    protected string cTitle;
    protected string cFolderName = "";

    [ClipperCallingConvention(new string[] { "oOwner", "cTitle" })]
    public StandardFolderDialog(params __Usual[] a)
    {
        oOwner = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as Window : null;
        cTitle = a != null && a.Length > 1 && VulcanRTFuncs.Functions.IsString(a[1]) ? (string)a[1] : "";
    }

    public virtual bool Show()
    {
        using (System.Windows.Forms.FolderBrowserDialog oDialog = new System.Windows.Forms.FolderBrowserDialog())
        {
            oDialog.Description = cTitle;
            if (oDialog.ShowDialog(oOwner == null ? null : oOwner.Form) != System.Windows.Forms.DialogResult.OK)
                return false;
            cFolderName = oDialog.SelectedPath ?? "";
            return true;
        }
    }

    public virtual __Usual FolderName
    {
        get { return cFolderName; }
    }
}
