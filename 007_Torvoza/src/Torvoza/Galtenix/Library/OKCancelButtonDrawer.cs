/*
 * Places an OK and a Cancel push button side by side near the right edge of an owner window, and
 * lets callers enable or disable them afterwards. Both constructors go through DrawButtons, which
 * creates, labels, aligns and shows the two buttons. The first constructor takes the width from
 * the owner's canvas and uses y 9 with a fixed alignment, while the second takes all three values
 * from the caller.
 */
namespace Torvoza.Galtenix.Library {
	using System.Drawing;
	using System.Windows.Forms;
	using Vulcan.VO;
	using Vulcan;
	using VulcanRTFuncs;
	using Torvoza.Galtenix.Language; 

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class OKCancelButtonDrawer
    {
        protected PushButton oOKButton;
        protected PushButton oCancelButton;
        public virtual void DisableCancelButton()
        {
            oCancelButton.Disable();
            return;
        }

        public virtual void DisableOKButton()
        {
            oOKButton.Disable();
            return;
        }

        private void DrawButtons(Vulcan.VO.Window oOwner, int nOwnerAlignment, int nWindowWidth, int nY)
        {
            int dwOKStyle;
            int nPlusOne;
            int nPlusTwo;
            // A dialog owner gives the buttons 1 and 2 as the second constructor argument and
            // gives OK a different style value. Any other owner passes -1 for both buttons.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oOwner, "DIALOGWINDOW"))
            {
                dwOKStyle = 65537;
                nPlusOne = +1;
                nPlusTwo = +2;
            }
            else
            {
                dwOKStyle = 65536;
                nPlusOne = -1;
                nPlusTwo = -1;
            }
            // Positions count back from the given width: with 500, OK starts at 310 and Cancel at
            // 400, which gives two 80-wide buttons with a 10-pixel gap.
            oOKButton = new PushButton(oOwner, nPlusOne, (new Vulcan.VO.Point(nWindowWidth - 190, nY)), new Dimension(80, 20), "", dwOKStyle);
            oOKButton.HyperLabel = new HyperLabel(new __Symbol("OK"), Language.GetLang("LANG_OK"));
            oOKButton.OwnerAlignment = nOwnerAlignment;
            oOKButton.Show();
            oCancelButton = new PushButton(oOwner, nPlusTwo, (new Vulcan.VO.Point(nWindowWidth - 100, nY)), new Dimension(80, 20), "", 65536u);
            oCancelButton.HyperLabel = new HyperLabel(new __Symbol("CANCEL"), Language.GetLang("LANG_CANCEL"));
            oCancelButton.OwnerAlignment = nOwnerAlignment;
            oCancelButton.Show();
            return;
        }

        public virtual void EnableOKButton()
        {
            oOKButton.Enable();
            return;
        }

        public OKCancelButtonDrawer(Vulcan.VO.Window oOwner) 
        {
            this.DrawButtons(oOwner, 20608, (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oOwner.CanvasArea), "Width"), 9);
        }

        public OKCancelButtonDrawer(Vulcan.VO.Window oOwner, int nOwnerAlignment, int nWindowWidth, int nY) 
        {
            this.DrawButtons(oOwner, nOwnerAlignment, nWindowWidth, nY);
        }
    }
}
