using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The detail page's constructor (oOwner, oProject), lost with its file: the DETAIL page of a TIDA component's and of a
/// system's tab window (TdbSystem has the page's ALTERNATIVENO and ISTYPEUNIQUE as empty properties for it). Name, run
/// number, description, type unique (its quantity), standard component, product name, alternative number, supplier,
/// manufacturer, room, location, responsibility and contract, bound to the item's properties; the choosers call the
/// page's Choose… methods (TdbComponentChooseManager).
/// </summary>
public partial class TdbComponentDetailWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbComponentDetailWindow(params __Usual[] a) : base(a)
    {
        bool lSystem = a != null && a.Length > 0 && __Usual.ToObject(a[0]) is TdbSystemTabWindow;
        oChooseManager = new TdbComponentChooseManager(this, oProject);
        GUIElementText oGEName = new GUIElementText();
        GUIElementText oGERunNo = new GUIElementText();
        GUIElementText oGEDescription = new GUIElementText();
        GUIElementNumeric oGEQuantity = new GUIElementNumeric();
        oGETypeUnique = new GUIElementLogical();
        VulcanRTFuncs.Functions.AAdd(oGETypeUnique.Children, oGEQuantity);
        GUIElementButton oGEStandardComponent = new GUIElementButton("ChooseStandardComponent", 1);
        oGEProductName = new GUIElementText();
        oGEAlternativeNumber = new GUIElementText();
        oGESupplier = new GUIElementButton("ChooseSupplier", 1);
        oGEManufacturer = new GUIElementButton("ChooseManufacturer", 1);
        oGERoom = new GUIElementButton("ChooseRoom", 1);
        GUIElementText oGELocation = new GUIElementText();
        GUIElementText oGEResponsibility = new GUIElementText();
        oGEContract = new GUIElementComboBox(new __Array(), 4);
        __Array aElements = new __Array();
        System.Action<string, GUIElement, string, string, bool> fnAdd = (cLabel, oGE, cControl, cProperty, lReadOnly) =>
        {
            oDrawer.Add(Lang.GetLang(cLabel), oGE);
            if (lReadOnly)
                oContainer.bindOnlyRead(oGE, new __Symbol(cControl), new __Symbol(cProperty));
            else
                oContainer.bind(oGE, cControl, cProperty);
            VulcanRTFuncs.Functions.AAdd(aElements, oGE);
        };
        fnAdd("LANG_NAME", oGEName, "TEXTVALUE", "NAME", false);
        fnAdd(lSystem ? "LANG_TIDA_SYSTEM_RUN_NO" : "LANG_TIDA_COMPONENT_RUN_NO", oGERunNo, "TEXTVALUE", "RUNNO", false);
        fnAdd("LANG_DESCRIPTION", oGEDescription, "TEXTVALUE", "DESCRIPTION", false);
        if (!lSystem)
        {
            fnAdd("LANG_TYPE_UNIQUE", oGETypeUnique, "CHECKED", "ISTYPEUNIQUE", false);
            fnAdd("LANG_QUANTITY", oGEQuantity, "VALUE", "QUANTITY", false);
            fnAdd("LANG_STANDARD_COMPONENT", oGEStandardComponent, "TEXTVALUE", "STANDARDCOMPONENTNAME", true);
        }
        fnAdd("LANG_PRODUCT_NAME", oGEProductName, "TEXTVALUE", "PRODUCTNAME", false);
        fnAdd("LANG_ALTERNATIVE_TRADE_NO", oGEAlternativeNumber, "TEXTVALUE", "ALTERNATIVENO", false);
        fnAdd("LANG_SUPPLIER", oGESupplier, "TEXTVALUE", "SUPPLIERNAME", true);
        fnAdd("LANG_MANUFACTURER", oGEManufacturer, "TEXTVALUE", "MANUFACTURERNAME", true);
        fnAdd("LANG_ROOM", oGERoom, "TEXTVALUE", "ROOMFUNCNOANDARCHITECTNO", true);
        fnAdd("LANG_LOCATION", oGELocation, "TEXTVALUE", "LOCATION", false);
        fnAdd("LANG_RESPONSIBILITY", oGEResponsibility, "TEXTVALUE", "RESPONSIBILITY", false);
        fnAdd("LANG_CONTRACT", oGEContract, "VALUE", "CONTRACTNO", false);
        oElemCollection = new GUIElementCollection(aElements);
    }
}
