using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// The file dialog of the IFC import (the article module's IFC menu): IFC STEP and IFC XML files,
/// several at once. FileName is the one file chosen, or an array of them when several were chosen
/// (as the VO dialog gives a multiple selection); empty after cancel. (oOwner)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class IfcOpenDialog : OpenDialog
{
    [ClipperCallingConvention(new string[] { "oOwner" })]
    public IfcOpenDialog(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_IFC_IMPORT");
        SetFilter(new __Array(new __Usual[] { "*.ifc", "*.XML;*.IFCXML" }), new __Array(new __Usual[] { "IFC STEP P21", "IFC XML" }), 1);
        SetStyle(OFN_ALLOWMULTISELECT | OFN_FILEMUSTEXIST, true);
    }

    public override __Usual FileName
    {
        get
        {
            string[] aNames = ((System.Windows.Forms.OpenFileDialog)oDialog).FileNames;
            if (aNames == null || aNames.Length == 0)
                return "";
            if (aNames.Length == 1)
                return aNames[0];
            __Array aFiles = new __Array();
            foreach (string cName in aNames)
                VulcanRTFuncs.Functions.AAdd(aFiles, cName);
            return new __Usual(aFiles);
        }
        set { base.FileName = value; }
    }
}
