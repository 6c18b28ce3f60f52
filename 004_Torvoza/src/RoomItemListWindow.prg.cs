/*
 * Handles menu events, searches and room actions for a list window of rooms. MenuCommand sends
 * hyper-label menu items, chosen by name symbol or cargo type, to zone assignment, report
 * printing, equipment-list actions or a saved search, and always passes the event on to the base
 * class. MenuInit rebuilds dynamic menus and then enables or disables their items. Search and
 * _SearchAdvanced both hand a SearchViewWindowResult to the room view window's LoadSearch. Most
 * actions work on GetSelectedRoom or GetSelectedRooms and hand off to oManager or a CAD link.
 */
#pragma warning disable 1591

using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using RT = VulcanRTFuncs.Functions;

public partial class RoomItemListWindow : RoomListAndTabWindow
{
    public override __Usual MenuCommand(params __Usual[] args)
    {
        // When args is null or empty, oEvent becomes the default __Usual. The same pattern is used
        // by every params handler below.
        __Usual oEvent = (args != null && args.Length > 0) ? args[0] : default(__Usual);
        object oEventObject = __Usual.ToObject(oEvent);

        // Only item ids above 2048 that also carry a non-empty HyperLabel are dispatched here.
        // Every other event goes straight to the base handler.
        if (RT.IVarGet(oEventObject, "ItemId") > (__Usual)2048 && !RT.Empty(RT.IVarGet(oEventObject, "HyperLabel")))
        {
            __Usual uHyperLabel = RT.IVarGet(oEventObject, "HyperLabel");
            object oHyperLabel = __Usual.ToObject(uHyperLabel);
            __Usual uNameSym = RT.IVarGet(oHyperLabel, "NameSym");

            if (uNameSym == (__Usual)new __Symbol("ZONE"))
            {
                // The ZONE item's cargo is the target zone. All currently selected rooms are added
                // to it.
                HyperLabelWithCargo oHyper = (HyperLabelWithCargo)oHyperLabel;
                Zone oZone = (Zone)__Usual.ToObject(new __Usual(oHyper.Cargo));
                AddRoomToZone(GetSelectedRooms(), oZone);
            }
            else if (RT.IsInstanceOfUsual(uHyperLabel, "HYPERLABELWITHCARGO") && RT.IsInstanceOfUsual(RT.IVarGet(oHyperLabel, "Cargo"), "JRXMLREPORTINFO"))
            {
                // This branch tests the cargo's type rather than the name symbol. Any
                // JrxmlReportInfo cargo is printed here unless the name was ZONE, so later name
                // checks never see it.
                DoPrintReport((JrxmlReportInfo)__Usual.ToObject(RT.IVarGet(oHyperLabel, "Cargo")));
            }
            else if (uNameSym == (__Usual)new __Symbol("OPENROOMARTICLEQUANTITYWINDOWLISTTYPE") || uNameSym == (__Usual)new __Symbol("OPENEQUIPMENTLIST"))
            {
                // Two name symbols share this branch. Both open the quantity window with
                // lNewWindow false.
                OpenRoomArticleQuantityWindow((EquipmentListType)__Usual.ToObject(RT.IVarGet(oHyperLabel, "Cargo")));
            }
            else if (uNameSym == (__Usual)new __Symbol("OPENROOMARTICLEQUANTITYWINDOWNEWWINDOWLISTTYPE"))
            {
                OpenRoomArticleQuantityWindowNewWindow((EquipmentListType)__Usual.ToObject(RT.IVarGet(oHyperLabel, "Cargo")));
            }
            else if (uNameSym == (__Usual)new __Symbol("OPENSTDROOMARTICLEQUANTITYWINDOWLISTTYPE"))
            {
                OpenStdRoomArticleQuantityWindow((EquipmentListType)__Usual.ToObject(RT.IVarGet(oHyperLabel, "Cargo")));
            }
            else if (uNameSym == (__Usual)new __Symbol("OPENPURCHASESUMMARYOCCURRENCEWINDOWLISTTYPE"))
            {
                OpenPurchaseSummaryOccurrenceWindow(new __Usual((EquipmentListType)__Usual.ToObject(RT.IVarGet(oHyperLabel, "Cargo"))));
            }
            else if (uNameSym == (__Usual)new __Symbol("CREATEUNIQUEEQUIPMENTLISTTYPE"))
            {
                CreateUniqueEquipment((EquipmentListType)__Usual.ToObject(RT.IVarGet(oHyperLabel, "Cargo")));
            }
            else if (uNameSym == (__Usual)new __Symbol("CREATESTANDARDEQUIPMENTLISTTYPE"))
            {
                CreateStandardEquipment((EquipmentListType)__Usual.ToObject(RT.IVarGet(oHyperLabel, "Cargo")));
            }
            else if (uNameSym == (__Usual)new __Symbol("CREATEDERIVEDEQUIPMENTLISTTYPE"))
            {
                CreateDerivedEquipment((EquipmentListType)__Usual.ToObject(RT.IVarGet(oHyperLabel, "Cargo")));
            }
            else if (uNameSym == (__Usual)new __Symbol("CREATECOPIEDEQUIPMENTLISTTYPE"))
            {
                CreateCopiedEquipment((EquipmentListType)__Usual.ToObject(RT.IVarGet(oHyperLabel, "Cargo")));
            }
            else if (uNameSym == (__Usual)new __Symbol("DELETEEQUIPMENTLISTTYPE"))
            {
                DeleteEquipment((EquipmentListType)__Usual.ToObject(RT.IVarGet(oHyperLabel, "Cargo")));
            }
            else if (uNameSym == (__Usual)new __Symbol("SAVEDSEARCH"))
            {
                HyperLabelWithCargo oHyper = (HyperLabelWithCargo)oHyperLabel;
                // A saved search already carries its result. _SearchAdvanced therefore skips the
                // search dialog and loads it directly.
                _SearchAdvanced((SearchViewWindowResult)__Usual.ToObject(new __Usual(oHyper.Cargo)));
            }
        }
        // Only the first argument is forwarded to the base class, whether or not a branch above
        // ran.
        return base.MenuCommand(oEvent);
    }

    public override __Usual MenuInit(params __Usual[] args)
    {
        __Usual oMenuEvent = (args != null && args.Length > 0) ? args[0] : default(__Usual);
        object oMenuEventObject = __Usual.ToObject(oMenuEvent);

        DynamicMenu oMenu;
        // A room menu is rebuilt through _DoBuildMenu. Any other DynamicMenu uses its own
        // BuildMenu with a null array. Both are cleared first, so each init starts from an empty
        // menu.
        if (RT.IsInstanceOfUsual(RT.IVarGet(oMenuEventObject, "Menu"), "ROOMMENU"))
        {
            oMenu = (DynamicMenu)__Usual.ToObject(RT.IVarGet(oMenuEventObject, "Menu"));
            ((_Menu)oMenu).ClearMenu();
            _DoBuildMenu(oMenu);
        }
        else if (RT.IsInstanceOfUsual(RT.IVarGet(oMenuEventObject, "Menu"), "DYNAMICMENU"))
        {
            oMenu = (DynamicMenu)__Usual.ToObject(RT.IVarGet(oMenuEventObject, "Menu"));
            ((_Menu)oMenu).ClearMenu();
            oMenu.BuildMenu((__Array)null);
        }
        // Enabling and disabling runs on the event's menu even when neither rebuild branch
        // matched.
        _EnableDisableMenu((_Menu)__Usual.ToObject(RT.IVarGet(oMenuEventObject, "Menu")));

        return __Usual._NIL;
    }

    public override unsafe __Usual MouseDrag(params __Usual[] args)
    {
        __Usual oMouseEvent = (args != null && args.Length > 0) ? args[0] : default(__Usual);

        base.MouseDrag(oMouseEvent);

        // After the base drag handling, the cursor is replaced with a system cursor loaded by
        // numeric id through the Win32 LoadCursor call.
        VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor(null, (__Psz)(void*)32648));

        return __Usual._NIL;
    }

    public virtual int GetNumericKeyValue(params __Usual[] args)
    {
        __Usual keyPressed = (args != null && args.Length > 0) ? args[0] : default(__Usual);
        // Subtracts the character code of '0', so a key value of 55 ('7') gives 7. There is no
        // range check, so a non-digit key yields a number outside 0–9.
        int nKeyValue = (int)(keyPressed - (__Usual)48);
        return nKeyValue;
    }

    public virtual bool EquipmentListTypesAreReady(params __Usual[] args)
    {
        // True only when the project and its preferences manager both exist and the equipment list
        // types are not empty.
        return oProject != null && oProject.RoomPreferencesManager != null && !RT.Empty(oProject.RoomPreferencesManager.EquipmentListTypes);
    }

    public virtual void OpenPurchaseSummaryOccurrenceWindow(params __Usual[] args)
    {
        PurchaseRoomSummaryOccurrenceWindow oSumView;
        Room oRoom = GetSelectedRoom();
        if (oRoom != null)
        {
            // The window pointer is switched to one value while the summary window is built and
            // loaded, then set to another afterwards.
            this.Pointer = new Vulcan.VO.Pointer(5);

            oSumView = new PurchaseRoomSummaryOccurrenceWindow(oProject.ShellWindow, oProject);
            ((Vulcan.VO.Window)oSumView).Size = new Vulcan.VO.Dimension(920, 400);

            // The summary is loaded for the selected room only. Nothing happens when no room is
            // selected.
            oSumView.Load((DBItem)oRoom, false);
            ((FixedSplitWindow)oSumView).Show();

            this.Pointer = new Vulcan.VO.Pointer(6);
        }
    }

    public virtual void OpenRoomArticleQuantityWindowCommon(EquipmentListType oListType, bool lNewWindow)
    {
        // Starts true and turns false if any one responsibility lacks write permission. An empty
        // Responsibilities list keeps it true.
        bool lHasResponsibility = true;
        if (oListType != null && GetSelectedRoom() != null)
        {
            foreach (string e in oListType.Responsibilities)
            {
                if (!oProject.User.HasResponsibilityPermission(e, ResponsibilityPermission.Write))
                {
                    lHasResponsibility = false;
                }
            }
            // The error is shown only when permission is missing and the room's equipment type for
            // this list is 0. A missing permission with a non-zero type still opens the window.
            if (!lHasResponsibility && GetSelectedRoom().EquipmentTypeFor(oListType) == 0)
            {
                global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANNOT_CREATE_EQUIPMENT_LIST"), (Vulcan.VO.Window)this);
            }
            else
            {
                // The selected room is read again here rather than cached from the check above.
                oManager.OpenRoomArticleQuantityWindow((AbstractRoom)GetSelectedRoom(), (ListWindowCommon)this, oListType, lNewWindow);
            }
        }
    }

    public virtual void OpenRoomArticleQuantityWindow(EquipmentListType oListType)
    {
        OpenRoomArticleQuantityWindowCommon(oListType, false);
    }

    public virtual void OpenRoomArticleQuantityWindowNewWindow(EquipmentListType oListType)
    {
        OpenRoomArticleQuantityWindowCommon(oListType, true);
    }

    public virtual void OpenYellowNote(params __Usual[] args)
    {
        // Switches to the NOTE tab and passes the selected room in a one-element array.
        _SwitchRoomCoreTab(new __Symbol("NOTE"), new __Array(new __Usual[] { new __Usual(GetSelectedRoom()) }));
    }

    public virtual void RemoveRoomFromZone(params __Usual[] args)
    {
        __Array aRoom;
        // This only acts when the current level is a zone. At any other level the call does
        // nothing.
        if (oCurrentLevel is Zone)
        {
            Zone oZone = (Zone)(object)oCurrentLevel;
            aRoom = GetSelectedRooms();
            int nCount = (int)RT.ALen(aRoom);
            for (int i = 0; i < nCount; i++)
            {
                // Only rooms the zone reports as actually removed get the REMOVE list update.
                if (oZone.RemoveRoom((AbstractRoom)__Usual.ToObject(aRoom.__GetElement(i))))
                {
                    ((DBRecordListWindowCommon)this)._UpdateItem((DBRecord)__Usual.ToObject(aRoom.__GetElement(i)), new __Symbol("REMOVE"));
                }
            }
        }
    }

    public virtual void Search(string cSearch)
    {
        SearchViewWindowResult sh = new SearchViewWindowResult(0, oProject);
        string cOrig = cSearch;

        // The user's '*' wildcard becomes SQL '%'. After the wrap below, "ab*c" becomes "%ab%c%".
        cSearch = RT.StrTran(cSearch, "*", "%");

        // Seven elements, one for each ? placeholder in the condition, all filled with the same
        // pattern.
        __Array aParams = RT.ArrayCreate(7u);
        RT.AFill(aParams, "%" + cSearch + "%");

        // The untranslated text cOrig is passed along with the quick-search and contains labels.
        sh.AddWhereCondition("AND",
            "r.name ILIKE ? OR" +
            " r.room_func_no ILIKE ? OR" +
            " r.description ILIKE ? OR" +
            " r.user_room_no  ILIKE ? OR" +
            " r.arcitect_no ILIKE ? OR" +
            " room_func_no ILIKE ? OR" +
            " EXISTS (SELECT rd.room FROM room_description rd WHERE r.id = rd.room and rd.value ILIKE ?) ",
            aParams,
            Torvoza.Galtenix.Language.Language.GetLang("LANG_QUICK_SEARCH"),
            Torvoza.Galtenix.Language.Language.GetLang("LANG_CONTAINS"),
            cOrig);

        // When there is no room view window, the built search is discarded.
        if (oRoomViewWindow != null)
        {
            oRoomViewWindow.LoadSearch(sh);
        }
    }

    public virtual void SearchAdvanced(params __Usual[] args)
    {
        this._SearchAdvanced((SearchViewWindowResult)null);
    }

    public virtual void _SearchAdvanced(SearchViewWindowResult oRes)
    {
        const int IDOK = 1;
        if (oRes == null)
        {
            RoomSearchViewWindow sh = new RoomSearchViewWindow(this, oProject);
            // The dialog result is read after Show returns. Only IDOK (1) takes the builder's
            // result; any other result leaves oRes null and loads nothing.
            sh.Show(3);
            if (((Vulcan.VO.DialogWindow)sh).Result == (__Usual)IDOK)
            {
                oRes = sh.SearchBuilderResult;
            }
        }
        if (oRes != null)
        {
            oRoomViewWindow.LoadSearch(oRes);
        }
    }

    public virtual void ShowRoomInArchiCAD(params __Usual[] args)
    {
        // The room is selected in ArchiCAD by its database record ID. ShowInRevit does the same
        // through the Revit link.
        oArchiCadLink.SelectRoomById(((DBRecord)GetSelectedRoom()).ID);
    }

    public virtual void ShowInRevit(params __Usual[] args)
    {
        oRevitLink.SelectRoomById(((DBRecord)GetSelectedRoom()).ID);
    }

    public virtual void ShowRFPLogWindow(params __Usual[] args)
    {
        oManager.ShowRFPLog((AbstractRoom)GetSelectedRoom());
    }

    public virtual void ShowRoomLogWindow(params __Usual[] args)
    {
        oManager.ShowRoomLog((AbstractRoom)GetSelectedRoom());
    }

    public virtual void UnmarkRoom(params __Usual[] args)
    {
        oManager.UnmarkRooms(GetSelectedRooms());
        // CurrentRoomCoreChanged is called after the manager unmarks the selection.
        this.CurrentRoomCoreChanged();
    }

    public override void UpdateSelectedItems(params __Usual[] args)
    {
        if (oRoomViewWindow != null)
        {
            // With more than one row selected, the status bar gets just the selected records and
            // the flag true. Otherwise it gets all items with false.
            if (this.SelectedCount > 1)
            {
                oRoomViewWindow.UpdateRoomStatusBarInfo(this.GetSelectedDBRecords(), true);
            }
            else
            {
                oRoomViewWindow.UpdateRoomStatusBarInfo(((DBRecordListWindowCommon)this).Items, false);
            }
        }

        // The base update always runs, even when there is no room view window.
        base.UpdateSelectedItems();
    }
}

#pragma warning restore 1591
