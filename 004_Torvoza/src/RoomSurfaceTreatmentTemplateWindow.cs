/*
 * Edits room surface treatment templates in a split window. Pane 1 holds the template selector,
 * and pane 2 holds either a StandardRoomSurfaceTreatmentWindow loaded with the selected template
 * or an empty placeholder dialog. ChangeRoom switches pane 2 and is called once by the constructor
 * for the initial selection; the selector calls it again through its owner. Both log menu commands
 * are passed on to the owner by name. OpenDependentRooms opens a separate window listing the rooms
 * that depend on the selected template.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;

public class RoomSurfaceTreatmentTemplateWindow : TemplateWindow
{
	protected StandardRoomSurfaceTreatmentWindow oRSTWin;
	protected DependentRoomSurfaceTreatmentListWindow oDependentListWindow;

	/// <summary>The template list in pane 1, the chosen template's surface treatment in pane 2.</summary>
	public RoomSurfaceTreatmentTemplateWindow(Window oOwner, global::Torvoza.Galtenix.Classes.Project oProject) : base(oOwner, oProject)
	{
		this.oListWindow = new ixlaVik.RoomSurfaceTreatmentTemplateSelectorWindow(this, oProject);
		this.SetPaneClient(new __Usual(this.oListWindow), 1);
		this.oListWindow.Show();
		// Must exist before the ChangeRoom call below, because ChangeRoom does nothing while
		// oRSTWin is empty.
		this.oRSTWin = new StandardRoomSurfaceTreatmentWindow(this, oProject);
		this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_TEMPLATES") + " - " + Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT");
		// Fills pane 2 for whatever the list has selected right after it is built.
		this.ChangeRoom(new __Usual(this.oListWindow.GetSelectedDBRecord()));
	}

	[ClipperCallingConvention(new string[] { "oItem" })]
	public override __Usual ChangeRoom(params __Usual[] a)
	{
		__Usual RetVal;
        __Usual oItem = default(__Usual);
        switch (a == null ? 0 : a.Length)
		{
			case 0:
				break;
			default:
            case 1:
				oItem = a[0];
				break;
		}


		// Guards against calls that arrive before the editor has been created.
		if (!Functions.Empty((__Usual) oRSTWin))
		{
			// No selected item, for example when the list is empty: pane 2 shows the blank
			// "IDD_DEFDLG" dialog instead of the editor.
			if (Functions.Empty(oItem))
				this.SetPaneClient(new DialogWindow(this, "IDD_DEFDLG", false), 2);
			else
			{
                this.SetPaneClient(oRSTWin, 2);
                oRSTWin.Load((Torvoza.Galtenix.Classes.AbstractRoom)__Usual.ToObject(oItem), true);
			}
			// Focus goes back to the list after pane 2 changes, and the editor gets a reference to
			// that list.
			this.oListWindow.SetFocus();
			oRSTWin.ListWindow = this.oListWindow;
		}
		RetVal = __Usual._NIL;
		return RetVal;
	}

	[ClipperCallingConvention(new string[] { "oRoom", "l" })]
	public virtual void LogMenuShowRoomLogWindow(params __Usual[] a)
	{
		__Usual oRoom = default(__Usual);
		__Usual l = default(__Usual);
		switch (a == null ? 0 : a.Length)
		{
			case 0:
				break;
			case 1:
                oRoom = a[0];
				break;
			default:
			case 2:
                oRoom = a[0];
				l = a[1];
				break;
		}
		// Nothing is forwarded without a room; l may stay NIL.
		if (Functions.Empty(oRoom))
			return;

		// The call is a late-bound send, so the owner must provide a method with this exact name.
		Functions.__InternalSend(Owner, "LogMenuShowRoomLogWindow", oRoom, l);
		return;
	}

	[ClipperCallingConvention(new string[] { "oRoom", "l" })]
	public virtual void LogMenuShowRoomSurfaceTreatmentLogWindow(params __Usual[] a)
	{
		__Usual oRoom = default(__Usual);
		__Usual l = default(__Usual);

		switch (a == null ? 0 : a.Length)
		{
			case 0:
				break;
            case 1:
				oRoom = a[0];
				break;
			default:
			case 2:
				oRoom = a[0];
                l = a[1];
				break;
		}

		if (Functions.Empty(oRoom))
			return;

		Functions.__InternalSend(Owner, "LogMenuShowRoomSurfaceTreatmentLogWindow", oRoom, l);
	}

	[ClipperCallingConvention(new string[] { })]
	public override void OpenDependentRooms(params __Usual[] nil)
	{
		// Runs only when a template is selected.
		if (!Functions.Empty(this.oListWindow.GetSelectedDBRecord()))
		{
			this.Pointer = new Pointer(5);
			DependentRoomSurfaceTreatmentListWindow oDependentListWindow = new DependentRoomSurfaceTreatmentListWindow(this.Owner, this.oProject); 
			// The selected record is treated as a StandardRoom, and its function number and name
			// go into the new window's caption.
			global::Torvoza.Galtenix.Classes.StandardRoom oSelectedTemplateRoom = (global::Torvoza.Galtenix.Classes.StandardRoom)this.oListWindow.GetSelectedDBRecord();
			// The dependent list is filled from the template before the window is sized and shown.
			oDependentListWindow.ChangeRoom(oSelectedTemplateRoom);
            oDependentListWindow.Size = new Dimension(800, 400);
			oDependentListWindow.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT_DEPENDENT_ROOMS") + ": " + oSelectedTemplateRoom.RoomFunctionNumber + " - " + oSelectedTemplateRoom.Name;
			oDependentListWindow.Show();
			this.Pointer = new Pointer(6);
		}
	}
}
