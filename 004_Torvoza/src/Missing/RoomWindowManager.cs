using System;
using System.Diagnostics;
using System.ServiceModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.WCF;
using Vulcan;

namespace ixlaVik
{
    /// <summary>
    /// The client's side of the named pipe the Revit and ArchiCAD plug-ins call
    /// (net.pipe://localhost/galteNix/BaseClient/RoomWindowManager, contract IModelToDbWcfProxy):
    /// opens the room data sheet, the equipment window or the article window asked for in the
    /// project window of this client. The project window hosts it once the user has logged in
    /// (ProjectWindow.StartWcfService). The calls arrive on a WCF thread and are run on the
    /// window's thread; each answers the process id of the client, so the plug-in can bring its
    /// window to the front, and a message for the user when nothing was opened.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, UseSynchronizationContext = false)]
    public class RoomWindowManager : IModelToDbWcfProxy
    {
        public const string BaseAddress = "net.pipe://localhost/galteNix/BaseClient";
        public const string EndpointName = "RoomWindowManager";

        private readonly ProjectWindow oProjectWindow;

        public RoomWindowManager(ProjectWindow oProjectWindow)
        {
            this.oProjectWindow = oProjectWindow;
        }

        private Project Project
        {
            get { return oProjectWindow.Project; }
        }

        public bool TryOpenRDSByRoomId(int roomId, out int processId, out string errMsg)
        {
            return _Run(out processId, out errMsg, () =>
            {
                Room oRoom = _Room(roomId);
                if (oRoom == null) return Language.GetLang("LANG_ROOM_NOT_FOUND");
                oProjectWindow.OpenRFPWindow(oRoom);
                return null;
            });
        }

        public bool TryOpenRDSByStandardRoomId(int roomId, out int processId, out string errMsg)
        {
            return _Run(out processId, out errMsg, () =>
            {
                // Standard rooms are shared by the projects (their rows carry no project).
                StandardRoom oRoom = new StandardRoom(roomId, Project, false);
                if (!oRoom.Load(null))
                    return Language.GetLang("LANG_ROOM_NOT_FOUND");
                oProjectWindow.OpenRFPWindow(oRoom);
                return null;
            });
        }

        public bool OpenEquipmentWindowAndSelectOccurrences(int roomId, int equipmentListId, int articleId, out int processId, out string errMsg)
        {
            return _Run(out processId, out errMsg, () =>
            {
                Room oRoom = _Room(roomId);
                if (oRoom == null) return Language.GetLang("LANG_ROOM_NOT_FOUND");
                EquipmentListType oListType = Project.RoomPreferencesManager.EquipmentListTypeByID(equipmentListId);
                if (oListType == null) return "The equipment list is not available to you in this project";
                oProjectWindow.OpenRoomEquipmentWindow(oRoom, oListType, new Article(articleId, Project));
                return null;
            });
        }

        public bool OpenEquipmentWindowAndSelectOccurrence(int roomId, int equipmentListId, int articleId, int occurrenceId, out int processId, out string errMsg)
        {
            return _Run(out processId, out errMsg, () =>
            {
                Room oRoom = _Room(roomId);
                if (oRoom == null) return Language.GetLang("LANG_ROOM_NOT_FOUND");
                EquipmentListType oListType = Project.RoomPreferencesManager.EquipmentListTypeByID(equipmentListId);
                if (oListType == null) return "The equipment list is not available to you in this project";
                oProjectWindow.OpenRoomEquipmentWindow(oRoom, oListType, articleId, occurrenceId);
                return null;
            });
        }

        public bool OpenEquipmentWindow(int roomId, int equipmentListId, out int processId, out string errMsg)
        {
            return _Run(out processId, out errMsg, () =>
            {
                Room oRoom = _Room(roomId);
                if (oRoom == null) return Language.GetLang("LANG_ROOM_NOT_FOUND");
                EquipmentListType oListType = Project.RoomPreferencesManager.EquipmentListTypeByID(equipmentListId);
                if (oListType == null) return "The equipment list is not available to you in this project";
                oProjectWindow.OpenRoomEquipmentWindow(oRoom, oListType);
                return null;
            });
        }

        public bool OpenFFETypeWindow(int articleId, out int processId, out string errMsg)
        {
            return _Run(out processId, out errMsg, () =>
            {
                Article oArticle = new Article(articleId, Project);
                if (!oArticle.Load(null)) return Language.GetLang("LANG_ARTICLE_NOT_FOUND");
                oProjectWindow.OpenArticleWindow(oArticle);
                return null;
            });
        }

        /// <summary>
        /// Runs oOpen on the project window's thread; it answers null when the window was opened,
        /// else the message for the user. An error while opening is told to the caller.
        /// </summary>
        private bool _Run(out int processId, out string errMsg, Func<string> oOpen)
        {
            processId = Process.GetCurrentProcess().Id;
            string cError;
            try
            {
                System.Windows.Forms.Form oForm = oProjectWindow.Form;
                if (oForm == null || oForm.IsDisposed)
                {
                    cError = "galteNix is closing";
                }
                else
                {
                    cError = oForm.InvokeRequired ? (string)oForm.Invoke(oOpen) : oOpen();
                }
            }
            catch (Exception oException)
            {
                cError = oException.Message;
            }
            errMsg = cError ?? "";
            return cError == null;
        }

        /// <summary>The room with the id if it belongs to the open project, else null.</summary>
        private Room _Room(int nRoomId)
        {
            if (!_Exists("SELECT r.id FROM room r JOIN room_function_structure f ON (r.level=f.id) WHERE r.id=? AND f.project_id=?", nRoomId))
                return null;
            Room oRoom = new Room(nRoomId, Project);
            return oRoom.Load(null) ? oRoom : null;
        }

        private bool _Exists(string cSelect, int nId)
        {
            SQLQuery oQuery = new SQLQuery(Project.Connection, cSelect, new __Array(new __Usual[] { nId, Project.Number }));
            bool lFound = oQuery.Success && !oQuery.EOF;
            oQuery.Close();
            return lFound;
        }
    }
}
