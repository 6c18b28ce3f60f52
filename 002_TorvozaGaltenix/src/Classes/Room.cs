/*
 * Represents a room row with its id, names, numbers, programmed area and one equipment type per
 * equipment list, plus the room image table. Equipment types are stored in attributes named
 * equipment_type_ followed by the list type id and are read as the Type enum; a missing value
 * means NA. Creating unique equipment and marking the room expired call database functions over
 * the project's raw connection. Only creating unique equipment updates the local attribute
 * afterwards. Editing requires the current user's room rights to equal 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes.Item
{
    public class Room : AbstractRoom, IIndexedItem
    {
        public enum Type
        {
            NA = 0,
            UNIQUE = 1,
            STANDARD = 2,
            DERIVED = 3,
            COPIED = 4

        }

        /// <summary>
        /// Returns -1 when the id attribute holds null.
        /// </summary>
        public override int Id { get { return (int)(GetAttribute("id").Value ?? -1); } }
        
        public override String Name 
        { 
            // Reads full_name but writes name, so the value read back can differ from the one set.
            get { return GetAttribute("full_name").StrValue; } 
            set { this.SetValue("name", value);}
        }

        public override String Number { get { return GetAttribute("room_func_no").StrValue; } }

        public override String ImageTable { get { return "room_image"; } }
        public override String ImageTableIdAttrib { get { return "room_id"; } }


        public DbItem Level
        {
            set
            {
                // Stores the level item's id in this room's level attribute, so passing a null
                // level throws.
                this.LoadValue("level", value.GetValue("id"));
            }
        }

        /// <summary>
        /// Unboxing throws when programmed_sqm is null.
        /// </summary>
        public override Decimal ProgramArea { get { return (Decimal)GetAttribute("programmed_sqm").Value; } }

        public String GeographicalRoomNo { get { return GetAttribute("arcitect_no").StrValue; } }

        public IList<Tuple<int, String, Room.Type>> EquipmentTypes
        {
            get
            {
                // Produces one entry per equipment list type: its id, its name and this room's
                // type for that list.
                return EquipmentListType.GetAll().Select(type => new Tuple<Int32, String, Room.Type>(type.Id, type.Name, GetEquipmentType(type.Id))).ToList();
            }
        }

        public Type GetEquipmentType(int listType)
        {
            var val = GetAttribute("equipment_type_" + listType).Value;
            if (val == null)
            {
                return Type.NA;
            }
            // A boxed int unboxes to the enum, so a stored 2 gives STANDARD.
            return (Type)val;
        }

        public Boolean CreateUniqueEquipment(int type)
        {
            Boolean success = false;
            NpgsqlCommand cmd = Project.RawConnection.CreateCommand();
            cmd.CommandText = "SELECT create_unique_equipment(:id, :type) AS success";
            cmd.Parameters.Add(new NpgsqlParameter("id", Id));
            cmd.Parameters.Add(new NpgsqlParameter("type", type));
            using (NpgsqlDataReader dataReader = cmd.ExecuteReader())
            {
                if (dataReader.Read())
                {
                    success = (Boolean)dataReader["success"];
                    // update item locally
                    if (success)
                    {
                        // Keeps the local item in step with the database without a reload; for
                        // type 3, equipment_type_3 becomes UNIQUE.
                        GetAttribute("equipment_type_{0}".FormatWith(type)).LoadValue(Type.UNIQUE);
                    }
                }
            }
            return success;
        }

        public void MarkAsExpired(string reason)
        {
            NpgsqlCommand cmd = Project.RawConnection.CreateCommand();
            cmd.CommandText = "SELECT delete_room(:id, :reason) AS success";
            cmd.Parameters.Add(new NpgsqlParameter("id", Id));
            cmd.Parameters.Add(new NpgsqlParameter("reason", reason));
            // The function's result is not read, so a failure shows up only as an exception.
            cmd.ExecuteNonQuery();
        }

        public override bool IsEditable
        {
            get
            {
                return CSProject.CurrentInstance.CurrentUser.RoomRights == 1;
            }
        }

        protected override string DbRelationName
        {
            get
            {
                return "room";
            }
        }
    }
}
