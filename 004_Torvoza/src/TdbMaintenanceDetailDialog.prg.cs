/*
 * Builds and runs the detail page for one maintenance routine: name, cost, an interval whose input
 * control depends on the interval type, duration in hours and minutes, responsible staff, control
 * type and a description. _DrawControls lays every control out once and binds each to a record
 * property. Three interval controls are drawn and then stacked on one spot; _SetIntervalType shows
 * only the one matching the type code "a", "h" or "c". Load, ButtonClick and ListBoxSelect all
 * route type changes through _SetIntervalType, and it relies on oGECurrentIntervalType, which
 * _DrawControls sets.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;


[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbMaintenanceDetailDialog : MultipleDBItemDetailDialog
{
    /// <summary>
    /// Element for the routine's name, which SetFocusInDefaultControl gives the initial focus.
    /// </summary>
    protected GUIElement oGEName;
    protected GUIElementNumeric oGEHour;
    protected GUIElementNumeric oGEMinutes;
    /// <summary>
    /// Combo for the interval type code; its value decides which of the three interval controls is
    /// visible.
    /// </summary>
    protected GUIElementComboBox oGEIntervalType;
    /// <summary>
    /// Logical element returned by _AddControl2 for the interval-type row; ButtonClick compares
    /// clicked elements against it, and with check boxes it becomes the parent of the three
    /// interval controls.
    /// </summary>
    protected GUIElementLogical oGEIntervalTypeLogic;
    protected GUIElementComboBox oGEIntervalTypeAction;
    protected GUIElementComboBox oGEIntervalTypeCalender;
    protected GUIElementNumeric oGEIntervalTypeHours;
    /// <summary>
    /// Whichever of the action, hours or calendar controls is shown now. _SetIntervalType hides and
    /// clears it before switching, so it must not be null once drawing is done.
    /// </summary>
    protected GUIElement oGECurrentIntervalType;
    protected GUIElementFixedText oGECurrentIntervalTypeDesc;

    /// <summary>(oOwner, oProject): a maintenance routine's details, the DETAIL page of TdbMaintenanceTabWindow.</summary>
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbMaintenanceDetailDialog(params __Usual[] a) : base(a)
    {
        // Drawn at once (Load sets the interval type on the drawn controls before the base loads).
        _DrawOnce();
    }
    // METHOD DrawControls
    [ClipperCallingConvention(new string[] { })]
    public override void _DrawControls(params __Usual[] _p)
    {
        oContainer = new GUIElementDBItemContainer();
        DynamicGUIDrawer oDrawer;
        // The project's TdbManager supplies every option list used below, and the default control
        // type.
        TdbManager oTdbManager = (TdbManager)(object)oProject.TdbManager;
        __Array aIntervalOptions = oTdbManager.MaintenanceIntervalOptions;
        __Array aResponsibleStaffs = oTdbManager.MaintenanceStaffs;
        __Array aInternalControlOptions = oTdbManager.MaintenanceInternalControlOptions;
        GUIElementLogical oGE = null;
        GUIElementComboBox oGEControlType;
        FieldSpec oFieldSpecToUse;
        TdbMaintenanceDetailDialog oMeSelf;
        DrawerProperties oDrawerProperty;
        


        oDrawerProperty = new DrawerProperties();
        oDrawerProperty.GroupWidth = 450;
        oDrawer = new DynamicGUIDrawer(oDrawerProperty);





        oGEName = new GUIElementText();
        _AddControl(oDrawer, Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), oGEName, new __Symbol("TEXTVALUE"), new __Symbol("NAME"));



        oMeSelf = this; oMeSelf._AddControl(oDrawer, Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_MAINTENANCE_COST"),
            new GUIElementNumeric(8, 0, new priceFieldSpec(), new Vulcan.VO.Dimension(100, 20)) ,
            new __Symbol("VALUE"), new __Symbol("COST"));



        // Each entry pairs a display text with a one-letter code. _SetIntervalType maps "a" to the
        // action combo, "h" to the hours field and "c" to the calendar combo.
        var aIntervalTypes = new __Array(
                                                              new __Array(Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE_ACTION"), "a"),
                                                              new __Array(Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE_HOURS"), "h"),
                                                              new __Array(Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE_CALENDER"), "c")
        );
        
        
        oMeSelf.oGEIntervalType = new GUIElementComboBox(aIntervalTypes, 4);
        oGEIntervalTypeLogic = _AddControl2(oDrawer, Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE"), oGEIntervalType, new __Symbol("VALUE"), new __Symbol("INTERVALTYPE"));
		// New records start on the action type; ButtonClick instead falls back to "c" when the
		// value is empty.
		oGEIntervalType.DefaultVal = "a";

        oMeSelf = this; oMeSelf.oGEIntervalTypeCalender = new GUIElementComboBox(aIntervalOptions, 6, __Usual._NIL, __Usual._NIL, false);
        // Created with an empty list; _SetIntervalType fills it from
        // MaintenanceInternalActionTypes each time type "a" is chosen.
        oMeSelf = this; oMeSelf.oGEIntervalTypeAction = new GUIElementComboBox(new __Array(), 6, __Usual._NIL, __Usual._NIL, false);
        oMeSelf = this; oMeSelf.oGEIntervalTypeHours = new GUIElementNumeric(12, 0, __Usual._NIL, new Vulcan.VO.Dimension(140, 20));

        oMeSelf = this; oMeSelf.oGECurrentIntervalTypeDesc = new GUIElementFixedText("");
        // With check boxes the interval controls are registered through _AddOnlyToBindings under
        // the interval-type logical element; otherwise they are bound straight into the container.
        // Both branches bind the same three properties.
        if (lWithCheckBoxes)
        {
            // The empty 13-wide fixed text pads this row in check-box mode. All three interval
            // controls go on one row and are stacked on one spot after drawing.
            oDrawer.Add(
                    new __Array(
                        new __Usual(oGECurrentIntervalTypeDesc), new __Usual(new GUIElementFixedText("", new Dimension(13, 20))),
                        new __Usual(oGEIntervalTypeCalender),
                        new __Usual(oGEIntervalTypeAction),
                        new __Usual(oGEIntervalTypeHours)
                        )
               );
            _AddOnlyToBindings(oGEIntervalTypeLogic, oGEIntervalTypeCalender, new __Symbol("VALUE")            , new __Symbol("MAINTENANCEINTERVALASTEXT"));
            _AddOnlyToBindings(oGEIntervalTypeLogic, oGEIntervalTypeAction  , new __Symbol("TEXTVALUE")        , new __Symbol("MAINTENANCEINTERVALACTION"));
            _AddOnlyToBindings(oGEIntervalTypeLogic, oGEIntervalTypeHours   , new __Symbol("VALUE")            , new __Symbol("MAINTENANCEINTERVALHOURS"));
        }
        else
        {
            oDrawer.Add(
                    new __Array(
                        new __Usual(oGECurrentIntervalTypeDesc),
                        new __Usual(oGEIntervalTypeCalender),
                        new __Usual(oGEIntervalTypeAction),
                        new __Usual(oGEIntervalTypeHours)
                        )
               );
            oContainer.bind(oGEIntervalTypeCalender   , new __Symbol("VALUE")            , new __Symbol("MAINTENANCEINTERVALASTEXT"));
            oContainer.bind(oGEIntervalTypeAction     , new __Symbol("TEXTVALUE")        , new __Symbol("MAINTENANCEINTERVALACTION"));
            oContainer.bind(oGEIntervalTypeHours      , new __Symbol("VALUE")            , new __Symbol("MAINTENANCEINTERVALHOURS"));
        }


        // A two-character spec with picture "99" limits minutes entry to two digits, while hours
        // get a four-digit numeric field with no spec.
        oFieldSpecToUse = new FieldSpec(new HyperLabel(new __Symbol("FIELDSPEC"), "", "", ""), "C", 2, 0);
        oFieldSpecToUse.Picture = "99";

        oMeSelf = this; oMeSelf.oGEHour = new GUIElementNumeric(4, 0, __Usual._NIL, new Vulcan.VO.Dimension(30, 20));
        oMeSelf = this; oMeSelf.oGEMinutes = new GUIElementNumeric(2, 0, oFieldSpecToUse, new Vulcan.VO.Dimension(20, 20));
        oContainer.bind(oGEHour   , new __Symbol("VALUE")        , new __Symbol("DURATIONHOURS")        );
        oContainer.bind(oGEMinutes, new __Symbol("VALUE")        , new __Symbol("DURATIONMINUTES")      );


        // In check-box mode one logical element heads the duration row, and both duration bindings
        // are appended to aGUIElementBindings with it as the owner instead of going through
        // oContainer.bind.
        if (lWithCheckBoxes)
        {
            oGE = new GUIElementLogical();
            oDrawer.Add(
                    Torvoza.Galtenix.Language.Language.GetLang("LANG_DURATION_HOUR_MINUTES"),
                    new __Array(
                        new __Usual(oGE),
                        new __Usual(oGEHour),
                        new __Usual(new GUIElementFixedText(":")),
                        new __Usual(oGEMinutes)
                       )
               );
            VulcanRTFuncs.Functions.AAdd(aGUIElementBindings, new __Array(new __Usual(oGE), new __Usual(oGEHour), new __Symbol("VALUE")   , new __Symbol("DURATIONHOURS")));
            VulcanRTFuncs.Functions.AAdd(aGUIElementBindings, new __Array(new __Usual(oGE), new __Usual(oGEMinutes), new __Symbol("VALUE"), new __Symbol("DURATIONMINUTES")));
        }
        else
        {
            oDrawer.Add(
                    Torvoza.Galtenix.Language.Language.GetLang("LANG_DURATION_HOUR_MINUTES"),
                    new __Array(
                        new __Usual(oGEHour),
                        new __Usual(new GUIElementFixedText(":")),
                        new __Usual(oGEMinutes)
                       )
               );
        }





	   _AddControl(oDrawer,
        Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_MAINTENANCE_PERSONELL"),
        new GUIElementComboBox(aResponsibleStaffs, 6),
        new __Symbol("TEXTVALUE"),
        new __Symbol("RESPONSIBLESTAFF")
        );

        oGEControlType = new GUIElementComboBox(aInternalControlOptions, 4);
        oGEControlType.DefaultVal = oTdbManager.DefaultMaintenanceInternalControlOption;
        _AddControl(oDrawer, Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_MAINTENANCE_TYPE"), oGEControlType, new __Symbol("TEXTVALUE"), new __Symbol("INTERNALCONTROLTYPE"));


        
	   _AddControl(oDrawer,
        Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_MAINTENANCE_OPERATIONS"),
        new GUIElementMultiLine(new __Array(300, 4), 2),
        new __Symbol("TEXTVALUE"),
        new __Symbol("MAINTENANCEDESCRIPTION")
        );





        // Drawing starts 5 units below the canvas height. For example, a canvas 400 high starts
        // the layout at Y 395.
        Draw(new __Usual(oDrawer), new Vulcan.VO.Point(10, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - 5));

        _PostDrawControls(aGUIElements);

        // The label is stretched to end 3 units left of the calendar combo. With the label at X
        // 120 and the combo at X 300, the width becomes 177; the height is kept. This needs
        // positions, so it must follow Draw.
        oGECurrentIntervalTypeDesc.Control.Size = new Dimension(oGEIntervalTypeCalender.Origin.X - oGECurrentIntervalTypeDesc.Origin.X - 3, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oGECurrentIntervalTypeDesc.Control.Size), "Height"));

        // All three interval controls start hidden; Load or a user choice later shows exactly one
        // through _SetIntervalType.
        oGEIntervalTypeAction.Hide();
        oGEIntervalTypeHours.Hide();
        oGEIntervalTypeCalender.Hide();

        // Moving the action and hours controls onto the calendar's drawn position makes the three
        // overlap, so switching type looks like swapping one control in place.
        oGEIntervalTypeAction.Control.Origin = oGEIntervalTypeCalender.Origin;
        oGEIntervalTypeHours.Control.Origin = oGEIntervalTypeCalender.Origin;
        // Seeds the current control so the first _SetIntervalType call has something to hide.
        oGECurrentIntervalType = oGEIntervalTypeCalender;

        if (lWithCheckBoxes)
        {
            // The check-box parents are wired only after drawing, and only in check-box mode,
            // where oGE is not null.
            oGE.AddChild( oGEMinutes );
            oGEIntervalTypeLogic.AddChild(oGEIntervalTypeCalender);
            oGEIntervalTypeLogic.AddChild(oGEIntervalTypeAction);
            oGEIntervalTypeLogic.AddChild(oGEIntervalTypeHours);
        }
        return;
    }

    // METHOD Load
    public override bool Load(Torvoza.Galtenix.Classes.DBRecord oItem, bool lFR)
    {
    	// A null item skips interval setup and goes straight to the base load; any other
    	// non-TdbMaintenance item is rejected without loading.
    	if (oItem is TdbMaintenance)
        {
            TdbMaintenance oMaintenance = (TdbMaintenance)oItem;
            // The change flag is saved and restored so that switching the interval control, which
            // clears its value, does not leave the freshly loaded record marked as changed.
            bool lChanged = lHasChanged;
            _SetIntervalType(oMaintenance.IntervalType);
            lHasChanged = lChanged;
        }
        else if (oItem != null)
        {
            Library.Functions.DebugOutput("WARNING - not of type TdbMaintenance!", new __Usual(oItem));
            return false;
        }

        return base.Load(oItem, lFR);

    }

    // METHOD Save
    [ClipperCallingConvention(new string[] { })]
    public override bool Save(params __Usual[] _p)
    {
        // Only after a successful base save are the duration fields reloaded from the record, the
        // change flag cleared and the owner notified; on failure the dialog keeps its state and
        // returns false.
        bool lSaved = base.Save();
        if (lSaved)
        {
            oContainer.ReLoadProperty(new __Symbol("DURATIONHOURS"));
            oContainer.ReLoadProperty(new __Symbol("DURATIONMINUTES"));
            lHasChanged = false;
            // The tab window holding the page tells the routines' list of the save.
            VulcanRTFuncs.Functions.Send(Owner, (__Usual)new __Symbol("NOTIFY"), (__Usual)new __Symbol("SAVE"), new __Usual(oItem));
        }
        return lSaved;
    }

    // METHOD SetReadOnly
    public override void SetReadOnly(bool lValue)
    {
        // Captured before the base call, because the base changes lIsReadOnly.
        bool lIsReadOnlyBefore = lIsReadOnly;
        base.SetReadOnly(lValue);

        // The item is reloaded only on the step from read-only to editable, so the now-editable
        // controls show the record's current values; other transitions just defer to the base.
        if (lIsReadOnlyBefore == true && lIsReadOnly != lIsReadOnlyBefore)
        {
            Load(oItem, true);
            return;
        }
        return;
    }

    // METHOD SetIntervalType
    public virtual void _SetIntervalType(string cType)
    {
        // Stops when the current control has no window control, which holds before drawing has
        // run.
        if (oGECurrentIntervalType.Control == null)
        {
            Library.Functions.DebugOutput("ERROR: Not setting selection. Current type empty");
            return;
        }
        TdbManager oTdbManager = (TdbManager)(object)oProject.TdbManager;
        oGECurrentIntervalType.Hide();
        // The outgoing control is cleared, so a value entered under one type is not kept once the
        // type changes.
        oGECurrentIntervalType.Value = "";

        // An unknown code changes nothing but the cleared value: the same control is shown again
        // and the description text stays as it was.
        if (cType == "a")
        {
            oGECurrentIntervalType = oGEIntervalTypeAction;
            // Each branch also sets the fixed description label beside the interval control.
            oGECurrentIntervalTypeDesc.Control.TextValue = "Hendelse";


            // The refill happens on each switch to "a", so the list reflects the manager's current
            // action types.
            if (oGEIntervalTypeAction.Control is Vulcan.VO.ComboBox)
            {
                Vulcan.VO.ComboBox oComboBox = (Vulcan.VO.ComboBox)oGEIntervalTypeAction.Control;
                oComboBox.FillUsing(oTdbManager.MaintenanceInternalActionTypes);
            }

        }
        else if (cType == "h")
        {
            oGECurrentIntervalType = oGEIntervalTypeHours;
            oGECurrentIntervalTypeDesc.Control.TextValue = "Antall timer";

        }
        else if (cType == "c")
        {
            oGECurrentIntervalType = oGEIntervalTypeCalender;
            oGECurrentIntervalTypeDesc.Control.TextValue = "Antall dager";

        }
        oGECurrentIntervalType.Show();
        return;
    }

    // METHOD SetFocusInDefaultControl
    [ClipperCallingConvention(new string[] { })]
    public virtual void SetFocusInDefaultControl(params __Usual[] _p)
    {
        oGEName.SetFocus();
        return;
    }

    // METHOD ButtonClick
    [ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override __Usual ButtonClick(params __Usual[] _p)
    {
        // The event is taken from the first argument and defaults to NIL when none is passed.
        __Usual oControlEvent = (_p != null && _p.Length > 0) ? _p[0] : __Usual._NIL;

        // The base handler runs first, whatever control was clicked.
        base.ButtonClick(oControlEvent);
        Vulcan.VO.Control oControl = (Vulcan.VO.Control)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control"));

        if (oControl == null)
        {
            return __Usual._NIL;
        }

        GUIElement oGUIElement = oGUIElementCollection.GetGUIElementFromControl(oControl);

        // Reacts only when the click was on the interval-type check box and left it checked; an
        // empty type then falls back to "c" before the matching control is shown.
        if (oGUIElement != null && oGUIElement == oGEIntervalTypeLogic && (bool)oGEIntervalTypeLogic.Value)
        {
            if (VulcanRTFuncs.Functions.Empty(oGEIntervalType.Value))
            {
                oGEIntervalType.Value = "c";
            }
            _SetIntervalType((string)oGEIntervalType.Value);
        }
        return __Usual._NIL;
    }

    // METHOD ListBoxSelect
    [ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override __Usual ListBoxSelect(params __Usual[] _p)
    {
        __Usual oControlEvent = (_p != null && _p.Length > 0) ? _p[0] : __Usual._NIL;
        object oEvent = __Usual.ToObject(oControlEvent);
        // The control is read from the event before the base call, and a null event gives a null
        // control.
        Vulcan.VO.Control oControl = oEvent == null ? null :
            (Vulcan.VO.Control)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(oEvent, "Control"));
        base.ListBoxSelect(oControlEvent);

        if (oControl != null)
        {
            // Only a selection in the interval-type combo switches the visible interval control,
            // using the newly selected code.
            if (oGEIntervalType.ContainsControl(oControl))
            {
                _SetIntervalType((string)oControl.Value);
            }
        }
        return __Usual._NIL;
    }
}
