// Stand-in for the native ArchiCAD add-on (host program): a short example run. It creates
// GaltenixHandler through IGaltenixHandler, registers the callbacks of a small model (three zones
// and two objects), logs in to the database, synchronizes the zones with the rooms of project 1,
// and lets the handler select a zone through the idle command queue.
// Usage: mono ArchiCAD.exe ["Host=localhost;Port=5432;Database=galtenix;Username=galtenix_admin;Password=galtenix"]
//        (default: env GALTENIX_TEST_DB, else the line above)
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.ViewModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Library;

namespace ArchiCAD
{
    public static class Program
    {
        public const string DefaultDb = "Host=localhost;Port=5432;Database=galtenix;Username=galtenix_admin;Password=galtenix";

        public static int Main(string[] args)
        {
            string db = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GALTENIX_TEST_DB") ?? DefaultDb;
            using (var addOn = ArchiCADAddOn.SampleModel())
            {
                IGaltenixHandler handler = new GaltenixHandler();
                addOn.Register(handler);
                handler.StartWcfService();
                try
                {
                    CSProject project = LogIn(db);
                    Console.WriteLine("Logged in to {0} as {1}, project {2}", project.RawConnection.Database, project.User.UserName, project.Name);

                    Console.WriteLine(SyncZones(handler, addOn, true));

                    // The desktop client asks (over the pipe) to show room of the first zone;
                    // the add-on runs the queued command on idle.
                    var zone = addOn.Zones[0];
                    if (WcfService.GetInstance(handler).SelectRoomById(int.Parse(zone.Params["__ZONE_USERDATA__"]), out string err)
                        && addOn.RunIdleCommands(handler, out err) > 0)
                        Console.WriteLine("Selected in the model: " + string.Join(", ", addOn.Selection));
                    else
                        Console.WriteLine("Select room failed: " + err);
                    return 0;
                }
                finally
                {
                    handler.StopWcfService();
                }
            }
        }

        /// <summary>
        /// Logs in the way the login dialog does (LoginViewModel.Connect): database connection,
        /// the user's row with its rights, project 1; and makes it the current project.
        /// </summary>
        public static CSProject LogIn(string connectionString)
        {
            var db = new NpgsqlConnectionStringBuilder(connectionString);
            var connection = new cSQLConnection();
            if (!connection.ConnectAllParams("ArchiCADAddOn", db.Username, db.Password, db.Host + ":" + db.Port, db.Database))
                throw new InvalidOperationException(connection.Error.Message);
            CSUser user;
            using (var command = new NpgsqlCommand("SELECT * FROM users WHERE username = :username", connection.Connection))
            {
                command.Parameters.AddWithValue("username", db.Username);
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        throw new InvalidOperationException("You have no access to this database.");
                    user = new CSUser((string) reader["username"], (int) reader["administrator_rights"], (int) reader["room_rights"],
                                      (int) reader["equipment_rights"], (int) reader["tender_rights"], (int) reader["room_surface_treatment_rights"],
                                      (int) reader["tdb_rights"], (int) reader["consignation_rights"], (int) reader["its_rights"],
                                      (int) reader["condition_rights"], (int) reader["modelstore_rights"], DBUtil.ToString(reader["email"]),
                                      DBUtil.ToString(reader["first_name"]), DBUtil.ToString(reader["last_name"]), db.Password);
                }
            }
            var project = new CSProject(user, string.Empty, "1", "Project 1", new CsAppData(connection, db.Host, db.Database));
            CSProject.CurrentInstance = project;
            return project;
        }

        /// <summary>
        /// Synchronizes all zones of the model with the rooms, as the zone sync dialog does: where
        /// WPF exists (Windows) through SyncZonesViewModel, under Mono through the classes under it
        /// (configuration, ACSyncManager, the handler's callbacks) in the same steps.
        /// </summary>
        public static string SyncZones(IGaltenixHandler handler, ArchiCADAddOn addOn, bool updateRooms)
        {
            AttributeConfiguration config = handler.GetCurrentRoomConfiguration();
            var callbackHandler = addOn.CallbackHandler;
            var attributeManager = new AcExternalRoomAttributeManager(addOn.ZoneParametersCallback);
            if (Type.GetType("Mono.Runtime") == null)
                return SyncZonesInViewModel(config, attributeManager, callbackHandler, updateRooms);

            var syncManager = new ACSyncManager<AcZoneItem, Room>(config);
            IList<Room> rooms = CSProject.CurrentInstance.RoomBuilder.GetItems(config.AllGaltenixAttributes, (DbFilter) null);
            AcZoneItem[] zones = callbackHandler.GetZones(GetZoneOption.AllInProject, config.ExternalAttributeKeyDefinition);
            var match = syncManager.SyncMatch(rooms, zones.Where(z => z.IsEditable), false);
            foreach (var linked in match.Linked)
                syncManager.SyncItemData(linked.GaltenixItem, linked.ExternalElement, linked.ExternalElements, updateRooms, false, false, null, null);
            return string.Format("Synchronization completed.\n\n{0} zones were synchronized, {1} zones are not linked, {2} rooms are not in the model.",
                                 match.Linked.Count, match.AllOnlyExternalApplication.Count, match.AllOnlyGaltenix.Count);
        }

        static string SyncZonesInViewModel(AttributeConfiguration config, IExternalAttributeManager attributeManager, ACCallbackHandler callbackHandler, bool updateRooms)
        {
            var viewModel = new SyncZonesViewModel(config, attributeManager, callbackHandler) { UpdateGaltenixItems = updateRooms };
            viewModel.SynchronizeCommand.Execute(null);
            return viewModel.Result;
        }
    }
}
