/*
 * Creates a Close push button and a Save push button on an owner window, placed from the right
 * edge of the owner's canvas, and lets callers show or hide them later. The constructor builds and
 * shows both buttons, and the Hide and Show methods act only on the buttons it stored.
 */
namespace Torvoza.Galtenix.Library {
	using System.Drawing;
	using System.Windows.Forms;
	using Vulcan.VO;
	using Vulcan;
	using VulcanRTFuncs;
	using Torvoza.Galtenix.Language; 

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class ButtonDrawer
    {
        protected PushButton oSaveButton;
        protected PushButton oCloseButton;
        public virtual void HideCloseButton()
        {
            oCloseButton.Hide();
            return;
        }

        public virtual void ShowSaveButton()
        {
            oSaveButton.Show();
            return;
        }

        public virtual void HideSaveButton()
        {
            oSaveButton.Hide();
            return;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] {
                "oOwner"})]
        public ButtonDrawer(params __Usual[] __args__) 
        {
            // Arguments arrive Clipper-style, and only the first one, the owner, is read. If no
            // argument is given, the owner stays an empty usual.
            __Usual oOwner = default(__Usual);
            if ((__args__ != null && __args__.Length > 0)){
                oOwner = __args__[0];
            }
            // The canvas width is read late-bound through CanvasArea.Width. With a width of 600,
            // Close sits at x 480 and Save at x 360, both 100 wide at y 9, which leaves a 20-pixel
            // gap between them.
            oCloseButton = new PushButton(oOwner, -1, (new Vulcan.VO.Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oOwner), "CanvasArea")), "Width") - 120, 9)), new Dimension(100, 20));
            oCloseButton.HyperLabel = new HyperLabel(new __Symbol("ENDWINDOW"), Language.GetLang("LANG_CLOSE"));
            oCloseButton.OwnerAlignment = 20608u;
            oCloseButton.Show();
            oSaveButton = new PushButton(oOwner, -1, (new Vulcan.VO.Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oOwner), "CanvasArea")), "Width") - 240, 9)), new Dimension(100, 20));
            oSaveButton.HyperLabel = new HyperLabel(new __Symbol("SAVE"), Language.GetLang("LANG_SAVE"));
            oSaveButton.OwnerAlignment = 20608u;
            oSaveButton.Show();
        }
    }
}
