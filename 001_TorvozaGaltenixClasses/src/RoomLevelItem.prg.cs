/*
 * Wraps a Room as a tree item under a room level, exposing it as the DBItem and building its label
 * and string ids; Load and Save do nothing and return false.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;
using Vulcan;
using global::Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomLevelItem : LevelItemDBItemWrapper
	{
		public RoomLevelItem(int nId, string cName, Project oProject, int nParentID) : base(nId, cName, oProject, nParentID)
		{
		}

		private Room oRoom;

		public virtual Room Room
		{
			get
			{
				Room result = oRoom;
				return result;
			}
            set
			{
				oRoom = value;
			}
		}

		public override object DBItem
		{
			get
			{
				object result = oRoom;
				return result;
			}
		}

		public override string Label
		{
			get
			{
				// Dereferences oRoom, so the Room property must be set before the label is read.
				string result = oRoom.RoomFunctionNumber + " - " + oRoom.FullName;
				return result;
			}
		}

		public override bool Load(SQLQuery oQuery)
		{
			bool result = false;
			return result;
		}

		public override string ParentStrId
		{
			get
			{
				// For nParentID 7 this gives "RoomLevel7", which pairs with the "Room" prefix used
				// by StrId.
				string result = "RoomLevel" + VulcanRTFuncs.Functions.AsString(nParentID);
				return result;
			}
		}

		public override string StrId
		{
			get
			{
				string result = "Room" + VulcanRTFuncs.Functions.AsString(nID);
				return result;
			}
		}

		public override bool Save()
		{
			bool result = false;
			return result;
		}
	}
}
