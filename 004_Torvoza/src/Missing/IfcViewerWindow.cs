using System.Collections.Generic;
using System.Drawing;
using Torvoza.Galtenix;
using Vulcan;

/// <summary>Told when the 3D viewer has loaded its model (TdbViewWindow, ArticleViewWindow highlight the selection then).</summary>
public delegate void IfcViewerReady();

/// <summary>
/// The 3D pane of a module window: the Octaga viewer control with the project's IFC viewer model. Objects are named by
/// their IFC GUIDs (strings in the arrays the windows pass). (oViewer)
/// </summary>
public class IfcViewerWindow
{
    // kept as object: the viewer control is a WPF control, and the window (its fields) must load where WPF is missing
    protected object oViewer;

    public IfcViewerWindow(OctagaViewerForm oViewer)
    {
        this.oViewer = oViewer;
    }

    protected OctagaViewerForm Viewer
    {
        get { return (OctagaViewerForm)oViewer; }
    }

    private static List<string> _Guids(__Array aObjects)
    {
        var aGuids = new List<string>();
        uint nLen = aObjects == null ? 0u : VulcanRTFuncs.Functions.ALen(aObjects);
        for (uint n = 1; n <= nLen; n++)
        {
            __Usual uObj = aObjects.__GetElement((int)n - 1);
            if (VulcanRTFuncs.Functions.IsString(uObj))
                aGuids.Add(VulcanRTFuncs.Functions.AsString(uObj));
        }
        return aGuids;
    }

    /// <summary>The camera glides to a new view instead of jumping.</summary>
    public virtual void SetAnimateNavigation()
    {
        Viewer.NavigationStyle = OctagaViewerForm.NavigationType.Examine;
    }

    /// <summary>Goes to a named view point ("Home").</summary>
    public virtual void SetView(string cView)
    {
        Viewer.SetViewPoint(cView);
    }

    /// <summary>Calls fnReady when the viewer has loaded its model.</summary>
    public virtual void SubscribeViewerReady(IfcViewerReady fnReady)
    {
        Viewer.ViewerReady += () => fnReady();
    }

    public virtual void ResetAllObjectColors()
    {
        Viewer.ResetAllBuildingColors();
    }

    public virtual void ColorAllObjects(Color oColor)
    {
        Viewer.ColorAllObjects(oColor);
    }

    /// <summary>Colours the objects; lZoom also turns the camera to them.</summary>
    public virtual void HighlightObjects(__Array aObjects, Color oColor, bool lZoom)
    {
        Viewer.ColorObjects(_Guids(aObjects), oColor, lZoom);
    }

    /// <summary>Looks down on the objects from above.</summary>
    public virtual void ZoomIfcObjectsFromTop(__Array aObjects)
    {
        Viewer.LookAtObjectsFromTop(_Guids(aObjects));
    }

    /// <summary>The GUIDs of the objects: GUID strings, or IFC objects (their GUID).</summary>
    private static List<string> _ObjectGuids(__Array aObjects)
    {
        var aGuids = new List<string>();
        int nLen = aObjects == null ? 0 : aObjects.Length;
        for (int n = 0; n < nLen; n++)
        {
            object oObj = __Usual.ToObject(aObjects.__GetElement(n));
            Torvoza.Galtenix.Classes.IfcRoot oRoot = oObj as Torvoza.Galtenix.Classes.IfcRoot;
            if (oRoot != null)
                oObj = oRoot.GUID;
            if (oObj is string && ((string)oObj).Length > 0)
                aGuids.Add((string)oObj);
        }
        return aGuids;
    }

    /// <summary>Marks the objects (GUIDs or IFC objects) in the selection colour; the rest keep their colours reset.</summary>
    public virtual void HighlightObjects(__Array aObjects)
    {
        Viewer.ResetAllBuildingColors();
        Viewer.ColorObjects(_ObjectGuids(aObjects), SystemColors.Highlight, false);
    }

    /// <summary>Shows only the objects of the GUIDs; every other object is hidden.</summary>
    public virtual void ShowOnlyGuids(string[] aGuids)
    {
        Viewer.HideAllObjects();
        Viewer.ShowObjects(aGuids);
    }

    /// <summary>Turns the camera to the object.</summary>
    public virtual void Zoom(string cGuid)
    {
        Viewer.LookAtObject(cGuid);
    }

    /// <summary>Looks at the object (a room's space) from above and shows only it (lShowAll: the whole model stays shown).</summary>
    public virtual void ZoomDetailsAndClip(string cGuid, bool lShowAll)
    {
        if (!lShowAll)
        {
            Viewer.HideAllObjects();
            Viewer.ShowObjects(new[] { cGuid });
        }
        Viewer.LookAtObjectsFromTop(new[] { cGuid });
    }
}
