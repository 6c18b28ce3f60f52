// Stand-in for the Vulcan VO GUI class library (VulcanVOGUIClasses; outside library no registry
// serves), third part: FixedIcon (a control showing an icon). Thin wrapper over WinForms.
using SWF = System.Windows.Forms;
using Vulcan.Internal;

namespace Vulcan.VO
{
    public class FixedIcon : Control
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "oIcon" })]
        public FixedIcon(params __Usual[] a) : base(a)
        {
            if (a != null && a.Length > 4) SetIcon(a[4]);
        }
        protected override SWF.Control CreateSurface() { return new SWF.PictureBox { SizeMode = SWF.PictureBoxSizeMode.CenterImage }; }
        /// <summary>Shows the icon (a VO Icon); returns the one shown before.</summary>
        public virtual __Usual SetIcon(__Usual oIcon)
        {
            __Usual old = _icon == null ? __Usual._NIL : new __Usual(_icon);
            _icon = __Usual.ToObject(oIcon) as Icon;
            ((SWF.PictureBox)__Surface).Image = _icon == null || _icon.Value == null ? null : _icon.Value.ToBitmap();
            return old;
        }
        private Icon _icon;
    }
}
