/*
 * Gives each kind of item that can carry documents its own pair of database tables. Every class
 * passes its constructor arguments straight to FileRecord and overrides _InitTables. That override
 * fills four inherited fields: the file table, the file map table, the map columns that hold the
 * owner's key, and the matching key values, with columns and values paired by position. The owner
 * key is oItem.ID, except for projects, which use the project number, and offers, which use a
 * supplier and tender pair. A null owner yields key 0 in every column.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>A document of an article.</summary>
    public class ArticleFile : FileRecord
    {
        /// <summary>
        /// Late-bound constructor: the attribute lists the parameter names nId, oItem, oProject and
        /// lReadOnly in order, so a Clipper-style call can pass them by position in args, which go
        /// to FileRecord unchanged.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public ArticleFile(params __Usual[] args) : base(args)
        {
        }

        /// <summary>
        /// Typed form without lReadOnly; the base overload called here gets only the id, the owner
        /// item and the project.
        /// </summary>
        public ArticleFile(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        /// <summary>
        /// Same as the three-argument form, with lReadOnly also passed on to the base.
        /// </summary>
        public ArticleFile(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// Article documents use the article tables, with the owning article in the article_id
        /// column of the map.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "article_file";
            cFilesMapTable = "article_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "article_id" });
            // A missing item gives id 0 instead of reading oItem.ID; an article with ID 57 yields
            // the key array {57}.
            aFilesMapIds = new __Array(new __Usual[] { oItem == null ? 0 : oItem.ID });
        }
    }

    /// <summary>A document of a room.</summary>
    public class RoomFile : FileRecord
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public RoomFile(params __Usual[] args) : base(args)
        {
        }

        public RoomFile(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        public RoomFile(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// Room documents have their own file and map tables, keyed by room_id.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "room_file";
            cFilesMapTable = "room_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "room_id" });
            aFilesMapIds = new __Array(new __Usual[] { oItem == null ? 0 : oItem.ID });
        }
    }

    /// <summary>A document of a room template (standard room).</summary>
    public class StandardRoomFile : FileRecord
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public StandardRoomFile(params __Usual[] args) : base(args)
        {
        }

        public StandardRoomFile(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        public StandardRoomFile(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// Uses the same map column name, room_id, as RoomFile; only the separate standard_room
        /// tables keep template documents apart from room documents.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "standard_room_file";
            cFilesMapTable = "standard_room_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "room_id" });
            aFilesMapIds = new __Array(new __Usual[] { oItem == null ? 0 : oItem.ID });
        }
    }

    /// <summary>A document of the project (kept on the top item of the room levels).</summary>
    public class ProjectFile : FileRecord
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public ProjectFile(params __Usual[] args) : base(args)
        {
        }

        public ProjectFile(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        public ProjectFile(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// The key comes from the Project object, not from oItem, so for this record oItem plays no
        /// part in which documents are mapped.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "project_file";
            cFilesMapTable = "project_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "project_id" });
            // Val reads the number in the project's Number string and the cast makes it an int, so
            // Number "2041" gives key 2041; with no project the key is 0.
            aFilesMapIds = new __Array(new __Usual[] { oProject == null ? 0 : (int)VulcanRTFuncs.Functions.Val(oProject.Number) });
        }
    }

    /// <summary>A document of a room level (function structure).</summary>
    public class RoomLevelFile : FileRecord
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public RoomLevelFile(params __Usual[] args) : base(args)
        {
        }

        public RoomLevelFile(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        public RoomLevelFile(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// Room level documents live in the room function structure tables, with the owning level
        /// in level_id.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "room_function_structure_file";
            cFilesMapTable = "room_function_structure_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "level_id" });
            aFilesMapIds = new __Array(new __Usual[] { oItem == null ? 0 : oItem.ID });
        }
    }

    /// <summary>A document of an order.</summary>
    public class OrderFile : FileRecord
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public OrderFile(params __Usual[] args) : base(args)
        {
        }

        public OrderFile(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        public OrderFile(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// Order documents are keyed by order_id in the order tables.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "order_file";
            cFilesMapTable = "order_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "order_id" });
            aFilesMapIds = new __Array(new __Usual[] { oItem == null ? 0 : oItem.ID });
        }
    }

    /// <summary>A document of an offer; an offer is keyed by supplier and tender.</summary>
    public class OfferFile : FileRecord
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public OfferFile(params __Usual[] args) : base(args)
        {
        }

        public OfferFile(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        public OfferFile(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// The only record with a two-column key; supplier_id and tender_id must stay in the same
        /// order as the two ids set below.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "offer_file";
            cFilesMapTable = "offer_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "supplier_id", "tender_id" });
            // When given, oItem must be an Offer, because it is cast to read SupplierID and
            // TenderID; supplier 12 on tender 7 gives {12, 7}. With no item both columns get 0, so
            // the two arrays keep the same length.
            aFilesMapIds = oItem == null ? new __Array(new __Usual[] { 0, 0 }) : new __Array(new __Usual[] { ((Offer)oItem).SupplierID, ((Offer)oItem).TenderID });
        }
    }

    /// <summary>A document of an offered article.</summary>
    public class OfferedArticleFile : FileRecord
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public OfferedArticleFile(params __Usual[] args) : base(args)
        {
        }

        public OfferedArticleFile(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        public OfferedArticleFile(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// Offered article documents have their own tables, keyed by offered_article_id, apart from
        /// plain article documents.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "offered_article_file";
            cFilesMapTable = "offered_article_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "offered_article_id" });
            aFilesMapIds = new __Array(new __Usual[] { oItem == null ? 0 : oItem.ID });
        }
    }

    /// <summary>A document of an agreement.</summary>
    public class AgreementFile : FileRecord
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public AgreementFile(params __Usual[] args) : base(args)
        {
        }

        public AgreementFile(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        public AgreementFile(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// Agreement documents are keyed by agreement_id.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "agreement_file";
            cFilesMapTable = "agreement_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "agreement_id" });
            aFilesMapIds = new __Array(new __Usual[] { oItem == null ? 0 : oItem.ID });
        }
    }

    /// <summary>A document of a tender.</summary>
    public class TenderFile : FileRecord
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public TenderFile(params __Usual[] args) : base(args)
        {
        }

        public TenderFile(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        public TenderFile(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// Tender documents are keyed by tender_id, in tables separate from the offer tables that
        /// also use tender_id.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "tender_file";
            cFilesMapTable = "tender_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "tender_id" });
            aFilesMapIds = new __Array(new __Usual[] { oItem == null ? 0 : oItem.ID });
        }
    }

    /// <summary>A document of a tender group.</summary>
    public class TenderGroupFile : FileRecord
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public TenderGroupFile(params __Usual[] args) : base(args)
        {
        }

        public TenderGroupFile(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        public TenderGroupFile(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// Tender group documents are keyed by tendergroup_id.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "tendergroup_file";
            cFilesMapTable = "tendergroup_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "tendergroup_id" });
            aFilesMapIds = new __Array(new __Usual[] { oItem == null ? 0 : oItem.ID });
        }
    }

    /// <summary>A document of an existing article (existing equipment).</summary>
    public class ExistingArticleFile : FileRecord
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public ExistingArticleFile(params __Usual[] args) : base(args)
        {
        }

        public ExistingArticleFile(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        public ExistingArticleFile(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// The map column is equipment_id, not article_id, even though the class name speaks of an
        /// article.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "existing_article_file";
            cFilesMapTable = "existing_article_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "equipment_id" });
            aFilesMapIds = new __Array(new __Usual[] { oItem == null ? 0 : oItem.ID });
        }
    }

    /// <summary>A document of a Tdb system.</summary>
    public class TdbSystemFile : FileRecord
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public TdbSystemFile(params __Usual[] args) : base(args)
        {
        }

        public TdbSystemFile(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        public TdbSystemFile(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// All Tdb records share the one tdb_file table and tell owners apart only by map table;
        /// system documents map through system_id.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "tdb_file";
            cFilesMapTable = "tdb_system_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "system_id" });
            aFilesMapIds = new __Array(new __Usual[] { oItem == null ? 0 : oItem.ID });
        }
    }

    /// <summary>A document of a Tdb component.</summary>
    public class TdbFileComponent : FileRecord
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public TdbFileComponent(params __Usual[] args) : base(args)
        {
        }

        public TdbFileComponent(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        public TdbFileComponent(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// Component documents share tdb_file and map through component_id in the component map
        /// table.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "tdb_file";
            cFilesMapTable = "tdb_component_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "component_id" });
            aFilesMapIds = new __Array(new __Usual[] { oItem == null ? 0 : oItem.ID });
        }
    }

    /// <summary>A document of a Tdb standard component.</summary>
    public class TdbFileStandardComponent : FileRecord
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public TdbFileStandardComponent(params __Usual[] args) : base(args)
        {
        }

        public TdbFileStandardComponent(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        public TdbFileStandardComponent(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// Uses the same component_id column as TdbFileComponent, but its own standard component
        /// map table.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "tdb_file";
            cFilesMapTable = "tdb_standard_component_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "component_id" });
            aFilesMapIds = new __Array(new __Usual[] { oItem == null ? 0 : oItem.ID });
        }
    }

    /// <summary>A document put in a Tdb file folder; a component folder keeps its files in the component files map, any other folder in the system files map.</summary>
    public class TdbFolderFile : FileRecord
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
        public TdbFolderFile(params __Usual[] args) : base(args)
        {
        }

        public TdbFolderFile(__Usual nId, DBItem oItem, Project oProject) : base(nId, oItem, oProject)
        {
        }

        public TdbFolderFile(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId, oItem, oProject, lReadOnly)
        {
        }

        /// <summary>
        /// A folder's documents go into one of the two Tdb map tables, with the folder's ID in
        /// folder_id.
        /// </summary>
        protected override void _InitTables()
        {
            cFileTable = "tdb_file";
            // Chosen per instance from the owner: only a TdbFileFolder whose IsComponentFolder is
            // true selects the component map, and any other oItem, or null, selects the system
            // map.
            cFilesMapTable = (oItem is TdbFileFolder && ((TdbFileFolder)oItem).IsComponentFolder) ? "tdb_component_file_map" : "tdb_system_file_map";
            aFilesMapItemAttribs = new __Array(new __Usual[] { "folder_id" });
            aFilesMapIds = new __Array(new __Usual[] { oItem == null ? 0 : oItem.ID });
        }
    }

}
