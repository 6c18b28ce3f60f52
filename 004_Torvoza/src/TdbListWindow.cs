/*
 * Shows a project's systems and components as list rows and runs the row actions: copying
 * components, specifications and systems, managing standard-component links, moving IFC instances
 * and dragging rows. Each action reads the current selection with GetSelectedDBRecord or
 * GetSelectedDBRecords and usually asks for input in a modal dialog. It then changes data through
 * record methods or SQL on oProject.Connection, refreshes rows with UpdateItem or the overridden
 * Add, and notifies oTdbViewWindow. SetIfcStatus stores lShowIfcData, which GetImageIndex,
 * GetOverlayImageIndex and MenuInit read. ListFilledFromSearch and Classification set state that
 * BuildListWindowFieldDataManager and MoveIfcInstancesToComponent read later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// List window for the systems and components of a project. Methods marked with
/// ClipperCallingConvention take one params __Usual[] array and read their named arguments from it
/// by position, so a missing argument stays a default __Usual.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbListWindow : AbstractTdbListWindow
{
  protected Font ptrFontBold;
  /// <summary>
  /// Bound to this window and the project in the constructor; CreateStandardComponentData and
  /// DropStandardComponentData pass the selected editable components through it.
  /// </summary>
  protected TdbComponentChooseManager oChooseManager;
  /// <summary>
  /// Set only by SetIfcStatus; it decides whether the list's default action is ZOOMSELECTEDITEM or
  /// GOTO.
  /// </summary>
  private bool lShowIfcViewer;
  /// <summary>
  /// Set only by SetIfcStatus. While true, GetImageIndex can return 4, GetOverlayImageIndex can
  /// return 1, and MenuInit can enable item 1388; while false, those paths fall back to the base
  /// image, overlay 0 and a disabled 1388.
  /// </summary>
  private bool lShowIfcData;
  /// <summary>
  /// Written only through the Classification setter. When it is not empty,
  /// MoveIfcInstancesToComponent asks the owner to refill the list from it after the move.
  /// </summary>
  private TdbSystemClassification oClassification;

  /// <summary>(oOwner, oProject): the systems and components of the chosen classification, system or search.</summary>
  [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
  public TdbListWindow(params __Usual[] a) : base(a)
  {
    // The choose manager keeps this window and the project, so later standard-component actions
    // need no extra arguments.
    this.oChooseManager = new TdbComponentChooseManager(this, this.oProject);
    // The three columns read the Number, Name and ContractNo properties of each row record, with
    // widths 120, 250 and 80. They are registered before BuildListView runs.
    this.AddSimpleColumnCON(Language.GetLang("LANG_NUMBER"), new __Symbol("Number"), 120);
    this.AddSimpleColumnCON(Language.GetLang("LANG_NAME"), new __Symbol("Name"), 250);
    this.AddSimpleColumnCON(Language.GetLang("LANG_CONTRACT"), new __Symbol("ContractNo"), 80);
    this.BuildListView();
    // The list's context menu: the actions MenuInit and SetIfcStatus enable (an id the action table lacks is left out).
    this.oListView.ContextMenu = new ContextMenu(new __Array(new __Usual[] { 1229, 1289, 1288, 1230, 1240, 1231, 1368, 1233, 1250, 1388, 1251, 1285, 1286, 1248, 1371 }), this.oProject, 6, 3);
    // Rows can be dragged (ListViewItemDrag: onto a classification of the system tree).
    this.oListView.EnableDragDrop(true);
  }

  /// <summary>
  /// Opens the component chooser for the selected component and returns what the user picked.
  /// lMultipleSelect turns on check boxes, and cCaption becomes the dialog title.
  /// CopyComponentSpesificationFrom calls it with single selection; CopyComponentSpesificationTo
  /// and CopyPartOfComponentSpesificationTo call it with multiple selection.
  /// </summary>
  public virtual __Array _CopyComponentSpesification(bool lMultipleSelect, string cCaption)
  {
    __Array aResult;
    __Array aDefaultItems = new __Array(new __Usual[0]);
    DBRecord oDBRecord = this.GetSelectedDBRecord(new __Usual[0]);
    // When the selection is empty or is a system, an empty array comes back and no dialog opens,
    // so every caller stops at its Empty check.
    if (!Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBCOMPONENT"))
    {
      aResult = new __Array(new __Usual[0]);
    }
    else
    {
      TdbComponent oComponent = (TdbComponent) oDBRecord;
      uint nCount = Functions.ALen(this.aItems);
      // Vulcan arrays are counted from 1, but __GetElement is zero-based. For a list of three
      // items, nPos runs 1..3 and reads elements 0..2.
      for (uint nPos = 1U; nPos <= nCount; nPos = checked (nPos + 1U))
      {
        // Only components other than the selected one become default items, so the chooser never
        // offers the source component as its own target. Systems in the list are left out.
        if (Functions.IsInstanceOfUsual(this.aItems.__GetElement(checked (unchecked ((int) nPos) - 1)), "TDBCOMPONENT") && this.aItems.__GetElement(checked (unchecked ((int) nPos) - 1)) != new __Usual(oComponent))
          Functions.AAdd(aDefaultItems, this.aItems.__GetElement(checked (unchecked ((int) nPos) - 1)));
      }
      TdbChooseComponentDialog componentDialog = new TdbChooseComponentDialog(new __Usual[2]{ (__Usual) this, new __Usual(this.oProject) });
      ((TdbAbstractChooseComponentOrSystemDialog) componentDialog).DefaultItems = aDefaultItems;
      componentDialog.UseCheckBoxes = lMultipleSelect;
      ((Window) componentDialog).Caption = cCaption;
      ((ResizableDialog) componentDialog).Show(new __Usual[1]{ (__Usual) 3 });
      // Only a Result of 1 passes the dialog's SelectedItems on. Any other result gives an empty
      // array, so a cancelled dialog looks the same to callers as an empty choice.
      if (((DialogWindow) componentDialog).Result == (__Usual) 1)
        aResult = componentDialog.SelectedItems;
      else
        aResult = new __Array(new __Usual[0]);
    }
    return aResult;
  }

  /// <summary>
  /// Asks for a copy count and hands every selected record, with that count, to the base _Copy.
  /// </summary>
  [ClipperCallingConvention(new string[] {})]
  public virtual void CopyMultiple(params __Usual[] a)
  {
    // The six positional dialog arguments are the owner, 1, the caption, and three one-element
    // arrays: the field label, the field type "S" and the default text "1".
    __Usual[] aDialogParams = new __Usual[6];
    aDialogParams[0] = (__Usual) this;
    aDialogParams[1] = (__Usual) 1;
    aDialogParams[2] = (__Usual) Language.GetLang("LANG_COPY_MULTIPLE");
    aDialogParams[3] = (__Usual) new __Array(new __Usual[1]
    {
      (__Usual) Language.GetLang("LANG_COUNT")
    });
    aDialogParams[4] = (__Usual) new __Array(new __Usual[1]
    {
      (__Usual) "S"
    });
    aDialogParams[5] = (__Usual) new __Array(new __Usual[1]
    {
      (__Usual) "1"
    });
    _DialogWindow dialogWindow = new _DialogWindow(aDialogParams);
    ((DialogWindow) dialogWindow).Show(new __Usual[1] { (__Usual) 3 });
    // Any result other than 1 ends the action before anything is copied.
    if (((DialogWindow) dialogWindow).Result != (__Usual) 1)
      return;
    // The single entered value is text and goes through Val before the cast. For example, an entry
    // of "3" gives nCount 3.
    int nCount = (int) Functions.Val((string) dialogWindow.Values.__GetElement(0));
    ((AbstractTdbListWindow) this)._Copy(this.GetSelectedDBRecords(new __Usual[0]), nCount);
  }

  /// <summary>
  /// Keeps the items of aItems whose class matches symType and whose Editable is true, in their
  /// original order. Items of other classes are dropped without notice. For each matching item that
  /// is not editable, the value of its symAccessForId field is added to a CRLF-separated list. When
  /// lWarnIfCantEditAll is set, that list is shown in a message box. Example: [C1 editable, S1
  /// system, C2 read-only] with TDBCOMPONENT returns [C1] and reports C2's number.
  /// </summary>
  public virtual __Array _GetEditableItems(
    __Array aItems,
    __Symbol symType,
    __Symbol symAccessForId,
    bool lWarnIfCantEditAll)
  {
    string cNotEditable = "";
    uint nCount = Functions.ALen(aItems);
    // An empty input returns a new empty array at once, and no message is shown.
    if (nCount == 0U)
    {
      return new __Array(new __Usual[0]);
    }
    __Array aEditable = new __Array(new __Usual[0]);
    for (uint nPos = 1U; nPos <= nCount; nPos = checked (nPos + 1U))
    {
      if (Functions.IsInstanceOfUsual(aItems.__GetElement(checked (unchecked ((int) nPos) - 1)), (string) symType))
      {
        DBRecord oDBRecord = (DBRecord) __Usual.ToObject(aItems.__GetElement(checked (unchecked ((int) nPos) - 1)));
        if (oDBRecord.Editable)
          Functions.AAdd(aEditable, new __Usual(oDBRecord));
        else
          cNotEditable = (string) ((__Usual) cNotEditable + (Functions.IVarGet(oDBRecord, (string) symAccessForId) + (__Usual) "\r\n"));
      }
    }
    // The box appears only when at least one matching item was not editable. Even a blank field
    // value adds "\r\n", so that item still makes the length non-zero.
    if (lWarnIfCantEditAll && checked ((uint) cNotEditable.Length) != 0U)
    {
      MLBoxOK mlBoxOk = new MLBoxOK(new __Usual[3]
      {
        (__Usual) this,
        (__Usual) Language.GetLang("LANG_UNABLE_TO_EDIT_THE_FOLLOWING"),
        (__Usual) cNotEditable
      });
      ((Edit) mlBoxOk.MLControl).ReadOnly = true;
      ((Control) mlBoxOk.OKControl).SetFocus(new __Usual[0]);
      ((ResizableDialog) mlBoxOk).Show(new __Usual[1]{ (__Usual) 3 });
    }
    return aEditable;
  }

  /// <summary>
  /// Copies each selected component into each system chosen in the system dialog. Every
  /// component-system pair is saved in its own transaction, so one failed pair does not undo the
  /// others.
  /// </summary>
  [ClipperCallingConvention(new string[] {})]
  public virtual void CopyComponentToSystem(params __Usual[] a)
  {
    __Array aComponents = this.GetSelectedDBRecords(new __Usual[0]);
    uint nComponentCount = Functions.ALen(aComponents);
    // With nothing selected the action ends quietly, before any dialog.
    if (nComponentCount == 0U)
      return;
    // A single non-component in the selection stops the whole action with a message, before the
    // system dialog opens.
    for (uint nPos = 1U; nPos <= nComponentCount; nPos = checked (nPos + 1U))
    {
      if (!Functions.IsInstanceOfUsual(aComponents.__GetElement(checked (unchecked ((int) nPos) - 1)), "TDBCOMPONENT"))
      {
        Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_CAN_ONLY_COPY_COMPONENTS_TO_SYSTEM"), (Window) this);
        return;
      }
    }
    TdbChooseSystemDialog chooseSystemDialog = new TdbChooseSystemDialog(new __Usual[2]{ (__Usual) this, new __Usual(this.oProject) });
    ((ResizableDialog) chooseSystemDialog).Show(new __Usual[1]
    {
      (__Usual) 3
    });
    __Array aSystems;
    // Only a Result of 1 continues. Cancelling returns before the pointer is changed.
    if (((DialogWindow) chooseSystemDialog).Result == (__Usual) 1)
      aSystems = chooseSystemDialog.SelectedItems;
    else
      return;
    // The pointer is set to 5 for the copy loop and back to 6 once every pair has been handled.
    this.Pointer = (__Usual) new Pointer((__Usual) 5);
    uint nSystemCount = Functions.ALen(aSystems);
    for (uint nSystemPos = 1U; nSystemPos <= nSystemCount; nSystemPos = checked (nSystemPos + 1U))
    {
      TdbSystem oSystem = (TdbSystem) __Usual.ToObject(aSystems.__GetElement(checked (unchecked ((int) nSystemPos) - 1)));
      // AScan returns the 1-based position of the system in aItems, or 0. A copy is added to this
      // list only when its target system is itself a row here.
      bool lInList = Functions.AScan(new __Usual[2]
      {
        (__Usual) this.aItems,
        new __Usual(oSystem)
      }) != 0U;
      for (uint nPos = 1U; nPos <= nComponentCount; nPos = checked (nPos + 1U))
      {
        TdbComponent oComponent = (TdbComponent) __Usual.ToObject(aComponents.__GetElement(checked (unchecked ((int) nPos) - 1)));
        // A component cannot be copied into the system it already belongs to. That pair is
        // reported and skipped with continue, and the other pairs still run.
        if (oComponent.SystemID == ((DBRecord) oSystem).ID)
        {
          Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_CAN_ONLY_COPY_TO_ANOTHER_SYSTEM_USING_THIS_FUNCTION") + " " + Language.GetLang("LANG_MAKE_COPY") + "\r\n" + oComponent.Number + " --> " + ((TdbLevelItem) oSystem).Number, (Window) this);
          continue;
        }
        // Both values are declared before the try, so the finally block and the list update after
        // it can read them. lok stays false if anything throws before Save returns.
        TdbComponent oNewComponent = null;
        bool lok = false;
        try
        {
          // Begin, copy, set RunNo from the source, attach to the system and save all happen
          // inside one transaction for this pair.
          this.oProject.Connection.BeginTransaction();
          oNewComponent = (TdbComponent) oComponent.Copy(new __Usual[0]);
          oNewComponent.RunNo = oComponent.RunNo;
          ((TdbAbstractSystem) oSystem).AddComponent(oNewComponent);
          // The result of Save(false) alone decides between commit and rollback in the finally
          // block.
          lok = oNewComponent.Save(false);
          if (!lok)
          {
            // After a failed save the user is told which component and system failed. The new
            // component is taken off the system again before the rollback.
            Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_ERROR") + ": " + Language.GetLang("LANG_COPY_COMPONENT_TO_ANOTHER_SYSTEM") + "\r\n" + oComponent.Number + " --> " + ((TdbLevelItem) oSystem).Number, (Window) this);
            ((TdbAbstractSystem) oSystem).DeleteComponent(oNewComponent);
          }
        }
        finally
        {
          // Commit runs only after a successful save. A failed save or an exception leads to
          // rollback, and an exception then leaves the method before the pointer is reset.
          if (lok)
            this.oProject.Connection.Commit();
          else
            this.oProject.Connection.Rollback();
        }
        // The overridden Add puts the new row in number order and scrolls it into view.
        if (lInList && lok)
          this.Add((DBRecord) oNewComponent);
      }
    }
    this.Pointer = (__Usual) new Pointer((__Usual) 6);
  }

  /// <summary>
  /// Starts a drag of the selected rows through the view window. The existing comment in the
  /// constructor names the drop target.
  /// </summary>
  [ClipperCallingConvention(new string[] {"oEvent"})]
  public override unsafe __Usual ListViewItemDrag(params __Usual[] a)
  {
    __Usual oEvent = default(__Usual);
    if (a != null && a.Length > 0)
      oEvent = a[0];
    // When the view window flags a fake drag event, NIL is returned and neither the base handler
    // nor StartDrag runs.
    if (this.oTdbViewWindow.FakeDragEvent)
      return __Usual._NIL;
    // The base handler runs first, and its result is what this override returns.
    __Usual usual = base.ListViewItemDrag(oEvent);
    // StartDrag receives this window and every selected record, and it may return a window that
    // takes part in the drag.
    Window oDragWindow = (Window) __Usual.ToObject(this.oTdbViewWindow.StartDrag(new __Usual[2]{ (__Usual) this, (__Usual) this.GetSelectedDBRecords(new __Usual[0]) }));
    // When a window came back, the cursor is shown and the Win32 mouse capture goes to that
    // window, so later mouse input goes to it while the drag lasts.
    if (!Functions.Empty((__Usual) oDragWindow))
    {
      VulcanVOWin32APILibrary.Functions.ShowCursor(true);
      VulcanVOWin32APILibrary.Functions.SetCapture(oDragWindow.Handle(new __Usual[0]));
    }
    return usual;
  }

  /// <summary>
  /// Despite its name, oFromComponent holds the selected component, and it is the one receiving
  /// data: it copies the specification of the component picked in the dialog (oToComponent) by that
  /// component's ID.
  /// </summary>
  [ClipperCallingConvention(new string[] {})]
  public virtual void CopyComponentSpesificationFrom(params __Usual[] a)
  {
    DBRecord oDBRecord = this.GetSelectedDBRecord(new __Usual[0]);
    if (!Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBCOMPONENT"))
      return;
    TdbComponent oFromComponent = (TdbComponent) oDBRecord;
    // The chooser opens in single-select mode, so exactly one result is expected.
    __Array aSelected = this._CopyComponentSpesification(false, Language.GetLang("LANG_COPY_COMPONENT_SPESIFICATION_FROM"));
    if (Functions.Empty((__Usual) aSelected))
      return;
    // More than one result only writes a debug line, and nothing is copied.
    if (Functions.ALen(aSelected) != 1U)
    {
      Library.Functions.DebugOutput(new __Usual[1]{ (__Usual) "ERROR: Wrong number of componens selected! Aborting" });
    }
    else
    {
      TdbComponent oToComponent = (TdbComponent) __Usual.ToObject(aSelected.__GetElement(0));
      // The confirmation text is filled with the picked component's number first and the selected
      // one's second. In both users of this template, the component copied from comes first. A No
      // answer skips the copy but still runs the refresh below; only a failed copy returns early.
      if (Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CONTINUE"), Library.Functions.StringMergeArray(Language.GetLang("LANG_CONFIRM_COPY_SPESIFICATION_1"), new __Array(new __Usual[2]
      {
        (__Usual) oToComponent.Number,
        (__Usual) oFromComponent.Number
      })), (Window) this) && !oFromComponent.CopySpesificationFrom(((DBRecord) oToComponent).ID))
      {
        Library.Functions.DebugOutput(new __Usual[1]{ (__Usual) "ERROR unable to copy component spesification" });
        return;
      }
      // The selected row is redrawn, and the view window receives SPESIFICATIONDATACHANGED.
      this.UpdateItem((DBItem) oFromComponent);
      this.oTdbViewWindow.Notify(new __Usual[1]
      {
        (__Usual) new __Symbol("SPESIFICATIONDATACHANGED")
      });
    }
  }

  /// <summary>
  /// Set through ListFilledFromSearch. BuildListWindowFieldDataManager reads it to choose how
  /// records are filtered: by the listed components themselves when true, or by all components of
  /// the listed systems when false.
  /// </summary>
  protected bool lListFilledFromSearch;

  /// <summary>
  /// Inserts a record so that the list stays in ascending NUMBER order. The loop stops at the first
  /// row whose NUMBER is greater than the new one, and the record goes after the row before it.
  /// Example: numbers A, C, E and new D; nPos stops at 3 and AddAfter gets 2, so D lands after C.
  /// If no row is greater, nPos ends at count+1 and the record goes last; in an empty list AddAfter
  /// gets 0.
  /// </summary>
  public override void Add(DBRecord oDBRecord)
  {
    string cOrderNo = "";
    // The new record's NUMBER is read as a string and compared as a __Usual against each row's
    // NUMBER.
    cOrderNo = (string) Functions.IVarGet(oDBRecord, "NUMBER");
    uint nPos = 1;
    for (uint nCount = Functions.ALen(this.aItems); nPos <= nCount; nPos = checked (nPos + 1U))
      if (Functions.IVarGet(__Usual.ToObject(this.aItems.__GetElement(checked (unchecked ((int) nPos) - 1))), "NUMBER") > (__Usual) cOrderNo)
        break;
    this.AddAfter(oDBRecord, checked (nPos - 1U));
    // The new row is scrolled into view without further selection changes.
    this.EnsureVisible(oDBRecord, false);
  }

  /// <summary>
  /// Finds the system to add a component to, either the selected system or the system of the
  /// selected component, and hands it to the view window's _AddComponent.
  /// </summary>
  [ClipperCallingConvention(new string[] {})]
  public virtual void AddComponent(params __Usual[] a)
  {
    TdbSystem levelItem;
    DBRecord oDBRecord = this.GetSelectedDBRecord(new __Usual[0]);
    // With no selection, or a selection of another class, the method returns without doing
    // anything.
    if (Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBSYSTEM"))
      levelItem = (TdbSystem) oDBRecord;
    else if (Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBCOMPONENT"))
    {
      TdbComponent oComponent = (TdbComponent) oDBRecord;
      levelItem = (TdbSystem) oComponent.System;
    }
    else
      return;
    this.oTdbViewWindow._AddComponent((TdbAbstractSystem) levelItem);
  }

  /// <summary>
  /// Selects, in the view window's tree, the selected system or the system of the selected
  /// component. SetIfcStatus makes this the default action while the IFC viewer is off.
  /// </summary>
  [ClipperCallingConvention(new string[] {})]
  public virtual void GoTo(params __Usual[] a)
  {
    DBRecord oDBRecord = this.GetSelectedDBRecord(new __Usual[0]);
    TdbSystem oSystem = null;
    if (Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBSYSTEM"))
      oSystem = (TdbSystem) oDBRecord;
    else if (Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBCOMPONENT"))
    {
      TdbComponent oComponent = (TdbComponent) oDBRecord;
      oSystem = (TdbSystem) oComponent.System;
    }
    // Nothing happens when no system could be found or when there is no view window.
    if (Functions.Empty(new __Usual(oSystem)) || Functions.Empty((__Usual) this.oTdbViewWindow))
      return;
    this.oTdbViewWindow.SelectLevelItem((LevelItem) oSystem);
  }

  /// <summary>
  /// Loads, for the list's dynamic field columns, the field values of the records shown, and
  /// attaches data managers to those records. Component rows get a manager that wraps a
  /// unique-component manager and a standard-component manager; system rows get a system manager.
  /// Each manager is filled from its own SQL query. When oItem is a component, only that component
  /// and its standard component are loaded.
  /// </summary>
  public override void BuildListWindowFieldDataManager(DBRecord oItem)
  {
    string cSQLComponent = "";
    string cSQLSystem = "";
    string cSQLStandard = "";
    string cFieldFilter = "";
    string cComponentFilter = "";
    string cStandardFilter = "";
    string cSystemFilter = "";
    bool lSingleComponent = false;
    // Without a user view filter nothing is built, and records keep whatever manager they already
    // had.
    if (!this.lUserViewFilterOn)
      return;
    // The unique and standard managers are passed into the component manager, so filling them
    // below also fills what the component manager reads.
    ListWindowFieldDataManager uniqueDataManager = new ListWindowUniqueComponentFieldDataManager(new __Usual[1]{ new __Usual(this.oProject) });
    ListWindowFieldDataManager standardDataManager = new ListWindowStandardComponentFieldDataManager(new __Usual[1]{ new __Usual(this.oProject) });
    ListWindowFieldDataManager componentDataManager = new ListWindowComponentFieldDataManager(new __Usual[3]
    {
      new __Usual(this.oProject),
      new __Usual(uniqueDataManager),
      new __Usual(standardDataManager)
    });
    ListWindowFieldDataManager systemDataManager = new ListWindowSystemFieldDataManager(new __Usual[1]
    {
      new __Usual(this.oProject)
    });
    // Component data rows are joined to their component and to the field definition. The constant
    // columns give every row the same shape: has_std_data false and empty std values. The text
    // ends inside a WHERE clause, so the " AND (...)" parts added later extend it.
    cSQLComponent = "SELECT d.*, f.type, 'tdb_data_componet' as tablename, FALSE as has_std_data, ''::text as std_text_data, NULL::numeric as std_numeric_data, NULL::bool as std_logical_data " + " FROM tdb_data_component d, tdb_component c, tdb_field f WHERE d.component_id=c.id" + " AND  f.flag_no=d.flag_no AND f.group_no=d.group_no" + " AND f.group_element_no=d.group_element_no AND f.field_no=d.field_no ";
    __Array aComponentParams = new __Array(new __Usual[0]);
    // Same shape as the component query, but on standard component data joined through
    // standard_component_id.
    cSQLStandard = "SELECT d.*, f.type, 'tdb_data_standard_component' as tablename, FALSE as has_std_data, ''::text as std_text_data, NULL::numeric as std_numeric_data, NULL::bool as std_logical_data " + " FROM tdb_data_standard_component d, tdb_standard_component c, tdb_field f WHERE d.standard_component_id=c.id" + " AND  f.flag_no=d.flag_no AND f.group_no=d.group_no" + " AND f.group_element_no=d.group_element_no AND f.field_no=d.field_no ";
    __Array aStandardParams = new __Array(new __Usual[0]);
    // The system query has no component join. Its record filter below limits rows with
    // d.system_id.
    cSQLSystem = "SELECT d.*, f.type, FALSE as has_std_data, ''::text as std_text_data, NULL::numeric as std_numeric_data, NULL::bool as std_logical_data " + " FROM tdb_data_system d, tdb_field f WHERE " + " f.flag_no=d.flag_no AND f.group_no=d.group_no" + " AND f.group_element_no=d.group_element_no AND f.field_no=d.field_no ";
    __Array aSystemParams = new __Array(new __Usual[0]);
    // The field filter starts as FALSE, and each dynamic column adds " OR (...)". Without dynamic
    // columns it stays FALSE, and all three queries return no rows. With two columns it reads "
    // FALSE OR (...) OR (...)" with eight field parameters.
    cFieldFilter = " FALSE ";
    uint nFieldCount = Functions.ALen(this.aDynFieldColums);
    for (uint nFieldPos = 1U; nFieldPos <= nFieldCount; nFieldPos = checked (nFieldPos + 1U))
    {
      FieldCache fieldCache = (FieldCache) __Usual.ToObject(this.aDynFieldColums.__GetElement(checked (unchecked ((int) nFieldPos) - 1)));
      cFieldFilter = cFieldFilter + " OR (d.flag_no=? AND d.group_no=? AND d.group_element_no=? AND d.field_no=?) ";
      // Every query uses cFieldFilter once, so each of the three parameter arrays needs its own
      // copy of the four key values per column. The field filter comes before the record filter in
      // the SQL, so these parameters must be appended before any record ID.
      Library.Functions.AAppend(aComponentParams, new __Array(new __Usual[4]
      {
        (__Usual) fieldCache.FlagNo,
        (__Usual) fieldCache.GroupNo,
        (__Usual) fieldCache.GroupElementNo,
        (__Usual) fieldCache.FieldNo
      }));
      Library.Functions.AAppend(aStandardParams, new __Array(new __Usual[4]
      {
        (__Usual) fieldCache.FlagNo,
        (__Usual) fieldCache.GroupNo,
        (__Usual) fieldCache.GroupElementNo,
        (__Usual) fieldCache.FieldNo
      }));
      Library.Functions.AAppend(aSystemParams, new __Array(new __Usual[4]
      {
        (__Usual) fieldCache.FlagNo,
        (__Usual) fieldCache.GroupNo,
        (__Usual) fieldCache.GroupElementNo,
        (__Usual) fieldCache.FieldNo
      }));
    }
    // A single component fills only its own rows: c.id = ? with its ID appended after the field
    // values to match the placeholder order. Its standard query matches its standard component, or
    // FALSE when StandardComponentId is empty. The system query is skipped further down.
    if (Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBCOMPONENT"))
    {
      TdbComponent oUsed = (TdbComponent) oItem;
      lSingleComponent = true;
      cComponentFilter = "c.id = ?";
      Functions.AAdd(aComponentParams, (__Usual) ((DBRecord) oUsed).ID);
      if (!Functions.Empty((__Usual) oUsed.StandardComponentId))
      {
        cStandardFilter = "c.id = ?";
        Functions.AAdd(aStandardParams, (__Usual) oUsed.StandardComponentId);
      }
      else
        cStandardFilter = "FALSE";
      ((TdbAbstractComponent) oUsed).ListWindowFieldDataManager = componentDataManager;
    }
    else
    {
      List<int> systemIds = new List<int>();
      List<int> componentIds = new List<int>();
      List<int> standardIds = new List<int>();
      // In a list filled from a search, filters cover exactly the listed components, the standard
      // components they point to, and the listed systems. The IDs go into the SQL text through
      // string.Join, so the parameter arrays carry only field values.
      if (this.lListFilledFromSearch)
      {
        cComponentFilter = " FALSE ";
        cStandardFilter = " FALSE ";
        cSystemFilter = " FALSE ";
        uint nCount = Functions.ALen(this.aItems);
        for (uint nPos = 1U; nPos <= nCount; nPos = checked (nPos + 1U))
        {
          if (Functions.IsInstanceOfUsual(this.aItems.__GetElement(checked (unchecked ((int) nPos) - 1)), "TDBCOMPONENT"))
          {
            TdbComponent oUsed = (TdbComponent) __Usual.ToObject(this.aItems.__GetElement(checked (unchecked ((int) nPos) - 1)));
            componentIds.Add(((DBRecord) oUsed).ID);
            if (!Functions.Empty((__Usual) oUsed.StandardComponentId))
              standardIds.Add(oUsed.StandardComponentId);
            ((TdbAbstractComponent) oUsed).ListWindowFieldDataManager = componentDataManager;
          }
          else if (Functions.IsInstanceOfUsual(this.aItems.__GetElement(checked (unchecked ((int) nPos) - 1)), "TDBSYSTEM"))
          {
            TdbSystem system = (TdbSystem) __Usual.ToObject(this.aItems.__GetElement(checked (unchecked ((int) nPos) - 1)));
            systemIds.Add(((DBRecord) system).ID);
            ((TdbAbstractSystem) system).ListWindowFieldDataManager = systemDataManager;
          }
        }
        // Any() keeps the bare FALSE when no ID was collected. Components 5 and 9 give " FALSE  OR
        // c.id IN (5, 9) ".
        cComponentFilter = $"{cComponentFilter}{(componentIds.Any<int>() ? $" OR c.id IN ({string.Join<int>(", ", (IEnumerable<int>) componentIds)}) " : "")}";
        cStandardFilter = $"{cStandardFilter}{(standardIds.Any<int>() ? $" OR c.id IN ({string.Join<int>(", ", (IEnumerable<int>) standardIds)}) " : "")}";
        cSystemFilter = $"{cSystemFilter}{(systemIds.Any<int>() ? $" OR d.system_id IN ({string.Join<int>(", ", (IEnumerable<int>) systemIds)}) " : "")}";
      }
      else
      {
        // Outside a search, the ID of each listed system goes both into componentIds, used against
        // c.system, and into systemIds. Component rows are therefore loaded for every component of
        // the listed systems, while listed components only add their standard IDs and get the
        // manager. Listing system 12 gives " FALSE  OR c.system IN (12) ".
        cComponentFilter = " FALSE ";
        cStandardFilter = " FALSE ";
        cSystemFilter = " FALSE ";
        uint nBasePos = 1;
        for (uint nCount = Functions.ALen(this.aItems); nBasePos <= nCount; nBasePos = checked (nBasePos + 1U))
        {
          if (Functions.IsInstanceOfUsual(this.aItems.__GetElement(checked (unchecked ((int) nBasePos) - 1)), "TDBSYSTEM"))
          {
            TdbSystem system = (TdbSystem) __Usual.ToObject(this.aItems.__GetElement(checked (unchecked ((int) nBasePos) - 1)));
            componentIds.Add(((DBRecord) system).ID);
            systemIds.Add(((DBRecord) system).ID);
            ((TdbAbstractSystem) system).ListWindowFieldDataManager = systemDataManager;
          }
          // This is a separate if rather than else-if; a record is handled by each branch whose
          // class check it passes.
          if (Functions.IsInstanceOfUsual(this.aItems.__GetElement(checked (unchecked ((int) nBasePos) - 1)), "TDBCOMPONENT"))
          {
            TdbComponent oUsed = (TdbComponent) __Usual.ToObject(this.aItems.__GetElement(checked (unchecked ((int) nBasePos) - 1)));
            ((TdbAbstractComponent) oUsed).ListWindowFieldDataManager = componentDataManager;
            if (!Functions.Empty((__Usual) oUsed.StandardComponentId))
              standardIds.Add(oUsed.StandardComponentId);
          }
        }
        cComponentFilter = $"{cComponentFilter}{(componentIds.Any<int>() ? $" OR c.system IN ({string.Join<int>(", ", (IEnumerable<int>) componentIds)}) " : "")}";
        cStandardFilter = $"{cStandardFilter}{(standardIds.Any<int>() ? $" OR c.id IN ({string.Join<int>(", ", (IEnumerable<int>) standardIds)}) " : "")}";
        cSystemFilter = $"{cSystemFilter}{(systemIds.Any<int>() ? $" OR d.system_id IN ({string.Join<int>(", ", (IEnumerable<int>) systemIds)}) " : "")}";
      }
    }
    // The final text is the base query, AND (field filter), AND (record filter), ordered by the
    // four field keys. The manager is built only when the query succeeds; a failure writes a debug
    // line. The query is closed either way.
    SQLQuery sqlQuery1 = new SQLQuery(this.oProject.Connection, cSQLComponent + " AND (" + cFieldFilter + ") AND (" + cComponentFilter + ") ORDER BY flag_no, group_no, group_element_no, field_no", aComponentParams, (__Usual) false);
    if (sqlQuery1.Success)
      uniqueDataManager.Build(sqlQuery1);
    else
      Library.Functions.DebugOutput(new __Usual[1]
      {
        (__Usual) "ERROR: Unable to build manager for component"
      });
    ((cSQLSelect) sqlQuery1).Close();
    SQLQuery sqlQuery2 = new SQLQuery(this.oProject.Connection, cSQLStandard + " AND (" + cFieldFilter + ") AND (" + cStandardFilter + ") ORDER BY flag_no, group_no, group_element_no, field_no", aStandardParams, (__Usual) false);
    if (sqlQuery2.Success)
      standardDataManager.Build(sqlQuery2);
    else
      Library.Functions.DebugOutput(new __Usual[1]
      {
        (__Usual) "ERROR: Unable to build manager for standard component"
      });
    ((cSQLSelect) sqlQuery2).Close();
    // For a single component the system query is not run, and systemDataManager is never filled or
    // assigned.
    if (lSingleComponent)
      return;
    SQLQuery sqlQuery3 = new SQLQuery(this.oProject.Connection, cSQLSystem + " AND (" + cFieldFilter + ") AND (" + cSystemFilter + ") ORDER BY flag_no, group_no, group_element_no, field_no", aSystemParams, (__Usual) false);
    if (sqlQuery3.Success)
      systemDataManager.Build(sqlQuery3);
    else
      Library.Functions.DebugOutput(new __Usual[1]
      {
        (__Usual) "ERROR: Unable to build manager for system"
      });
    ((cSQLSelect) sqlQuery3).Close();
  }

  /// <summary>
  /// Copies the selected component's specification to each editable component picked in the
  /// multi-select chooser, after one confirmation. Components the user cannot edit are listed in a
  /// message and dropped.
  /// </summary>
  [ClipperCallingConvention(new string[] {})]
  public virtual void CopyComponentSpesificationTo(params __Usual[] a)
  {
    DBRecord oDBRecord = this.GetSelectedDBRecord(new __Usual[0]);
    string cConfirm = "";
    if (!Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBCOMPONENT"))
      return;
    TdbComponent oFromComponent = (TdbComponent) oDBRecord;
    __Array aItems = this._CopyComponentSpesification(true, Language.GetLang("LANG_COPY_COMPONENT_SPESIFICATION_TO"));
    __Array aComponents = this._GetEditableItems(aItems, new __Symbol("TDBCOMPONENT"), new __Symbol("NUMBER"), true);
    // Empty here covers a cancelled chooser, an empty pick and a pick in which nothing was
    // editable.
    if (Functions.Empty((__Usual) aComponents))
      return;
    uint nCount = Functions.ALen(aComponents);
    // One target gives a confirmation naming the source and the target; several targets give a
    // text naming only the source.
    if (nCount == 1U)
    {
      TdbComponent tdbComponent1 = (TdbComponent) __Usual.ToObject(aComponents.__GetElement(0));
      cConfirm = Library.Functions.StringMergeArray(Language.GetLang("LANG_CONFIRM_COPY_SPESIFICATION_1"), new __Array(new __Usual[2]
      {
        (__Usual) oFromComponent.Number,
        (__Usual) tdbComponent1.Number
      }));
    }
    else
      cConfirm = Library.Functions.StringMerge(Language.GetLang("LANG_CONFIRM_COPY_SPESIFICATION_MULTIPLE"), (__Usual) oFromComponent.Number);
    if (!Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CONTINUE"), cConfirm, (Window) this))
      return;
    // The pointer is 5 during the copy loop and goes back to 6 at the end, also after a break.
    this.Pointer = (__Usual) new Pointer((__Usual) 5);
    for (uint nPos = 1U; nPos <= nCount; nPos = checked (nPos + 1U))
    {
      TdbComponent oToComponent = (TdbComponent) __Usual.ToObject(aComponents.__GetElement(checked (unchecked ((int) nPos) - 1)));
      // Short-circuit order: the question appears only when a copy failed and targets remain.
      // Answering No leaves the loop without refreshing that target. After Yes, or when the last
      // copy fails, the loop falls through to UpdateItem.
      if (!oToComponent.CopySpesificationFrom(((DBRecord) oFromComponent).ID) && nPos < nCount && !Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CONTINUE"), Language.GetLang("LANG_ERROR_OCCURRED_WHEN_COPYING_SPESIFICATION_QUERY_CONTINUE_NEXT"), (Window) this))
        break;
      this.UpdateItem((DBItem) oToComponent);
    }
    this.Pointer = (__Usual) new Pointer((__Usual) 6);
  }

  /// <summary>
  /// Copies each selected system into a location code chosen from the TdbManager's locations. Each
  /// copy is saved on its own and added to both the list and the view window's tree.
  /// </summary>
  public virtual void CopyToAnotherLocation()
  {
    string cLocation = "";
    __Array aRecords = this.GetSelectedDBRecords(new __Usual[0]);
    if (Functions.Empty((__Usual) aRecords))
      return;
    // A TdbRights value above 2 ends the action silently.
    if (this.oProject.User.TdbRights > 2)
      return;
    __Array aLocations = ((TdbManager) this.oProject.TdbManager).Locations;
    if (Functions.Empty((__Usual) aLocations))
      return;
    DynamicGUIDrawer guiDrawer = new DynamicGUIDrawer();
    // The combo box is filled from aLocations, and its default is element [0,1], the second column
    // of the first row.
    GUIElementComboBox guiElementComboBox = new GUIElementComboBox(new __Usual[2]
    {
      (__Usual) aLocations,
      (__Usual) 4
    });
    ((GUIElement) guiElementComboBox).DefaultVal = aLocations.__GetElement(new int[2]{ 0, 1 });
    guiDrawer.Add(new __Usual[2]{ (__Usual) Language.GetLang("LANG_LOCATION_CODE"), new __Usual(guiElementComboBox) });
    DynamicGUIDialog locationDialog = new DynamicGUIDialog(new __Usual[4]
    {
      (__Usual) this,
      (__Usual) 1,
      (__Usual) Language.GetLang("LANG_CHOOSE_LOCATION_CODE"),
      new __Usual(guiDrawer)
    });
    locationDialog.Show(new __Usual[1]{ (__Usual) 3 });
    // A cancelled dialog or an empty choice stops the action before any copy.
    if (((DialogWindow) locationDialog).Result != (__Usual) 1 || Functions.Empty(locationDialog.Values.__GetElement(0)))
      return;
    cLocation = (string) locationDialog.Values.__GetElement(0);
    uint nCount = Functions.ALen(aRecords);
    this.Pointer = (__Usual) new Pointer((__Usual) 5);
    for (uint nPos = 1U; nPos <= nCount; nPos = checked (nPos + 1U))
    {
      DBRecord oDBRecord = (DBRecord) __Usual.ToObject(aRecords.__GetElement(checked (unchecked ((int) nPos) - 1)));
      // Only systems are copied; selected components are skipped without a message.
      if (!Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBSYSTEM"))
        continue;
      // When Copy returns nothing, that system is skipped and the loop goes on.
      TdbSystem oNewSystem = (TdbSystem) oDBRecord.Copy(new __Usual[0]);
      if (Functions.Empty(new __Usual(oNewSystem)))
        continue;
      ((TdbAbstractSystem) oNewSystem).RunNo = ((TdbAbstractSystem) (TdbSystem) oDBRecord).RunNo;
      oNewSystem.Location = cLocation;
      // Only a successful save adds the copy: into the list in number order, and, while a view
      // window exists, into the tree of the window reached through Owner.
      if (oNewSystem.Save())
      {
        this.Add((DBRecord) oNewSystem);
        if (Functions.IsInstanceOf(oNewSystem, "TDBSYSTEM") && !Functions.Empty((__Usual) this.oTdbViewWindow))
          ((TdbViewWindow) __Usual.ToObject(this.Owner)).AddLevelItem((TdbLevelItem) oNewSystem);
      }
    }
    this.Pointer = (__Usual) new Pointer((__Usual) 6);
  }

  /// <summary>
  /// Copies only the chosen dynamic fields from the selected component to each chosen editable
  /// component. All copies go to the database in one batched SQL text.
  /// </summary>
  [ClipperCallingConvention(new string[] {})]
  public virtual void CopyPartOfComponentSpesificationTo(params __Usual[] a)
  {
    DBRecord oDBRecord = this.GetSelectedDBRecord(new __Usual[0]);
    __Array aParams = new __Array(new __Usual[0]);
    string cSQL = "";
    if (!Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBCOMPONENT"))
      return;
    TdbComponent oFromComponent = (TdbComponent) oDBRecord;
    TdbDynFieldSelectorDialog fieldSelectorDialog = new TdbDynFieldSelectorDialog(this, this.oProject);
    ((Window) fieldSelectorDialog).Caption = Language.GetLang("LANG_CHOOSE_SPESIFICATION_TO_COPY");
    ((ResizableDialog) fieldSelectorDialog).Show(new __Usual[1]
    {
      (__Usual) 3
    });
    __Array aCopyFields;
    if (((DialogWindow) fieldSelectorDialog).Result == (__Usual) 1)
      aCopyFields = fieldSelectorDialog.SelectedFields;
    else
      return;
    // Choosing no fields ends the action before the component chooser opens.
    if (Functions.Empty((__Usual) aCopyFields))
      return;
    __Array aSelected = this._CopyComponentSpesification(true, Language.GetLang("LANG_COPY_COMPONENT_SPESIFICATION_TO"));
    __Array aComponents = this._GetEditableItems(aSelected, new __Symbol("TDBCOMPONENT"), new __Symbol("NUMBER"), true);
    if (Functions.Empty((__Usual) aComponents))
      return;
    uint nComponentCount = Functions.ALen(aComponents);
    string cConfirm = nComponentCount != 1U ? Library.Functions.StringMerge(Language.GetLang("LANG_CONFIRM_COPY_SPESIFICATION_MULTIPLE"), (__Usual) oFromComponent.Number) : Library.Functions.StringMergeArray(Language.GetLang("LANG_CONFIRM_COPY_SPESIFICATION_1"), new __Array(new __Usual[2]
    {
      (__Usual) oFromComponent.Number,
      (__Usual) ((TdbComponent) __Usual.ToObject(aComponents.__GetElement(0))).Number
    }));
    if (!Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CONTINUE"), cConfirm, (Window) this))
      return;
    this.Pointer = (__Usual) new Pointer((__Usual) 5);
    // The SQL text holds one SELECT of tdb_copy_component_spesification_field per target and
    // field, with six parameters each, target by target. Two targets and three fields give 6
    // statements and 36 parameters.
    cSQL = "";
    uint nFieldCount = Functions.ALen(aCopyFields);
    for (uint nComponentPos = 1U; nComponentPos <= nComponentCount; nComponentPos = checked (nComponentPos + 1U))
    {
      TdbComponent oToComponent = (TdbComponent) __Usual.ToObject(aComponents.__GetElement(checked (unchecked ((int) nComponentPos) - 1)));
      for (uint nFieldPos = 1U; nFieldPos <= nFieldCount; nFieldPos = checked (nFieldPos + 1U))
      {
        FieldCache fieldCache = (FieldCache) __Usual.ToObject(aCopyFields.__GetElement(checked (unchecked ((int) nFieldPos) - 1)));
        cSQL += "SELECT tdb_copy_component_spesification_field(?,?,?,?,?,?); ";
        // The parameter order per statement is source ID, target ID, then the four field keys,
        // matching the six placeholders.
        Functions.AAdd(aParams, (__Usual) ((DBRecord) oFromComponent).ID);
        Functions.AAdd(aParams, (__Usual) ((DBRecord) oToComponent).ID);
        Functions.AAdd(aParams, (__Usual) fieldCache.FlagNo);
        Functions.AAdd(aParams, (__Usual) fieldCache.GroupNo);
        Functions.AAdd(aParams, (__Usual) fieldCache.GroupElementNo);
        Functions.AAdd(aParams, (__Usual) fieldCache.FieldNo);
      }
    }
    // The whole batch runs in a single query. A failure only writes a debug line.
    SQLQuery sqlQuery = new SQLQuery(this.oProject.Connection, cSQL, aParams, (__Usual) false);
    if (!sqlQuery.Success)
      Library.Functions.DebugOutput(new __Usual[1]
      {
        (__Usual) "ERROR unable to copy component"
      });
    ((cSQLSelect) sqlQuery).Close();
    // Every target row is refreshed, whether or not the batch succeeded.
    for (uint nComponentPos = 1U; nComponentPos <= nComponentCount; nComponentPos = checked (nComponentPos + 1U))
      this.UpdateItem((DBItem) __Usual.ToObject(aComponents.__GetElement(checked (unchecked ((int) nComponentPos) - 1))));
    this.Pointer = (__Usual) new Pointer((__Usual) 6);
  }

  /// <summary>
  /// Lets the choose manager link the selected editable components to a standard component.
  /// Non-editable ones are reported and left out.
  /// </summary>
  [ClipperCallingConvention(new string[] {})]
  public virtual void CreateStandardComponentData(params __Usual[] a)
  {
    __Array aComponents = this.GetSelectedEditableComponents(true);
    // An empty result from the manager ends the action before any row is refreshed or any
    // notification is sent.
    if (Functions.Empty(new __Usual(this.oChooseManager.ChooseStandardComponentForItems(aComponents))))
      return;
    this.Pointer = (__Usual) new Pointer((__Usual) 5);
    uint nCount = Functions.ALen(aComponents);
    for (uint nPos = 1U; nPos <= nCount; nPos = checked (nPos + 1U))
      this.UpdateItem((DBItem) __Usual.ToObject(aComponents.__GetElement(checked (unchecked ((int) nPos) - 1))));
    // Once all rows are refreshed, the view window receives STANDARDCOMPONENTCHANGED.
    this.oTdbViewWindow.Notify(new __Usual[1]
    {
      (__Usual) new __Symbol("STANDARDCOMPONENTCHANGED")
    });
    this.Pointer = (__Usual) new Pointer((__Usual) 6);
  }

  /// <summary>
  /// Makes a new standard component from the selected unique component. The dialog opens prefilled
  /// with the component's name, description, alternative, product, manufacturer and supplier data.
  /// </summary>
  [ClipperCallingConvention(new string[] {})]
  public virtual void CreateStandardComponentFromUniqueComponent(params __Usual[] a)
  {
    DBRecord oDBRecord = this.GetSelectedDBRecord(new __Usual[0]);
    if (!Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBCOMPONENT"))
      return;
    TdbComponent oUnique = (TdbComponent) oDBRecord;
    // The new record is built from 0 and the project and gets an ID only through the Save further
    // down.
    TdbStandardComponent standardComponent = new TdbStandardComponent(0, this.oProject);
    TdbNewStandardComponentDetailDialog componentDetailDialog = new TdbNewStandardComponentDetailDialog(new __Usual[3]
    {
      (__Usual) this,
      new __Usual(this.oProject),
      new __Usual(standardComponent)
    });
    ((DBRecord) standardComponent).Name = ((DBRecord) oUnique).Name;
    ((TdbAbstractComponent) standardComponent).Description = ((TdbAbstractComponent) oUnique).Description;
    ((TdbAbstractComponent) standardComponent).AlternativeNo = oUnique.AlternativeNo;
    ((TdbAbstractComponent) standardComponent).ProductName = oUnique.ProductName;
    ((TdbAbstractComponent) standardComponent).ManufacturerId = ((TdbAbstractComponent) oUnique).ManufacturerId;
    ((TdbAbstractComponent) standardComponent).ManufacturerName = oUnique.ManufacturerName;
    ((TdbAbstractComponent) standardComponent).ManufacturerOrgNo = oUnique.ManufacturerOrgNo;
    ((TdbAbstractComponent) standardComponent).SupplierId = ((TdbAbstractComponent) oUnique).SupplierId;
    ((TdbAbstractComponent) standardComponent).SupplierName = oUnique.SupplierName;
    ((TdbAbstractComponent) standardComponent).SupplierOrgNo = oUnique.SupplierOrgNo;
    // The fields are copied before Load, so the dialog shows them. Load gets the new record and
    // true.
    componentDetailDialog.Load((DBRecord) standardComponent, true);
    ((ResizableDialog) componentDetailDialog).Show(new __Usual[1]
    {
      (__Usual) 3
    });
    // A cancelled dialog or a failed save ends here, and nothing is copied or changed.
    if (((DialogWindow) componentDetailDialog).Result != (__Usual) 1 || !standardComponent.Save())
      return;
    // These steps run only after a successful save. The specification and files move to the new
    // standard component, and MakeStandard links the unique component to it.
    standardComponent.CopySpesificationFromComponent(oUnique);
    standardComponent.MoveFilesFromComponent(oUnique);
    oUnique.MakeStandard(standardComponent, false);
    // A classification record ties the new standard component's ID to the classification of the
    // source component. Its own Save result is not checked.
    TdbStandardComponentClassification componentClassification = new TdbStandardComponentClassification(0, this.oProject);
    ((TdbComponentClassificationRecord) componentClassification).Classification = oUnique.ClassificationId;
    componentClassification.StandardComponentId = ((DBRecord) standardComponent).ID;
    componentClassification.Save();
    // The source row is redrawn, and the view window receives SPESIFICATIONDATACHANGED.
    this.UpdateItem((DBItem) oUnique);
    this.oTdbViewWindow.Notify(new __Usual[1]
    {
      (__Usual) new __Symbol("SPESIFICATIONDATACHANGED")
    });
  }

  /// <summary>
  /// While IFC data is shown, image 4 marks a component with IFC objects or at least one IFC GUID,
  /// and a system with an IFC object or a GUID. Every other case uses the base image.
  /// </summary>
  public override int GetImageIndex(DBRecord oItem)
  {
    if (this.lShowIfcData)
    {
      if (Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBCOMPONENT"))
      {
        TdbComponent tdbComponent = (TdbComponent) oItem;
        if (!Functions.Empty((__Usual) tdbComponent.IfcObjects) || tdbComponent.IfcGuids != null && tdbComponent.IfcGuids.Count > 0)
          return 4;
      }
      else if (Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBSYSTEM"))
      {
        TdbSystem system = (TdbSystem) oItem;
        if (!Functions.Empty(new __Usual(system.IfcObject)) || !Functions.Empty((__Usual) ((TdbLevelItem) system).Guid))
          return 4;
      }
    }
    return base.GetImageIndex(oItem);
  }

  /// <summary>
  /// Clears the standard-component choice for the selected editable components through the choose
  /// manager, then refreshes those rows. The manager's result is not checked, and with nothing
  /// editable the loop is empty but the notification is still sent.
  /// </summary>
  [ClipperCallingConvention(new string[] {})]
  public virtual void DropStandardComponentData(params __Usual[] a)
  {
    __Array aComponents = this.GetSelectedEditableComponents(true);
    uint nCount = Functions.ALen(aComponents);
    this.oChooseManager.ClearChooseStandardComponentForItems(aComponents);
    this.Pointer = (__Usual) new Pointer((__Usual) 5);
    for (uint nPos = 1U; nPos <= nCount; nPos = checked (nPos + 1U))
      this.UpdateItem((DBItem) __Usual.ToObject(aComponents.__GetElement(checked (unchecked ((int) nPos) - 1))));
    this.oTdbViewWindow.Notify(new __Usual[1]
    {
      (__Usual) new __Symbol("STANDARDCOMPONENTCHANGED")
    });
    this.Pointer = (__Usual) new Pointer((__Usual) 6);
  }

  /// <summary>
  /// Wraps _GetEditableItems for components. NUMBER is the field listed for components that cannot
  /// be edited.
  /// </summary>
  public virtual __Array GetSelectedEditableComponents(bool lWarnIfCantEditAll)
  {
    return this._GetEditableItems(this.GetSelectedDBRecords(new __Usual[0]), new __Symbol("TDBCOMPONENT"), new __Symbol("NUMBER"), lWarnIfCantEditAll);
  }

  /// <summary>
  /// The same as GetSelectedEditableComponents, but it keeps systems.
  /// </summary>
  public virtual __Array GetSelectedEditableSystems(bool lWarnIfCantEditAll)
  {
    return this._GetEditableItems(this.GetSelectedDBRecords(new __Usual[0]), new __Symbol("TDBSYSTEM"), new __Symbol("NUMBER"), lWarnIfCantEditAll);
  }

  /// <summary>
  /// Selects, in the view window, the standard component of the selected component. Unique
  /// components and components whose standard component cannot be loaded are ignored.
  /// </summary>
  [ClipperCallingConvention(new string[] {})]
  public virtual void GoToStandardComponent(params __Usual[] a)
  {
    DBRecord oDBRecord = this.GetSelectedDBRecord(new __Usual[0]);
    if (!Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBCOMPONENT"))
      return;
    TdbComponent tdbComponent1 = (TdbComponent) oDBRecord;
    if (tdbComponent1.IsUnique)
      return;
    TdbStandardComponent standardComponent = tdbComponent1.GetStandardComponent(new __Usual[0]);
    if (Functions.Empty(new __Usual(standardComponent)))
      return;
    this.oTdbViewWindow.SelectStandardComponent(standardComponent);
  }

  /// <summary>
  /// Write-only. The value is kept for MoveIfcInstancesToComponent to refill the list from.
  /// </summary>
  public virtual TdbSystemClassification Classification
  {
    set
    {
      this.oClassification = value;
    }
  }

  /// <summary>
  /// After the base setter fills the list, the first row is selected and focused. The view window
  /// hears of a selection only for a single item, and hears of null for an empty list.
  /// </summary>
  public override __Array Items
  {
    set
    {
      base.Items = value;
      // A non-empty array with no list rows takes the else branch, so the view window is told
      // null.
      if (Functions.ALen(value) != 0U && ((ListView) this.oListView).ItemCount > (__Usual) 0)
      {
        ListViewItem listViewItem = (ListViewItem) __Usual.ToObject(((ListView) this.oListView).GetItemAttributes(new __Usual[1]
        {
          (__Usual) 1
        }));
        listViewItem.Selected = true;
        listViewItem.Focused = true;
        ((ListView) this.oListView).SetItemAttributes(new __Usual[1]{ (__Usual) listViewItem });
        // With two or more items, the first row is selected but ListSelectionChanged is not called
        // here.
        if (Functions.ALen(value) == 1U)
          this.oTdbViewWindow.ListSelectionChanged((DBRecord) __Usual.ToObject(value.__GetElement(0)));
      }
      else
        this.oTdbViewWindow.ListSelectionChanged((DBRecord) null);
    }
  }

  /// <summary>
  /// Write-only. It decides the filter mode of BuildListWindowFieldDataManager.
  /// </summary>
  public virtual bool ListFilledFromSearch
  {
    set
    {
      this.lListFilledFromSearch = value;
    }
  }

  /// <summary>
  /// While IFC data is shown, overlay 1 marks a link that is not fully loaded. For a component:
  /// GUIDs are present but the IFC objects are empty or differ in count, as with 3 GUIDs and 2
  /// objects. For a system: a GUID without an IFC object. Every other case returns 0.
  /// </summary>
  public virtual int GetOverlayImageIndex(DBRecord oItem)
  {
    if (this.lShowIfcData)
    {
      if (Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBCOMPONENT"))
      {
        TdbComponent tdbComponent = (TdbComponent) oItem;
        if (!Functions.Empty(new __Usual(tdbComponent.IfcGuids)) && tdbComponent.IfcGuids.Count > 0 && (Functions.Empty((__Usual) tdbComponent.IfcObjects) || tdbComponent.IfcObjects.Count != tdbComponent.IfcGuids.Count))
          return 1;
      }
      else if (Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBSYSTEM"))
      {
        TdbSystem system = (TdbSystem) oItem;
        if (!Functions.Empty((__Usual) ((TdbLevelItem) system).Guid) && Functions.Empty(new __Usual(system.IfcObject)))
          return 1;
      }
    }
    return 0;
  }

  /// <summary>
  /// Repoints the IFC import instances of the selected components to one component picked in a
  /// single-select chooser. The chooser's defaults are the listed components that are not selected.
  /// The IFC cache is then cleared for both sides.
  /// </summary>
  public virtual void MoveIfcInstancesToComponent()
  {
    TdbComponent oToComponent;
    string cIds = "";
    TdbChooseComponentDialog componentDialog = new TdbChooseComponentDialog(new __Usual[2]
    {
      (__Usual) this,
      new __Usual(this.oProject)
    });
    __Array selectedDbRecords = this.GetSelectedDBRecords(new __Usual[0]);
    __Array aDefaultItems = new __Array(new __Usual[0]);
    int nItemCount = checked ((int) Functions.ALen(this.aItems));
    // An item counts as selected when any selected record equals it, so the selection itself is
    // never offered as a target.
    for (int nItemPos = 1; nItemPos <= nItemCount; nItemPos = checked (nItemPos + 1))
    {
      if (Functions.IsInstanceOfUsual(this.aItems.__GetElement(checked (nItemPos - 1)), "TDBCOMPONENT"))
      {
        int nSelectedCount = checked ((int) Functions.ALen(selectedDbRecords));
        __Usual lSelected = (__Usual) false;
        for (int nSelectedPos = 1; nSelectedPos <= nSelectedCount; nSelectedPos = checked (nSelectedPos + 1))
        {
          // Each selected record is read as a DBRecord, so the selection may also hold systems.
          DBRecord oSelected = (DBRecord) __Usual.ToObject(selectedDbRecords.__GetElement(checked (nSelectedPos - 1)));
          if (new __Usual(oSelected) == this.aItems.__GetElement(checked (nItemPos - 1)))
            lSelected = (__Usual) true;
        }
        if (!lSelected)
          Functions.AAdd(aDefaultItems, this.aItems.__GetElement(checked (nItemPos - 1)));
      }
    }
    ((Window) componentDialog).Caption = Language.GetLang("LANG_CHOOSE_COMPONENT");
    ((TdbAbstractChooseComponentOrSystemDialog) componentDialog).DefaultItems = aDefaultItems;
    componentDialog.UseCheckBoxes = false;
    ((ResizableDialog) componentDialog).Show(new __Usual[1]
    {
      (__Usual) 3
    });
    if (((DialogWindow) componentDialog).Result != (__Usual) 1 || Functions.Empty((__Usual) componentDialog.SelectedItems))
      return;
    // Only the first picked component is used as the target.
    oToComponent = (TdbComponent) __Usual.ToObject(componentDialog.SelectedItems.__GetElement(0));
    int nCount = checked ((int) Functions.ALen(selectedDbRecords));
    for (int nPos = 1; nPos <= nCount; nPos = checked (nPos + 1))
    {
      if (!Functions.IsInstanceOfUsual(selectedDbRecords.__GetElement(checked (nPos - 1)), "TDBCOMPONENT"))
        continue;
      TdbComponent tdbComponent1 = (TdbComponent) __Usual.ToObject(selectedDbRecords.__GetElement(checked (nPos - 1)));
      // The IDs are joined into a comma list with a trailing comma, which is cut off after the
      // loop. IDs 4 and 7 give "4,7".
      cIds = cIds + ((DBRecord) tdbComponent1).ID.ToString() + ",";
    }
    // When no selected record is a component, the method returns before any SQL runs.
    if (cIds == "")
      return;
    cIds = cIds.Substring(0, checked (cIds.Length - 1));
    cSQLConnection connection = this.oProject.Connection;
    // The IDs are part of the SQL text, and only the target ID is a parameter. The query is closed
    // without a check of Success.
    SQLQuery sqlQuery = new SQLQuery(connection, "UPDATE tdb_component_import_instances SET component = ? WHERE component IN (" + cIds + ")", new __Array(new __Usual[1]
    {
      (__Usual) ((DBRecord) oToComponent).ID
    }));
    ((cSQLSelect) sqlQuery).Close();
    TdbManager tdbManager = (TdbManager) this.oProject.TdbManager;
    // Cache entries are cleared for every selected record and for the target, so IFC data is read
    // afresh for both.
    tdbManager.ClearIfcCache(selectedDbRecords);
    tdbManager.ClearIfcCache(new __Array(new __Usual[1]
    {
      new __Usual(oToComponent)
    }));
    if (Functions.Empty(new __Usual(this.oClassification)))
      return;
    // The call is late-bound on Owner and passes the classification, true and false. It runs only
    // when a classification was set.
    Functions.__InternalSend(this.Owner, "FillListFromClassification", new __Usual[3]
    {
      new __Usual(this.oClassification),
      (__Usual) true,
      (__Usual) false
    });
  }

  /// <summary>
  /// Stores both IFC flags, turns context menu item 1371 on or off to match lShowIfcData, and makes
  /// the default action ZOOMSELECTEDITEM while the viewer is shown and GOTO otherwise.
  /// </summary>
  public virtual void SetIfcStatus(bool lShowIfcData, bool lShowViewer)
  {
    this.lShowIfcData = lShowIfcData;
    this.lShowIfcViewer = lShowViewer;
    if (lShowIfcData)
    {
      Functions.__InternalSend(((Control) this.oListView).ContextMenu, "EnableItem", new __Usual[1]
      {
        (__Usual) 1371
      });
    }
    else
    {
      Functions.__InternalSend(((Control) this.oListView).ContextMenu, "DisableItem", new __Usual[1]
      {
        (__Usual) 1371
      });
    }
    if (this.lShowIfcViewer)
      this.oProperties.sDefaultAction = new __Symbol("ZOOMSELECTEDITEM");
    else
      this.oProperties.sDefaultAction = new __Symbol("GOTO");
  }

  /// <summary>
  /// Exports the selected records through TidaExporter while showing a progress dialog. Preparation
  /// receives the dialog as its progress sink before the dialog is shown. DoExport runs after Show
  /// returns, and EndDialog with 1 follows it.
  /// </summary>
  [ClipperCallingConvention(new string[] {})]
  public virtual void SynchronizeWithIfc(params __Usual[] a)
  {
    __Array aRecords = this.GetSelectedDBRecords(new __Usual[0]);
    if (Functions.Empty((__Usual) aRecords))
      return;
    ProgressBarDialog progressDialog = new ProgressBarDialog(new __Usual[1]
    {
      (__Usual) this
    });
    TidaExporter tidaExporter = new TidaExporter(this.oProject);
    tidaExporter.PrepareExport(aRecords, (IProgress) progressDialog);
    ((Window) progressDialog).Caption = Language.GetLang("LANG_IFC_SYNC");
    ((DialogWindow) progressDialog).Show(new __Usual[1]{ (__Usual) 3 });
    tidaExporter.DoExport(new __Usual[0]);
    ((DialogWindow) progressDialog).EndDialog(new __Usual[1]{ (__Usual) 1 });
  }

  /// <summary>
  /// Hands the zoom to the view window; SetIfcStatus makes this the default action while the IFC
  /// viewer is shown.
  /// </summary>
  public virtual void ZoomSelectedItem()
  {
    this.oTdbViewWindow.ZoomSelectedItem();
  }

  /// <summary>
  /// Brings the item states of the list's menu up to date with the selection before the base
  /// handler runs. Events whose Menu is not a _MENU go straight to the base.
  /// </summary>
  [ClipperCallingConvention(new string[] {"oMenuInitEvent"})]
  public override __Usual MenuInit(params __Usual[] a)
  {
    __Usual oMenuInitEvent = default(__Usual);
    if (a != null && a.Length > 0)
      oMenuInitEvent = a[0];
    if (!Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"), "_MENU"))
      return base.MenuInit(oMenuInitEvent);
    _Menu oMenu = (_Menu) __Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"));
    // Items 1230 and 1240 copy the state of the same IDs on the view window's toolbar.
    if (Functions.__InternalSend(((ChildAppWindow) this.oTdbViewWindow).ToolBar, "IsEnabled", new __Usual[2]
    {
      (__Usual) 1230,
      (__Usual) new __Symbol("MENUITEMID")
    }))
      ((Menu) oMenu).EnableItem(new __Usual[1]
      {
        (__Usual) 1230
      });
    else
      ((Menu) oMenu).DisableItem(new __Usual[1]
      {
        (__Usual) 1230
      });
    if (Functions.__InternalSend(((ChildAppWindow) this.oTdbViewWindow).ToolBar, "IsEnabled", new __Usual[2]
    {
      (__Usual) 1240,
      (__Usual) new __Symbol("MENUITEMID")
    }))
      ((Menu) oMenu).EnableItem(new __Usual[1]
      {
        (__Usual) 1240
      });
    else
      ((Menu) oMenu).DisableItem(new __Usual[1]
      {
        (__Usual) 1240
      });
    DBRecord oDBRecord = this.GetSelectedDBRecord(new __Usual[0]);
    // With nothing selected, 1229, 1231 and 1368 are disabled. With a selection, 1229 and 1231 are
    // enabled, and 1368 is enabled only for a system.
    if (Functions.Empty(new __Usual(oDBRecord)))
    {
      ((Menu) oMenu).DisableItem(new __Usual[1]
      {
        (__Usual) 1229
      });
      ((Menu) oMenu).DisableItem(new __Usual[1]
      {
        (__Usual) 1231
      });
      ((Menu) oMenu).DisableItem(new __Usual[1]
      {
        (__Usual) 1368
      });
    }
    else
    {
      ((Menu) oMenu).EnableItem(new __Usual[1]
      {
        (__Usual) 1229
      });
      ((Menu) oMenu).EnableItem(new __Usual[1]
      {
        (__Usual) 1231
      });
      if (Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBSYSTEM"))
        ((Menu) oMenu).EnableItem(new __Usual[1]
        {
          (__Usual) 1368
        });
      else
        ((Menu) oMenu).DisableItem(new __Usual[1]
        {
          (__Usual) 1368
        });
    }
    // Empty is checked first, so Editable is never read on a missing record. Item 1233 needs a
    // selected editable record.
    if (!Functions.Empty(new __Usual(oDBRecord)) && oDBRecord.Editable)
      ((Menu) oMenu).EnableItem(new __Usual[1]
      {
        (__Usual) 1233
      });
    else
      ((Menu) oMenu).DisableItem(new __Usual[1]
      {
        (__Usual) 1233
      });
    // Items 1250 and 1289 need exactly one selected row that is a component. 1289 also requires a
    // non-unique component, since GoToStandardComponent returns on unique ones.
    if (Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBCOMPONENT") && ((ListView) this.oListView).SelectedCount == (__Usual) 1)
    {
      ((Menu) oMenu).EnableItem(new __Usual[1]
      {
        (__Usual) 1250
      });
      TdbComponent oComponent = (TdbComponent) oDBRecord;
      if (!oComponent.IsUnique)
        ((Menu) oMenu).EnableItem(new __Usual[1]
        {
          (__Usual) 1289
        });
      else
        ((Menu) oMenu).DisableItem(new __Usual[1]
        {
          (__Usual) 1289
        });
    }
    else
    {
      ((Menu) oMenu).DisableItem(new __Usual[1]
      {
        (__Usual) 1250
      });
      ((Menu) oMenu).DisableItem(new __Usual[1]
      {
        (__Usual) 1289
      });
    }
    // 1288 is enabled only here, for one editable unique component; anything else disables it
    // (CreateStandardComponentFromUniqueComponent does nothing on a system).
    ((Menu) oMenu).DisableItem(new __Usual[1] { (__Usual) 1288 });
    // The instance check fails on an empty selection, so Editable is read only on an existing
    // component.
    if (Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBCOMPONENT") && ((ListView) this.oListView).SelectedCount == (__Usual) 1 && oDBRecord.Editable)
    {
      TdbComponent oComponent = (TdbComponent) oDBRecord;
      if (oComponent.IsUnique)
        ((Menu) oMenu).EnableItem(new __Usual[1]
        {
          (__Usual) 1288
        });
      else
        ((Menu) oMenu).DisableItem(new __Usual[1]
        {
          (__Usual) 1288
        });
    }
    // Item 1388 needs IFC data to be shown and a selected component with IFC objects or at least
    // one GUID, the same test GetImageIndex uses.
    if (this.lShowIfcData && Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBCOMPONENT"))
    {
      TdbComponent oComponent = (TdbComponent) oDBRecord;
      if (!Functions.Empty((__Usual) oComponent.IfcObjects) || oComponent.IfcGuids != null && oComponent.IfcGuids.Count > 0)
        ((Menu) oMenu).EnableItem(new __Usual[1]
        {
          (__Usual) 1388
        });
      else
        ((Menu) oMenu).DisableItem(new __Usual[1]
        {
          (__Usual) 1388
        });
    }
    else
      ((Menu) oMenu).DisableItem(new __Usual[1]
      {
        (__Usual) 1388
      });
    // Items 1251, 1285 and 1286 need a component as the current record, whatever the number of
    // selected rows.
    if (Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBCOMPONENT"))
    {
      ((Menu) oMenu).EnableItem(new __Usual[1]
      {
        (__Usual) 1251
      });
      ((Menu) oMenu).EnableItem(new __Usual[1]
      {
        (__Usual) 1285
      });
      ((Menu) oMenu).EnableItem(new __Usual[1]
      {
        (__Usual) 1286
      });
    }
    else
    {
      ((Menu) oMenu).DisableItem(new __Usual[1]
      {
        (__Usual) 1251
      });
      ((Menu) oMenu).DisableItem(new __Usual[1]
      {
        (__Usual) 1285
      });
      ((Menu) oMenu).DisableItem(new __Usual[1]
      {
        (__Usual) 1286
      });
    }
    // Item 1248 needs exactly one selected row, of any kind.
    if (((ListView) this.oListView).SelectedCount == (__Usual) 1)
      ((Menu) oMenu).EnableItem(new __Usual[1]
      {
        (__Usual) 1248
      });
    else
      ((Menu) oMenu).DisableItem(new __Usual[1]
      {
        (__Usual) 1248
      });
    // The base handler runs last, after every item state above is set.
    return base.MenuInit(oMenuInitEvent);
  }

  /// <summary>
  /// After the base drag handling, the cursor is set to a system cursor, loaded by numeric ID with
  /// a null instance handle.
  /// </summary>
  [ClipperCallingConvention(new string[] {"oMouseEvent", "aObjects"})]
  public override unsafe __Usual MouseDrag(params __Usual[] a)
  {
    __Usual oMouseEvent = default(__Usual);
    if (a != null && a.Length > 0)
      oMouseEvent = a[0];
    base.MouseDrag(oMouseEvent);
    VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor((void*) 0, (__Psz) (void*) 32648));
    return __Usual._NIL;
  }

  /// <summary>
  /// Removes a record from the list. When a system is removed, each of its components that is also
  /// listed is taken out of aItems and its row removed. The view window is then asked to remove the
  /// level item.
  /// </summary>
  public virtual bool Remove(DBRecord oDBRecord)
  {
    TdbSystem oSystem = null;
    bool lRemoved = base.Remove(new __Usual(oDBRecord));
    if (lRemoved)
    {
      if (Functions.IsInstanceOf(oDBRecord, "TDBSYSTEM"))
      {
        oSystem = (TdbSystem) oDBRecord;
        __Array components = oSystem.Components;
        uint nCount = Functions.ALen(components);
        for (uint nComponentPos = 1U; nComponentPos <= nCount; nComponentPos = checked (nComponentPos + 1U))
        {
          // AScan gives the 1-based position of the component in aItems, or 0 when it is not
          // listed.
          uint nPos = Functions.AScan(new __Usual[2]
          {
            (__Usual) this.aItems,
            components.__GetElement(checked (unchecked ((int) nComponentPos) - 1))
          });
          if (nPos != 0U)
          {
            // ADel shifts the later elements left and leaves an empty last slot, which ASize then
            // cuts off, so aItems shrinks by one.
            Functions.ADel(this.aItems, nPos);
            Functions.ASize(this.aItems, checked (Functions.ALen(this.aItems) - 1U));
            this._UpdateItem((DBRecord) __Usual.ToObject(components.__GetElement(checked (unchecked ((int) nComponentPos) - 1))), new __Symbol("REMOVE"));
          }
        }
      }
      // This runs for any removed record. oSystem stays null when the removed record was not a
      // system.
      this.oTdbViewWindow.RemoveLevelItem((DBItem) oSystem);
    }
    return lRemoved;
  }

  /// <summary>
  /// Redraws a row only when Seek finds it in the list view. For a system, it also redraws every
  /// component of that system that is listed.
  /// </summary>
  public override void UpdateItem(DBItem oItem)
  {
    if (Functions.Empty(((ListView) this.oListView).Seek(new __Usual[2]
    {
      new __Usual(oItem),
      (__Usual) 1
    })))
      return;
    base.UpdateItem(oItem);
    // Records other than systems stop after the base update.
    if (!Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBSYSTEM"))
      return;
    TdbSystem tdbSystem = (TdbSystem) oItem;
    __Array components = tdbSystem.Components;
    uint nCount = Functions.ALen(components);
    for (uint nPos = 1U; nPos <= nCount; nPos = checked (nPos + 1U))
    {
      // Components that are not rows of this list are skipped, so UPDATE is sent only for rows
      // that exist.
      if (!Functions.Empty(((ListView) this.oListView).Seek(new __Usual[2]
      {
        components.__GetElement(checked (unchecked ((int) nPos) - 1)),
        (__Usual) 1
      })))
        this._UpdateItem((DBRecord) __Usual.ToObject(components.__GetElement(checked (unchecked ((int) nPos) - 1))), new __Symbol("UPDATE"));
    }
  }
}
