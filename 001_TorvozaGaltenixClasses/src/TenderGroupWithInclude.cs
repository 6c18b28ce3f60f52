/*
 * A TenderGroup with an Include flag that TenderGroupAdminLevelItemFactory fills from its query.
 * The constructor passes the id, name and project straight to TenderGroup, and Include is a plain
 * stored value.
 */
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
	public class TenderGroupWithInclude : TenderGroup
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
		public TenderGroupWithInclude(params Vulcan.__Usual[] a) : base(a)
		{
		}

		protected bool lInclude;

		public virtual bool Include
		{
			get
			{
				bool result = this.lInclude;
				return result;
			}
			set
			{
				this.lInclude = value;
			}
		}
	}
}
