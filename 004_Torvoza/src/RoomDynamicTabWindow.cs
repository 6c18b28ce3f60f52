/*
 * Hosts the tabbed editor for a room's requirement data and the controls around it.
 * DrawDynamicTabDialog adds an optional pictures and documents tab and sizes the tab control
 * before the base class draws, then places the info strip below it. Menu commands either switch
 * the RFP view filter, which is kept both on the window and as the room manager's last used
 * filter, or run a JRXML report for oRoom with that filter passed on. The yellow note window takes
 * turns with the info strip's text, and a toolbar button tracks which one is shown. Save wraps the
 * base save in change-list logging when the tab dialog asks for it.
 */
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.Classes;
public partial class RoomDynamicTabWindow : DynamicTabWindow
{
	/// <summary>
	/// Toolbar item ID that is pressed while the note window is shown and released when the note is
	/// hidden.
	/// </summary>
	private const int NotePushButton = 1125;

	protected Torvoza.Galtenix.Classes.AbstractRoom oRoom;
	protected RoomManager oRoomManager;
	protected InfoWindowDrawer oInfoWindow;
	protected RoomYellowNoteWindow oNoteWindow;
	protected bool lAddPictures;

	public override void DrawDynamicTabDialog(params Vulcan.__Usual[] parms)
	{
		// The extra tab is appended, and the height below is set, before base.DrawDynamicTabDialog
		// runs, so both are in place when the base draws.
		if (lAddPictures) //user has rights to type
		{
			oTabDialog.AppendTab(new RoomPictureAndDocumentsTabPage(new Vulcan.__Usual(oTabDialog), new Vulcan.__Usual(oProject)), Torvoza.Galtenix.Language.Language.GetLang("LANG_PICTURES_AND_DOCUMENTS"));
		}

		// The tab control height is the canvas height minus 160 (90 + 40 + 30), so a canvas of 600
		// gives 440.
		nTabControlHeight = (int)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Height") - (Vulcan.__Usual)90 - (Vulcan.__Usual)40 - (Vulcan.__Usual)30);

		base.DrawDynamicTabDialog();

		// The info strip is placed 110 above the canvas height (80 + 30), so a canvas of 600 gives
		// a y of 490.
		Vulcan.VO.Point oPos = new Vulcan.VO.Point((Vulcan.__Usual)0, VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Height") - (Vulcan.__Usual)80 - (Vulcan.__Usual)30);
		oInfoWindow = new InfoWindowDrawer(new Vulcan.__Usual(oTabDialog), new Vulcan.__Usual(oPos));
	}

	/// <summary>
	/// The room windows (requirements, template requirements): lAddPictures adds the pictures and
	/// documents tab. Both callers pass true for the two logicals; the second is not read in the
	/// window's code and is kept as lOption. Both show the room requirement (RFP) fields.
	/// </summary>
	public RoomDynamicTabWindow(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, bool lAddPictures, bool lOption)
		: base(new Vulcan.__Usual(oOwner), new Vulcan.__Usual(oProject))
	{
		// The window cache and the starting filter come from the project and the room manager, so
		// a new window opens with the room manager's current RFP view filter.
		this.oRoomManager = (RoomManager)oProject.RoomManager;
		this.lAddPictures = lAddPictures;
		this.oWindowCache = oProject.RFPWindowCache;
		this.oDynamicCacheFilter = this.oRoomManager.CurrentRfpViewFilter;
	}

	public virtual InfoWindowDrawer InfoWindow
	{
		get { return this.oInfoWindow; }
	}

	public virtual void Export2Excel()
	{
		if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oTabDialog)))
		{
			oTabDialog.Export2Excel();
		}
	}

	public override Vulcan.__Usual MenuInit(params Vulcan.__Usual[] parms)
	{
		Vulcan.__Usual oEvent = default(Vulcan.__Usual);
		if (parms != null && parms.Length > 0)
		{
			oEvent = parms[0];
		}

		// Only a menu of class RFPVIEWFILTERMENU is rebuilt. This happens each time the menu is
		// initialised, so its entries match the view types available at that moment.
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "Menu"), "RFPVIEWFILTERMENU"))
		{
			RfpViewFilterMenu oMenu = (RfpViewFilterMenu)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "Menu"));
			oMenu.Rebuild(this, (_Menu)Vulcan.__Usual.ToObject(this.Menu)); // Add available view types
		}

		return base.MenuInit(oEvent);
	}

	public override Vulcan.__Usual MenuCommand(params Vulcan.__Usual[] parms)
	{
		Vulcan.__Usual oEvent = default(Vulcan.__Usual);
		if (parms != null && parms.Length > 0)
		{
			oEvent = parms[0];
		}

		Vulcan.__Usual oHyperLabel = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel");

		// Only hyperlabels that carry cargo are handled here; every command still ends in
		// base.MenuCommand.
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oHyperLabel, "HYPERLABELWITHCARGO"))
		{
			if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") == (Vulcan.__Usual)new Vulcan.__Symbol("VIEWFILTER"))
			{
				HyperLabelWithCargo cView = (HyperLabelWithCargo)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel"));
				// _QuerySave must return true before the filter changes; otherwise the click
				// leaves the filter as it was.
				if (_QuerySave())
				{
					bool lReset = false;
					// Choosing the type that is already active clears the filter, but only for
					// users with AdmRights 1. Any other user, or any other type, gets a new
					// RfpViewFilter for the chosen type.
					if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oDynamicCacheFilter)))
					{
						if ((Vulcan.__Usual)oDynamicCacheFilter.ViewType == new Vulcan.__Usual(cView.Cargo))
						{
							lReset = oProject.User.AdmRights == 1;
						}
					}

					if (lReset)
					{
						// The administrator may switch the selected view off again
						this.DynamicCacheFilter = null;
						oRoomManager.LastUsedRfpViewFilter = null;
					}
					else
					{
						RfpViewFilter oDynamicFilter = new RfpViewFilter(new Vulcan.__Usual(oProject));

						oDynamicFilter.SetViewType((string)cView.Cargo);
						this.DynamicCacheFilter = oDynamicFilter;
						oRoomManager.LastUsedRfpViewFilter = oDynamicFilter;
					}
				}
			}
			else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel")), "Cargo"), "JRXMLREPORTINFO"))
			{
				Torvoza.Galtenix.Classes.JrxmlReportInfo oReport = (Torvoza.Galtenix.Classes.JrxmlReportInfo)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel")), "Cargo"));
				this.PrintReport(oReport);
			}
		}

		return base.MenuCommand(oEvent);
	}

	public virtual void PrintReport(Torvoza.Galtenix.Classes.JrxmlReportInfo oReport)
	{
		// Without a room there is nothing to report on, so the call does nothing.
		if (VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oRoom)))
		{
			return;
		}

		JrxmlReportManager oMan = (JrxmlReportManager)oProject.ReportManager;

		if (oReport.ShowOptionsDialog)
		{
			// Show dialog
			oMan.RunReportShowDialog(oReport.ReportID, oRoom);
		}
		else
		{
			// Print
			string cPars = "";

			// Example: an empty ExtraOption, room function number 12 and active view type X give
			// "&room-number=12&dyn-filter-table=rfp_view&rds-dyn-filter-type=X".
			cPars = oReport.ExtraOption;
			// All room reports take the room as argument
			cPars += "&room-number=" + oRoom.RoomFunctionNumber;

			if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oDynamicCacheFilter)))
			{
				cPars += "&dyn-filter-table=rfp_view&rds-dyn-filter-type=" + oDynamicCacheFilter.ViewType;
			}

			oMan.RunReport(oReport.ReportID, cPars);
		}
	}

	public virtual void Export2Word()
	{
		if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oTabDialog)))
		{
			oTabDialog.Export2Word();
		}
	}

	public virtual void OpenYellowNote(params Vulcan.__Usual[] parms)
	{
		// Without a note window the call does nothing. Otherwise the note and the info text are
		// shown alternately, and the toolbar button follows.
		if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oNoteWindow)))
		{
			if ((bool)oNoteWindow.IsVisible())
			{
				// Close the note
				oNoteWindow.Save();
				oNoteWindow.Hide();
				oInfoWindow.ShowText();

				Vulcan.__Usual oToolBar = ToolBar;
				VulcanRTFuncs.Functions.Send(oToolBar, (Vulcan.__Usual)new Vulcan.__Symbol("UNPRESSITEM"), (Vulcan.__Usual)NotePushButton);
			}
			else
			{
				// Open
				oInfoWindow.HideText();
				// There is no forced reload here, so reopening the note for the same room keeps
				// the text already in the note window.
				oNoteWindow.Load(oRoom, false);
				oNoteWindow.Show();

				Vulcan.__Usual oToolBar = ToolBar;
				VulcanRTFuncs.Functions.Send(oToolBar, (Vulcan.__Usual)new Vulcan.__Symbol("PRESSITEM"), (Vulcan.__Usual)NotePushButton);
			}
		}
	}

	public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] parms)
	{
		Vulcan.__Usual oEvent = default(Vulcan.__Usual);
		if (parms != null && parms.Length > 0)
		{
			oEvent = parms[0];
		}

		// Before the window closes, any note window text is saved and the shell window is told
		// that the current room changed.
		if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oNoteWindow)))
		{
			oNoteWindow.Save();

			VulcanRTFuncs.Functions.Send(
				new Vulcan.__Usual(oProject.ShellWindow),
				(Vulcan.__Usual)new Vulcan.__Symbol("NOTIFY"),
				(Vulcan.__Usual)new Vulcan.__Symbol("CURRENTROOMCORECHANGED"),
				new Vulcan.__Usual(Room));
		}

		return base.QueryClose(oEvent);
	}

	public virtual Torvoza.Galtenix.Classes.AbstractRoom Room
	{
		get { return this.oRoom; }
	}

	public override bool Save(params Vulcan.__Usual[] parms)
	{
		bool lResult;
		ChangeListManager oChangeMan;

		bool lUsingChLi = oTabDialog.SaveUsingChangeList;
		bool lUsingLogging = oTabDialog.SaveUsingLogNote;

		// When the tab dialog saves through a change list or a log note, logging starts first. A
		// false result from BeginLogToChangeList means the user cancelled, and nothing is saved.
		if (lUsingChLi || lUsingLogging)
		{
			oChangeMan = (ChangeListManager)oProject.ChangeListManager;

			if (!oChangeMan.BeginLogToChangeList(lUsingLogging, this))
			{
				// The user has cancelled the operation...
				return false;
			}

			lResult = base.Save();

			// The log is committed when the base save succeeds and rolled back when it fails.
			if (lResult)
			{
				oChangeMan.CommitLogToChangeList();
			}
			else
			{
				oChangeMan.RollbackLogToChangeList();
			}
		}
		else
		{
			lResult = base.Save();
		}

		return lResult;
	}

	public virtual void ShowRoomLogWindow(params Vulcan.__Usual[] parms)
	{
		oRoomManager.ShowRoomLog(this.oRoom);
	}
}
