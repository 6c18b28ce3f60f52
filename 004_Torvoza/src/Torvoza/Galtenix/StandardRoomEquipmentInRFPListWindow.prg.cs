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
		[ClipperCallingConvention(new string[] { })]
		public override void AddSpecialColumn(params __Usual[] a)
		{
			String cSQL;
			// {0} is replaced by the table alias; the four placeholders pick one dynamic field per
			// column.
			cSQL = "article_data {0} ON (a.article_id={0}.article_id AND {0}.flag_no=? AND {0}.group_no=? AND {0}.group_element_no=? AND {0}.field_no=?)";
			// "ad" is the alias for the joined article_data table and GETDYNDATA the symbol used
			// to read each value.
			__Array aColumns = DynamicDBRecordColumnBuilder.Build(oProject.ArticleTypeWindowCache, cSQL, new __Symbol("GETDYNDATA"), "ad");
			oListWindow.AddColumns(aColumns);
		}
	}
}
