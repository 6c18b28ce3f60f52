namespace Torvoza.Galtenix.Classes.Excel
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Values are explicit, so reordering members keeps each number stable.
    /// </summary>
    public enum ExportType
    {
        Agreement2Excel = 0,
        Article2Excel = 1,
        ExistingArticle2Excel = 2,
        ItemTemplateEquipment2Excel = 3,
        Offer2Excel = 4,
        Order2Excel = 5,
        Room2Excel = 6,
        RoomEquipment2Excel = 7,
        RoomFunction2Excel = 8,
        RoomSurfaceTreatment2Excel = 9,
        StandardRoom2Excel = 10,
        RoomTemplateEquipment2Excel = 11,
        Tender2Excel = 12,
        Tida2Excel = 13
    }

    /// <summary>
    /// This numbering differs from ExportType: for example Room2Excel is 6 but RoomRFP (the room exporter) is
    /// 9, so the two never convert by integer cast.
    /// </summary>
    public enum ExporterType
    {
        AgreementExcelExporter = 0,
        ArticleExporter = 1,
        EQUIPMENT = 2,
        ItemTemplateExcelExporter = 3,
        /// <summary>
        /// Item templates have two exporters while ExportType has only an equipment kind, so the
        /// mapping is not one to one.
        /// </summary>
        ItemTemplateEquipment = 4,
        OFFERED_ARTICLE_WITH_DYNAMIC_GUI = 5,
        OfferExcelExporter = 6,
        OrderExcelExporter = 7,
        RoomEquipment = 8,
        RoomRFP = 9,
        RoomFunction = 10,
        RoomSurfaceTreatment = 11,
        StandardRoom = 12,
        RoomTemplateEquipment = 13,
        TenderExcelExporter = 14,
        Tida = 15,
        /// <summary>Rooms without the room data sheet (RFP) columns; the exporters' default.</summary>
        Room = 16
    }
}
