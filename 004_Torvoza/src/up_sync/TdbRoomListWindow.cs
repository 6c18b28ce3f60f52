/*
 * Shows the systems and components of one room, as returned by the TdbManager. FillDataSavingFirst
 * accepts a Room, an IfcSpace that has a room, or a numeric room id. It loads that room and then
 * refreshes the container's toolbar items.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Usual = Vulcan.__Usual;

namespace up_sync
{
	public partial class TdbRoomListWindow : NextPrevDBRecordListWindow
	{
		protected Vulcan.VO.Font ptrFontBold;

		public override bool CheckListItemDesc(ListItemDesc oLID)
		{
			// Every list item is accepted.
			bool lRet = true;
			return lRet;
		}

		public override bool FillDataSavingFirst(Usual xin)
		{
			bool lRet;
			if (Functions.IsInstanceOfUsual(xin, "ROOM"))
			{
				this.Load((Room)Usual.ToObject(xin));
			}
			else
			{
				if (Functions.IsInstanceOfUsual(xin, "IFCSPACE"))
				{
					var oIfc = (IfcSpace)Usual.ToObject(xin);
					if (!Functions.Empty(oIfc.Room))
					{
						this.Load(oIfc.Room);
					}
				}
				else
				{
					// Any other value loads nothing, yet the toolbar is still refreshed and true
					// is returned.
					if (Functions.IsNumeric(xin))
					{
						this.Load(new Room((int)xin, oProject));
					}
				}
			}
			oContainer.DisableEnableToolBarItems();
			lRet = true;
			return lRet;
		}

		/// <summary>
		/// Load the room into this window.
		/// </summary>
		public virtual void Load(Room oRoom)
		{
			var tdbManager = (TdbManager)oProject.TdbManager;
			this.Items = tdbManager.GetSystemAndComponentsForRoom(oRoom);
		}

		/// <summary>
		/// This does nothing: the list has no read-only state to change.
		/// </summary>
		public virtual void SetReadOnly(bool lValue)
		{
			return;
		}

	}
}
