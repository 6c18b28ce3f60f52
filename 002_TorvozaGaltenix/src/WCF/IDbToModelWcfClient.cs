using System.ServiceModel;

namespace Torvoza.Galtenix.WCF
{
    /// <summary>
    /// Caller-side counterpart of the proxy contract: same selection calls without the success flag
    /// or error message, plus a check for a single running CAD instance.
    /// </summary>
    public interface IDbToModelWcfClient
    {
        /// <summary>
        /// Lets callers ask whether exactly one CAD instance is running before sending a selection
        /// request.
        /// </summary>
        bool SingleCadInstanceIsRunning();

        /// <summary>
        /// Sets the current selected room for the CAD
        /// </summary>
        /// <param name="roomId">the id of the room to be selected</param>
        void SelectRoomById(int roomId);

        /// <summary>
        /// Sets the current selected occurrence for the CAD
        /// </summary>
        /// <param name="roomId">the id of the room to be selected</param>
        /// <param name="articleId">the id of the article to be selected</param>
        void SelectOccurrenceByRoomAndArticle(int roomId, int articleId);

        /// <summary>
        /// Sets the current selected equipment for the CAD
        /// </summary>
        /// <param name="roomId">the id of the room to be selected</param>
        /// <param name="articleId">the id of the article to be selected</param>
        /// <param name="quantityId">the id of the equipment to be selected</param>
        void SelectOccurrenceByQuantityId(int roomId, int articleId, int quantityId);
    }

    /// <summary>
    /// WCF contract for the CAD side; unlike the client interface, each call returns success and
    /// fills errMsg with a message for the user, since exceptions do not cross the process boundary
    /// as plain values.
    /// </summary>
    [ServiceContract]
    public interface IDbToModelWcfProxy
    {
        /// <summary>
        /// Sets the current selected room for the CAD
        /// </summary>
        /// <param name="roomId">the id of the room to be selected</param>
        /// <param name="errMsg">Error message to be shown to user</param>
        [OperationContract]
        bool SelectRoomById(int roomId, out string errMsg);

        /// <summary>
        /// Sets the current selected occurrence for the CAD
        /// </summary>
        /// <param name="roomId">the id of the room to be selected</param>
        /// <param name="articleId">the id of the article to be selected</param>
        /// <param name="errMsg">Error message to be shown to user</param>
        [OperationContract]
        bool SelectOccurrenceByRoomAndArticle(int roomId, int articleId, out string errMsg);

        /// <summary>
        /// Sets the current selected equipment for the CAD
        /// </summary>
        /// <param name="roomId">the id of the room to be selected</param>
        /// <param name="articleId">the id of the article to be selected</param>
        /// <param name="quantityId">the id of the equipment to be selected</param>
        /// <param name="errMsg">Error message to be shown to user</param>
        [OperationContract]
        bool SelectOccurrenceByQuantityId(int roomId, int articleId, int quantityId, out string errMsg);
    }
}
