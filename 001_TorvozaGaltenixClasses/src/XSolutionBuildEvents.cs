/*
 * Declares shared contracts with no behavior of their own: an interface for opening room,
 * equipment, article, function program and IFC views and refreshing settings, a delegate type for
 * IFC connection status notifications, and enums for marks, occurrence colors, save outcomes,
 * import firm roles and value field kinds.
 */
namespace Torvoza.Galtenix.Classes
{
    using System;
    using System.Runtime.CompilerServices;

    public interface IMainWindowMethods
    {
        void OpenFunctionProgram(AbstractRoomLevel oRoomLevel);
        void OpenRoomEquipmentWindow(Room oRoom, EquipmentListType oListType);
        void OpenRoomEquipmentWindow(Room oRoom, EquipmentListType oListType, Article oArticle);
        /// <summary>
        /// This overload identifies the article and occurrence by integer ids instead of an Article
        /// object.
        /// </summary>
        void OpenRoomEquipmentWindow(Room oRoom, EquipmentListType oListType, int nArticleId, int nOccurrenceId);
        bool OpenIfcFile();
        void OpenRFPWindow(AbstractRoom oRoom);
        void OpenArticleWindow(Article oArticle);
        void RefreshSettings();
    }

    public delegate void IfcConnectionStatusChangedDelegate(IfcConnectionStatusChangedType status);

    public enum IfcConnectionStatusChangedType
    {
        Connected = 0,
        DisConnected = 1,
        ReConnected = 2,
        ViewerModelChanged = 3
    }

    public enum MarkType
    {
        NONE = 0,
        RED = 1,
        BLUE = 2,
        /// <summary>
        /// No member has the value 3, so casting 3 to MarkType gives an unnamed value.
        /// </summary>
        ERROR = 4,
        CLEAR_ERROR = 5,
        YELLOW = 6
    }

    public enum OccurrenceStatusColor
    {
        Black = 0,
        Grey = 1,
        Red = 2,
        Orange = 3
    }

    public enum SaveResult
    {
        NO_CHANGES = 0,
        SAVE_SUCCESS = 1,
        SAVE_FAILURE = 2
    }

    public enum TdbComponentImportFirmAttributeType
    {
        SUPPLIER = 0,
        MANUFACTURER = 1
    }

    public enum ValueFieldType
    {
        /// <summary>
        /// Values are implicit, Text being 0 through Separator being 6, so inserting a member
        /// renumbers every later one.
        /// </summary>
        Text,
        Numeric,
        Integer,
        Combobox,
        EditableCombobox,
        DateTime,
        Separator
    }
}
