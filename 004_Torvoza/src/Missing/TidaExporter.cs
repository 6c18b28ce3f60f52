using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Vulcan;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// Synchronises TIDA items with the project's IFC model (the list's "IFC sync"): PrepareExport takes the chosen
/// components and systems (a system stands for its components) and sets the progress range; DoExport writes them to
/// the model with IfcTdbComponentWriter. (oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TidaExporter
{
    protected Project oProject;
    protected __Array aComponents = new __Array();
    protected IProgress oProgress;
    protected IfcTdbComponentWriter oWriter;

    public TidaExporter(Project oProject)
    {
        this.oProject = oProject;
        oWriter = new IfcTdbComponentWriter(oProject);
    }

    /// <summary>Collects the components of aRecords and sets the progress steps.</summary>
    public virtual void PrepareExport(__Array aRecords, IProgress oProgress)
    {
        this.oProgress = oProgress;
        aComponents = new __Array();
        foreach (__Usual uRecord in aRecords ?? new __Array())
        {
            object oRecord = __Usual.ToObject(uRecord);
            if (oRecord is TdbComponent)
            {
                if (Functions.AScan(aComponents, uRecord) == 0)
                    Functions.AAdd(aComponents, uRecord);
            }
            else if (oRecord is TdbSystem)
            {
                foreach (__Usual uComp in ((TdbSystem)oRecord).Components ?? new __Array())
                {
                    if (Functions.AScan(aComponents, uComp) == 0)
                        Functions.AAdd(aComponents, uComp);
                }
            }
        }
        if (oProgress != null)
            oProgress.Initialize(0, oWriter.GetProgressSteps(aComponents), 1);
    }

    /// <summary>The components PrepareExport took.</summary>
    public virtual __Array Components
    {
        get { return aComponents; }
    }

    /// <summary>Writes the components to the IFC model; false when nothing was written.</summary>
    public virtual bool DoExport(params __Usual[] a)
    {
        if (Functions.ALen(aComponents) == 0)
            return false;
        return oWriter.IfcSyncComponents(aComponents, oProgress, true);
    }
}
