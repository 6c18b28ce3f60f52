/*
 * Provides an editor for existing equipment records, covering descriptive fields, costs, present
 * placement and the linked article and room. _DrawControls builds every control once; Load then
 * fills the dialog from one record and puts it alone in aItems, while the Article setter and the
 * check-box branch of ClearChooseRoom act on every record in aItems. The choose and clear handlers
 * change the article or room, mark lHasChanged and end in ToggelButtons, which recomputes which
 * select and clear buttons are usable. Opening the specification window first requires pending
 * changes to be saved, and it uses the list window supplied through the ListWindow setter.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
namespace Torvoza.Galtenix.Dialogs {

public class ExistingEquipmentDetailDialog : MultipleDBItemDetailDialog {

	protected GUIElementButton oGERoom;
	protected GUIElementButton oGEArticle;
	/// <summary>
	/// Created only when the dialog runs without check boxes, so it stays null in check-box mode;
	/// code that touches it must test lWithCheckBoxes or null first.
	/// </summary>
	protected GUIElementButton oGEArticleSpec;
	protected GUIElement oGEName;
	protected ListWindowCommon oListWindow;
	/// <summary>
	/// Article shown in the article button, cached by the Article setter so ToggelButtons can check
	/// the user's responsibility permission on it.
	/// </summary>
	protected Article oArticle;

	[ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public ExistingEquipmentDetailDialog(params __Usual[] a) : base(a) {
	}

	[ClipperCallingConvention(new string[] { })]
	public override void _DrawControls(params __Usual[] args) {
		DynamicGUIDrawer oDGUI;
		BoundingBox oBB;
		DrawerProperties oDP;
		ExistingArticleManager Manager;
		

		// Replaces the container before any control is added, so each _AddControl call registers
		// against this new container.
		oContainer = new GUIElementDBItemContainer();

		Manager = (ExistingArticleManager) oProject.ExistingArticleManager;

		oDGUI = new DynamicGUIDrawer();
		oGEName = new GUIElementText();
		_AddControl(oDGUI, Language.Language.GetLang("LANG_EQUIPMENT_NAME"), oGEName, new __Symbol("TEXTVALUE"), new __Symbol("NAME"));
		_AddControl(oDGUI, Language.Language.GetLang("LANG_MODEL"), new GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("MODEL"));
		_AddControl(oDGUI, Language.Language.GetLang("LANG_MANUFACTURE"), new GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("MANUFACTURE"));
		_AddControl(oDGUI, Language.Language.GetLang("LANG_CODE"), new GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("ARTICLECODE"));
		_AddControl(oDGUI, Language.Language.GetLang("LANG_SUPPLIER"), new GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("SUPPLIER"));
		// The status combo box takes its choices from the project's existing article manager.
		_AddControl(oDGUI, Language.Language.GetLang("LANG_STATUS"), new GUIElementComboBox((__Usual) Manager.Status), new __Symbol("TEXTVALUE"), new __Symbol("STATUS"));
		_AddControl(oDGUI, Language.Language.GetLang("LANG_PURCHASE_DATE"), new GUIElementDateTimePicker(), new __Symbol("SELECTEDDATE"), new __Symbol("PURCHASEDATE"));
		_AddControl(oDGUI, Language.Language.GetLang("LANG_DIFFERENT_SPEC"), new GUIElementMultiLine(new __Array(new __Usual[] { 140, 2 }), 2), new __Symbol("TEXTVALUE"), new __Symbol("DIFFERENTSPECCOMMENT"));
		_AddControl(oDGUI, Language.Language.GetLang("LANG_OTHER_COMMENT"), new GUIElementMultiLine(), new __Symbol("TEXTVALUE"), new __Symbol("COMMENT"));
		// The first column is drawn 10 units from the left and 5 below the canvas height; the
		// returned bounding box anchors everything drawn after it.
		oBB = (BoundingBox) __Usual.ToObject(Draw(new __Usual(oDGUI), new Point(10, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height") - 5)));
		
		// Column 2
		oDGUI = new DynamicGUIDrawer();
		_AddControl(oDGUI, Language.Language.GetLang("LANG_REG_NO"), new GUIElementText(new Dimension(60, 20)), new __Symbol("TEXTVALUE"), new __Symbol("REGISTRATIONNO"));
		_AddControl(oDGUI, Language.Language.GetLang("LANG_PRICE"), new GUIElementNumeric(7, 0, new priceFieldSpec(), new Dimension(60, 20)), new __Symbol("VALUE"), new __Symbol("PRICE"));
		_AddControl(oDGUI, Language.Language.GetLang("LANG_TRANSFER_COST"), new GUIElementNumeric(7, 0, new priceFieldSpec(), new Dimension(60, 20)), new __Symbol("VALUE"), new __Symbol("TRANSFERCOST"));
		_AddControl(oDGUI, Language.Language.GetLang("LANG_UPGRADE_COST"), new GUIElementNumeric(7, 0, new priceFieldSpec(), new Dimension(60, 20)), new __Symbol("VALUE"), new __Symbol("UPGRADECOST"));
		_AddControl(oDGUI, Language.Language.GetLang("LANG_VALUE"), new GUIElementNumeric(7, 0, new priceFieldSpec(), new Dimension(60, 20)), new __Symbol("VALUE"), new __Symbol("VALUE"));
		// Column 2 starts 10 units right of column 1, aligned with its top edge.
		oBB = (BoundingBox) __Usual.ToObject(Draw(new __Usual(oDGUI), new Point(oBB.Right + 10, oBB.Top)));

		// Present placement

		oDP = new DrawerProperties();

		oDP.DrawBorder = true;
		oDP.BorderLabel = Language.Language.GetLang("LANG_PRESENT_PLACEMENT");
		oDP.BorderPadding = 5;
		oDP.VerticalSpacingBetweenRows = 5;
		oDP.CaptionHeightBelowBorder = 10;
		oDP.GroupWidth = 250;
		oDGUI = new DynamicGUIDrawer(oDP);

		_AddControl(oDGUI, Language.Language.GetLang("LANG_BUILDING"), new GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("CURRENTBUILDING"));
		_AddControl(oDGUI, Language.Language.GetLang("LANG_DEPARTMENT_LEVEL1"), new GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("CURRENTLEVEL1"));
		_AddControl(oDGUI, Language.Language.GetLang("LANG_SECTION_LEVEL2"), new GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("CURRENTLEVEL2"));
		_AddControl(oDGUI, Language.Language.GetLang("LANG_CURRENT_ROOMNAME"), new GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("CURRENTROOM"));

		// The placement group goes 10 units right of column 2, again top-aligned.
		oBB = (BoundingBox) __Usual.ToObject(Draw(new __Usual(oDGUI), new Point(oBB.Right + 10, oBB.Top)));

		// Artikel och rumskoppling med checkboxes, eller ej.
		oGEArticle = new GUIElementButton ("ChooseArticle", 1);
		oGERoom = new GUIElementButton ("ChooseRoom", 1);

		// Reuses the border settings of the placement group and changes only its label, so both
		// bordered groups share padding, spacing and width.
		oDP.BorderLabel = Language.Language.GetLang("LANG_ATTACHED_ROOM_ARTICLE");
		oDGUI = new DynamicGUIDrawer(oDP);

		GUIElementLogical oGECheckBox = null;
		// In check-box mode the article row is a check box paired with the button, and there are
		// no specification or room rows.
		if (lWithCheckBoxes) {
			oGECheckBox = new GUIElementLogical();
			oDGUI.Add(Language.Language.GetLang("LANG_ARTICLE"), new __Array(new __Usual[] { new __Usual(oGECheckBox), new __Usual(oGEArticle) }));
		} else {
			oDGUI.Add(new __Array(new __Usual[] { new __Usual(new GUIElementFixedText(Language.Language.GetLang("LANG_ARTICLE"))), new __Usual(oGEArticle) }));
			oGEArticleSpec = new GUIElementButton ("EditExistingArticleSpec", 2);
			oDGUI.Add(Language.Language.GetLang("LANG_SPESIFICATION"), oGEArticleSpec);
			oDGUI.Add(new __Array(new __Usual[] { new __Usual(new GUIElementFixedText(Language.Language.GetLang("LANG_ROOM"))), new __Usual(oGERoom) }));
		}

		// Positioned at the placement group's left edge and bottom, so the article and room group
		// sits directly under it.
		oBB = oDGUI.Draw(this, new Point(oBB.Left, oBB.Bottom));

		if (lWithCheckBoxes) {
			// The check box and article button pair is registered before _PostDrawControls runs.
			// Making the button a child of the check box ties it to the check box.
			VulcanRTFuncs.Functions.AAdd(aGUIElements, new __Array(new __Usual[] { new __Usual(oGECheckBox), new __Usual(oGEArticle) }));
			oGECheckBox.AddChild(oGEArticle);
		}
		oGERoom.SetReadOnly(true);

		_PostDrawControls(aGUIElements);

	}

	[ClipperCallingConvention(new string[] { })]
	public override void ToggelButtons(params __Usual[] args) {
		// With check boxes, clear is usable only while an article is set, and select stays enabled
		// either way.
		if (lWithCheckBoxes) {
			if (VulcanRTFuncs.Functions.Empty(oGEArticle.Value)) {
				oGEArticle.ClearButton.Disable();
				oGEArticle.SelectButton.Enable();
			} else {
				oGEArticle.ClearButton.Enable();
				oGEArticle.SelectButton.Enable();
			}
		} else {
			((SingleLineEdit)oGEArticle.Control).ReadOnly = true;
			((SingleLineEdit)oGEArticleSpec.Control).ReadOnly = true;
			((SingleLineEdit)oGERoom.Control).ReadOnly = true;
			// Without an article no room can be picked, because ChooseRoom looks up occurrences by
			// the record's article ID; room buttons and the specification button are disabled.
			if (VulcanRTFuncs.Functions.Empty(oGEArticle.Value)) {
				oGERoom.SelectButton.Disable();
				oGERoom.ClearButton.Disable();

				oGEArticle.ClearButton.Disable();
				if ( ! lIsReadOnly) {
					oGEArticle.SelectButton.Enable();
				}
				oGEArticleSpec.SelectButton.Disable();
				} else {
				oGERoom.SelectButton.Enable();
				oGERoom.ClearButton.Disable();
				if ( ! lIsReadOnly) {
					oGEArticle.ClearButton.Enable();
					oGEArticle.SelectButton.Enable();
					oGEArticleSpec.SelectButton.Enable();
				} else {
					oGEArticle.ClearButton.Disable();
					oGEArticle.SelectButton.Disable();
					oGEArticleSpec.SelectButton.Disable();
				}
			}
			// A set room re-enables its select and clear buttons even if the article test above
			// disabled select; the read-only test below then overrides both.
			if (VulcanRTFuncs.Functions.Empty(oGERoom.Value)) {
				oGERoom.ClearButton.Disable();
			} else {
				oGERoom.SelectButton.Enable();
				oGERoom.ClearButton.Enable();	
			}
			if (lIsReadOnly) {
				oGERoom.SelectButton.Disable();
				oGERoom.ClearButton.Disable();
			}
		}
		if (oArticle != null) {
			// Reloads the article so the permission checks below use its current responsibility.
			oArticle.Load(null);
		}
		// With no article both flags stay true, so nothing is disabled on permission grounds.
		bool lViewArticle = oArticle == null || oProject.User.HasResponsibilityPermission(oArticle.Responsibility, 2);
		bool lEditArticle = oArticle == null || oProject.User.HasResponsibilityPermission(oArticle.Responsibility, 1);
		if (!lViewArticle) {
			oGEArticle.SelectButton.Disable();
			oGEArticle.ClearButton.Disable();
			oGERoom.SelectButton.Disable();
			oGERoom.ClearButton.Disable();
		}
		if (!lEditArticle && oGEArticleSpec != null) {
			oGEArticleSpec.SelectButton.Disable();
		}

	}

	
	[ClipperCallingConvention(new string[] { })]
	public virtual void ChooseRoom(params __Usual[] args) {
		OccurrenceSelectorDialog oDialog;
		int nBuilding, nSection;
		__Array aResult;
		ExistingArticle oItem;
		
		oItem = (ExistingArticle) this.oItem;
		// Offers only occurrences of the record's current article. oItem.Article must be non-null
		// here, which ToggelButtons keeps so by disabling room selection without an article.
		oDialog = new OccurrenceSelectorDialog(this, oProject, oItem.Article.ID);
		oDialog.Show(3);
		this.Pointer = new Pointer(5);
		if (oDialog.Result == 1) {
			aResult = oDialog.GetSelectedOccurrence();
			if (VulcanRTFuncs.Functions.Empty(aResult)) {
				return;
			}
			// Element 0 of the chosen occurrence is read as the building and element 2 as the
			// section. If either is empty, e.g. {12, x, 0}, no room is assigned.
			nBuilding = (int) aResult.__GetElement(0);
			nSection = (int) aResult.__GetElement(2);
			if ( ! VulcanRTFuncs.Functions.Empty(nBuilding) &&  ! VulcanRTFuncs.Functions.Empty(nSection)) {
				this.Room = oItem.AssignRoom(nBuilding, nSection);
			}
		}
		ToggelButtons();
		this.Pointer = new Pointer(6);

	}

	public virtual Article Article {
		set {
			ExistingArticle oItem;
			string cTitle = "";
			uint nCount;
			
			// Every record in aItems gets the new article. lHasChanged is set only when there was
			// at least one record to change.
			nCount = VulcanRTFuncs.Functions.ALen(aItems);
			if (nCount > 0) {
				for (int i = 0; i < nCount; i++) {
					oItem = (ExistingArticle) __Usual.ToObject(aItems.__GetElement(i));
					oItem.Article = value;
				}
				lHasChanged = true;
			}
			if (value != null) {
				// The button shows "number - name", e.g. "A100 - Bed"; null shows an empty title.
				cTitle = string.Concat(value.ArticleNumber, " - ", value.Name);
			} else {
				cTitle = "";
			}
			oArticle = value;
			oGEArticle.SetMethodResult(cTitle, cTitle);
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void ChooseArticle(params __Usual[] args) {
		ArticleChooseDialog oDialog;
		
		// Opens the chooser with a fixed condition string on article_permission.
		oDialog = new ArticleChooseDialog(this, oProject, false, "article_permission <= 2");
		oDialog.Show(3);
		if (oDialog.Result == 1) {
			this.Article = (Article) oDialog.ChoosenItem;
			// A newly chosen article starts with its specification shown as not changed, and any
			// room is dropped because rooms depend on the article.
			LoadExistingArticleSpecStatus(true);
			ClearChooseRoom();
		}

	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void ClearChooseArticle(params __Usual[] args) {
		
		this.Article = null;
		LoadExistingArticleSpecStatus(true);
		ClearChooseRoom();
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void ClearChooseRoom(params __Usual[] args) {
		ExistingArticle oItem;
		uint nCount;

		// Without check boxes only the dialog's current record loses its room and the room button
		// is blanked. With check boxes every record in aItems loses its room, but the room button
		// is left as it is.
		if ( ! lWithCheckBoxes) {
			oItem = (ExistingArticle) this.oItem;
			oItem.DeAssignRoom();
			this.Room = null;
		} else {
			nCount = VulcanRTFuncs.Functions.ALen(aItems);
			if (nCount > 0) {
				for (int i = 0; i < nCount; i++) {
					oItem = (ExistingArticle) __Usual.ToObject(aItems.__GetElement(i));
					oItem.DeAssignRoom();
				}
			}
		}
		lHasChanged = true;
		ToggelButtons();
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void EditExistingArticleSpec(params __Usual[] args) {
		ExistingArticleSpesificationWindowWrapper oWindow;
		ExistingArticle oItem;
		
		if (this.oItem == null) {
			global::Library.Functions.DebugOutput("ERROR: empty item - not opening spec.");
		} else {
			oItem = (ExistingArticle) this.oItem;
			// Unsaved edits must be saved first. Declining, or a failed Save, leaves the
			// specification window closed.
			if (lHasChanged) {
				if (global::Library.Functions.YesNoBox(Language.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.Language.GetLang("LANG_DATA_CHANGED_DESC"), this)) {
					if ( ! Save()) {
						return;
					}
				} else {
					return;
				}
			}
			// Uses the list window from the ListWindow setter, so that setter must run before this
			// handler.
			oWindow = new ExistingArticleSpesificationWindowWrapper(this, oProject, oListWindow, this);
			oWindow.Load(oItem, false, true);
			oWindow.Show();
		}
	}

	public virtual ListWindowCommon ListWindow {
		set {
			oListWindow = value;
		}
	}
	
	public override bool Load(DBRecord oItem, bool lForceReload) {
		ExistingArticle oExistingArticle;
		if (base.Load(oItem, lForceReload)) {
			oExistingArticle = (ExistingArticle) oItem;
			if (oExistingArticle != null) {
				// Whatever was in aItems is replaced by this single record.
				aItems = new __Array(new __Usual[] { new __Usual(oExistingArticle) });
				this.Article = oExistingArticle.Article;
				this.Room = oExistingArticle.Room;
				LoadExistingArticleSpecStatus(false);
			} else {
				aItems = new __Array(new __Usual[0]);
				this.Article = null;
				this.Room = null;
			}
			// Reset after the Article and Room setters, which both mark the dialog as changed, so
			// a freshly loaded record starts unchanged.
			lHasChanged = false;
			ToggelButtons();
			return true;
		} else {
			return false;
		}
	}

	public virtual void LoadExistingArticleSpecStatus(bool lCleared) {
		ExistingArticle oExistingArticle;
		string cValue = "";
		bool lSaveHasChanged;
		// The specification button does not exist in check-box mode, so there is nothing to
		// update.
		if (lWithCheckBoxes) {
			return;
		}
		// The previous changed flag is kept and restored at the end, so refreshing the label
		// leaves lHasChanged as it was before the call.
		lSaveHasChanged = lHasChanged;
		oGEArticleSpec.Control.TextValue = "";
		oGEArticleSpec.Control.ToolTipText = "";
		if (oItem is ExistingArticle) {
			oExistingArticle = (ExistingArticle) oItem;
			if (oExistingArticle.Article != null) {
				// lCleared shows "not changed" regardless of what the record stores, as used after
				// choosing or clearing an article.
				if (lCleared) {
					cValue = "";
				} else {
					cValue = oExistingArticle.ArticleSpecChanges;
				}
				// Whitespace-only text counts as no change: "  " trims to length 0 and gets the
				// not-changed label; otherwise the text itself becomes the tooltip.
				if ( ! string.IsNullOrEmpty(cValue) && cValue.Trim().Length > 0) {
					oGEArticleSpec.Control.TextValue = Language.Language.GetLang("LANG_EXISTING_ARTICLE_SPEC_STATUS_CHANGED");
					oGEArticleSpec.Control.ToolTipText = cValue;
				} else {
					oGEArticleSpec.Control.TextValue = Language.Language.GetLang("LANG_EXISTING_ARTICLE_SPEC_STATUS_NOT_CHANGED");
				}
			}
		}
		lHasChanged = lSaveHasChanged;
	}

	public virtual Room Room {
		set {
			string cTitle = "";
			// Always marks the dialog changed, even when called with null or during Load.
			lHasChanged = true;
			if (value != null) {
				// Room titles are "function number - name"; null gives an empty title.
				cTitle = string.Concat(value.RoomFunctionNumber, " - ", value.Name);
			} else {
				cTitle = "";
			}
			oGERoom.SetMethodResult(cTitle, cTitle);
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void SetFocusInDefaultControl(params __Usual[] args) {
		oGEName.SetFocus();
	}

	public override void SetReadOnly(bool lValue) {
		// Button states are recomputed last, after the base class and the article button have
		// taken the new read-only value.
		base.SetReadOnly(lValue);
		oGEArticle.SetReadOnly(lValue);
		this.ToggelButtons();
	}

}
}
