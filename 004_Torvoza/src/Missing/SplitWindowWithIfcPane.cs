using System.Runtime.InteropServices;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// A module split window that can show the project's IFC model beside its lists (the TIDA window): the IFC data view
/// (the lists show which items are linked to the model), the 3D viewer (oIfcViewer, on the project's viewer model) and
/// the IFC property window are switched on and off (SwitchIfcDataView, SwitchIfcViewer, SwitchIfcPropertyWindow; each
/// answers whether it switched). The project's IFC connection changes come in as NotifyIfcConnect/NotifyIfcDisconnect;
/// without a connection nothing IFC is shown. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SplitWindowWithIfcPane : FixedSplitWindow
{
    protected Project oProject;
    protected bool lShowIfcDataView;
    protected bool lShowIFcViewer;
    protected bool lShowIFcPropertyWindow;
    protected IfcViewerWindow oIfcViewer;
    protected __Array aObjectsSelected;     // the items selected last (SelectedObjectsChanged)
    // drag state: the window the drag started in, its objects and drag image; lDragFirst until the image entered this window
    protected Window oDragWindow;
    protected __Array aDragObjects;
    protected ImageList oDragImageList;
    protected bool lDragFirst;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public SplitWindowWithIfcPane(params __Usual[] a) : base(a)
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        if (oProject != null)
            oProject.IfcConnectionStatusChanged += _IfcConnectionStatusChanged;
    }

    /// <summary>A module that goes is no longer told of the project's IFC connection.</summary>
    public override __Usual Destroy(params __Usual[] a)
    {
        if (oProject != null)
            oProject.IfcConnectionStatusChanged -= _IfcConnectionStatusChanged;
        return base.Destroy(a);
    }

    private void _IfcConnectionStatusChanged(IfcConnectionStatusChangedType nStatus)
    {
        if (nStatus == IfcConnectionStatusChangedType.DisConnected)
            NotifyIfcDisconnect();
        else if (nStatus == IfcConnectionStatusChangedType.Connected || nStatus == IfcConnectionStatusChangedType.ReConnected)
            NotifyIfcConnect();
    }

    /// <summary>The module closes when the windows in its panes agree (a tab window asks about its unsaved edits first).</summary>
    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual QueryClose(params __Usual[] a)
    {
        for (int i = 1; i <= (int)Layout.Width * (int)Layout.Height; i++)
        {
            Window oPane = __Usual.ToObject(GetPaneClient(i)) as Window;
            if (oPane != null && !(bool)oPane.QueryClose(a))
                return false;
        }
        return base.QueryClose(a);
    }

    /// <summary>Whether the project is connected to an IFC model.</summary>
    protected virtual bool IfcConnected
    {
        get { return oProject != null && oProject.EDM != null && oProject.EDM.Configuration != null; }
    }

    /// <summary>Whether the IFC data view is on.</summary>
    public virtual bool ShowIfcDataView
    {
        get { return lShowIfcDataView; }
    }

    /// <summary>The mouse pointer of the window (set to the hourglass while working).</summary>
    protected Pointer oPointer
    {
        set { Pointer = value; }
    }

    /// <summary>The project got (again) an IFC connection, or ReconnectIfc found it open: the IFC data view is switched on (ReconnectIfc connects to show it).</summary>
    public virtual void NotifyIfcConnect()
    {
        if (!lShowIfcDataView)
            SwitchIfcDataView();
    }

    /// <summary>The IFC connection is gone: the IFC views are switched off.</summary>
    public virtual void NotifyIfcDisconnect()
    {
        lShowIFcViewer = false;
        lShowIFcPropertyWindow = false;
        if (lShowIfcDataView)
            SwitchIfcDataView();
    }

    /// <summary>The user asks to connect the project to its IFC model again (the kinds open their connection dialog).</summary>
    public virtual void ReconnectIfc(params __Usual[] args)
    {
    }

    /// <summary>Turns the IFC data view on or off; false (nothing switched) when turning on without a connection.</summary>
    public virtual bool SwitchIfcDataView()
    {
        if (!lShowIfcDataView && !IfcConnected)
            return false;
        lShowIfcDataView = !lShowIfcDataView;
        return true;
    }

    /// <summary>Turns the 3D viewer on (on the project's viewer model) or off; false when it cannot be shown.</summary>
    public virtual bool SwitchIfcViewer()
    {
        if (!lShowIFcViewer)
        {
            if (!IfcConnected || string.IsNullOrEmpty(oProject.EDM.ViewerModelPath))
                return false;
            if (oIfcViewer == null)
            {
                OctagaViewerForm oViewer = new OctagaViewerForm();
                oViewer.SetTargetModel(oProject.EDM.ViewerModelPath);
                oIfcViewer = new IfcViewerWindow(oViewer);
            }
        }
        lShowIFcViewer = !lShowIFcViewer;
        return true;
    }

    /// <summary>Shows or hides the IFC property window.</summary>
    public virtual void SwitchIfcPropertyWindow()
    {
        lShowIFcPropertyWindow = !lShowIFcPropertyWindow;
    }

    /// <summary>The selection changed (items and their IFC objects); the kinds mark them in their panes.</summary>
    public virtual void SelectedObjectsChanged(__Array aObjectsSelected, __Array aIfcObjectsSelected, object oSource, System.Drawing.Color oSelectionColor)
    {
        this.aObjectsSelected = aObjectsSelected;
        this.aIfcSelectedObjects = aIfcObjectsSelected;
    }

    protected __Array aIfcSelectedObjects;  // the IFC objects of the selection (SelectedObjectsChanged)
}
