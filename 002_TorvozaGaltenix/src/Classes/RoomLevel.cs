/*
 * Represents one level of the room function structure, with a parent link, images and a full level
 * number that also serves as its Number. A missing parent reads as 0, and setting ParentId writes
 * the parent attribute. Editing requires the current user's room rights to equal 1.
 */
using System;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes.Item
{
    public class RoomLevel : SpatialDbItem, ILevelItem
    {
        public override int Id { get { return (int)GetAttribute("id").Value; } }
        public int ParentId { get { return (int)(GetAttribute("parent").Value ?? 0); } set { SetValue("parent", value); } }
        /// <summary>
        /// A direct cast: null yields null, while a non-string value throws.
        /// </summary>
        public String FullNo { get { return (String)GetAttribute("full_room_level_no").Value; } }
        public override String Number { get {return FullNo; }}

        public override String ImageTable { get { return "function_program_function_structure_image"; } }
        public override String ImageTableIdAttrib { get { return "level_id"; } }
 
        public override String Name {
            get
            {
                return (String)GetAttribute("name").Value;
            }
            set
            {
                this.SetValue("name", value);
            }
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
            get { return "room_function_structure"; }
        }
    }
}
