/*
 * Lists the standard rooms in which one article occurs, filled from an SQL query by article ID,
 * and opens a room's article-quantity window on double-click or Enter. The project handed in as
 * the second constructor argument supplies the database connection, the equipment list types and
 * the room manager, so both the filling and the opening depend on it.
 */
using System.Windows.Forms;
using System.Runtime;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vulcan.Windows;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
/// <summary>
/// The ArticleStdRoomOccurrenceListWindow class.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleStdRoomOccurrenceListWindow : ListWindow {
	protected Torvoza.Galtenix.Classes.Project oProject;
	[ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public ArticleStdRoomOccurrenceListWindow(params __Usual[] a) : base(a) {
		// oProject stays null when fewer than two arguments are passed.
		oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Torvoza.Galtenix.Classes.Project : null;
	}
	public virtual void FillListViewFromID(int nArticleID) {
		// An empty (zero) article ID runs no query and leaves the list unchanged.
		if (!Functions.Empty(nArticleID)) {
			// room_id is aliased as id so that the ID column of each row holds the room ID.
			SQLQuery query = new SQLQuery((cSQLConnection)oProject.Connection, "SELECT ao.*, room_id as id, eq.name as equipment_list_name FROM article_occurence('article-only-stdroom', ?) as ao JOIN equipment_list_type eq ON eq.id = ao.equipment_list_type_id ORDER BY room_func_no", new __Array(new __Usual[]{(__Usual)nArticleID}), (__Usual)false);
			// The query is closed on both paths; on failure the list keeps its previous rows.
			if (!query.Success) {
				((cSQLSelect)query).Close();
			} else {
				FillListView(new __Usual((cSQLSelect)query));
				((cSQLSelect)query).Close();
			}
		}
	}
	[ClipperCallingConvention()]
	public virtual void OpenRoomArticleQuantityWindow(params __Usual[] _p) {
		Torvoza.Galtenix.Classes.StandardRoom room;
		Vulcan.VO.ListViewItem selectedItem = GetSelectedItem(new __Usual[0]);
		if (Functions.Empty((__Usual)selectedItem)) {
			return;
		}
		// The row's column text is converted to numbers to rebuild the room and look up its
		// equipment list type.
		int roomID = (int)Functions.Val((string)selectedItem.GetText(new __Symbol("ID")));
		EquipmentListType equipmentListType = oProject.RoomPreferencesManager.EquipmentListTypeByID((int)Functions.Val((string)selectedItem.GetText(new __Symbol("EQUIPMENT_LIST_TYPE_ID"))));
		room = new Torvoza.Galtenix.Classes.StandardRoom(roomID, (Project)(object)oProject);
		((RoomManager)oProject.RoomManager).OpenRoomArticleQuantityWindow((AbstractRoom)(object)room, (ListWindowCommon)(object)this, equipmentListType, true);
	}
	[ClipperCallingConvention()]
	public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] _p) {
		// Double-click and Enter both take this path, which does nothing when no row is selected.
		OpenRoomArticleQuantityWindow();
		return __Usual._NIL;
	}
	[ClipperCallingConvention()]
	public override __Usual OnReturnKeyDown(params __Usual[] _p) {
		OpenRoomArticleQuantityWindow();
		return __Usual._NIL;
	}
}
