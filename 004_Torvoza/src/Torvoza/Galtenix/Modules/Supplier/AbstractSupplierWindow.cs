/*
 * Extends detail-window saving so a contact container is saved along with the supplier details.
 */
using System.Runtime.InteropServices;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Library;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Modules.Supplier {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class AbstractSupplierWindow : DBItemDetailWindow {
        protected GUIElementDBItemContainer oContactContainer;

        [ClipperCallingConvention(new string[] { })]
        public override bool Save(params __Usual[] a) {
            // The contact container is saved before the base Save; its result is ignored and only
            // the base result is returned.
            oContactContainer.Save();
            bool u = base.Save();
            return u;
        }
    }
}
