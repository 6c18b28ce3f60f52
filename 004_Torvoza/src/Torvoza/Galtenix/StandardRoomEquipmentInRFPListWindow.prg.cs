/*
 * Provides the equipment tab of a standard room's requirements. Only the owner and project
 * arguments reach the base class, and the third argument is dropped.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class StandardRoomEquipmentInRFPListWindow : AbstractRoomEquipmentInRFPListWindow
	{
		/// <summary>The equipment tab of a template's requirements (oOwner, oProject, oEventHandler as RoomEquipmentInRFPListWindow; the template window passes false).</summary>
		[ClipperCallingConvention(new string[] { "oOwner", "oProject", "oEventHandler" })]
		public StandardRoomEquipmentInRFPListWindow(params __Usual[] a)
			: base(a != null && a.Length > 0 ? a[0] : __Usual._NIL, a != null && a.Length > 1 ? a[1] : __Usual._NIL)
		{
		}

		/// <summary>
		/// The join template links article_data to the article through four parameterised keys. The
		/// builder combines it with the article type window cache, the GETDYNDATA symbol and "ad"
		/// to make the columns added to the list.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override void AddSpecialColumn(params __Usual[] a)
		{
			String cSQL;
			cSQL = "article_data {0} ON (a.article_id={0}.article_id AND {0}.flag_no=? AND {0}.group_no=? AND {0}.group_element_no=? AND {0}.field_no=?)";
			__Array aColumns = DynamicDBRecordColumnBuilder.Build(oProject.ArticleTypeWindowCache, cSQL, new __Symbol("GETDYNDATA"), "ad");
			oListWindow.AddColumns(aColumns);
		}
	}
}
