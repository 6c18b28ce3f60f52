/*
 * Configures the equipment exporter for item templates. It hands the base a new
 * ItemTemplateExcelExporter as its inner exporter, then sets the title, sort keys, exporter type
 * and default columns.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Language;
using Vulcan;

namespace Torvoza.Galtenix.Excel
{
    /// <summary>
    /// ItemTemplateEquipmentExcelExporter extends TemplateEquipmentExcelExporter to export equipment data for item templates.
    /// </summary>
    public class ItemTemplateEquipmentExcelExporter : TemplateEquipmentExcelExporter
    {
        public ItemTemplateEquipmentExcelExporter(Project oProject, IExcelWrapper oExcel, WindowCache oDynDataCache)
            : base(oProject, oExcel, oDynDataCache, new ItemTemplateExcelExporter(oProject, oExcel))
        {
            cTitle = Language.Language.GetLang("LANG_EQUIPMENT_IN_ITEM_TEMPLATE");
            // Rows are sorted by room function number, then by article function number, then by
            // quantity id.
            aOrderKeys = new __Array(new __Usual[] { "r.room_func_no", "article.article_func_no", "ao.quantity_id" });
            oExporterType = ExporterType.ItemTemplateEquipment;
            DEFAULT_INCLUDED_COLUMNS = new[] { "ao.quantity_id", "room_func_no", "room_name", "article_func_no", "article.name", "article.price", "ao.gross", "ao.net" };
            // Set to true at construction instead of being left for the base to build later.
            lDynDataAttributesBuilt = true;
        }
    }
}
