using System;
using Npgsql;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    /// <summary>
    /// Creates, for the room import, the function level of a virtual level node in the project's
    /// room function structure (under its parent level) and binds the node to the new level.
    /// </summary>
    public class CreateRoomLevelInDbHelper
    {
        private readonly CSProject project;

        public CreateRoomLevelInDbHelper(CSProject project)
        {
            this.project = project;
        }

        /// <summary>
        /// False with errMsg set when the level number is not a number or the database refuses the
        /// level. The row is written with its integer number and project id (the level item's
        /// attributes hold them as text).
        /// </summary>
        public bool CreateRoomLevelInDatabase(RoomLevelGraphNode level, out string errMsg)
        {
            int number;
            if (!int.TryParse(level.No, out number))
            {
                errMsg = $"The level number \"{level.No}\" of \"{level.Name}\" is not a number";
                return false;
            }
            int id;
            try
            {
                using (var command = new NpgsqlCommand("INSERT INTO room_function_structure (project_id, parent, no, name) VALUES (:project, :parent, :no, :name) RETURNING id", project.RawConnection))
                {
                    command.Parameters.AddWithValue("project", int.Parse(project.Number));
                    command.Parameters.AddWithValue("parent", level.ParentLevelUnit != null && level.ParentLevelUnit.Id.HasValue ? (object)level.ParentLevelUnit.Id.Value : DBNull.Value);
                    command.Parameters.AddWithValue("no", number);
                    command.Parameters.AddWithValue("name", level.Name);
                    id = (int)command.ExecuteScalar();
                }
            }
            catch (PostgresException e)
            {
                errMsg = $"Not able to create the level \"{level.No} {level.Name}\": {e.MessageText}";
                return false;
            }
            level.SetExistingLevelInfo(project.RoomLevelBuilder.GetItem(id));
            errMsg = string.Empty;
            return true;
        }
    }

    /// <summary>
    /// Creates, for the room import, an empty room on a function level; its key and values are then
    /// written from the model room by the sync manager.
    /// </summary>
    public class CreateRoomInDbHelper
    {
        private readonly RoomBuilder builder;

        public CreateRoomInDbHelper(CSProject project)
        {
            builder = project.RoomBuilder;
        }

        /// <summary>False with errMsg set when the database refuses the room.</summary>
        public bool CreateRoomInDatabase(RoomLevel level, out Room roomInDb, out string errMsg)
        {
            roomInDb = builder.CreateNewItem();
            roomInDb.Level = level;
            try
            {
                roomInDb.Save();
            }
            catch (Npgsql.PostgresException e)
            {
                errMsg = $"Not able to create a room on the level \"{level.FullNo}\": {e.MessageText}";
                roomInDb = null;
                return false;
            }
            errMsg = string.Empty;
            return true;
        }
    }

    /// <summary>
    /// Number and name of one function level as the model room gives them: the value of the level's
    /// attribute on the room, split by the level's mode (number, name, or number and name around
    /// the separator).
    /// </summary>
    public class ExternalRoomLevelImportInfo : IRoomLevelImportInfo
    {
        public ExternalRoomLevelImportInfo(Classes.RevitSpatialElement fromRoom, IFunctionLevelAttributeContainer level)
        {
            var value = fromRoom.GetElementValue(level.KeyAttribute);
            var text = value == null ? string.Empty : value.ToString().Trim();
            Number = string.Empty;
            Name = string.Empty;
            switch (level.SeparateNumberAndNameMode)
            {
                case RoomLevelAttributeImportOptions.NameOnly:
                    Name = text;
                    break;
                case RoomLevelAttributeImportOptions.NumberOnly:
                    Number = text;
                    break;
                default:
                    var separator = string.IsNullOrEmpty(level.NumberAndNameSeparator) ? -1 : text.IndexOf(level.NumberAndNameSeparator, StringComparison.Ordinal);
                    if (separator > 0)
                    {
                        Number = text.Substring(0, separator).Trim();
                        Name = text.Substring(separator + level.NumberAndNameSeparator.Length).Trim();
                    }
                    else
                    {
                        Number = text;
                    }
                    break;
            }
        }

        public string Name { get; private set; }
        public string Number { get; private set; }
    }
}
