using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace Torvoza.Galtenix.GUI
{
    /// <summary>
    /// A yellow note on a window (room or article note): a multi-line edit on a yellow ground at
    /// oPoint with oDimension; an edit marks it changed (lEditChanged). The kinds load and save
    /// their item's note. (oOwner, oPoint, oDimension)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class YellowLabelWindow : CustomControl
    {
        protected MultiLineEdit oMLE;
        protected bool lEditChanged;

        [ClipperCallingConvention(new string[] { "oOwner", "oPoint", "oDimension" })]
        public YellowLabelWindow(params __Usual[] a) : base(new __Usual[]
        {
            a != null && a.Length > 0 ? a[0] : __Usual._NIL, -1,
            a != null && a.Length > 1 ? a[1] : __Usual._NIL,
            a != null && a.Length > 2 ? a[2] : __Usual._NIL
        })
        {
            this.Surface.BackColor = System.Drawing.Color.LightYellow;
            oMLE = new MultiLineEdit(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL, -1 });
            oMLE.Surface.Parent = this.Surface;
            oMLE.Surface.Dock = System.Windows.Forms.DockStyle.Fill;
            oMLE.Surface.BackColor = System.Drawing.Color.LightYellow;
            oMLE.Surface.TextChanged += (s, e) => lEditChanged = true;
        }

        /// <summary>Whether the note was edited since it was shown.</summary>
        public virtual bool HasChanged
        {
            get { return lEditChanged; }
        }

        /// <summary>Saves the note; the kinds write it to their item (nothing to save here).</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual __Usual Save(params __Usual[] a)
        {
            return false;
        }

        /// <summary>Asked before the owner closes; the kinds offer to save a changed note.</summary>
        [ClipperCallingConvention(new string[] { "oEvent" })]
        public virtual __Usual QueryClose(params __Usual[] a)
        {
            return true;
        }

        /// <summary>The note's place in its owner's canvas (VO coordinates, from the bottom left).</summary>
        public virtual Point Origin
        {
            get
            {
                int nHeight = this.Surface.Parent == null ? this.Surface.Height : this.Surface.Parent.ClientSize.Height;
                return new Point(this.Surface.Left, nHeight - this.Surface.Bottom);
            }
            set
            {
                int nHeight = this.Surface.Parent == null ? 0 : this.Surface.Parent.ClientSize.Height;
                this.Surface.Location = new System.Drawing.Point((int)value.X, Math.Max(0, nHeight - (int)value.Y - this.Surface.Height));
            }
        }
    }
}
