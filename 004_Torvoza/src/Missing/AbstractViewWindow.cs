using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace Torvoza.Galtenix.GUI
{
    /// <summary>
    /// A module window with a level tree beside a list (the articles module): the tree tells it
    /// when it gets the focus (TreeWindowGotFocus), so the window knows whether its commands act
    /// on the selected level or on the selected list rows (TreeWindowHasFocus). (oOwner, oProject)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class AbstractViewWindow : FixedSplitWindow
    {
        protected Project oProject;
        protected bool lTreeWindowHasFocus;

        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public AbstractViewWindow(params __Usual[] a) : base(a)
        {
            oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        }

        /// <summary>Whether the tree had the focus last (else the list).</summary>
        public virtual bool TreeWindowHasFocus
        {
            get { return lTreeWindowHasFocus; }
        }

        /// <summary>The level tree got the focus.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void TreeWindowGotFocus(params __Usual[] a)
        {
            lTreeWindowHasFocus = true;
        }
    }
}
