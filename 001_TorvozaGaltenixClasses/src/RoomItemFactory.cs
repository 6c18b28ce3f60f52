using Vulcan;


namespace Torvoza.Galtenix.Classes
{	/// <summary>
	/// The RoomItemFactory class.
	/// </summary>
	public class RoomItemFactory : LevelItemFactory
	{	
		/// <summary>
        /// Initializes a new instance of the <see cref="RoomItemFactory"/> class.
        /// </summary>
        /// <param name="oProject">The o project.</param>
		public RoomItemFactory(Project oProject) : base(oProject)
		{
            // The single parameter is the level id, so no project id is bound in front of it.
            lProjectIDParam = false;
            LimitItemParamsBeforeExtraParams = false;
		}

        /// <summary>
        /// Gets the query.
        /// </summary>
        /// <value>The query.</value>
        public override string Query
        {
            get
            {
                string result = "";
                result = "SELECT r.*, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists  FROM room r JOIN room_function_structure f ON (r.level=f.id) WHERE level=? AND deleted is false";

                // Extra filter text is wrapped in brackets so an OR inside it cannot escape the
                // level and deleted conditions.
                if (!VulcanRTFuncs.Functions.Empty(cExtraWhere))
                {
                    result += " AND (" + cExtraWhere + ")";
                }
                // Ordering is appended last so it follows any extra filter.
                result += " ORDER BY room_func_no";
                return result;
            }
        }

        /// <summary>
        /// Creates the specified o query.
        /// </summary>
        /// <param name="oQuery">The o query.</param>
        /// <param name="oProject">The o project.</param>
        /// <returns>LevelItem.</returns>
        public override LevelItem Create(SQLQuery oQuery, Project oProject)
        {
            if (oQuery == null)
            {
                return null;
            }
            // The room id and level come from the same row as the query, tying the item to its
            // level in the building programme.
            RoomLevelItem oLevelItem = new RoomLevelItem(oQuery.FieldGetIntByName("id"), oQuery.FieldGetStringByName("name"), oProject, oQuery.FieldGetIntByName("level"));

            // The same query row is passed on so the Room fills itself from the computed columns
            // without another round trip.
            Room oRoom = new Room((int)oQuery.FieldGetByName("id"), oProject, oQuery, true);
            oLevelItem.Room = oRoom;

            return oLevelItem;
        }
	}
}
