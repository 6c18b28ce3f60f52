/*
 * Report option window whose public methods each open a selector dialog for one report parameter
 * and record the pick, or reset it, through SetMethodResult, which passes a method symbol, a text
 * and a value on to GUIElementCollection. Many Choose methods share one pattern: build a dialog on
 * this window and oProject, show it, read its selection string, escape ampersands as %26 and store
 * that string as both text and value when it is not empty. Tree choosers instead join the selected
 * level IDs with ", " and store the LANG_SET language string as text. ChooseItems serves the room
 * and article list wrappers. Each Clear method passes its Choose counterpart's name to
 * ClearSelection, so the pair address the same entry.
 */
using System;
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix;

/// <summary>
/// Methods marked with ClipperCallingConvention take a params __Usual array, but none of the
/// methods in this class body reads it, so the arguments a caller passes have no effect on them.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ReportOptionWindow : DynamicFlagWindow {
	/// <summary>
	/// Passes every argument unchanged to DynamicFlagWindow; the attribute lists the expected ones
	/// as oOwner, oProject and oFlag.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oOwner", "oProject", "oFlag" })]
	public ReportOptionWindow(params __Usual[] a) : base(a) {
	}


	#region Clear
	/// <summary>
	/// Resets the choice made by ChooseRoomSurfaceTreatmentStandardRooms by storing empty text and
	/// value under that method's name.
	/// </summary>
	[ClipperCallingConvention()]
	public void ClearChooseRoomSurfaceTreatmentStandardRooms(params __Usual[] args) { ClearSelection("ChooseRoomSurfaceTreatmentStandardRooms"); }
	#endregion
	/// <summary>
	/// Flat list of the drawn GUI elements without fixed text, with false passed to the collection;
	/// before the controls are drawn it returns null, so callers must check for null.
	/// </summary>
	public __Array AllDrawedFlatNoFixedTextGUIElements { get {
		if (ControlsDrawn) {
			return GUIElementCollection.GetGUIElementsFlatNoFixedText(false);
		} else {
			return null;
		};
	} }
	[ClipperCallingConvention()]
	public __Usual Cancel(params __Usual[] args) {
		// EndDialog is sent with 0 only when the owner has an ENDDIALOG method, found by name; an
		// owner without one is left as it is, and NIL is returned either way.
		if (IsMethod(__Usual.ToObject(Owner), "ENDDIALOG")) {
			__InternalSend(Owner, "EndDialog", new __Usual[] { 0 });
		};
		return __Usual._NIL;
	}
	/// <summary>
	/// Shows the article tree and, when the dialog returns 1 with at least one level selected,
	/// stores LANG_SET as text and the joined level IDs as value.
	/// </summary>
	[ClipperCallingConvention()]
	public void ChooseArticleLevel(params __Usual[] args)
	{
		string levelSelection = "";
		ArticleTreeDialog dialog = new ArticleTreeDialog((Window)this, oProject);

		dialog.Show(3);
		__Array selectedItems = dialog.SelectedLevels;
		int tot = (int)ALen(selectedItems);

		// The tot > 0 test stops the read of the last element below from using index -1 when
		// nothing is selected; any other result leaves the earlier stored value in place.
		if (dialog.Result == 1 && tot > 0) {
			// Every ID except the last gets a trailing ", " and the last is added alone, so IDs 4,
			// 7 and 9 give "4, 7, 9", while a single ID 4 gives "4" with no separator.
			for (int i = 1; i <= (tot - 1); i += 1) {
				ArticleLevel item = (ArticleLevel)__Usual.ToObject(selectedItems.__GetElement(i - 1));
				levelSelection += AsString(item.ID) + ", ";
			};
			ArticleLevel last = (ArticleLevel)__Usual.ToObject(selectedItems.__GetElement(tot - 1));
			levelSelection += AsString(last.ID);

			this.SetMethodResult(new __Symbol("CHOOSEARTICLELEVEL"), Language.GetLang("LANG_SET"), levelSelection);
		};
	}
	/// <summary>
	/// Article chooser limited by the SQL condition to articles that appear as parent in
	/// article_sub_article; dialog type 2 makes ChooseItems open ArticleChooseDialog.
	/// </summary>
	[ClipperCallingConvention()]
	public void ChooseArticleWithSubArticleItems(params __Usual[] args) { ChooseItems("ChooseArticleWithSubArticleItems", "EXISTS (SELECT * FROM article_sub_article WHERE article_id=parent_id)", 2); }
	/// <summary>
	/// Stores the checked equipment lists as both text and value; an empty selection stores nothing
	/// and keeps any earlier result.
	/// </summary>
	public void ChooseEquipmentList() {
		string strSelection = "";
		EquipmentListSelectorDialogWithCheckboxes dialog = new EquipmentListSelectorDialogWithCheckboxes((Window)this, oProject);

		dialog.Show(3);
		strSelection = dialog.GetSelectedItemsString;
		if (!Empty(strSelection)) {
			// A raw & becomes %26, its URL encoding, so an ampersand inside an item name cannot be
			// confused with a separator such as the one ChooseZones appends.
			strSelection = strSelection.Replace("&", "%26");
			SetMethodResult(new __Symbol("CHOOSEEQUIPMENTLIST"), strSelection, strSelection);
		}
	}
	[ClipperCallingConvention()]
	public void ChooseOwner(params __Usual[] args) {
		string strSelection = "";
		OwnerSelectorDialogWithCheckboxes dialog = new OwnerSelectorDialogWithCheckboxes((Window)this, oProject);

		dialog.Show(3);
		strSelection = dialog.GetSelectedItemsString;
		if (!Empty(strSelection)) {
			strSelection = strSelection.Replace("&", "%26");
			SetMethodResult(new __Symbol("CHOOSEOWNER"), strSelection, strSelection);
		}
	}
	#region Choose and Clear Agreement
	[ClipperCallingConvention()]
	public void ClearChooseAgreement(params __Usual[] args) { ClearSelection("ChooseAgreement"); }
	[ClipperCallingConvention()]
	public void ChooseAgreement(params __Usual[] args) {
		AgreementSelectorDialog dialog = new AgreementSelectorDialog((Window)this, oProject);

		dialog.Show(3);
		// Text and value come from two columns of the selected rows: the NO column becomes the
		// text and AGREEMENT_ID the value, each turned into a string by AsString.
		this.SetMethodResult(new __Symbol("CHOOSEAGREEMENT"),
			AsString(dialog.GetSelectedValuesString(new __Symbol("NO"))),
			AsString(dialog.GetSelectedValuesString(new __Symbol("AGREEMENT_ID"))));
	}
	#endregion
	#region Choose and Clear ArticleFlag
	[ClipperCallingConvention()]
	public void ChooseArticleFlag(params __Usual[] args) {
		string strSelection = "";
		ArticleFlagSelectorDialog dialog = new ArticleFlagSelectorDialog((Window)this, oProject);

		dialog.Show(3);
		strSelection = dialog.GetSelectedItemsString;
		if (!Empty(strSelection)) {
			strSelection = strSelection.Replace("&", "%26");
			SetMethodResult(new __Symbol("CHOOSEARTICLEFLAG"), strSelection, strSelection);
		}
	}
	#endregion

	[ClipperCallingConvention()]
	public void ChooseRfpView(params __Usual[] args)
	{
		Vulcan.__Array tmpNames = new __Array();
		string strSelection = "";
		// The filter data is loaded first, and RfpViewFilterData is read only after that call.
		oProject.LoadRfpViewFilterData();
		Vulcan.__Array columns = oProject.RfpViewFilterData;

		// Keeps only the columns whose DefaultValue or UserView is true, each added as a {Label,
		// Name} pair; the fields are read late-bound through IVarGet and cast to bool.
		for (int i = 1; i <= columns.Count; i += 1)
		{
			if ((bool)IVarGet(__Usual.ToObject(columns.__GetElement(i - 1)), "DefaultValue") || (bool)IVarGet(__Usual.ToObject(columns.__GetElement(i - 1)), "UserView"))
				AAdd(tmpNames, new __Array(new __Usual[2] { IVarGet(__Usual.ToObject(columns.__GetElement(i - 1)), "Label"), IVarGet(__Usual.ToObject(columns.__GetElement(i - 1)), "Name") }));
		}

		// A one-row dynamic form: the LANG_VIEW_FILTER caption beside a 250 by 20 combo box filled
		// with those pairs.
		DynamicGUIDrawer drawer = new DynamicGUIDrawer();
		drawer.Add(new __Usual[2] {
			Language.GetLang("LANG_VIEW_FILTER"),
			new __Usual(new GUIElementComboBox(new __Usual[5] { tmpNames, 4, new Dimension(250, 20), __Usual._NIL, false }))
		});

		DynamicGUIDialog dialog = new DynamicGUIDialog((Window)this, 1, Language.GetLang("LANG_VIEW_FILTER"), new __Usual(drawer));
		dialog.Show(3);

		if (dialog.Result == 1)
		{
			// The first entry of dialog.Values is cast to string, escaped and stored as both text
			// and value; an empty pick stores nothing.
			strSelection = (string)((__Array)dialog.Values).__GetElement(0);
			if (!Empty(strSelection))
			{
				strSelection = strSelection.Replace("&", "%26");
				SetMethodResult(new __Symbol("CHOOSERFPVIEW"), strSelection, strSelection);
			}
		}
	}

	#region Clear Priority
	[ClipperCallingConvention()]
	public void ClearChoosePriority(params __Usual[] args) { ClearSelection("ChoosePriority"); }
	#endregion


	#region Choose items (for report options)
	[ClipperCallingConvention()]
	public void ChooseArticleItems(params __Usual[] args) { ChooseItems("ChooseArticleItems", "", 2); }

	#endregion
	#region ChooseRoomItemWithEquipmentFuncNos
	[ClipperCallingConvention()]
	public void ClearChooseRoomItemWithEquipmentFuncNos(params __Usual[] args) { ClearSelection("ChooseRoomItemWithEquipmentFuncNos"); }
	#endregion
	#region ClearChooseRoomSurfaceTreatmentSpesefication

	[ClipperCallingConvention()]
	public void ClearChooseRoomSurfaceTreatmentSpesefication(params __Usual[] args) { ClearSelection("ChooseRoomSurfaceTreatmentSpesefication"); }
	#endregion

	
	/// <summary>
	/// Virtual with no selection logic: this body only writes a debug message and stores no result,
	/// so a derived window has to override it for the option to work.
	/// </summary>
	[ClipperCallingConvention()]
	public virtual void ChooseArticleSpesefication(params __Usual[] args)
	{
		Library.Functions.DebugOutput("ERROR: Must be overwritten");
	}

	/// <summary>
	/// Room chooser limited to rooms whose id appears in room_equipment_type; dialog type 1 makes
	/// ChooseItems open RoomChooseDialog.
	/// </summary>
	public void ChooseRoomItemWithEquipmentFuncNos() { ChooseItems("ChooseRoomItemWithEquipmentFuncNos", "r.id IN (SELECT room_id FROM room_equipment_type)", 1); }
	#region Clear and Choose EquipmentStandardRooms
	[ClipperCallingConvention()]
	public void ClearChooseEquipmentStandardRooms(params __Usual[] args) { ClearSelection("ChooseEquipmentStandardRooms"); }
	#endregion

	/// <summary>
	/// Follows the checkbox selector pattern, except that the budget group string is stored exactly
	/// as the dialog returns it, with no &amp; replacement.
	/// </summary>
	[ClipperCallingConvention()]
	public void ChooseBudgetgroup(params __Usual[] args) {
		string strSelection = "";
		BudgetgroupSelectorDialogWithCheckboxes dialog = new BudgetgroupSelectorDialogWithCheckboxes((Window)this, oProject);

		dialog.Show(3);
		strSelection = dialog.GetSelectedItemsString;
		if (!Empty(strSelection)) {
			SetMethodResult(new __Symbol("CHOOSEBUDGETGROUP"), strSelection, strSelection);
		}
	}
	/// <summary>
	/// Standard-room picker that hands the project's EquipmentListTypes from RoomPreferencesManager
	/// to the dialog; the other standard-room choosers pass null in that slot and differ from one
	/// another only in the boolean constructor flags.
	/// </summary>
	[ClipperCallingConvention()]
	public void ChooseEquipmentStandardRooms(params __Usual[] args) {
		string strSelection = "";
		StandardRoomSelectorDialog dialog = new StandardRoomSelectorDialog((Window)this, oProject, false, false, oProject.RoomPreferencesManager.EquipmentListTypes, false, false);

		// CheckBoxes is set before Show, so the dialog opens with multiple selection on.
		dialog.CheckBoxes = true;
		dialog.Show(3);
		strSelection = dialog.GetSelectedItemsString;
		if (!Empty(strSelection)) {
			strSelection = strSelection.Replace("&", "%26");
			SetMethodResult(new __Symbol("CHOOSEEQUIPMENTSTANDARDROOMS"), strSelection, strSelection);
		}
	}
	#region Choose and Clear Tender
	[ClipperCallingConvention()]
	public void ChooseTender(params __Usual[] args) {
		TenderSelectorDialog dialog = new TenderSelectorDialog((Window)this, oProject);

		dialog.Show(3);
		// The TENDER_NO column of the selected rows becomes the text and TENDER_ID the value.
		this.SetMethodResult(new __Symbol("CHOOSETENDER"),
			AsString(dialog.GetSelectedValuesString(new __Symbol("TENDER_NO"))),
			AsString(dialog.GetSelectedValuesString(new __Symbol("TENDER_ID"))));
	}
	#endregion

	#region Clear and Choose Zones
	[ClipperCallingConvention()]
	public void ClearChooseZones(params __Usual[] args) { ClearSelection("ChooseZones"); }
	#endregion
	#region ChooseFPFlag
	[ClipperCallingConvention()]
	public void ChooseFPFlag(params __Usual[] args) {
		string strSelection = "";
		FPFlagSelectorDialog dialog = new FPFlagSelectorDialog((Window)this, oProject);

		dialog.Show(3);
		strSelection = dialog.GetSelectedItemsString;
		if (!Empty(strSelection)) {
			strSelection = strSelection.Replace("&", "%26");
			SetMethodResult(new __Symbol("CHOOSEFPFLAG"), strSelection, strSelection);
		}
	}
	#endregion

   
    /// <summary>Dialog for choosing rooms or articles as report option</summary>
    public void ChooseItems(string cFuncName, string cQuery, int nDialogType)
    {
        __Array items;
        string strSelection = "";
        DBItemChooseDialog dialog = default;

        // nDialogType picks the dialog: 1 opens RoomChooseDialog and 2 opens ArticleChooseDialog.
        // cQuery is passed to it as an SQL condition, and an empty string means no condition.
        if (nDialogType == 1)
            dialog = new RoomChooseDialog((Window)this, oProject, true, cQuery, false);
        else if (nDialogType == 2)
            dialog = new ArticleChooseDialog((Window)this, oProject, true, cQuery);

        // Pointer is set to 6 before the modal Show and to 5 once it returns.
        Pointer = new Pointer(6);
        dialog.Show(3);
        Pointer = new Pointer(5);
        items = dialog.ChoosenItems;
        // Only a result of 1 stores anything; with any other result the earlier stored value stays
        // in place.
        if (dialog.Result == 1)
        {
            uint elements = ALen(items);
            // Item numbers are joined with a bare comma placed before every element after the
            // first. Rooms contribute RoomFunctionNumber and articles ArticleNumber, so rooms 1.01
            // and 1.02 give "1.01,1.02". Zero items give an empty string, and that empty string is
            // still stored.
            for (uint i = 1; i <= elements; i += 1)
            {
                if (i != 1)
                    strSelection += ",";
                if (nDialogType == 1)
                {
                    Room room = (Room)__Usual.ToObject(items.__GetElement((int)i - 1));
                    strSelection += room.RoomFunctionNumber;
                }
                else if (nDialogType == 2)
                {
                    Article article = (Article)__Usual.ToObject(items.__GetElement((int)i - 1));
                    strSelection += article.ArticleNumber;
                }
            }
            strSelection = strSelection.Replace("&", "%26");
            // The wrapper's name, turned into a symbol, is the result key, which is the same name
            // its Clear method passes to ClearSelection.
            SetMethodResult(String2Symbol(cFuncName), strSelection, strSelection);
        }
        Pointer = new Pointer(6);
    }
	#region Clear and Choose Owner
	[ClipperCallingConvention()]
	public void ClearChooseOwner(params __Usual[] args) { ClearSelection("ChooseOwner"); }

	#endregion
	#region Choose and Clear Order
	[ClipperCallingConvention()]
	public void ChooseOrder(params __Usual[] args) {
		OrderSelectorDialog dialog = new OrderSelectorDialog((Window)this, oProject);

		dialog.Show(3);
		// The NO column of the selected orders becomes the text and ORDER_ID the value.
		this.SetMethodResult(new __Symbol("CHOOSEORDER"),
			AsString(dialog.GetSelectedValuesString(new __Symbol("NO"))),
			AsString(dialog.GetSelectedValuesString(new __Symbol("ORDER_ID"))));
	}
	#endregion

	[ClipperCallingConvention()]
	public void ChoosePriority(params __Usual[] args) {
		string strSelection = "";
		PrioritySelectorDialogWithCheckboxes dialog = new PrioritySelectorDialogWithCheckboxes((Window)this, oProject);

		dialog.Show(3);
		strSelection = dialog.GetSelectedItemsString;
		if (!Empty(strSelection)) {
			strSelection = strSelection.Replace("&", "%26");
			SetMethodResult(new __Symbol("CHOOSEPRIORITY"), strSelection, strSelection);
		}
	}
	#region Choose and Clear Responsibility
	[ClipperCallingConvention()]
	public void ChooseResponsibility(params __Usual[] args) {
		string strSelection = "";
		ResponsibilitySelectorDialogWithCheckboxes dialog = new ResponsibilitySelectorDialogWithCheckboxes((Window)this, oProject);

		dialog.Show(3);
		strSelection = dialog.GetSelectedItemsString;
		if (!Empty(strSelection)) {
			strSelection = strSelection.Replace("&", "%26");
			SetMethodResult(new __Symbol("CHOOSERESPONSIBILITY"), strSelection, strSelection);
		}
	}
	#endregion
	#region Choose and Clear RFPFlag
	[ClipperCallingConvention()]
	public void ChooseRFPFlag(params __Usual[] args) {
		string strSelection = "";
		RfpFlagSelectorDialog dialog = new RfpFlagSelectorDialog((Window)this, oProject);

		dialog.Show(3);
		strSelection = dialog.GetSelectedItemsString;
		if (!Empty(strSelection)) {
			strSelection = strSelection.Replace("&", "%26");
			SetMethodResult(new __Symbol("CHOOSERFPFLAG"), strSelection, strSelection);
		}
	}
	#endregion
	#region Clear RFP Printset Choose Items
	[ClipperCallingConvention()]
	public void ClearChooseRoomItemWithRFPFuncNos(params __Usual[] args) { ClearSelection("ChooseRoomItemWithRFPFuncNos"); }
	#endregion
	#region ChooseRFPSpesefication
    /// <summary>
    /// Virtual with only a debug message as its body; a derived window supplies the real RFP
    /// specification chooser.
    /// </summary>
    [ClipperCallingConvention()]
    public virtual void ChooseRFPSpesefication(params __Usual[] args)
	{
		Library.Functions.DebugOutput("ERROR: Must be overwritten");
	}
    #endregion

    #region Choose and Clear TdbContract
    [ClipperCallingConvention()]
    public void ChooseTdbContract(params __Usual[] args)
    {
        string strSelection = "";
        TdbContractSelectorDialog dialog = new TdbContractSelectorDialog((Window)this, oProject);

        dialog.Show(3);
        strSelection = dialog.GetSelectedItemsString;
        if (!Empty(strSelection))
        {
            strSelection = strSelection.Replace("&", "%26");
            SetMethodResult(new __Symbol("CHOOSETDBCONTRACT"), strSelection, strSelection);
        }
    }
	#endregion

	#region ChooseRFPStandardRooms
	[ClipperCallingConvention()]
	public void ChooseRFPStandardRooms(params __Usual[] args) {
		string strSelection = "";
		// The constructor flags differ from those of the other standard-room choosers, and the
		// fourth flag is true here.
		StandardRoomSelectorDialog dialog = new StandardRoomSelectorDialog((Window)this, oProject, false, false, null, true, false);

		dialog.CheckBoxes = true;
		dialog.Show(3);
		strSelection = dialog.GetSelectedItemsString;
		if (!Empty(strSelection)) {
			strSelection = strSelection.Replace("&", "%26");
			SetMethodResult(new __Symbol("CHOOSERFPSTANDARDROOMS"), strSelection, strSelection);
		};
	}
	#endregion
	#region Choose and Clear RoomFunctionStructureDepth
	public void ChooseRoomFunctionStructureDepth() {
		// The structure names from RoomLevel are converted into a VO array so they can be walked
		// with ALen.
		__Array data = Library.Functions.StringArray2VoArray(RoomLevel.GetRoomFunctionStructureNames(oProject));
		__Array names = new __Array();

		// Each name is paired with its 1-based position, so the first name goes with 1 and the
		// third with 3.
		for (int i = 1; i <= ALen(data); i += 1) {
			AAdd(names, new __Array(new __Usual[2] { data.__GetElement(i - 1), i }));
		};


		DynamicGUIDrawer drawer = new DynamicGUIDrawer();
		drawer.Add(new __Usual[2] {
			Language.GetLang("LANG_FUNCTION_LEVEL"),
			new __Usual(new GUIElementComboBox(new __Usual[5] { names, 4, new Dimension(250, 20), __Usual._NIL, false }))
		});

		DynamicGUIDialog dialog = new DynamicGUIDialog((Window)this, 1, Language.GetLang("LANG_CHOOSE"), new __Usual(drawer));

		dialog.Show(3);

		// With a result of 1, the first dialog value, turned into a string, becomes the stored
		// value, and LANG_SET is the text.
		if (dialog.Result == 1) {
			__Array items = dialog.Values;
			this.SetMethodResult(new __Symbol("CHOOSEROOMFUNCTIONSTRUCTUREDEPTH"), Language.GetLang("LANG_SET"), AsString(items.__GetElement(0)));
		}
	}
	#endregion
	#region ChooseRoomItemFuncNos
	/// <summary>
	/// Room chooser over every room, with an empty query and dialog type 1.
	/// </summary>
	public void ChooseRoomItemFuncNos() { ChooseItems("ChooseRoomItemFuncNos", "", 1); }
	#endregion
	#region Clear and Choose Budgetgroup
	[ClipperCallingConvention()]
	public void ClearChooseBudgetgroup(params __Usual[] args) { ClearSelection("ChooseBudgetgroup"); }
	#endregion
	#region ChooseRoomItemWithRFPFuncNos
	/// <summary>
	/// Room chooser limited to rooms whose rfp_type is above the quoted literal '0'.
	/// </summary>
	public void ChooseRoomItemWithRFPFuncNos() { ChooseItems("ChooseRoomItemWithRFPFuncNos", "rfp_type > '0'", 1); }
	#endregion
	#region Choose and Clear RSTFlag
	[ClipperCallingConvention()]
	public void ChooseRSTFlag(params __Usual[] args) {
		string strSelection = "";
		RstFlagSelectorDialog dialog = new RstFlagSelectorDialog((Window)this, oProject);

		dialog.Show(3);
		strSelection = dialog.GetSelectedItemsString;
		if (!Empty(strSelection)) {
			strSelection = strSelection.Replace("&", "%26");
			SetMethodResult(new __Symbol("CHOOSERSTFLAG"), strSelection, strSelection);
		}
	}
	#endregion
	#region ChooseRoomItemWithRSTFuncNos
	/// <summary>
	/// Room chooser limited to rooms that are not deleted and whose room_surface_treatment_type is
	/// above '0'.
	/// </summary>
	public void ChooseRoomItemWithRSTFuncNos() { ChooseItems("ChooseRoomItemWithRSTFuncNos", "room_surface_treatment_type > '0' AND deleted IS FALSE", 1); }
	#endregion
	#region Clear and Choose RoomSurfaceTreatmentSpesefication
	/// <summary>
	/// Virtual with only a debug message as its body; without an override no surface treatment
	/// specification is stored.
	/// </summary>
	[ClipperCallingConvention()]
	public virtual void ChooseRoomSurfaceTreatmentSpesefication(params __Usual[] args)
	{
		Library.Functions.DebugOutput("ERROR: Must be overwritten");
	}
    #endregion
	#region Clear and Choose Room Level
	/// <summary>
	/// Shows the room tree and joins the selected RoomLevel IDs the same way ChooseArticleLevel
	/// does, so levels 2 and 5 give "2, 5" with LANG_SET as text.
	/// </summary>
	public void ChooseRoomLevel() {
		string strSelection = "";
		RoomTreeDialog dialog = new RoomTreeDialog((Window)this, oProject);
		dialog.Show(3);

		__Array items = dialog.SelectedLevels;
		int tot = (int)ALen(items);

		// Both a result of 1 and a non-empty selection are needed; otherwise nothing is stored.
		if (dialog.Result == 1 && tot > 0) {
			for (int i = 1; i <= (tot - 1); i += 1) {
				RoomLevel per = (RoomLevel)__Usual.ToObject(items.__GetElement(i - 1));
				strSelection += AsString(per.ID) + ", ";
			};

			RoomLevel last = (RoomLevel)__Usual.ToObject(items.__GetElement(tot - 1));
			strSelection += AsString(last.ID);

			this.SetMethodResult(new __Symbol("CHOOSEROOMLEVEL"), Language.GetLang("LANG_SET"), strSelection);
		};
	}
	#endregion
	#region Clear RFP StandardRooms
	[ClipperCallingConvention()]
	public void ClearChooseRFPStandardRooms(params __Usual[] args) { ClearSelection("ChooseRFPStandardRooms"); }
	#endregion
	#region Choose Room surfacetreatment templates
	[ClipperCallingConvention()]
	public void ChooseRoomSurfaceTreatmentStandardRooms(params __Usual[] args) {
		string strSelection = "";
		// The last constructor flag is true here, which is the only flag set among the five.
		StandardRoomSelectorDialog dialog = new StandardRoomSelectorDialog((Window)this, oProject, false, false, null, false, true);

		dialog.CheckBoxes = true;
		dialog.Show(3);
		strSelection = dialog.GetSelectedItemsString;
		if (!Empty(strSelection)) {
			strSelection = strSelection.Replace("&", "%26");
			SetMethodResult(new __Symbol("CHOOSEROOMSURFACETREATMENTSTANDARDROOMS"), strSelection, strSelection);
		}
	}
	#endregion
	[ClipperCallingConvention()]
	public void ChooseStandardRooms(params __Usual[] args) {
		string strSelection = "";
		// The second constructor flag is true here, which is the only flag set.
		StandardRoomSelectorDialog dialog = new StandardRoomSelectorDialog((Window)this, oProject, false, true, null, false, false);

		dialog.CheckBoxes = true;
		dialog.Show(3);
		strSelection = dialog.GetSelectedItemsString;
		if (!Empty(strSelection)) {
			strSelection = strSelection.Replace("&", "%26");
			SetMethodResult(new __Symbol("CHOOSESTANDARDROOMS"), strSelection, strSelection);
		}
	}
	#region Choose StandardRooms with RFP templates
	[ClipperCallingConvention()]
	public void ChooseStandardRoomsWithRFPTemplate(params __Usual[] args) {
		string strSelection = "";
		// The first, second and fourth constructor flags are true here.
		StandardRoomSelectorDialog dialog = new StandardRoomSelectorDialog((Window)this, oProject, true, true, null, true, false);

		dialog.CheckBoxes = true;
		dialog.Show(3);
		strSelection = dialog.GetSelectedItemsString;
		if (!Empty(strSelection)) {
			strSelection = strSelection.Replace("&", "%26");
			SetMethodResult(new __Symbol("CHOOSESTANDARDROOMSWITHRFPTEMPLATE"), strSelection, strSelection);
		}
	}
	#endregion
	#region ChooseTdbSystemClassification
	/// <summary>
	/// Shows the TDB system classification tree and stores the selected IDs, joined with ", ", as
	/// value with LANG_SET as text; nothing is stored when the dialog does not return 1 or nothing
	/// is selected.
	/// </summary>
	[ClipperCallingConvention()]
	public void ChooseTdbSystemClassification(params __Usual[] args)
	{
		string levelSelection = "";
		TdbSystemClassificationTreeDialog dialog = new TdbSystemClassificationTreeDialog((Window)this, oProject);

		dialog.Show(3);
		__Array selectedItems = dialog.SelectedLevels;
		int tot = (int)ALen(selectedItems);

		if (dialog.Result == 1 && tot > 0) {
			for (int i = 1; i <= (tot - 1); i += 1) {
				TdbSystemClassification item = (TdbSystemClassification)__Usual.ToObject(selectedItems.__GetElement(i - 1));
				levelSelection += AsString(item.ID) + ", ";
			};
			TdbSystemClassification last = (TdbSystemClassification)__Usual.ToObject(selectedItems.__GetElement(tot - 1));
			levelSelection += AsString(last.ID);

			this.SetMethodResult(new __Symbol("CHOOSETDBSYSTEMCLASSIFICATION"), Language.GetLang("LANG_SET"), levelSelection);
		};
	}
	#endregion

	#region ChooseTenderGroup
	[ClipperCallingConvention()]
	public void ChooseTenderGroup(params __Usual[] args) {
		string strSelection = "";
		TenderGroupTreeDialog dialog;

		// Pointer is set to 5 before the tree is built and back to 6 after the dialog is closed.
		Pointer = new Pointer(5);
		dialog = new TenderGroupTreeDialog((Window)this, oProject);
		// Checkboxes(true) turns on multiple selection before Show.
		dialog.Checkboxes(true);
		dialog.Show(3);

		__Array items = dialog.SelectedLevels;
		int tot = (int)ALen(items);

		if (dialog.Result == 1 && tot > 0) {
			for (int i = 1; i <= (tot - 1); i += 1) {
				// Tender group IDs are read late-bound through IVarGet instead of through a typed
				// cast, then joined with ", " like the other tree choosers.
				strSelection += AsString(IVarGet(__Usual.ToObject(items.__GetElement(i - 1)), "ID")) + ", ";
			};
			strSelection += AsString(IVarGet(__Usual.ToObject(items.__GetElement(tot - 1)), "ID"));

			this.SetMethodResult(new __Symbol("CHOOSETENDERGROUP"),
				Language.GetLang("LANG_SET"), strSelection);
		};
		// The dialog is closed here whether or not a selection was stored.
		dialog.Close();

		Pointer = new Pointer(6);
	}
	#endregion
	#region Choose and Clear Zones
	[ClipperCallingConvention()]
	public void ChooseZones(params __Usual[] args) {
		string strSelections = "", zoneType = "";
		ZoneSelectorDialogWithCheckboxes dialog = new ZoneSelectorDialogWithCheckboxes((Window)this, oProject);

		dialog.Show(3);
		// Only a result of 1 counts, but unlike the checkbox selectors there is no emptiness test,
		// so an empty selection is still stored.
		if (dialog.Result == 1) {
			strSelections = dialog.GetSelectedItemsString;
			zoneType = dialog.ZoneType;
			// Both parts are escaped before they are joined, so the only raw & is the separator:
			// selections "A&B" with type "T" give "A%26B&zone-type-selection=T".
			strSelections = strSelections.Replace("&", "%26");
			zoneType = zoneType.Replace("&", "%26");
			SetMethodResult(new __Symbol("CHOOSEZONES"), Language.GetLang("LANG_SET"), strSelections + "&zone-type-selection=" + zoneType);
		}
	}
	#endregion
	#region Clear and Choose Zones2
	/// <summary>
	/// Keeps the zone selection as an array: the zone type is pushed as the last element, and the
	/// array is converted to a string array and stored as value. An empty selection stores nothing,
	/// and no &amp; escaping is done here.
	/// </summary>
	public void ChooseZones2() {
		ZoneSelectorDialogWithCheckboxes dialog = new ZoneSelectorDialogWithCheckboxes((Window)this, oProject);

		dialog.Show(3);
		if (dialog.Result == 1) {
			__Array arr = dialog.GetSelectedItems;
			if (!Empty(arr)) {
				Library.Functions.APUsh(arr, dialog.ZoneType);
				SetMethodResult(new __Symbol("CHOOSEZONES2"), Language.GetLang("LANG_SET"), Library.Functions.VoArray2StringArray(arr));
			}
		}
	}
	[ClipperCallingConvention()]
	public void ClearChooseZones2(params __Usual[] args) { ClearSelection("ChooseZones2"); }
	#endregion

	#region Choose and Clear ZoneType
	[ClipperCallingConvention()]
	public void ChooseZoneType(params __Usual[] args) {
		string strSelection = "";
		ZoneTypeSelectorDialog dialog = new ZoneTypeSelectorDialog((Window)this, oProject);

		dialog.Show(3);
		strSelection = dialog.GetSelectedItemsString;
		// The & replacement runs before the emptiness test, and the string is stored only when it
		// is not empty.
		strSelection = strSelection.Replace("&", "%26");
		if (!Empty(strSelection)) {
			SetMethodResult(new __Symbol("CHOOSEZONETYPE"), strSelection, strSelection);
		}
	}
	#endregion
	#region Clear Choose RSTFlag
	[ClipperCallingConvention()]
	public void ClearChooseRoomItemWithRSTFuncNos(params __Usual[] args) { ClearSelection("ChooseRoomItemWithRSTFuncNos"); }
	#endregion
	#region Clear ArticleFlag
	[ClipperCallingConvention()]
	public void ClearChooseArticleFlag(params __Usual[] args) { ClearSelection("ChooseArticleFlag"); }
	#endregion

	#region Public methods
	#region SelectFlag
	/// <summary>
	/// The cFlagNo argument is never read; the method writes "SelectFlag" through QOut and returns
	/// true.
	/// </summary>
	[ClipperCallingConvention(new string[] { "cFlagNo" })]
	public __Usual SelectFlag(params __Usual[] args) {
		__Usual uRet;
		QOut("SelectFlag");
		uRet = true;
		return uRet;
	}
	#endregion
	#endregion
	#region Other

	#region Various Clears
	[ClipperCallingConvention()]
	public void ClearChooseArticleWithSubArticleItems(params __Usual[] args) { ClearSelection("ChooseArticleWithSubArticleItems"); }
	[ClipperCallingConvention()]
	public void ClearChooseOrder(params __Usual[] args) { ClearSelection("ChooseOrder"); }
	[ClipperCallingConvention()]
	public void ClearChooseArticleItems(params __Usual[] args) { ClearSelection("ChooseArticleItems"); }
	[ClipperCallingConvention()]
	public void ClearChooseArticleLevel(params __Usual[] args) { ClearSelection("ChooseArticleLevel"); }
	[ClipperCallingConvention()]
	public void ClearChooseArticleSpesefication(params __Usual[] args) { ClearSelection("ChooseArticleSpesefication"); }
	/// <summary>
	/// Takes no arguments, like ChooseEquipmentList, which has no ClipperCallingConvention
	/// attribute either.
	/// </summary>
	public void ClearChooseEquipmentList() { ClearSelection("ChooseEquipmentList"); }
	[ClipperCallingConvention()]
	public void ClearChooseFPFlag(params __Usual[] args) { ClearSelection("ChooseFPFlag"); }
	[ClipperCallingConvention()]
	public void ClearChooseRoomItemFuncNos(params __Usual[] args) { ClearSelection("ChooseRoomItemFuncNos"); }
	[ClipperCallingConvention()]
	public void ClearChooseResponsibility(params __Usual[] args) { ClearSelection("ChooseResponsibility"); }
	[ClipperCallingConvention()]
	public void ClearChooseRFPFlag(params __Usual[] args) { ClearSelection("ChooseRFPFlag"); }
	[ClipperCallingConvention()]
	public void ClearChooseRFPSpesefication(params __Usual[] args) { ClearSelection("ChooseRFPSpesefication"); }
	[ClipperCallingConvention()]
	public void ClearChooseRfpView(params __Usual[] args) { ClearSelection("ChooseRfpView"); }
	/// <summary>
	/// Takes no arguments, matching ChooseRoomFunctionStructureDepth.
	/// </summary>
	public void ClearChooseRoomFunctionStructureDepth() { ClearSelection("ChooseRoomFunctionStructureDepth"); }
	[ClipperCallingConvention()]
	public void ClearChooseRoomLevel(params __Usual[] args) { ClearSelection("ChooseRoomLevel"); }
	[ClipperCallingConvention()]
	public void ClearChooseRSTFlag(params __Usual[] args) { ClearSelection("ChooseRSTFlag"); }
	[ClipperCallingConvention()]
	public void ClearChooseStandardRooms(params __Usual[] args) { ClearSelection("ChooseStandardRooms"); }
	[ClipperCallingConvention()]
	public void ClearChooseStandardRoomsWithRFPTemplate(params __Usual[] args) { ClearSelection("ChooseStandardRoomsWithRFPTemplate"); }
	[ClipperCallingConvention()]
	public void ClearChooseTdbContract(params __Usual[] args) { ClearSelection("ChooseTdbContract"); }
	[ClipperCallingConvention()]
	public void ClearChooseTdbSystemClassification(params __Usual[] args) { ClearSelection("ChooseTdbSystemClassification"); }
	[ClipperCallingConvention()]
	public void ClearChooseTender(params __Usual[] args) { ClearSelection("ChooseTender"); }
	[ClipperCallingConvention()]
	public void ClearChooseTenderGroup(params __Usual[] args) { ClearSelection("ChooseTenderGroup"); }
	[ClipperCallingConvention()]
	public void ClearChooseZoneType(params __Usual[] args) { ClearSelection("ChooseZoneType"); }
	#endregion

	/// <summary>
	/// Stores empty text and an empty value under the named method's symbol, which is the reset
	/// every Clear method uses.
	/// </summary>
	public void ClearSelection(string cFuncName) {
		SetMethodResult(String2Symbol(cFuncName), "", "");
	}
	/// <summary>
	/// Returns this window itself, wrapped as a usual.
	/// </summary>
	public __Usual CurrentFlag { get {
		__Usual uRet;
		uRet = this;
		return uRet;
	}}
	[ClipperCallingConvention()]
	public __Usual DrawTabs(params __Usual[] args) {
		__Usual uRet;
		QOut("DrawTabs");
		uRet = __Usual._NIL;
		return uRet;
	}
	/// <summary>
	/// Every selection and every reset in this class passes through here. The symbol, text and
	/// value are forwarded unchanged to GUIElementCollection.SetMethodResult.
	/// </summary>
	public void SetMethodResult(__Symbol symName, string cText, object oValue) {
		GUIElementCollection.SetMethodResult(symName, cText, oValue);
	}
	#endregion
}
