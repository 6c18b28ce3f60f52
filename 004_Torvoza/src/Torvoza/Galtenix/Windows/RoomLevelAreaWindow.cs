/*
 * Hosts a WPF room level area control inside a dialog and makes a view model, built from the
 * project and a room view window, its data context. Loading a level item, toggling IFC data and
 * property-change notices all pass straight to that view model. On destroy, the grid column layout
 * is saved before the base teardown runs. The page always reports no changes and always agrees to
 * close.
 */
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using System.Windows.Controls;
using Torvoza.Galtenix.ViewModel;
using Vulcan;
using Torvoza.Galtenix.View;

namespace Torvoza.Galtenix.Windows
{
    public class RoomLevelAreaWindow : WpfContainerDialog
    {
        private RoomLevelAreaViewModel oViewModel;
        private RoomLevelAreaControl oView;

        public RoomLevelAreaWindow(Vulcan.VO.Window oOwner, Project oProject, RoomViewWindow oRoomViewWindow)
            : base(oOwner)
        {
            // The view model is created first so that it exists when it is set as the view's
            // DataContext.
            this.oViewModel = new RoomLevelAreaViewModel(oProject,oRoomViewWindow );
            this.oView = new RoomLevelAreaControl();
            this.oView.DataContext = this.oViewModel;
            
            // Wraps the WPF control as the dialog's user control, placed at origin 0,0 with a 100
            // by 100 dimension.
            this.UserControl = new WpfUserControl(this.oView, this, -1, new Vulcan.VO.Point(new Vulcan.__Usual[] { 0, 0 }), new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 100, 100 }));

        }

        /// <summary>
        /// Write-only; each assignment is forwarded to the view model.
        /// </summary>
        public virtual bool ShowIfcData
        {
            set
            {

                this.oViewModel.ShowIfcData(value);

            }
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]

        public override Vulcan.__Usual Destroy(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual oE = default(Vulcan.__Usual);
            if (a != null && a.Length > 0)
            {
                oE = a[0];
            }

            Vulcan.__Usual r;
            // Saving happens before base.Destroy, while the view model and its column definitions
            // are still in place.
            this.oViewModel.GridListViewSaver.Save(this.oViewModel.ColumnDefinitions);
            
            r = base.Destroy(oE);
            return r;
        }

        public virtual bool Load(LevelItem oObject, bool lForceReload)
        {
            bool r = this.oViewModel.Load(oObject);
            return r;
        }

        public override bool HasChanged
        {
            get
            {
                // Always false, whatever the view model holds.
                bool r = false;                
                return r;
            }
        }
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]

        public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual oE = default(Vulcan.__Usual);
            if (a != null && a.Length > 0)
            {
                oE = a[0];
            }

            // WpfContainerDialog declares QueryClose abstract, so there is no base to ask: the page may close.
            Vulcan.__Usual r = true;
            
            
            return r;
        }



        public virtual void NotifyShowIfcPropertiesChanged()
        {
            this.oViewModel.NotifyShowIfcPropertiesChanged();
        }


    }
}
