/*
 * Shows and edits the equipment (article occurrences) of one room for one equipment list type, on
 * top of the inherited quantity window. The constructor builds the panes: pane 1 holds the info
 * text, a hidden room note and the sub-article checkbox, and pane 3 holds the sum text. The
 * current room lives in the inherited oItem, and nearly every method reads it. Loading a room goes
 * through FillDataSavingFirst, which asks about unsaved occurrences first. Save and UpdateInfo
 * refresh the header and the sums. DoMenuInit recomputes menu state from the room and the selected
 * occurrence, and copy, split and edit actions reload the list with FillData afterwards.
 */
namespace GalteNix
{
	using System.Security;
	using Vulcan;
	using Vulcan.Internal;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Language;
    using Torvoza.Galtenix.Library;
    using Vulcan.VO;
	using Classes = Torvoza.Galtenix.Classes;
	using Language = Torvoza.Galtenix.Language.Language;
	using Functions = VulcanRTFuncs.Functions;
	using Torvoza.Galtenix.GUIDrawerClasses;
	using Torvoza.Galtenix;

	/// <summary>
	/// Treats the inherited oItem as the current room and casts it to AbstractRoom wherever room
	/// data is needed.
	/// </summary>
	public abstract class AbstractRoomArticleQuantityWindow : global::ArticleQuantityWindow
	{
		
		/// <summary>
		/// Draws the created, changed and description text in pane 1; its text is hidden while the
		/// room note is shown.
		/// </summary>
		protected InfoWindowDrawer oInfoWindow;
		
		protected RoomManager oRoomManager;
		
		/// <summary>
		/// Gross and net equipment sums in pane 3, rewritten by UpdateInfo.
		/// </summary>
		protected FixedText oSum;
		
		/// <summary>
		/// Its value is saved as a preference, decides whether sub articles are listed, and adds a
		/// sub-article option to printed reports.
		/// </summary>
		protected CheckBox oShowSubArticlesCB;
		
		/// <summary>
		/// Dialog hosting pane 1; the info drawer, the note and the checkbox all sit on its
		/// surface.
		/// </summary>
		protected DialogWindow oInfoDialog;
		
		protected RoomYellowNoteWindow oNoteWindow;

		/// <summary>
		/// The cast throws if oItem holds an object that is not an AbstractRoom.
		/// </summary>
		public virtual Classes.AbstractRoom Room { 
			get {
				return (Classes.AbstractRoom)this.oItem;
			}
			
		}

		[ClipperCallingConvention("oArticle")]
		public override __Usual CheckRights(params __Usual[] oArticleParams)
		{
			__Usual RetVal = __Usual._NIL;
			__Usual oArticle = oArticleParams.Length>0 ? oArticleParams[0] : __Usual._NIL; 

			// Adding needs level 2 permission on the article's responsibility; a refusal shows the
			// article number and returns false. The argument must hold an Article.
			if (!this.oProject.User.HasResponsibilityPermission(((Classes.Article)__Usual.ToObject(oArticle)).Responsibility,2))
			{
				Library.Functions.InformationBox(Language.GetLang("LANG_ADD"), Library.Functions.StringMerge(Language.GetLang("LANG_COULD_NOT_ADD_ARTICLE_OCCURRENCE"), ((Classes.Article)__Usual.ToObject(oArticle)).ArticleNumber), (Vulcan.VO.Window)this);
				RetVal = false;
			}
			else
			{
				RetVal = true;
			}
			return RetVal;
		}

		/// <summary>
		/// Only the first occurrence that is changed, new or deleted triggers the Yes/No/Cancel
		/// question. Answer 1 saves, answer 3 returns false and leaves the current room shown, and
		/// any other answer drops the changes and loads the new room. For example, with three
		/// occurrences of which the second and third are changed, the question is asked once.
		/// </summary>
		public unsafe override bool FillDataSavingFirst(__Usual oRoom)
		{
			bool RetVal = true;
			uint i;
			uint DimX;
			int nLoVar;
			Classes.ArticleOccurrence oArticleOccurrence;
			__Array OccurrenceObjects = this.OccurrenceObjects;
			
			DimX = Functions.ALen(OccurrenceObjects);
			// The 1-based counter is turned into a 0-based element index; an empty array skips the
			// loop.
			for (i = 1U; i <= DimX; i = i + 1U)
			{
				oArticleOccurrence = (Classes.ArticleOccurrence)__Usual.ToObject(OccurrenceObjects.__GetElement((int)i - 1));
				if (oArticleOccurrence.HasChanged || oArticleOccurrence.IsNew || oArticleOccurrence.IsDeleted)
				{
					nLoVar = Library.Functions.YesNoCancelBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_DESC"), (Vulcan.VO.Window)this);
					if (nLoVar==1)
					{
						this.Save();
					}
					else
					{
						if (nLoVar==3)
						{
							return false;
						}
					}
					// Ends the scan after the answer, so the user is asked only once.
					break;
				}
			}
			
			// Window painting stays locked during the refill and is unlocked by passing null after
			// FillData.
			this.Pointer = new Pointer(5);
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
			this.oMenu.EnableItem(1262);
			this.oMenu.EnableItem(1077);
			this.oMenu.EnableItem(1078);
			this.oMenu.EnableItem(1213);
			this.oMenu.EnableItem(1098);
			// oBD may be empty; the save button is only shown when it exists.
			if (!Functions.Empty(new __Usual(this.oBD)))
			{
				this.oBD.ShowSaveButton();
			}
			this.oListView.Enable();

			this.FillData((DBItem)__Usual.ToObject(oRoom));
			
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
			
			this.Pointer = new Pointer(6);
			
			return RetVal;
		}

		/// <summary>
		/// Selects every row whose occurrence has the given article's ID and deselects all others,
		/// including rows with no article. Rows are addressed 1-based up to ItemCount. With no
		/// columns or no rows, the method returns early and the selection stays as it was.
		/// </summary>
		public virtual void SelectOccurrences(Classes.Article oArticle)
		{
			uint nCounter;
			uint MaxCounter = (uint)this.oListView.ItemCount;
			if ((this.oListView.ColumnCount==0) || (MaxCounter==0))
			{
				return;
			}
			
			for (nCounter = 1U; nCounter <= MaxCounter; nCounter = nCounter + 1U)
			{
				ListViewItem oItem = (ListViewItem)__Usual.ToObject(this.oListView.GetItemAttributes(nCounter));
				if (!Functions.Empty((__Usual)oItem))
				{
					// Maps the list row back to its occurrence record.
					Classes.AbstractRoomArticleOccurrence oOccurrence = (Classes.AbstractRoomArticleOccurrence)this.oItemsListWindow.GetDBRecord(oItem);
					if ((!Functions.Empty(new __Usual(oOccurrence.Article)))&&(oOccurrence.Article.ID == oArticle.ID))
					{
						oItem.Selected = true;
					}
					else
					{
						oItem.Selected = false;
					}
					this.oListView.SetItemAttributes(oItem);
				}
			}
		}

		[ClipperCallingConvention("oControlEvent")]
		public override __Usual ButtonClick(params __Usual[] oControlEventParams)
		{
			__Usual RetVal = __Usual._NIL;
			__Usual oControlEvent = oControlEventParams.Length>0 ? oControlEventParams[0] : __Usual._NIL;

			base.ButtonClick(new [] {oControlEvent});
			
			// Other checkboxes and controls get only the base handling.
			if (Functions.IsInstanceOf(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control")), "CHECKBOX"))
			{
				if (Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control") == (__Usual)this.oShowSubArticlesCB)
				{
					// QueryClose decides whether the list may be reloaded. When it may, the
					// preference is stored as "1" or "0" and the room is refilled.
					if (this.QueryClose())
					{
						if ((__Usual)this.oShowSubArticlesCB.Value)
						{
							this.oProject.AppData.SetPreferenceValue("ShowSubArticlesInQuantityWin", "1");
						}
						else
						{
							this.oProject.AppData.SetPreferenceValue("ShowSubArticlesInQuantityWin", "0");
						}
						if (!Functions.Empty(new __Usual(this.oItem)))
						{
							((ArticleQuantityWindow)this).FillData(this.oItem);
						}
					}
					else
					{
						// When a reload is refused, the checkbox is flipped back so it matches the
						// list that is still shown.
						this.oShowSubArticlesCB.Value = !(__Usual)this.oShowSubArticlesCB.Value;
					}
					// Runs after both branches, so a checked box always clears the sort and
					// refreshes the list.
					if ((__Usual)this.oShowSubArticlesCB.Checked)
					{
						this.oItemsListWindow.ClearSort();
						this.oItemsListWindow.RefreshListView();
					}
				}
			}

			return RetVal;
		}

		/// <summary>
		/// Toggles between the info text and the room note in pane 1. Hiding the note saves it
		/// first and unpresses toolbar item 1125. Showing it loads the current room's note and
		/// presses the item. Nothing happens when there is no note window.
		/// </summary>
		public virtual void OpenYellowNote()
		{
			if (!Functions.Empty(this.oNoteWindow))
			{
				if (this.oNoteWindow.IsVisible())
				{
					this.oNoteWindow.Save();
					this.oNoteWindow.Hide();
					this.oInfoWindow.ShowText();
					Functions.Send(new __Usual[] { this.ToolBar, (__Usual)new __Symbol("UNPRESSITEM"), 1125 });
				}
				else
				{
					this.oInfoWindow.HideText();
					this.oNoteWindow.Load((Classes.AbstractRoom)this.oItem, false);
					this.oNoteWindow.Show();
					Functions.Send(new __Usual[] { this.ToolBar, (__Usual)new __Symbol("PRESSITEM"), 1125 });
				}
			}
		}

		/// <summary>
		/// Same scan as SelectOccurrences, but a row is selected only when both its article ID and
		/// its occurrence ID match.
		/// </summary>
		public virtual void SelectOccurrence(int nArticleId, int nOccurrenceId)
		{
			uint nCounter;
			uint MaxCounter = (uint)this.oListView.ItemCount;
			if ((this.oListView.ColumnCount==0) || (MaxCounter==0))
			{
				return;
			}
		
			for (nCounter = 1U; nCounter <= MaxCounter; nCounter = nCounter + 1U)
			{
				ListViewItem oItem = (ListViewItem)__Usual.ToObject(this.oListView.GetItemAttributes(nCounter));
				if (!Functions.Empty((__Usual)oItem))
				{
					Classes.AbstractRoomArticleOccurrence oOccurrence = (Classes.AbstractRoomArticleOccurrence)this.oItemsListWindow.GetDBRecord(oItem);
					if ((!Functions.Empty(new __Usual(oOccurrence.Article)))&&(oOccurrence.Article.ID == nArticleId)&&(oOccurrence.ID == nOccurrenceId))
					{
						oItem.Selected = true;
					}
					else
					{
						oItem.Selected = false;
					}
					this.oListView.SetItemAttributes(oItem);
				}
			}
		}

		public override void OpenSubArticleQuantityWindow() {
			// Only a Yes answer opens the sub-article window; No does nothing.
			var res = System.Windows.MessageBox.Show(Language.GetLang("LANG_CONFIRM_OPEN_SUB_ARTICLE_OCCURRENCE_WINDOW"), Language.GetLang("LANG_WARNING"), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
			if (res == System.Windows.MessageBoxResult.Yes)
				base.OpenSubArticleQuantityWindow();
		}

		[ClipperCallingConvention]
		public virtual void _CopyFromRoom(params __Usual[] aParams)
		{
			// The current room is passed as a one-element array. On success the list is reloaded,
			// and the shell window is sent NOTIFY with CURRENTROOMCORECHANGED and the room.
			if (this.oRoomManager.CopyEquipmentFrom(new __Array(new __Usual[] { new __Usual(this.oItem) }), this, this.oListType))
			{
				this.FillData(this.oItem);
				Functions.Send(new __Usual[] { (__Usual)this.oProject.ShellWindow, (__Usual)new __Symbol("NOTIFY"), (__Usual)new __Symbol("CURRENTROOMCORECHANGED"), new __Usual(this.oItem) });
			}
		}

		/// <summary>
		/// Each selected record is checked first. A null entry, a non-editable
		/// RoomArticleOccurrence whose occurrence data is not editable, or a non-editable
		/// StandardRoomArticleOccurrence aborts the edit with a message and returns false. A
		/// non-editable occurrence of any other type passes the check. An empty selection returns
		/// false without opening a dialog.
		/// </summary>
		[ClipperCallingConvention]
		public override bool EditOccurrence(params __Usual[] aParams)
		{
			Classes.AbstractRoomArticleOccurrence oOccurrence = null;
			bool RetVal = false;
			NewArticleQuantityDialog oDialog;
			__Array Occurrences = this.oItemsListWindow.GetSelectedDBRecords();
			
			if (!Functions.Empty((__Usual)Occurrences))
			{
				for (int i=1;i <= Occurrences.Length; i++) 
				{
					oOccurrence = (Classes.AbstractRoomArticleOccurrence)__Usual.ToObject(Occurrences.__GetElement(i - 1));
					if
					(
						Functions.Empty(new __Usual(oOccurrence))
						||
						(!oOccurrence.Editable && Functions.IsInstanceOfUsual(new __Usual(oOccurrence), "ROOMARTICLEOCCURRENCE") && !((Classes.RoomArticleOccurrence)oOccurrence).IsOccurrenceDataEditable)
						||
						(!oOccurrence.Editable && Functions.IsInstanceOfUsual(new __Usual(oOccurrence), "STANDARDROOMARTICLEOCCURRENCE"))
					)
					{ 
						Library.Functions.InformationBox(Language.GetLang("LANG_CHANGE_OCCURRENCE"), 
                            Language.GetLang("LANG_OCCURRENCE_NOT_EDITABLE"),(Vulcan.VO.Window)this);
						return false;
					}			
				}
				
				this.Pointer = new Pointer(5);
				
				// oOccurrence holds the last record checked, so the last selected occurrence
				// decides the dialog type.
				if (Functions.IsInstanceOf(oOccurrence, "STANDARDROOMARTICLEOCCURRENCE"))
				{
					oDialog = new NewStandardRoomArticleQuantityDialog(this, this.oProject);
				}
				else
				{
					oDialog = new NewRoomArticleQuantityDialog(this, this.oProject);
				}
				
				// The choice depends on the list view's selection count. More than one selected
				// row loads all records into the dialog together.
				if (this.oItemsListWindow.ListView.SelectedCount>1)
				{
					oDialog.LoadMultiple(Occurrences);
				}
				else
				{
						oDialog.Load((DBRecord)oOccurrence, true);
				}
				oDialog.Show(3);

				// Result 1 updates only the selected rows, without reloading the whole room.
				if (oDialog.Result==1)
				{
					this.oItemsListWindow.UpdateSelectedItems();
				}		
				
				this.Pointer = new Pointer(6);
				RetVal = true;
			}
			else
			{
				RetVal = false;
			}
			return RetVal;
		}

		[ClipperCallingConvention]
		public virtual __Usual EditRFP(params __Usual[] aParams)
		{
			this.oRoomManager.EditRFP((Classes.AbstractRoom)this.oItem, null, false);
			return __Usual._NIL;
		}

		/// <summary>
		/// Pane 1 is fixed at 90 to match the info dialog's height. Without oBD, pane 2 takes the
		/// toolbar client height minus 90. With oBD, pane 3 gets 50 and pane 2 loses a further 50.
		/// For example, a client height of 600 gives pane 2 a height of 510 without oBD and 460
		/// with it.
		/// </summary>
		[ClipperCallingConvention]
		public override void _Resize(params __Usual[] aParams)
		{
			if (Functions.Empty(new __Usual(this.oBD)))
			{
				this.SetPaneSize(new __Usual[]{new Dimension(Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"),90),1});
				this.SetPaneSize(new __Usual[]{new Dimension(Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"),Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(this.ToolBar), "ClientArea")), "Height")-90 ),2});
			}
			else
			{
				this.SetPaneSize(new __Usual[]{new Dimension(Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"),90),1});
				this.SetPaneSize(new __Usual[]{new Dimension(Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"),Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(this.ToolBar), "ClientArea")), "Height")-90-40-10 ),2});
				this.SetPaneSize(new __Usual[]{new Dimension(Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"),50 ),3});
			}
		}

		/// <summary>
		/// Does nothing without a room. For the two quantity menus, a fixed set of items is first
		/// disabled and then enabled again item by item from the room, its equipment type for this
		/// list, and the selected occurrence.
		/// </summary>
		public override void DoMenuInit(_Menu oMenu)
		{
			Classes.AbstractRoom oAbstractRoom = (Classes.AbstractRoom)this.oItem;
			if (!Functions.Empty(new __Usual(oAbstractRoom)))
			{
				Classes.AbstractRoomArticleOccurrence oOccurrence;
				if (Functions.IsInstanceOf(oMenu, "ARTICLEQUANTITYMENU") || Functions.IsInstanceOf(oMenu, "ARTICLESTDQUANTITYMENU"))
				{
					oMenu.DisableItem(1079);
					oMenu.DisableItem(1078);
					oMenu.DisableItem(1080);
					oMenu.DisableItem(1077);
					oMenu.DisableItem(1355);
					oMenu.DisableItem(1069);
					oMenu.DisableItem(1081);
					oMenu.DisableItem(1097);
					oMenu.DisableItem(1381);
					oMenu.DisableItem(1111);
					// Item 1111 is enabled only for a Room with an RFPType greater than 0.
					if (Functions.IsInstanceOf(oAbstractRoom, "ROOM"))
					{
						if (((Classes.Room)oAbstractRoom).RFPType>0)
						{
							oMenu.EnableItem(1111);
						}
					}
					oMenu.EnableItem(1090);
					oMenu.EnableItem(1082);
					// Equipment type 2 for this list keeps items 1262, 1081 and 1077 disabled.
					if (!(oAbstractRoom.EquipmentTypeFor(this.oListType) == 2))
					{
						oMenu.EnableItem(1262);
						oMenu.EnableItem(1081);
						oMenu.EnableItem(1077);
					}
					oOccurrence = (Classes.AbstractRoomArticleOccurrence)this.oItemsListWindow.GetSelectedDBRecord();
					// When nothing is selected, only the room-level items set above stay enabled.
					if ((Classes.AbstractRoomArticleOccurrence)oOccurrence!=null)
					{
						// Needs the same level 2 responsibility permission as CheckRights.
						if ((!Functions.Empty(new __Usual(((Classes.ArticleOccurrence)oOccurrence).Article)))&&(this.oProject.User.HasResponsibilityPermission(((Classes.ArticleOccurrence)oOccurrence).Article.Responsibility, 2)))
						{
							oMenu.EnableItem(1069);
							oMenu.EnableItem(1097);
						}
						// Deleted editable rows get item 1080 instead of 1079 and 1078. Item 1355
						// is enabled only when the room is a Room.
						if (((Classes.DBRecord)oOccurrence).Editable)
						{
							if (!((Classes.DBRecord)oOccurrence).IsDeleted)
							{
								oMenu.EnableItem(1079);
								oMenu.EnableItem(1078);
							}
							else
							{
								oMenu.EnableItem(1080);
							}
							if (Functions.IsInstanceOf(oAbstractRoom, "ROOM"))
							{
								oMenu.EnableItem(1355);
							}
							oMenu.EnableItem(1381);
						}
						// The standard-room quantity menu always enables 1098, 1213 and 1212. The
						// other menu follows the equipment type, as for 1262.
						if (Functions.IsInstanceOf(oMenu, "ARTICLESTDQUANTITYMENU"))
						{
							oMenu.EnableItem(1098);
							oMenu.EnableItem(1213);
							oMenu.EnableItem(1212);
						}
						else
						{
							if (!(oAbstractRoom.EquipmentTypeFor(this.oListType) == 2))
							{
								oMenu.EnableItem(1098);
								oMenu.EnableItem(1213);
							}
							else
							{
								oMenu.DisableItem(1098);
								oMenu.DisableItem(1213);
							}
						}
					}
				}
				else if (Functions.IsInstanceOf(oMenu, "STANDARDROOMSUBMENU"))
				{
					oMenu.EnableItem(1027);
				}
				else if (Functions.IsInstanceOf(oMenu, "ARTICLEMENU"))
				{
					oOccurrence = (Classes.AbstractRoomArticleOccurrence)this.oItemsListWindow.GetSelectedDBRecord();
					oMenu.EnableItem(1069);
				}
				else if (Functions.IsInstanceOf(oMenu, "ROOMMENU"))
				{
					oOccurrence = (Classes.AbstractRoomArticleOccurrence)this.oItemsListWindow.GetSelectedDBRecord();
					oMenu.EnableItem(1027);
					oMenu.EnableItem(1041);
					// The log submenu is found by its translated caption.
					oMenu.EnableSubMenu(Language.GetLang("LANG_LOG"), true);
				}
			}
		}

		[ClipperCallingConvention("nItemID")]
		public virtual __Usual FillDataItemSavingFirst(params __Usual[] nItemIDParams)
		{
			__Usual RetVal = __Usual._NIL;
			__Usual nItemID = nItemIDParams.Length>0 ? nItemIDParams[0] : __Usual._NIL; 
			
			Functions.QOut("AbstractRoomArticleQuantityWindow:FillDataItemSavingFirst() must be reimplemented");
			return RetVal;
		}

		/// <summary>
		/// RoomManager is read late-bound from the project object. The info dialog's height of 90
		/// matches pane 1 in _Resize.
		/// </summary>
		public AbstractRoomArticleQuantityWindow(__Usual oOwner, __Usual oProject, __Usual lUseButtonWindow, __Usual oDim, Torvoza.Galtenix.Classes.EquipmentListType oListType)
			: base(oOwner, oProject, lUseButtonWindow, oDim, oListType)
		{
			oRoomManager = (RoomManager)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oProject), "RoomManager"));
			this.oListType = oListType;
			this.oItemsListWindow.Caption = Language.GetLang("LANG_EQUIPMENT_IN_ROOM")+ ": " + this.oListType.Name;
			this.Size = new Dimension(600,600);
			this.oInfoDialog = new DialogWindow(this, "IDD_DEFDLG", false);
			this.oInfoDialog.Size = new Dimension(600,90);
			this.oInfoWindow = new InfoWindowDrawer(this.oInfoDialog, new Point(0,5));
			this.SetPaneClient(this.oInfoDialog, 1);
			// The room's note takes the info text's place when shown (OpenYellowNote); it starts hidden.
			this.oNoteWindow = new RoomYellowNoteWindow(this.oInfoDialog, new Point(0,5), new Dimension(600,50));
			this.oNoteWindow.Hide();
			// "Sub articles" under the info text, set from the preference its click saves; its clicks come to this
			// window (ButtonClick).
			this.oShowSubArticlesCB = new CheckBox(this, -1, new Point(5,60), new Dimension(200,20), Language.GetLang("LANG_SUB_ARTICLES"));
			// Moving the checkbox's surface into the info dialog puts it at y 60 inside pane 1,
			// although its events still come to this window.
			this.oShowSubArticlesCB.Surface.Parent = this.oInfoDialog.Surface;
			// Checked only when the stored preference equals "1"; any other value leaves it
			// unchecked.
			this.oShowSubArticlesCB.Value = (__Usual)(this.oProject.AppData.GetPreferenceValue("ShowSubArticlesInQuantityWin") == (__Usual)"1");
			Vulcan.VO.Window oCanvas = (Vulcan.VO.Window)__Usual.ToObject(this.GetPaneClient(3));
			// Sits near the bottom of pane 3's canvas, at y = height − 46 and width = canvas width
			// − 237. For a 600 × 50 canvas, that gives y 4 and width 363.
			this.oSum = new FixedText(oCanvas, -1, new Point(5,Functions.IVarGet(__Usual.ToObject(oCanvas.CanvasArea), "Height")-35-11), new Dimension(Functions.IVarGet(__Usual.ToObject(oCanvas.CanvasArea), "Width") - 237,35));
			this.oSum.OwnerAlignment = 1152u;
			this.oSum.Show();
		}

		/// <summary>
		/// The selection is read before FillDataSavingFirst refills the list. An occurrence is
		/// skipped, and one warning is shown at the end, when it is not editable, has a quantity
		/// below 2, is ToTender or FromStandardRoom, or is a room occurrence with a real existing
		/// quantity above 1. For example, an editable occurrence with quantity 3 and nothing else
		/// set is passed to split_article_occurrences.
		/// </summary>
		public virtual void SplitOccurrences()
		{
			bool showWarning = false;
			__Array oOccurrences = this.oItemsListWindow.GetSelectedDBRecords();
			this.FillDataSavingFirst(new __Usual(this.oItem));
			for (int i = 1; i <= oOccurrences.Length; i++)
			{
				Classes.AbstractRoomArticleOccurrence oOccurrence = (Classes.AbstractRoomArticleOccurrence)__Usual.ToObject(oOccurrences.__GetElement(i - 1));
				if (!oOccurrence.Editable || (oOccurrence.Quantity < 2 || oOccurrence.ToTender || oOccurrence.FromStandardRoom))
				{
					showWarning = true;
					continue;
				}
				if(Functions.IsInstanceOfUsual(new __Usual(oOccurrence), "ROOMARTICLEOCCURRENCE")) {
					var roomOcc = (RoomArticleOccurrence)oOccurrence;
					if(roomOcc.ExistingQuantityIsReal && roomOcc.ExistingQuantity > 1) {
						showWarning = true;
						continue;
					}
				}
				
				
				// The database function does the split by occurrence ID; the query is closed at
				// once and its result is not read.
				var query = new SQLQuery(this.oProject.Connection, "SELECT split_article_occurrences(?)", new __Array(new __Usual[] { (__Usual)oOccurrence.ID }), __Usual._NIL, false);
				query.Close();
			}
			if (showWarning)
			{
				Library.Functions.InformationBox(Language.GetLang("LANG_WARNING"), Language.GetLang("LANG_UNABLE_TO_SPLIT"), (Vulcan.VO.Window)this);
			}
			// Reloads the room so rows created by the split appear.
			this.FillData(this.oItem);
		}

		[ClipperCallingConvention]
		public override void LogMenuShowQuantityLogWindow(params __Usual[] aParams)
		{
			this.oRoomManager.ShowQuantityLog((Classes.AbstractRoom)this.oItem,this.oListType);
		}

		[ClipperCallingConvention]
		public override bool Save(params __Usual[] aParams)
		{
			// Without a room nothing is saved and false is returned. A failed base save is passed
			// through without refreshing the info.
			if (Functions.Empty(new __Usual(this.oItem)))
			{
				return false;
			}
			else
			{
				if (!base.Save())
				{
					return false;
				}
				else
				{
					this.UpdateInfo((Classes.AbstractRoom)this.oItem);
					return true;
				}
			}
		}

		[ClipperCallingConvention]
		public virtual void ShowRFPLogWindow(params __Usual[] aParams)
		{
			this.oRoomManager.ShowRFPLog((Classes.AbstractRoom)this.oItem);
		}

		[ClipperCallingConvention]
		public virtual void ShowRoomLogWindow(params __Usual[] aParams)
		{
			this.oRoomManager.ShowRoomLog((Classes.AbstractRoom)this.oItem);
		}

		/// <summary>
		/// GetLastChangedEquipment runs before the created and changed values are read, and
		/// LoadEquipmentCost runs before the sums are read.
		/// </summary>
		public virtual void UpdateInfo(Classes.AbstractRoom oRoom)
		{
			oRoom.GetLastChangedEquipment(this.oListType);
			this.oInfoWindow.CreatedBy = oRoom.EquipmentCreatedBy(this.oListType);
			this.oInfoWindow.Created = oRoom.EquipmentCreated(this.oListType);
			this.oInfoWindow.ChangedBy = oRoom.EquipmentChangedBy(this.oListType);
			this.oInfoWindow.Changed = oRoom.EquipmentChanged(this.oListType);

			string typeName = Library.Functions.EscapeAmpersand(this.oListType.Name);
			string separator = " - ";
			string functionNumber = oRoom.RoomFunctionNumber;
			// The cast to Room happens only when the room is not a STANDARDROOM, because && stops
			// early.
			string archNumber = (!Functions.IsInstanceOfUsual(new __Usual(oRoom), "STANDARDROOM") && !Functions.Empty((__Usual)((Classes.Room)oRoom).ArcitectNumber) ? ((string)(" (" + ((Classes.Room)oRoom).ArcitectNumber) + ")") : (string)"");

			// For example, type "Furniture", function number "1.02", architect number "A12" and
			// name "Office" give "Furniture - 1.02 (A12) - Office" plus ": " and the equipment
			// type text. Standard rooms get neither the architect number nor the type text.
			string description = typeName + separator + functionNumber + archNumber + " - " + oRoom.Name;
			if (!Functions.IsInstanceOfUsual(new __Usual(oRoom), "STANDARDROOM"))
			{
				description+= ": " +oRoom.EquipmentTypeTextFor(this.oListType);
			}
			
			this.oInfoWindow.Description = description;

			oRoom.LoadEquipmentCost(this.oListType);
			
			// Gross and net sums are separated by two tabs.
			this.oSum.TextValue = Language.GetLang("LANG_SUM_GROSS") + " " + oRoom.GrossEquipmentCost + "\t\t" + Language.GetLang("LANG_SUM_NET") + " " + oRoom.NetEquipmentCost;

		}

		[ClipperCallingConvention("oEvent")]
		public override __Usual MenuCommand(params __Usual[] aParams)
		{
			__Usual RetVal = __Usual._NIL;
			__Usual oEvent = aParams.Length>0 ? aParams[0] : __Usual._NIL; 

			// Menu items whose hyperlabel carries a JrxmlReportInfo cargo print that report, and
			// the base handler still runs for every command.
			if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"), "HYPERLABELWITHCARGO"))
			{
				if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "Cargo"), "JRXMLREPORTINFO"))
				{
					this.PrintReport((Classes.JrxmlReportInfo)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "Cargo")));
				}
			}
			RetVal = base.MenuCommand(oEvent);
			return RetVal;
		}

		[ClipperCallingConvention]
		public virtual void PopulateImageList(params __Usual[] aParams)
		{
            // Thirteen 16 × 16 icons. Their order sets the image index that list rows refer to,
            // and IDT_PACKAGE fills two adjacent positions.
            var normalImageList = new ImageList(13, new Dimension(16, 16), __Usual._NIL, 33);
			normalImageList.Add(new Icon(new Resource_IDT_NOTE()));
			normalImageList.Add(new Icon(new Resource_IDT_TENDER()));
			normalImageList.Add(new Icon(new Resource_IDT_OFFER()));
			normalImageList.Add(new Icon(new Resource_IDT_AGREEMENT()));
			normalImageList.Add(new Icon(new Resource_IDT_ORDER()));
			normalImageList.Add(new Icon(new Resource_IDT_ADDORDER()));
			normalImageList.Add(new Icon(new Resource_IDT_WARNING_OVERLAY()));
			normalImageList.Add(new Icon(new Resource_blank()));
			normalImageList.Add(new Icon(new Resource_IDT_Y()));
			normalImageList.Add(new Icon(new Resource_IDT_PACKAGE()));
			normalImageList.Add(new Icon(new Resource_IDT_PACKAGE()));
			normalImageList.Add(new Icon(new Resource_IDT_PACKAGE_ERROR()));
			normalImageList.Add(new Icon(new Resource_IDT_PACKAGE_OK()));
			this.oListView.SmallImageList = normalImageList;
		}

	    /// <summary>
	    /// Does nothing without a room. Reports with ShowOptionsDialog open the options dialog for
	    /// the room. Other reports get query-style options: ExtraOption "x=1", a checked
	    /// sub-article box and function number "2.10" give
	    /// "x=1&amp;subarticle=TRUE&amp;room-number=2.10".
	    /// </summary>
	    public virtual void PrintReport(Classes.JrxmlReportInfo oReport)
		{
			if (Functions.Empty(new __Usual(this.oItem)))
			{
				return;
			}
			Classes.AbstractRoom oRoom;
			JrxmlReportManager oReportManager = (JrxmlReportManager)this.oProject.ReportManager;
			oRoom = (Classes.AbstractRoom)this.oItem;
			if (oReport.ShowOptionsDialog)
			{
				oReportManager.RunReportShowDialog(oReport.ReportID, oRoom);
			}
			else
			{
				string reportOptions = oReport.ExtraOption;
				if ((__Usual)this.oShowSubArticlesCB.Value == (__Usual)true)
				{
					reportOptions = reportOptions + "&subarticle=TRUE";
				}
				reportOptions = reportOptions + "&room-number=" + oRoom.RoomFunctionNumber;
				oReportManager.RunReport(oReport.ReportID, reportOptions);
			}
		}
	}
}
