using System.ServiceModel;

namespace Torvoza.Galtenix.WCF
{
    /// <summary>
    /// WCF contract for the database side, called by the CAD add-in. Every operation returns
    /// success, fills errMsg with a message for the user, and reports processId so the caller can
    /// tell which process handled the request.
    /// </summary>
    [ServiceContract]
    public interface IModelToDbWcfProxy
    {

        /// <summary>
        /// Opens the selected room in RDS and selects it.
        /// </summary>
        /// <param name="roomId">the id of the room to be opened</param>
        /// <param name="processId">the id of the process identified</param>
        /// <param name="errMsg">Error message to be shown to user</param>
        /// <returns>success</returns>
        [OperationContract]
        bool TryOpenRDSByRoomId(int roomId, out int processId, out string errMsg);

        /// <summary>
        /// Opens the selected standardroom in RDS and selects it.
        /// </summary>
        /// <param name="roomId">the id of the standardroom to be opened</param>
        /// <param name="processId">the id of the process identified</param>
        /// <param name="errMsg">Error message to be shown to user</param>
        /// <returns>success</returns>
        [OperationContract]
        bool TryOpenRDSByStandardRoomId(int roomId, out int processId, out string errMsg);

        /// <summary>
        /// Opens the selected equipmentlist in FFE and selects it.
        /// </summary>
        /// <param name="roomId">the id of the room to be opened</param>
        /// <param name="equipmentListId">the id of the equipment list to be opened</param>
        /// <param name="articleId">the id of the article to be selected</param>
        /// <param name="processId">the id of the process identified</param>
        /// <param name="errMsg">Error message to be shown to user</param>
        /// <returns>success</returns>
        [OperationContract]
        bool OpenEquipmentWindowAndSelectOccurrences(int roomId, int equipmentListId, int articleId, out int processId, out string errMsg);

        /// <summary>
        /// Opens the selected equipmentlist in RDS and selects it.
        /// </summary>
        /// <param name="roomId">the id of the room to be selected</param>
        /// <param name="equipmentListId">the id of the equipmentlist to be selected</param>
        /// <param name="articleId">the id of the article in the equipmentlist to be selected</param>
        /// <param name="occurrenceId">the id of the occurrence to be selected</param>
        /// <param name="processId">the id of the process identified</param>
        /// <param name="errMsg">Error message to be shown to user</param>
        [OperationContract]
        bool OpenEquipmentWindowAndSelectOccurrence(int roomId, int equipmentListId, int articleId, int occurrenceId, out int processId, out string errMsg);

        /// <summary>
        /// Opens the selected equipmentlist in RDS and selects it.
        /// </summary>
        /// <param name="roomId">the id of the room to be opened</param>
        /// <param name="equipmentListId">the id of the equipment list to be opened</param>
        /// <param name="processId">the id of the process identified</param>
        /// <param name="errMsg">Error message to be shown to user</param>
        /// <returns>success</returns>
        [OperationContract]
        bool OpenEquipmentWindow(int roomId, int equipmentListId, out int processId, out string errMsg);

        /// <summary>
        /// Opens the selected fffetype window in FFE
        /// </summary>
        /// <param name="articleId">the id of the article to be opened</param>
        /// <param name="processId">the id of the process identified</param>
        /// <param name="errMsg">Error message to be shown to user</param>
        /// <returns>success</returns>
        [OperationContract]
        bool OpenFFETypeWindow(int articleId, out int processId, out string errMsg);
    }
}
