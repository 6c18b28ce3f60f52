/*
 * Loads RFP field data for the current item, which Get casts to DBRecord and ReadOnly casts to
 * Room. Get passes the item's ID to get_rfp2, joined with rfp_field.
 */
namespace Torvoza.Galtenix.Classes {
	public class RFPFieldDataManager : FieldDataManager	{
		public override DynamicFieldData Create(SQLQuery oQuery) {
			return _Append(new RFPFieldData(oQuery, oProject, oItem));
		}

		public override DynamicFieldData Create(FieldCache oFieldCache) {
			return _Append(new RFPFieldData(oFieldCache, oProject, oItem));
		}

		public override Vulcan.__Array Get(string cFlagNo) {
			Vulcan.__Array aRet;
			aRet = _Get(cFlagNo, "SELECT t.*, f.type, f.read_only, t.table_name as tablename FROM get_rfp2(?) t JOIN rfp_field f USING (flag_no, group_no, group_element_no, field_no) ORDER BY flag_no, group_no, group_element_no, field_no", new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)((DBRecord)oItem).ID }));

			return aRet;

		}

		public RFPFieldDataManager(Project oProject) : base(oProject) { }

		public virtual bool ReadOnly { 
			get {
				bool lRet;
				Room oRoom = (Room) oItem;

				// Read-only when the room's RFPType is 2, the user's RoomRights exceed 2, or the
				// room is marked.
				if (((AbstractRoom)oRoom).RFPType == 2 || oProject.User.RoomRights > 2 || oRoom.IsMarked) { 
					lRet = true;
				} else { 
					lRet = false;
				}
				return lRet;
			}
		}
	}
}
