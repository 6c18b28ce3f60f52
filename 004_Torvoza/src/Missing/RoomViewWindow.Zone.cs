using Vulcan;

/// <summary>
/// The IFC side of the room view as its pages read it (RoomLevelAreaViewModel,
/// ZoneTypeDetailViewModel): whether the IFC property pane and the 3D viewer are on (the switches of
/// SplitWindowWithIfcPane), and the panes themselves (null while off).
/// </summary>
public partial class RoomViewWindow
{
    protected IfcPropertiesWindow oIfcPropertiesWindow;

    /// <summary>Whether the IFC property pane is shown.</summary>
    public virtual bool ShowIfcPropertyWindow
    {
        get { return lShowIFcPropertyWindow; }
    }

    /// <summary>Whether the 3D viewer is shown.</summary>
    public virtual bool ShowIfcViewer
    {
        get { return lShowIFcViewer; }
    }

    /// <summary>The 3D viewer pane (null while not shown).</summary>
    public virtual IfcViewerWindow IfcViewerWindow
    {
        get { return lShowIFcViewer ? oIfcViewer : null; }
    }

    /// <summary>The IFC property pane (null while not shown).</summary>
    public virtual IfcPropertiesWindow IfcPropertiesWindow
    {
        get { return lShowIFcPropertyWindow ? oIfcPropertiesWindow : null; }
    }
}
