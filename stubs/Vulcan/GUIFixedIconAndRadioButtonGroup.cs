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

    /// <summary>A group box holding radio buttons (VO RadioButtonGroup): TextValue is the caption of the pressed
    /// button lying inside the group's frame (VO groups the owner's buttons by position).</summary>
    public class RadioButtonGroup : GroupBox
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "cText" })]
        public RadioButtonGroup(params __Usual[] a) : base(a) { }
        public override string TextValue
        {
            get
            {
                SWF.Control oParent = __Surface.Parent;
                if (oParent != null)
                    foreach (SWF.Control oControl in oParent.Controls)
                    {
                        SWF.RadioButton oButton = oControl as SWF.RadioButton;
                        if (oButton != null && oButton.Checked && __Surface.Bounds.Contains(oButton.Bounds))
                            return oButton.Text;
                    }
                return "";
            }
            set { base.TextValue = value; }
        }
    }
}
