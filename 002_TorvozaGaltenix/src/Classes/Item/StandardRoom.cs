/*
 * Presents a standard room's id, name, number and programmed area as typed views over its
 * attributes, and supplies the relation, alias and image-table names.
 */
using System.Windows;

namespace Torvoza.Galtenix.Classes.Item
{
    public class StandardRoom : AbstractRoom
    {
        /// <summary>
        /// A null id value yields -1 instead of a failing cast.
        /// </summary>
        public override int Id { get { return GetAttribute("id").Value == null ? -1 : (int)GetAttribute("id").Value; } }

        public override string Name
        {
            get { return GetAttribute("name").StrValue; }
            set { SetValue("name", value); }
        }

        public override string Number { get { return GetAttribute("room_func_no").StrValue; } }
        public override decimal ProgramArea { get { return (decimal)GetAttribute("programmed_sqm").Value; } }

        public override string ImageTable { get { return "standard_room_image"; } }
        public override string ImageTableIdAttrib { get { return "room_id"; } }

        /// <summary>
        /// Editing is allowed only when the current user's room rights equal 1, the same test
        /// RoomZone uses.
        /// </summary>
        public override bool IsEditable { get { return CSProject.CurrentInstance.CurrentUser.RoomRights == 1; } }

        protected override string DbRelationName { get { return "standard_room"; } }
        /// <summary>The builder's queries name the relation "t".</summary>
        protected override string DbRelationAlias { get { return "t"; } }
    }
}
