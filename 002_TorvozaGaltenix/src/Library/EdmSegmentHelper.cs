using System;
using edmiNET;
using edmiNET.edmiCOM;

namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// Opens the model store's model and puts IFC files into it as segments.
    /// </summary>
    public static class EdmSegmentHelper
    {
        /// <summary>
        /// Logs in to the model server of the parameters and selects their workspace and model;
        /// throws an EdmException when the server refuses or the model does not exist.
        /// </summary>
        public static Model GetConnection(EDMModelStoreConnectionParameters parameters)
        {
            var query = new RemoteQuery();
            query.InitialiseForTCP(parameters.UserName, parameters.GroupName, parameters.Password, parameters.Port,
                parameters.HostName, "galteNix");
            CheckForErrors(query);
            query.Repository = parameters.SelectWorkSpace;
            CheckForErrors(query);
            query.Model = parameters.SelectModel;
            CheckForErrors(query);

            return new Model
                   {
                       Query = query,
                       Repository = parameters.SelectWorkSpace,
                       ModelName = parameters.SelectModel
                   };
        }

        /// <summary>
        /// Uploads the file as segment segmentName of the model; a segment of that name is replaced.
        /// message tells what happened. The segments of a model are kept in one container
        /// (containerName), which the model server names itself.
        /// </summary>
        public static bool UploadIfcSegment(Model model, string filePath, string segmentName, string containerName, ref string message)
        {
            return model.UploadSegment(filePath, segmentName, out message);
        }

        private static void CheckForErrors(edmiCOMapi api)
        {
            if (api.GetLastError != 0)
            {
                throw new EdmException(api);
            }
        }
    }
}
