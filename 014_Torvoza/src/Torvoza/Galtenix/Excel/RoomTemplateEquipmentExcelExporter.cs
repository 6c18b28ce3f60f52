/*
 * Sets up room equipment export for templates. The base TemplateEquipmentExcelExporter receives a
 * StandardRoomExcelExporter as its room exporter, and the constructor fixes the title, the sort
 * keys on ao columns, the default columns and the exporter type.
 */
using Vulcan;
using Vulcan.Windows.Forms;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Language;
using SQLQuery = global::SQLQuery;

namespace Torvoza.Galtenix.Excel
{
	public class RoomTemplateEquipmentExcelExporter : TemplateEquipmentExcelExporter
	{

		public RoomTemplateEquipmentExcelExporter(Project oProject, IExcelWrapper oExcel, WindowCache oDynDataCache)
			: base(oProject, oExcel, oDynDataCache, new StandardRoomExcelExporter(oProject, oExcel))
		{
			cTitle = Language.Language.GetLang("LANG_EQUIPMENT_IN_ROOM");

			aOrderKeys = new __Array("r.room_func_no", "article.article_func_no", "ao.quantity_id");

			oExporterType = ExporterType.RoomTemplateEquipment;

			DEFAULT_INCLUDED_COLUMNS = new[] { "ao.quantity_id", "room_func_no", "room_name", "article_func_no", "article.name", "article.price", "ao.gross", "ao.net" };
			
			lDynDataAttributesBuilt = true;

		}
	}
}
