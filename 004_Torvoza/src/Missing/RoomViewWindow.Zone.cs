using Vulcan;

/// <summary>
/// The IFC side of the room view as its pages read it (RoomLevelAreaViewModel,
/// ZoneTypeDetailViewModel): whether the IFC data columns, the IFC property pane and the 3D viewer
/// are on, and the panes themselves (null while off).
/// </summary>
public partial class RoomViewWindow
{
    protected bool lShowIfcDataView;
    protected bool lShowIfcPropertyWindow;
    protected bool lShowIfcViewer;
    protected IfcViewerWindow oIfcViewer;
    protected IfcPropertiesWindow oIfcPropertiesWindow;

    /// <summary>Whether the lists show the IFC data columns.</summary>
    public virtual bool ShowIfcDataView
    {
        get { return lShowIfcDataView; }
    }

    /// <summary>Whether the IFC property pane is shown.</summary>
    public virtual bool ShowIfcPropertyWindow
    {
        get { return lShowIfcPropertyWindow; }
    }

    /// <summary>Whether the 3D viewer is shown.</summary>
    public virtual bool ShowIfcViewer
    {
        get { return lShowIfcViewer; }
    }

    /// <summary>The 3D viewer pane (null while not shown).</summary>
    public virtual IfcViewerWindow IfcViewerWindow
    {
        get { return oIfcViewer; }
    }

    /// <summary>The IFC property pane (null while not shown).</summary>
    public virtual IfcPropertiesWindow IfcPropertiesWindow
    {
        get { return oIfcPropertiesWindow; }
    }
}
