using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Npgsql;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ImportRooms.Model;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
    /// <summary>
    /// Imports the model rooms that are not yet in galteNix: one row per function level of the
    /// project says which room attribute gives the room's level there (number, name or both); the
    /// preview groups the rooms by their levels (new levels are made where none matches) and Import
    /// creates the levels and rooms in the database and writes the rooms' keys and values.
    /// </summary>
    public class ImportRoomsViewModel : ViewModelBase
    {
        private readonly IRevitCommandData data;
        private readonly AttributeConfiguration roomAttributeConfiguration;
        private readonly CSProject project = CSProject.CurrentInstance;
        private readonly RoomFunctionLevelDefinition[] functionLevels;
        private readonly List<ImportRoom> rooms;

        public ImportRoomsViewModel(IRevitCommandData data, AttributeConfiguration roomAttributeConfiguration)
        {
            this.data = data;
            this.roomAttributeConfiguration = roomAttributeConfiguration;
            functionLevels = LoadFunctionLevels();
            Attributes = RevitExternalRoomAttributeManager.Create(data).GetAllExternalAttributeDefinitions().ToList();
            // The top level is read from the room number by default; the others start disabled.
            LevelAttributes = functionLevels.Select((level, i) => new FunctionLevelAttributeViewModel(level,
                Attributes.FirstOrDefault(a => a.Label == "Number") ?? Attributes.FirstOrDefault()) { IsEnabled = i == 0, IsOnTop = i == 0 }).ToList();

            var modelRooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);
            var dbRooms = project.RoomBuilder.GetItems(roomAttributeConfiguration.AllGaltenixAttributes);
            var match = new RevitSpatialElementSyncManager<Room>(roomAttributeConfiguration).SyncMatch(dbRooms, modelRooms, data);
            rooms = match.OnlyExternalApplication.Select(r => new ImportRoom(r, new IFunctionLevelAttributeContainer[0])).ToList();

            RefreshCommand = new DelegateCommand(o => Refresh());
            ImportCommand = new DelegateCommand(o => Import(), o => LevelsToBeImported.Any(l => l.RoomsToBeImported.Any()));
            CancelCommand = new DelegateCommand(o => { DialogResult = false; Close(); });
            Refresh();
        }

        public IList<IExternalAttributeDefinition> Attributes { get; private set; }
        public IList<FunctionLevelAttributeViewModel> LevelAttributes { get; private set; }
        public IEnumerable<ImportRoom> Rooms { get { return rooms; } }

        /// <summary>Levels in parent-first order with the rooms that go on each.</summary>
        public IList<ILevelToBeImported> LevelsToBeImported { get; private set; }

        public string Status { get; private set; }

        public DelegateCommand RefreshCommand { get; private set; }
        public DelegateCommand ImportCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }

        private RoomFunctionLevelDefinition[] LoadFunctionLevels()
        {
            var levels = new List<RoomFunctionLevelDefinition>();
            using (var command = new NpgsqlCommand("SELECT no, name FROM room_function_structure_name WHERE project_id = :pid ORDER BY no", project.RawConnection))
            {
                command.Parameters.AddWithValue("pid", int.Parse(project.Number));
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        levels.Add(new RoomFunctionLevelDefinition(Convert.ToInt32(reader[0]), reader[1].ToString()));
            }
            return levels.ToArray();
        }

        /// <summary>
        /// Each room goes on the deepest enabled level its attributes name, below the levels the
        /// higher rows name; levels found in galteNix (by number, else name) are used, others are new.
        /// </summary>
        private void Refresh()
        {
            var enabled = LevelAttributes.TakeWhile(l => l.IsEnabled).ToArray<IFunctionLevelAttributeContainer>();
            var graph = new RoomLevelsGraph(project.RoomLevelBuilder.GetAllItems());
            var finder = new FindRoomLevelGraphNodeHelper<RoomLevelGraphNode>(functionLevels, graph.RootLevelNodes, new VirtualNodeCreator());
            var roomsByLevel = new Dictionary<RoomLevelGraphNode, List<ImportRoom>>();
            var order = new List<RoomLevelGraphNode>();
            foreach (var room in rooms)
            {
                if (enabled.Length == 0) break;
                room.UpdateLevelPreviewInfo(enabled);
                GroupOfRoomsByLevel group = null;
                for (var i = 0; i < enabled.Length; i++)
                    group = new GroupOfRoomsByLevel(room.LevelDefinitions[i].Key, room.LevelDefinitions[i].Value,
                        i == enabled.Length - 1 ? new IImportedItem[] { room } : new IImportedItem[0], group);
                var node = finder.GetRoomLevelGraphNode(group);
                for (var parent = node; parent != null && !roomsByLevel.ContainsKey(parent); parent = parent.ParentLevelUnit)
                {
                    roomsByLevel.Add(parent, new List<ImportRoom>());
                    order.Add(parent);
                }
                roomsByLevel[node].Add(room);
            }
            LevelsToBeImported = order.OrderBy(n => n.LevelOfNesting)
                .Select(n => (ILevelToBeImported)new LevelToBeImported(n, roomsByLevel[n])).ToList();
            Status = string.Format("{0} rooms on {1} levels, {2} of them new", rooms.Count, LevelsToBeImported.Count, LevelsToBeImported.Count(l => l.LevelDefinition.IsVirtualNode));
            Notify(() => LevelsToBeImported);
            Notify(() => Status);
        }

        private void Import()
        {
            var importer = new RoomImporter(new CreateRoomInDbHelper(project), new CreateRoomLevelInDbHelper(project),
                new RevitSpatialElementSyncManager<SpatialDbItem>(roomAttributeConfiguration)) { Continue = () => true, OnNextStep = (step, steps) => { } };
            string errMsg;
            bool imported;
            using (var transaction = new Transaction(data.Document, "Import rooms to galteNix"))
            {
                transaction.Start();
                roomAttributeConfiguration.CreateInstanceSharedParameters(RevitExternalRoomAttributeManager.Create(data).Category, data.Document);
                imported = importer.ImportRooms(LevelsToBeImported, out errMsg);
                transaction.Commit();
            }
            TaskDialog.Show("Import rooms", string.Format("{0} levels and {1} rooms were created in galteNix.{2}",
                importer.ImportedLevelsCount, importer.ImportedRoomsCount, imported ? string.Empty : "\n" + errMsg));
            DialogResult = imported;
            Close();
        }

        private class LevelToBeImported : ILevelToBeImported
        {
            public LevelToBeImported(RoomLevelGraphNode level, IEnumerable<ImportRoom> rooms)
            {
                LevelDefinition = level;
                RoomsToBeImported = rooms;
            }

            public RoomLevelGraphNode LevelDefinition { get; private set; }
            public IEnumerable<ImportRoom> RoomsToBeImported { get; private set; }
        }
    }

    /// <summary>One function level row: which room attribute gives the level, and how it is read.</summary>
    public class FunctionLevelAttributeViewModel : ViewModelBase, IFunctionLevelAttributeSelector
    {
        public FunctionLevelAttributeViewModel(RoomFunctionLevelDefinition level, IExternalAttributeDefinition attribute)
        {
            Level = level;
            KeyAttribute = attribute;
            SeparateNumberAndNameMode = RoomLevelAttributeImportOptions.NumberOnly;
            NumberAndNameSeparator = " ";
        }

        public RoomFunctionLevelDefinition Level { get; private set; }
        public IExternalAttributeDefinition KeyAttribute { get; set; }
        public RoomLevelAttributeImportOptions SeparateNumberAndNameMode { get; set; }
        public string NumberAndNameSeparator { get; set; }
        public bool IsOnTop { get; set; }
        public bool IsEnabled { get; set; }

        public void SelectAnotherAttribute(IExternalAttributeDefinition attribute)
        {
            KeyAttribute = attribute;
            Notify(() => KeyAttribute);
        }
    }
}
