using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The log of an import (PurchaseExcelExportImportManager.ImportOfferedArticles: the rows that
/// could not be read or saved) in a box the user reads and closes with OK: MLBoxOK with the text
/// read-only. (oOwner, cCaption, cText)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class MLInfoLogBox : MLBoxOK
{
    [ClipperCallingConvention(new string[] { "oOwner", "cCaption", "cText" })]
    public MLInfoLogBox(params __Usual[] a) : base(a)
    {
        oMLE.ReadOnly = true;
    }
}
