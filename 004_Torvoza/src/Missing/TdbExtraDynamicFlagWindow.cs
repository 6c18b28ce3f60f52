using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// A dynamic-field page of a TIDA item's tab window: one flag of the TIDA window cache whose placement the tab window
/// shows besides its fixed pages (TdbTabWindow.AppendDynamicTabs), drawn and saved as any dynamic flag page.
/// (oOwner, oProject, oFlag)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbExtraDynamicFlagWindow : DynamicFlagWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oFlag" })]
    public TdbExtraDynamicFlagWindow(params __Usual[] a) : base(a)
    {
    }

    /// <summary>Shows the values of the item of oFieldDataManager (the tab window's item); the fields are drawn first (again after lControlsDrawn was cleared).</summary>
    public override bool Load(Torvoza.Galtenix.Classes.FieldDataManager oFieldDataManager, bool lForceReload)
    {
        base.Load(oFieldDataManager, lForceReload);
        if (!lControlsDrawn)
        {
            foreach (System.Windows.Forms.Control oControl in new System.Collections.ArrayList(Form.Controls))
                oControl.Dispose();
            DrawControls();
            lControlsDrawn = true;
        }
        if (oFieldDataManager != null && oFieldDataManager.Item != null)
            oGUIElementCollection.LoadFromDynamicFieldData(oFieldDataManager.GetAllData());
        return true;
    }

    /// <summary>Writes the changed values to the item's field data.</summary>
    [ClipperCallingConvention(new string[] { })]
    public override bool Save(params __Usual[] a)
    {
        if (oFieldDataManager == null || oFieldDataManager.Item == null || oGUIElementCollection == null)
            return true;
        oGUIElementCollection.SaveToManager(oFieldDataManager);
        return oFieldDataManager.Save();
    }

    /// <summary>The manager of the item's field data the page shows (null before Load).</summary>
    public virtual Torvoza.Galtenix.Classes.FieldDataManager FieldDataManager
    {
        get { return oFieldDataManager; }
    }
}
