/*
 * Reconfigures the inherited article exporter for offered articles: the constructor swaps in its
 * own dynamic-data SQL strings, two index column names and a disabled unique-index flag, then tags
 * the exporter with the offered-article type.
 */
namespace Torvoza.Galtenix.Excel
{
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Classes.Excel;

    using Vulcan;

    public class OfferedArticleExcelExporter: ArticleExcelExporter
    {
        
        /// <summary>
        /// Constructor </summary>
        public OfferedArticleExcelExporter(Project oProject, IExcelWrapper oExcel):
            base(oProject, oExcel)
        {
            cQueryCreateFlatDynGUI     = "SELECT create_flat_temp_table(?, 'article_field', 'a', 2)";
            cQueryFillDynGuiFunc       = "fill_flat_offered_article_temp_table(id, ?, ?) ";
            this.aDynDataIndexColumnNames = new __Array(new __Usual[] { "id", "id2" });
            lCreateUniqueIndexOnDynDataTable = false;

            // The ExporterType property returns this value, which the base class documents as the
            // key for fetching the export configuration.
            this.oExporterType = ExporterType.OFFERED_ARTICLE_WITH_DYNAMIC_GUI;
        }
    }
}
