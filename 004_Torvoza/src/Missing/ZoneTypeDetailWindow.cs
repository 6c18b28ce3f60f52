using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.View;

/// <summary>
/// The zone type page of the room view (RoomViewTabWindow's zone type layout): hosts the WPF
/// ZoneTypeDetailControl over a ZoneTypeDetailViewModel, as RoomLevelAreaWindow hosts the level
/// areas. The RFP zone admin window it opens tells it (NotifyViewFilterSaved) when the zone type's
/// RFP elements were saved. (oOwner, oProject, oRoomViewWindow)
/// </summary>
public class ZoneTypeDetailWindow : WpfContainerDialog
{
    private ZoneTypeDetailViewModel oViewModel;
    private ZoneTypeDetailControl oView;

    public ZoneTypeDetailWindow(Vulcan.VO.Window oOwner, Project oProject, RoomViewWindow oRoomViewWindow)
        : base(oOwner)
    {
        this.oViewModel = new ZoneTypeDetailViewModel(oProject, this, oRoomViewWindow);
        this.oView = new ZoneTypeDetailControl();
        this.oView.DataContext = this.oViewModel;
        this.UserControl = new WpfUserControl(this.oView, this, -1, new Vulcan.VO.Point(new __Usual[] { 0, 0 }), new Vulcan.VO.Dimension(new __Usual[] { 100, 100 }));
    }

    public virtual bool ShowIfcData
    {
        set { this.oViewModel.ShowIfcData(value); }
    }

    public virtual bool Load(LevelItem oObject, bool lForceReload)
    {
        return this.oViewModel.Load(oObject);
    }

    /// <summary>The zone type's RFP elements were saved: the page shows them again.</summary>
    public virtual void NotifyViewFilterSaved()
    {
        this.oViewModel.NotifyViewFilterSaved();
    }

    public override bool HasChanged
    {
        get { return this.oViewModel.HasChanged; }
    }

    [ClipperCallingConvention(new string[] { "oE" })]
    public override __Usual Destroy(params __Usual[] a)
    {
        __Usual oE = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
        // Column widths are kept before the view model goes.
        this.oViewModel.GridListViewSaver.Save(this.oViewModel.ColumnDefinitions);
        this.oViewModel.CleanUpViewModels();
        return base.Destroy(oE);
    }

    /// <summary>The page may always close (the zone rows are saved with the page's Save button).</summary>
    [ClipperCallingConvention(new string[] { "oE" })]
    public override __Usual QueryClose(params __Usual[] a)
    {
        return true;
    }
}
