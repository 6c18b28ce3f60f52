/*
 * Builds and runs a room detail form: it draws bordered groups of bound controls, keeps the room
 * name, description and drawing name controls in step while the user edits, and on save offers to
 * add new names, descriptions and drawing names to the project preferences. _DrawControls creates
 * the controls and records the combo boxes and drawing-name field in fields. Load, LoadMultiple,
 * EditFocusChange, ListBoxSelect and the preference-change handler then route through
 * UpdateDescription and UpdateDrawingName. Those two methods skip work when the text matches the
 * cached values in cCurrentNameForDescription, cCurrentNameForDrawingName and
 * cCurrentDescriptionForDrawingName, so callers clear those caches to force a refresh. The
 * collection-changed subscription made at the end of drawing is removed in Destroy.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Specialized;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Library;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// Form for one room or, when lWithCheckBoxes is true, for the rooms in aItems; the same controls
/// serve both modes.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomCoreDialog : RoomMulipleDBItemDetailDialog
{
	/// <summary>
	/// Win32 mouse-wheel message id; Dispatch passes these events to the scroll helper before the
	/// base class sees them.
	/// </summary>
	private const uint WM_MOUSEWHEEL = 522u;
	/// <summary>
	/// Win32 combo-box message that sets the selection in the edit part; Load and LoadMultiple post
	/// it to both combo boxes.
	/// </summary>
	private const uint CB_SETEDITSEL = 322u;

	/// <summary>
	/// GUI elements kept so their native controls can be taken after drawing; the oDCF_ fields
	/// below are assigned from them only once Draw has run.
	/// </summary>
	protected GUIElement oGERoomName;
	protected GUIElement oGEDescription;
	protected GUIElement oGEDrawingName;
	protected ComboBox oDCF_room_name;
	protected ComboBox oDCF_description;
	protected SingleLineEdit oDCF_drawing_name;

	protected RoomManager oRoomManager;
	/// <summary>
	/// Room name the description list was last filled for; UpdateDescription returns early while
	/// the name is unchanged, and clearing this to "" forces a refill.
	/// </summary>
	protected string cCurrentNameForDescription;

	/// <summary>
	/// Name and description last used to generate a drawing name; UpdateDrawingName compares both
	/// before calling the room manager again.
	/// </summary>
	protected string cCurrentNameForDrawingName;
	protected string cCurrentDescriptionForDrawingName;
	/// <summary>
	/// Rows of {zone name, zone GUI element}, filled only when zones exist; Load walks it to set
	/// each zone's read-only state.
	/// </summary>
	protected __Array aZonesGE;

	/// <summary>
	/// Stored so Destroy can unsubscribe the exact delegate instance that was added.
	/// </summary>
	private NotifyCollectionChangedEventHandler oRoomNameAndDescriptionEventHandler ;
	/// <summary>
	/// Created at the end of _DrawControls; the resize, scroll and dispatch overrides forward to
	/// it.
	/// </summary>
	private ScrollBarHelper oScrollBarHelper;

	/// <summary>
	/// Lays out up to four groups: placement and status rows across the top (single-room mode
	/// only), then names and numbers, an optional zones group and areas and measures, placed side
	/// by side. Each group is drawn with a DynamicGUIDrawer whose column width is the smaller of a
	/// width cap and its widest label. The bounding box returned by each Draw positions the next
	/// group. The tallest group plus the top block sets the vertical scroll extent.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void _DrawControls(params __Usual[] a)
	{
		oContainer = new GUIElementDBItemContainer();
		oRoomManager = (RoomManager)oProject.RoomManager;
		var aZoneTopItems = oRoomManager.GetZoneTopItem(true);
		int y;
		int xMax;
		__Array aChildren;
		__Array aItemGroups;
		ZoneType oZone;
		GUIElement oGE;
		BoundingBox e;
		var nMargin = 10;
		// Usable width is the canvas width less both margins and 10 more; a canvas 800 wide gives
		// 800 - 20 - 10 = 770.
		var nWidth = (int)(Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width") - (2 * nMargin) - 10);
		DrawerProperties oDrawerProperties = new DrawerProperties();

		__Usual cComboBoxJustification,
			cDescriptionComboBoxJustification = default, 
			cLabelJustification = default, 
			cClipListViewJustification = default, 
			cLabelJustificationV;
		int nReadOnlyWidth;
		__Usual nLabelWidth;
		int nControlWidth;

		// Need to more space when aZoneTopItmes are not empty
		if (Functions.ALen(((LevelItem)aZoneTopItems).Children) != 0)
		{
			// With zones the width is split into three columns, otherwise into two. If
			// BorderPadding were 5 and nWidth 770, this gives (770 - 20) / 3 - 10 = 240 and the
			// else branch gives (770 - 10) / 2 - 10 = 370. The justifications left at default in
			// the else branch are used only by the zones group, which is drawn under the same
			// zone-count condition.
			nControlWidth = (nWidth - (2 * nMargin)) / 3 - (2 * oDrawerProperties.BorderPadding);
			cComboBoxJustification = 1245184;
			cLabelJustification = 1245203;
			cLabelJustificationV = 1245219;
			cDescriptionComboBoxJustification = 1441810;
			cClipListViewJustification = 1441811;
			nLabelWidth = 35;
		}
		else
		{
			nControlWidth = (nWidth - nMargin) / 2 - (2 * oDrawerProperties.BorderPadding);
			cComboBoxJustification = 1179648;
			cLabelJustificationV = 1179666;
			nLabelWidth = 18;
		}
		// Cap on the label column in the names and measures groups; with a control width of 240
		// and spacing 10 it is 240 - 10 - 40 = 190.
		nReadOnlyWidth = nControlWidth - oDrawerProperties.HorizontalSpacingBetweenElements - 40;

		oDrawerProperties.GroupWidth = nWidth;
		var d1 = new DynamicGUIDrawer(oDrawerProperties);

		Point aMargins;
		// In single-room mode the read-only placement and status rows are drawn full width.
		// Otherwise a zero-size box at the same origin stands in, so later groups start at the
		// same point.
		if (lWithCheckBoxes == false)
		{
			GUIElement oLabelGE;
			oGE = (GUIElement)__Usual.ToObject(oContainer.bindOnlyRead(new GUIElementFixedText(__Usual._NIL, new Dimension(nWidth, 12)), new __Symbol("TEXTVALUE"), new __Symbol("LEVELSABOVEROOMTEXT")));
			oGE.OwnerAlignment = 1152u;

			oLabelGE = new GUIElementFixedText($"{Language.GetLang("LANG_PLACEMENT")}:", __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, 12);
			oLabelGE.OwnerAlignment = 0;

			d1.Add(new __Array(new __Usual(oLabelGE), new __Usual(oGE)));

			oGE = (GUIElement)__Usual.ToObject(oContainer.bindOnlyRead(new GUIElementFixedText(__Usual._NIL, new Dimension(nWidth, 12)), new __Symbol("TEXTVALUE"), new __Symbol("STATUSTEXT")));
			oGE.OwnerAlignment = 1152u;

			oLabelGE = new GUIElementFixedText($"{Language.GetLang("LANG_STATUS")}:", __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, 12);
			oLabelGE.OwnerAlignment = 0;
			d1.Add(new __Array(new __Usual(oLabelGE), new __Usual(oGE)));
			aMargins = new Point(10, Functions.IVarGet(__Usual.ToObject(CanvasArea), "height") - 5);
			e = (BoundingBox)__Usual.ToObject(Draw(new __Usual(d1), aMargins));
		}
		else
		{
			e = new BoundingBox(new Point(10, Functions.IVarGet(__Usual.ToObject(CanvasArea), "height") - 5), new Dimension(0,0));
		}
		// Height of the top block, zero in multi-item mode; it is added to the scroll extent at
		// the end.
		int VerticalOffsetToNextPosition = (int)e.Height;
		oDrawerProperties. DrawBorder = true;
		oDrawerProperties. GroupWidth = nControlWidth;
		oDrawerProperties.GroupOwnerAlignment = cComboBoxJustification;
		oDrawerProperties.BorderLabel = Language.GetLang("LANG_NAMES_AND_NUMBERS");
		d1 = new DynamicGUIDrawer(oDrawerProperties);

		if (lWithCheckBoxes == false)
		{
			oGE = new GUIElementText(__Usual._NIL, Language.GetLang("LANG_ROOMFUNCNO_DESC"));
			oGE.OwnerAlignment = cComboBoxJustification;
			GUIElement oLabelGE = new GUIElementFixedText(Language.GetLang("LANG_ROOM_FUNC_NO_LONG"));
			oLabelGE.OwnerAlignment = 0;
			d1.Add(new __Array(new __Usual(oLabelGE), oContainer.bindOnlyRead(oGE, new __Symbol("TEXTVALUE"), new __Symbol("ROOMFUNCTIONNUMBER"))));
		}

		// The two branches differ only in the combo style argument (5 versus 6) and in binding
		// NAME through TEXTVALUE rather than CURRENTTEXT; the same choice is repeated for the
		// description below.
		if (oProject.AppData.GetPreferenceValueAsLogic("disable-edit-roomnames"))
		{
			oGERoomName = new GUIElementComboBox(oProject.RoomPreferencesManager.RoomNames, 5, __Usual._NIL, Language.GetLang("LANG_ROOMNAME_DESC"));
			oGERoomName.OwnerAlignment = cComboBoxJustification;
			_AddControl(d1, $"{Language.GetLang("LANG_ROOMNAME")}:", oGERoomName, new __Symbol("TEXTVALUE"), new __Symbol("NAME"));
		}
		else
		{
			oGERoomName = new GUIElementComboBox(oProject.RoomPreferencesManager.RoomNames, 6, __Usual._NIL, Language.GetLang("LANG_ROOMNAME_DESC"));
			oGERoomName.OwnerAlignment = cComboBoxJustification;
			_AddControl(d1, $"{Language.GetLang("LANG_ROOMNAME")}:", oGERoomName, new __Symbol("CURRENTTEXT"), new __Symbol("NAME"));
		}

		if (oProject.AppData.GetPreferenceValueAsLogic("disable-edit-roomname-description"))
		{
			oGEDescription = new GUIElementComboBox(__Usual._NIL, 5, __Usual._NIL, Language.GetLang("LANG_ROOMDESC_DESC"));
			oGEDescription.OwnerAlignment = cComboBoxJustification;
			_AddControl(d1, $"{Language.GetLang("LANG_ROOM_DESCRIPTION")}:", oGEDescription, new __Symbol("TEXTVALUE"), new __Symbol("DESCRIPTION"));
		}
		else
		{
			oGEDescription = new GUIElementComboBox(__Usual._NIL, 6, __Usual._NIL, Language.GetLang("LANG_ROOMDESC_DESC"));
			oGEDescription.OwnerAlignment = cComboBoxJustification;
			_AddControl(d1, $"{Language.GetLang("LANG_ROOM_DESCRIPTION")}:", oGEDescription, new __Symbol("CURRENTTEXT"), new __Symbol("DESCRIPTION"));
		}

		oGE = new GUIElementText(__Usual._NIL, Language.GetLang("LANG_ACTUALROOMNO_DESC"));
		oGE.OwnerAlignment = cComboBoxJustification;
		_AddControl(d1, Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"), oGE, new __Symbol("TEXTVALUE"), new __Symbol("ARCITECTNUMBER"));

		oGE = new GUIElementText(__Usual._NIL, Language.GetLang("LANG_USERROOMNO_DESC"));
		oGE.OwnerAlignment = cComboBoxJustification;
		_AddControl(d1, $"{Language.GetLang("LANG_USERROOMNO")}:",  oGE,  new __Symbol("TEXTVALUE"), new __Symbol("USERROOMNUMBER"));

		oGE = new GUIElementText(__Usual._NIL, Language.GetLang("LANG_DRAWINGNO_DESC"));
		oGE.OwnerAlignment = cComboBoxJustification;
		_AddControl(d1, Language.GetLang("LANG_DRAWING_NO"), oGE, new __Symbol("TEXTVALUE"), new __Symbol("DRAWINGNUMBER"));

		oGEDrawingName = new GUIElementText(__Usual._NIL, Language.GetLang("LANG_DRAWING_NAME_DESC"));
		oGEDrawingName.OwnerAlignment = cComboBoxJustification;
		_AddControl(d1, Language.GetLang("LANG_DRAWING_NAME"), oGEDrawingName, new __Symbol("TEXTVALUE"), new __Symbol("DRAWINGNAME"));

		// Each row holds an attribute name in column 0 and a logic read-only flag in column 1. The
		// loop counter is 1-based while __GetElement is 0-based, hence i - 1.
		aChildren = oProject.RoomPreferencesManager.RoomDescriptionAttributeNames;
		var nCount = Functions.ALen(aChildren);
		for (var i=1; i<=nCount; i++)
		{
			oGE = new GUIElementText();
			oGE.OwnerAlignment = cComboBoxJustification;
			if ((bool)aChildren.__GetElement(i - 1, 1))
			{
				_AddReadOnlyControlBindMethod(d1, Functions.AllTrim(Functions.AsString(aChildren.__GetElement(i - 1, 0)))+":", oGE, new __Symbol("TEXTVALUE"), "RoomDescription", aChildren.__GetElement(i - 1, 0), 0);
			}
			else
			{
				_AddControlBindMethod(d1, Functions.AllTrim(Functions.AsString(aChildren.__GetElement(i - 1, 0)))+":", oGE, new __Symbol("TEXTVALUE"), "RoomDescription", aChildren.__GetElement(i - 1, 0));
			}
		}

		int nMaxLabelWidth;
		// Label column is min(nReadOnlyWidth, widest label): with a cap of 190 and a widest label
		// of 150 the column is 150.
		nMaxLabelWidth = (int)d1.GetMaxLabelWidth((Window)this);
		oDrawerProperties.ColumnWidth = new __Array(Functions.Min(nReadOnlyWidth, nMaxLabelWidth));
		// Starts the names group 10 below the bottom of the top block, at the same left edge.
		e = (BoundingBox)__Usual.ToObject(Draw(new __Usual(d1), new Point(e.Left, e.Bottom - 10)));

		// Native controls exist only after Draw, so these casts must follow it.
		oDCF_room_name = (ComboBox)oGERoomName.Control;
		oDCF_description = (ComboBox)oGEDescription.Control;
		oDCF_drawing_name = (SingleLineEdit)oGEDrawingName.Control;

		// The next group starts 10 to the right of this one and at the same top, so groups line up
		// side by side.
		xMax = (int)(e.Right+10);
		var nTop = (int)e.Top;
		y = nTop;

		oDrawerProperties.GroupWidth = nControlWidth;
		var nRoomsWidth = (int)(e.Width + 10);
		// Running maximum of group heights, used later for the scroll extent.
		var iHeightOfControlsInRoomGroup = (int)e.Height;

		// Handle zonegroups
		aChildren = ((LevelItem)aZoneTopItems).Children;

		var zoneTopItemsCount = Functions.ALen(aChildren);

		// One combo box per zone top item. Its choices are the zone's cloned children mapped by
		// ZoneNamePairBlock to {name, name} pairs, and it is bound to the Zone method keyed by the
		// zone name.
		if (zoneTopItemsCount !=0)
		{
			oDrawerProperties.BorderLabel = Language.GetLang("LANG_ZONES");
			oDrawerProperties. GroupOwnerAlignment = cLabelJustification;
			d1 = new DynamicGUIDrawer(oDrawerProperties);
			aZonesGE = new __Array();
			for (var i=1; i<=zoneTopItemsCount; i++)
			{
				oZone = (ZoneType)__Usual.ToObject(aChildren.__GetElement(i - 1));
				aItemGroups = Functions.AClone(((LevelItem)oZone).Children);
				oGE = new GUIElementComboBox(Functions.AEvalA(aItemGroups, new ZoneNamePairBlock()), 5);

				oGE.OwnerAlignment = cDescriptionComboBoxJustification;
				_AddControlBindMethod(d1, ((DBRecord)oZone).Name, oGE, new __Symbol("VALUE"), "Zone", ((DBRecord)oZone).Name, cClipListViewJustification);
				Functions.AAdd(aZonesGE, new __Array(((DBRecord)oZone).Name, new __Usual(oGE)));
			}

			int maxValue = (int)d1.GetMaxLabelWidth((Window)this);
			// Zone label column is min(two thirds of the control width less spacing, widest
			// label); with 240 and 10 that is (230 * 2) / 3 = 153 by integer division.
			oDrawerProperties.ColumnWidth = new __Array(Functions.Min(((nControlWidth - oDrawerProperties.HorizontalSpacingBetweenElements) * 2) / 3, maxValue));
			e = (BoundingBox)__Usual.ToObject(Draw(new __Usual(d1), new Point(xMax, y)));
			nRoomsWidth =(int)( nRoomsWidth +(e.Width + 10));
			iHeightOfControlsInRoomGroup = (int)Functions.Max(iHeightOfControlsInRoomGroup, e.Height);
		}

		// Need to reset after zonegroup
		xMax = (int)(e.Right+10);
		y = nTop;
		oDrawerProperties.BorderLabel = Language.GetLang("LANG_SQMS_AND_MEASURES");
		oDrawerProperties.GroupOwnerAlignment = cLabelJustificationV;
		oDrawerProperties.GroupWidth = nControlWidth;
		d1 = new DynamicGUIDrawer(oDrawerProperties);

		// Rows whose column 1 is both label and key for the Sqm binding. When any exist, the
		// programmed area is shown read-only as a total; otherwise it is editable.
		aChildren = oProject.RoomPreferencesManager.RoomSqmAttributeNames;
		nCount = Functions.ALen(aChildren);

		oGE = new GUIElementNumeric(12,2);
		oGE.OwnerAlignment = cLabelJustificationV;
		if (nCount !=0)
		{
			_AddReadOnlyControl(d1, Language.GetLang("LANG_TOTAL_PROG_SQM_LONG"), oGE, new __Symbol("VALUE"), new __Symbol("PROGRAMMEDSQM"), nLabelWidth);
		}
		else
		{
			_AddControl(d1, Language.GetLang("LANG_PROG_SQM_LONG"), oGE, new __Symbol("VALUE"), new __Symbol("PROGRAMMEDSQM"), nLabelWidth);
		}
		for (var i=1; i<=nCount; i++)
		{
			oGE = new GUIElementNumeric(12,2);
			oGE.OwnerAlignment = cLabelJustificationV;
			_AddControlBindMethod(d1, (string)aChildren.__GetElement(i-1, 1), oGE, new __Symbol("VALUE"), "Sqm", aChildren.__GetElement(i-1, 1), nLabelWidth);
		}
		oGE = new GUIElementNumeric(12,2);
		oGE.OwnerAlignment = cLabelJustificationV;
		_AddReadOnlyControl(d1, Language.GetLang("LANG_PROG_GROSS_AREA"), oGE, new __Symbol("VALUE"), new __Symbol("PROGRAMMEDGROSSSQM"), nLabelWidth);

		oGE = new GUIElementNumeric(12,2);
		oGE.OwnerAlignment = cLabelJustificationV;
		_AddControl(d1, Language.GetLang("LANG_ACTUAL_SQM"), oGE, new __Symbol("VALUE"), new __Symbol("ACTUALSQM"), nLabelWidth);

		oGE = new GUIElementNumeric(12,2);
		oGE.OwnerAlignment = cLabelJustificationV;
		_AddControl(d1, Language.GetLang("LANG_TREATMENT_HEIGHT"), oGE, new __Symbol("VALUE"), new __Symbol("TREATMENTHEIGHT"), nLabelWidth);

		oGE = new GUIElementNumeric(12,2);
		oGE.OwnerAlignment = cLabelJustificationV;
		_AddControl(d1, Language.GetLang("LANG_CIRCUMFERENCE"), oGE, new __Symbol("VALUE"), new __Symbol("TREATMENTCIRCUMFERENCE"), nLabelWidth);

		// Rows hold a label in column 0, the MeasurementValue key in column 1 and a logic
		// read-only flag in column 2.
		aChildren = oProject.RoomPreferencesManager.RoomMeasurementTypes;
		nCount = Functions.ALen(aChildren);
		for (var i=1; i<=nCount; i++)
		{
			oGE = new GUIElementNumeric(12,2);
			oGE.OwnerAlignment = cLabelJustificationV;
			if ((bool)aChildren.__GetElement(i - 1, 2))
			{
				_AddReadOnlyControlBindMethod(d1, (string)aChildren.__GetElement(i - 1, 0), oGE, new __Symbol("VALUE"), "MeasurementValue", aChildren.__GetElement(i - 1, 1), nLabelWidth);
			}
			else
			{
				_AddControlBindMethod(d1, (string)aChildren.__GetElement(i - 1, 0), oGE, new __Symbol("VALUE"), "MeasurementValue", aChildren.__GetElement(i - 1, 1), nLabelWidth);
			}
		}

		nMaxLabelWidth = (int)d1.GetMaxLabelWidth((Window)this);
		oDrawerProperties.ColumnWidth = new __Array(Functions.Min(nReadOnlyWidth,nMaxLabelWidth));
		e = (BoundingBox)__Usual.ToObject(Draw(new __Usual(d1), new Point(xMax, y)));

		_PostDrawControls(aGUIElements);

		// Subscribes to preference list changes so the name and description lists can be rebuilt;
		// Destroy removes this handler.
		oRoomNameAndDescriptionEventHandler = new NotifyCollectionChangedEventHandler(RoomNamesAndDescriptionsChanged);

		oProject.RoomPreferencesManager.add_CollectionChanged(oRoomNameAndDescriptionEventHandler);

		nRoomsWidth = (int)(nRoomsWidth + e.Width);
		iHeightOfControlsInRoomGroup = (int)Functions.Max(iHeightOfControlsInRoomGroup, e.Height);
		// Scroll extent height is the tallest group plus the top block plus 10; a 400-high group
		// under a 30-high top block gives 440.
		oScrollBarHelper = new ScrollBarHelper((Window)this, new Dimension(100, iHeightOfControlsInRoomGroup + VerticalOffsetToNextPosition + 10));
		oScrollBarHelper.EnableScrollBars(ScrollBarHelperStyle.Vertical);
	}


	/// <summary>
	/// Every event reaches the base Dispatch; mouse-wheel events go to the scroll helper first.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oE" })]
	public override __Usual Dispatch(params __Usual[] a)
	{
		__Usual yResult;
		__Usual eE = a != null && a.Length>0? a[0]: __Usual._NIL;
		Event oEvent = (Event)__Usual.ToObject(eE);
		if (!Functions.Empty(oEvent) &&
		    oEvent.uMsg == WM_MOUSEWHEEL)
		{
			oScrollBarHelper.HandleMouseScrollEvent(oEvent);
		}
		yResult = base.Dispatch(oEvent);
		return yResult;
	}

	/// <summary>
	/// Reacts when focus leaves the room name or description combo box. The description text is
	/// read before the base handler runs, so cOldDescription holds the text as it was when the
	/// event arrived. Leaving the name with a non-empty value refills the description choices.
	/// Leaving either control recomputes the drawing name. Always returns NIL.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oEFCE" })]
	public override __Usual EditFocusChange(params __Usual[] a)
	{
		__Usual yResult;
		__Usual eFocusChangeEvent = a != null && a.Length>0? a[0]: __Usual._NIL;
		var cOldDescription = "";
		var cNewDescription = "";
		int nRow;
		Room oRoom;
		var cName = "";
		if (Functions.IVarGet(__Usual.ToObject(eFocusChangeEvent), "Control") == (__Usual)oDCF_description)
		{
			cOldDescription = Functions.AllTrim((string)((BaseListBox)oDCF_description).CurrentText);
		}
		base.EditFocusChange(eFocusChangeEvent);
		oRoom = (Room)Item;

		if (Functions.IVarGet(__Usual.ToObject(eFocusChangeEvent), "GotFocus") == false &&
		    Functions.IVarGet(__Usual.ToObject(eFocusChangeEvent), "Control") == (__Usual)oDCF_room_name )
		{
			cName = Functions.AllTrim((string)((BaseListBox)oDCF_room_name).CurrentText);
			if (!Functions.Empty(cName))
			{
				UpdateDescription(oRoom, cName, false);
			}
		}

		if (Functions.IVarGet(__Usual.ToObject(eFocusChangeEvent), "GotFocus") == false &&
		    (Functions.IVarGet(__Usual.ToObject(eFocusChangeEvent), "Control") == (__Usual)oDCF_room_name ||
			 Functions.IVarGet(__Usual.ToObject(eFocusChangeEvent), "Control") == (__Usual)oDCF_description ) )
		{
			if (Functions.IVarGet(__Usual.ToObject(eFocusChangeEvent), "Control") == (__Usual)oDCF_description)
			{
				cNewDescription = Functions.AllTrim((string)((BaseListBox)oDCF_description).CurrentText);
				if (!Functions.Empty(oRoom) &&  string.Compare(cOldDescription, cNewDescription, false) != 0)
				{
					// If the changed description matches an existing row (FindItem returns a
					// positive row), that row is removed, the old description is added and made
					// current, and the control shows the old text again.
					nRow = (int)((BaseListBox)oDCF_description).FindItem(cNewDescription);
					if (nRow > 0)
					{
						((ListBox)oDCF_description).DeleteItem(nRow);
						((ListBox)oDCF_description).AddItem(cOldDescription);
						((ListBox)oDCF_description).CurrentItem = cOldDescription;
						oDCF_description.CurrentText =cOldDescription;
					}
				}
			}
			UpdateDrawingName(oRoom);
		}
		yResult = __Usual._NIL;
		return yResult;
	}

	/// <summary>
	/// Unsubscribes before the base teardown; clearing the field makes a second call skip the
	/// removal.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override __Usual Destroy(params __Usual[] a)
	{
		__Usual yResult;

		if (oRoomNameAndDescriptionEventHandler != null)
		{
			oProject.RoomPreferencesManager.remove_CollectionChanged(oRoomNameAndDescriptionEventHandler);
			oRoomNameAndDescriptionEventHandler = null;
		}

		yResult = base.Destroy();
		return yResult;
	}

	/// <summary>
	/// The scroll position is reset before the base resize, and the helper then adapts to the new
	/// size. Both steps are skipped while the helper does not yet exist.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oResizeEvent" })]
	public override __Usual Resize(params __Usual[] a)
	{
		__Usual yResult;
		__Usual eResizeEvent = a != null && a.Length>0? a[0]: __Usual._NIL;
		var oResizeEvent = (ResizeEvent)__Usual.ToObject(eResizeEvent);
		if (!Functions.Empty(oScrollBarHelper))
		{
			oScrollBarHelper.ScrollToTop();
		}
		base.Resize(oResizeEvent);
		if (!Functions.Empty(oScrollBarHelper))
		{
			oScrollBarHelper.HandleReSizeEvent(oResizeEvent);
		}
		yResult = __Usual._NIL;
		return yResult;
	}

	/// <summary>
	/// Handles preference list changes. Both combo texts are captured before the lists are cleared,
	/// and the description cache is reset so UpdateDescription refills. With no item the
	/// description list stays empty. With pending edits, the typed name and description are put
	/// back and the drawing name is regenerated. Otherwise the room is reloaded from storage unless
	/// it has its own changes, and the dialog is force-loaded.
	/// </summary>
	private void RoomNamesAndDescriptionsChanged(Object oSender, NotifyCollectionChangedEventArgs e)
	{
		var cCurrentRoomName = (string)((BaseListBox)oDCF_room_name).CurrentText;
		var cCurrentRoomDescription = (string)((BaseListBox)oDCF_description).CurrentText;

		var aRoomNames = oProject.RoomPreferencesManager.RoomNames;
		((ListBox)oDCF_room_name).Clear();
		((ListBox)oDCF_room_name).FillUsing(aRoomNames);

		((ListBox)oDCF_description).Clear();
		cCurrentNameForDescription = "";

		if (Functions.Empty(Item))
		{
			return;
		}

		if (HasChanged)
		{
			// Select first the room name, to automatically update the description options
			if (!Functions.Empty(cCurrentRoomName))
			{
				// The name is reselected as a list item only if it still exists exactly in the new
				// list; the description refill uses the name either way.
				if (Functions.AScanExact(aRoomNames, cCurrentRoomName) != 0)
				{
					((ListBox)oDCF_room_name).CurrentItem = cCurrentRoomName;
				}
				UpdateDescription((Room)Item, Functions.AllTrim(cCurrentRoomName), false);
			}

			if (!Functions.Empty(cCurrentRoomDescription))
			{
				// Writes the description through the same property that the binding in
				// _DrawControls uses for the current preference.
				if (oProject.AppData.GetPreferenceValueAsLogic("disable-edit-roomname-description"))
				{
					((ListBox)oDCF_description).TextValue = cCurrentRoomDescription;
				}else{
					oDCF_description.CurrentText = cCurrentRoomDescription;					
				}
			}
			// Clearing both caches makes UpdateDrawingName regenerate even when name and
			// description are unchanged.
			cCurrentNameForDrawingName = "";
			cCurrentDescriptionForDrawingName = "";
			UpdateDrawingName((Room) Item);
		}
		else
		{
			if (!Item.HasChanged)
			{
				((Room)Item).Load((SQLQuery)null);
			}
			Load(Item, true);
		}
	}

	/// <summary>
	/// Scroll helper first, then the base handler, whose result is returned.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oScrollEvent" })]
	public override __Usual VerticalScroll(params __Usual[] a)
	{
		__Usual yResult;
		__Usual eScrollEvent = a != null && a.Length>0? a[0]: __Usual._NIL;

		var oScrollEvent = (ScrollEvent)__Usual.ToObject(eScrollEvent);

		oScrollBarHelper.HandleVerticalScrollEvent(oScrollEvent);

		yResult = base.VerticalScroll(eScrollEvent);

		return yResult;
	}

	/// <summary>
	/// Same order as VerticalScroll: scroll helper, then base.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oScrollEvent" })]
	public override __Usual HorizontalScroll(params __Usual[] a)
	{
		__Usual yResult;
		__Usual eScrollEvent = a != null && a.Length>0? a[0]: __Usual._NIL;

		var oScrollEvent = (ScrollEvent)__Usual.ToObject(eScrollEvent);

		oScrollBarHelper.HandleHorizontalScrollEvent(oScrollEvent);
		yResult = base.HorizontalScroll(eScrollEvent);

		return yResult;
	}

	/// <summary>
	/// Read-only when the user's RoomRights is above 1 or the room is marked, and editable
	/// otherwise; for example, rights 1 on an unmarked room leaves the form editable.
	/// </summary>
	public virtual void CheckRoomStatus(Room oRoom)
	{
		if (oProject.User.RoomRights > 1)
		{
			SetReadOnly(true);
			return;
		}
		if (oRoom.IsMarked)
		{
			SetReadOnly(true);
			return;
		}
		SetReadOnly(false);
	}

	/// <summary>
	/// Returns true without saving when nothing changed. Otherwise it works in order: a new room
	/// name (OK/Cancel), a new name and description pair (Yes/No/Cancel), and a new drawing name in
	/// single-room mode. Then comes base.Save, then a reload. A cancel or failure at any step
	/// returns false before base.Save. Preference additions made by earlier steps stay in place.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override bool Save(params __Usual[] a)
	{
		bool yResult;
		if (lHasChanged)
		{
			int nResult;
			Room oRoom;
			string cRoomName = Functions.AllTrim((string)((BaseListBox)oDCF_room_name).CurrentText);
			if (!Functions.Empty(cRoomName) && !oProject.RoomPreferencesManager.RoomNameExists(cRoomName))
			{
				if (!Library.Functions.OkCancelBox(Language.GetLang("LANG_ROOMNAME"), Language.GetLang("LANG_ADD_ROOMNAME"), (Window)this))
				{
					yResult = false;
					return yResult;
				}
				// After refilling the name list the typed text is set again, so the control keeps
				// the new name.
				oProject.RoomPreferencesManager.AddRoomName(cRoomName);
				((ListBox)oDCF_room_name).FillUsing(oProject.RoomPreferencesManager.RoomNames);
				oDCF_room_name.CurrentText = cRoomName;
			}

			var cRoomDescription = Functions.AllTrim((string)((BaseListBox)oDCF_description).CurrentText);
			if (!Functions.Empty(cRoomDescription) &&
			    !Functions.Empty(cRoomName))
			{
				if (!oProject.RoomPreferencesManager.RoomNameDescriptionExists(cRoomName, cRoomDescription))
				{
					nResult = Library.Functions.YesNoCancelBox(Language.GetLang("LANG_ROOMNAME"), Language.GetLang("LANG_ADD_ROOMDESCRIPTION"), (Window)this);

					// 3 aborts the save and 1 adds the pair; any other answer saves without adding
					// it.
					if (nResult == 3)
					{
						yResult = false;
						return yResult;
					}

					if (nResult == 1)
					{
						oProject.RoomPreferencesManager.AddRoomDescription(cRoomName, cRoomDescription);
					}
				}
				else if (lWithCheckBoxes)
				{
					var aItemCount = aItems.Count;
					for (var i=1; i<=aItemCount; i++)
					{
						oRoom = (Room)__Usual.ToObject(aItems.__GetElement(i - 1));
						if (string.Compare(cRoomDescription, oRoom.Description, false) != 0)
						{
							oProject.RoomPreferencesManager.ReplaceRoomDescription(oRoom, cRoomDescription);
						}
					}
				}
				else
				{
					oRoom = (Room)Item;
					if (string.Compare(cRoomDescription, oRoom.Description, false) != 0)
					{
						oProject.RoomPreferencesManager.ReplaceRoomDescription(oRoom, cRoomDescription);
					}
				}
			}

			bool lUpdateMultipleItems = false;

			if (!lWithCheckBoxes)
			{
				// A drawing name is offered only when the field is non-empty, still editable (so
				// not generated) and a room name exists. After a successful add the field is
				// locked so it is not offered again.
				if (Functions.Empty(oDCF_drawing_name.TextValue) == false)
				{
					if (((Edit)oDCF_drawing_name).ReadOnly == false)
					{
						if (!Functions.Empty(cRoomName))
						{
							if (!lWithCheckBoxes)
							{
								nResult = Library.Functions.YesNoCancelBox(Language.GetLang("LANG_DRAWING_NAME") + ":", Language.GetLang("LANG_ADD_DRAWING_NAME"), (Window)this);

								if (nResult == 3)
								{
									yResult = false;
									return yResult;
								}

								if (nResult == 1)
								{
									if (!oRoomManager.AddRoomDrawingName((string)oDCF_drawing_name.TextValue, cRoomName, cRoomDescription))
									{
										yResult = false;
										return yResult;
									}
									Library.Functions.InformationBox(Language.GetLang("LANG_WARNING"), Language.GetLang("LANG_WARNING_UPDATED_DRAWING_NAME"), (Window)this);

									((Edit)oDCF_drawing_name).ReadOnly = true;
								}
							}
						}
					}
				}

			}
			else if ((bool)((Edit)oDCF_drawing_name).ReadOnly == false)
			{
				Library.Functions.InformationBox(Language.GetLang("LANG_WARNING"), Language.GetLang("LANG_WARNING_UPDATED_DRAWING_NAME_MULTIPLE"), (Window)this);
				lUpdateMultipleItems = true;
			}
			if (!base.Save())
			{
				yResult = false;
				return yResult;
			}

			// The read flags are cleared before the forced Load so measurements and descriptions
			// count as unread for the reloaded room.
			if (!lWithCheckBoxes)
			{
				((Room)Item).MeasurementsRead = false;
				((AbstractRoom)(Room)Item).DescriptionsRead = false;
				Load(Item, true);
			}
			else if (lUpdateMultipleItems.Equals(true))
			{
				// Each item is reloaded, the owner is notified with UPDATESELECTED, and the form
				// is refilled from the items.
				Functions.ASend(aItems, "Load", new __Usual[] { __Usual._NIL });
				Functions.Send(Owner, new __Symbol("NOTIFY"), new __Symbol("UPDATESELECTED"));
				LoadMultiple(aItems);
			}
		}

		yResult = true;
		return yResult;
	}

	/// <summary>
	/// After the base handler, and only with pending changes, a selection in the name combo box
	/// refills the descriptions. A selection in either combo box regenerates the drawing name.
	/// Returns NIL.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oCE" })]
	public override __Usual ListBoxSelect(params __Usual[] a)
	{
		__Usual yResult;
		__Usual eCE = a != null && a.Length>0? a[0]: __Usual._NIL;
		Room oRoom;
		var cRoomName = "";

		base.ListBoxSelect(eCE);
		if (lHasChanged == true)
		{
			oRoom = (Room)Item;
			cRoomName = Functions.AllTrim((string)((BaseListBox)oDCF_room_name).CurrentText);
			if (Functions.IVarGet(__Usual.ToObject(eCE), "Control") == (__Usual)oDCF_room_name &&
			    !Functions.Empty(cRoomName))
			{
				UpdateDescription(oRoom, cRoomName, false);
			}

			if (Functions.IVarGet(__Usual.ToObject(eCE), "Control") == (__Usual)oDCF_room_name ||
			    Functions.IVarGet(__Usual.ToObject(eCE), "Control") == (__Usual)oDCF_description)
			{
				UpdateDrawingName(oRoom);
			}
		}
		yResult = __Usual._NIL;
		return yResult;
	}

	/// <summary>
	/// Returns true at once for the current item unless forced; an empty item goes straight to the
	/// base. For a room, the three caches are cleared so both update methods run. The description
	/// list is filled, with the room's own description added if it is missing, before base.Load.
	/// Rights, drawing name and per-zone editability are then applied.
	/// </summary>
	public override unsafe bool Load(DBRecord oItem, bool lForce)
	{
		var lResult  = true;

		if ((object)this.oItem == (object)oItem && !lForce)
		{

			return lResult;
		}
		if (Functions.Empty(oItem))
		{
			lResult = base.Load(oItem, lForce);

		}
		else
		{
			Room oRoom = (Room) (oItem);

			cCurrentNameForDescription = "";
			cCurrentNameForDrawingName = "";
			cCurrentDescriptionForDrawingName = "";

			UpdateDescription(oRoom, oRoom.Name, true);

			if (lForce)
			{
				((AbstractRoom)oRoom).lZonesLoaded = false;
			}

			lResult = base.Load(oRoom, lForce);

			CheckRoomStatus(oRoom);


			UpdateDrawingName(oRoom);


			uint nCount= Functions.ALen(aZonesGE);
			for (var i=1; i<=nCount; i++)
			{
				var oGE = (GUIElement)__Usual.ToObject(aZonesGE.__GetElement(i - 1, 1));
				if (!lIsReadOnly)
				{
					// Zone controls are adjusted only when the whole form is editable; otherwise
					// they keep the form's read-only state.
					oGE.SetReadOnly(!(oRoom.GetZoneEditableStatus((string)aZonesGE.__GetElement(i - 1, 0))));
				}
			}
			// Cleared after all the filling above, so a Save straight after a load does nothing.
			lHasChanged = false;

			// Posted rather than sent, so the selection change is queued behind the messages
			// already waiting.
			VulcanVOWin32APILibrary.Functions.PostMessage(((Control)oDCF_room_name).Handle(), CB_SETEDITSEL, 0u, -1);
			VulcanVOWin32APILibrary.Functions.PostMessage(((Control)oDCF_description).Handle(), CB_SETEDITSEL, 0u, -1);
		}

		return lResult;
	}

	/// <summary>
	/// Fills the form from several items. A user with RoomRights above 1 gets a read-only form and
	/// no selection messages. Always returns true.
	/// </summary>
	public override unsafe bool LoadMultiple(__Array aItems)
	{
		base.LoadMultiple(aItems);

		if (oProject.User.RoomRights > 1)
		{
			SetReadOnly(true);
			return true;
		}
		SetReadOnly(false);
		VulcanVOWin32APILibrary.Functions.PostMessage(((Control)oDCF_room_name).Handle(), CB_SETEDITSEL, 0u, -1);
		VulcanVOWin32APILibrary.Functions.PostMessage(((Control)oDCF_description).Handle(), CB_SETEDITSEL, 0u, -1);
		return true;
	}

	/// <summary>
	/// Refills the description combo box with the descriptions allowed for cName, doing nothing
	/// when cName equals the cached name (ordinal compare). With lAddTemporaryDescriptions, the
	/// room's own description is appended when RoomDescriptionBlock finds no match. For example,
	/// {"A","B"} with room description "C" becomes {"A","B","C"}, while description "A" leaves the
	/// list as is.
	/// </summary>
	public virtual void UpdateDescription(Room oRoom, string cName, bool lAddTemporaryDescriptions)
	{
		if (cName == cCurrentNameForDescription)
		{
			return;
		}

		cCurrentNameForDescription = cName;

		var aPossibleDescriptions = oProject.RoomPreferencesManager.PossibleDescriptions(cName);

		if (lAddTemporaryDescriptions && oRoom != null && Functions.AScan(aPossibleDescriptions, new RoomDescriptionBlock(oRoom))==0)
		{
			// An empty result becomes a one-element array; otherwise the room's description is
			// added to a clone, not to the array PossibleDescriptions returned.
			if (Functions.Empty(aPossibleDescriptions))
			{
				aPossibleDescriptions = new __Array(oRoom.Description);
			}
			else
			{
				aPossibleDescriptions = Functions.AClone(aPossibleDescriptions);
				aPossibleDescriptions.Add(oRoom.Description);
			}
		}
		
		((ListBox)oDCF_description).FillUsing(aPossibleDescriptions);
	}

	/// <summary>
	/// Puts focus on the room name element.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void SetFocusInDefaultControl(params __Usual[] a)
	{
		oGERoomName.SetFocus();
	}

	/// <summary>
	/// Generates the drawing name from the trimmed name and description. Returns at once when
	/// lWithCheckBoxes is true, or when both texts equal the cached pair. A non-empty generated
	/// name fills the field and locks it. If none is generated, a locked field is unlocked and
	/// cleared when the form is editable. For example, "Office"/"Small" generates a name once; a
	/// repeat call with the same texts returns early.
	/// </summary>
	public virtual void UpdateDrawingName(Room oRoom)
	{
		var lAutomaticDrawingName = true;
		var cDrawingName = "";
		var cDescription = "";
		var cName = "";

		if (lWithCheckBoxes == lAutomaticDrawingName)
		{
			return;
		}
		cName = Functions.AllTrim((string)((BaseListBox)oDCF_room_name).CurrentText);
		cDescription = Functions.AllTrim((string)((BaseListBox)oDCF_description).CurrentText);
		// Not all values has changed
		if (cName == cCurrentNameForDrawingName && cDescription == cCurrentDescriptionForDrawingName)
		{
			return;
		}
		cCurrentNameForDrawingName = cName;
		cCurrentDescriptionForDrawingName = cDescription;

		cDrawingName = oRoomManager.GeneratedDrawingName(cName, cDescription);

		if (Functions.Empty(cDrawingName) == false)
		{
			oDCF_drawing_name.TextValue = cDrawingName;
			((Edit)oDCF_drawing_name).ReadOnly = true;
			return;
		}

		if ((bool)((Edit)oDCF_drawing_name).ReadOnly)
		{
			if (lIsReadOnly == false)
			{
				((Edit)oDCF_drawing_name).ReadOnly = false;
				((TextControl)oDCF_drawing_name).CurrentText = "";
			}
		}
	}

	/// <summary>
	/// Turns one zone child into a {NAME, NAME} pair, so the combo box shows and stores the same
	/// text.
	/// </summary>
	private sealed class ZoneNamePairBlock : Codeblock
	{
		internal ZoneNamePairBlock() : base(1)
		{
		}

		public override __Usual Eval(params __Usual[] a)
		{
			var oChild = __Usual.ToObject(Codeblock._BlockArg(a, 0));
			return (__Usual)new __Array(Functions.IVarGet(oChild, "NAME"), Functions.IVarGet(oChild, "NAME"));
		}
	}

	/// <summary>
	/// Match test for AScan: true when the array element equals the captured room's description.
	/// </summary>
	private sealed class RoomDescriptionBlock : Codeblock
	{
		private Room oRoom;

		internal RoomDescriptionBlock(Room oRoom) : base(1)
		{
			this.oRoom = oRoom;
		}

		public override __Usual Eval(params __Usual[] a)
		{
			return (__Usual)(Codeblock._BlockArg(a, 0) == (__Usual)oRoom.Description);
		}
	}

	/// <summary>
	/// Passes all arguments to the base dialog constructor.
	/// </summary>
	public RoomCoreDialog(params __Usual[] a) : base(a) { }
}
