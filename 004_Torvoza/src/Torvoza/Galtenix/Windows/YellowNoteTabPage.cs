/*
 * Tab page that edits the note of one group element node. DrawControls creates a multi-line edit,
 * LoadFromItem copies the node's note text into it, and Save writes the text back, saves the node
 * and asks the owner to refresh its tree item. Each edit notifies the owner with EDITED.
 * DrawControls must run before LoadFromItem, and LoadFromItem before Save.
 */
using Vulcan;
using Functions = VulcanRTFuncs.Functions;
using Vulcan.Windows;
using vo = Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Windows;
using Torvoza.Galtenix.Language;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Windows
{
    public class YellowNoteTabPage: TabDialogPage
    {

        protected Project oProject;
        protected GUIElementMultiLine oNoteGE;
        protected GroupElementCacheContainerLevel oGroupElementCacheLevel;

        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public YellowNoteTabPage(params __Usual[] a) : base(a) { oProject = a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null; }

        [ClipperCallingConvention(new string[] { })]
        public override void DrawControls(params Vulcan.__Usual[] uParams)
        {
            // A provisional size set before CanvasArea is read. The final size comes from the
            // drawer's bounding box.
            this.Size = new vo.Dimension(500, 50);

            // The canvas width less 10, so a 490-wide canvas gives 480.
            int nWidth = (int)Functions.IVarGet(this.CanvasArea, "Width") - 10;

            this.oNoteGE = new GUIElementMultiLine(new __Array(nWidth, 3), 2);
            this.oNoteGE.OwnerAlignment = 1152u;

            DrawerProperties oProp = new DrawerProperties();
            oProp.BorderLabel = Torvoza.Galtenix.Language.Language.GetLang("LANG_NOTE");
            oProp.DrawGroupLabelAsHeading = true;

            DynamicGUIDrawer oDrawer = new DynamicGUIDrawer(oProp);

            oDrawer.Add("", this.oNoteGE);
            vo.BoundingBox oBox = oDrawer.Draw(this, new vo.Point(5, Functions.IVarGet(this.CanvasArea, "Height")));

            this.Background = new vo.Brush(new vo.Color(7));
            this.Size = new vo.Dimension(oBox.Width, oBox.Height);

            vo.Control oControl = this.oNoteGE.Control;
            oControl.Background = new vo.Brush(new vo.Color(246, 250, 183));

        }

        public override bool LoadFromItem(GroupElementCacheContainerLevel oGroupElementCacheLevel)
        {
            // Guards against loading before DrawControls has created the edit.
            if (Functions.Empty(this.oNoteGE))
            {
                global::Library.Functions.DebugOutput("ERROR - note element is not created");
                return false;
            }

            this.oGroupElementCacheLevel = oGroupElementCacheLevel;

            // Reading Note creates the note through the room level on first access, so the node's
            // RoomLevelItem must already be set.
            this.oNoteGE.Value = this.oGroupElementCacheLevel.Note.Note;

            return true;
        }





        [ClipperCallingConvention(new string[] { })]
        public override __Usual EditChange(params Vulcan.__Usual[] uParams)
        {
            Functions.Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("EDITED"));

            __Usual ret = __Usual._NIL;

            return ret;

        }

        [ClipperCallingConvention(new string[] { })]
        public override bool Save(params __Usual[] uParams)
        {
            // Requires an earlier LoadFromItem, which sets oGroupElementCacheLevel.
            this.oGroupElementCacheLevel.Note.Note = (string)this.oNoteGE.Value;

            // The node writes the note only if it reports a change. A failed save returns false
            // without notifying the owner.
            if (!this.oGroupElementCacheLevel.Save())
                return false;

            // The owner is asked to redraw this node, whose tree icon changes with whether the
            // note has text.
            Functions.Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("UPDATETREELEVELITEM"), new __Usual(this.oGroupElementCacheLevel));

            return true;
        }






    }
}
