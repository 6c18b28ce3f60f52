using Torvoza.Galtenix.Classes.Item;
using Npgsql;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Classes {
    /// <summary>
    /// Equipment list types of the current project, held in a static cache together with their
    /// responsibility names.
    /// </summary>
    public class EquipmentListType {

        private static List<EquipmentListType> equipmentLists;
        private static CSProject project;

        public EquipmentListType(int id, string name, int position) {
            Id = id;
            Name = name;
            Position = position;
            Responsibilities = new List<string>();
        }

        /// <summary>
        /// Equipment list states of a room (Room.GetEquipmentType) that decide how equipment is
        /// added. SingleList is a room without a list of this type yet: as in the room manager and
        /// the occurrence creator (0 = not created), its own unique list is created before the
        /// first occurrence is saved.
        /// </summary>
        public static class ListType {
            public const Room.Type SingleList = Room.Type.NA;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public int Position { get; private set; }
        public IList<string> Responsibilities { get; private set; }

        /// <summary>
        /// The cache is reloaded when it has been cleared or when CSProject.CurrentInstance is a
        /// different project from the one it was loaded for. Results are ordered by position, then
        /// name.
        /// </summary>
        public static IList<EquipmentListType> GetAll() {
            if (equipmentLists == null || CSProject.CurrentInstance != project) {
                project = CSProject.CurrentInstance;
                var cmd = project.RawConnection.CreateCommand();
                cmd.CommandText =
                    "SELECT *, array(select responsibility " +
                        "FROM equipment_list_type_responsibility_map WHERE equipment_list_type_id=id) as resps " +
                    "FROM equipment_list_type ORDER BY position, name";

                using (var reader = cmd.ExecuteReader())
                {
                    // The new list is assigned only after the reader opens, so a failing query
                    // keeps the previous cache. The project field has already been switched at
                    // that point, though.
                    equipmentLists = new List<EquipmentListType>();
                    while (reader.Read())
                    {
                        equipmentLists.Add(new EquipmentListType(DBUtil.ToInt(reader["id"]), DBUtil.ToString(reader["name"]), DBUtil.ToInt(reader["position"])) {
                            Responsibilities = DBUtil.ToArray(reader["resps"]).ToList()
                        });
                    }
                }
            }
            return equipmentLists;
        }

        /// <summary>
        /// Forces the next GetAll call to reload, for example after list types or responsibilities
        /// have changed in the database.
        /// </summary>
        public static void Clear() {
            equipmentLists = null;
        }
    }
}
