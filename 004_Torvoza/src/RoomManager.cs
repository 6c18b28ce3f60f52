/*
 * Acts as the project-level controller for rooms. It builds room level trees, runs the item query
 * whose current row the GetItem* overrides read, and drives user actions on a room's RFP data,
 * equipment lists and surface treatments. Most actions follow one pattern. Input is normalised to
 * a Vulcan array by RoomInputArray, and a source room or standard-room template is picked in a
 * modal chooser whose Result 1 means accepted. The user confirms in a yes/no box, then per-room
 * methods or SQL functions run while the shell pointer is switched between hourglass and arrow,
 * and the shell is notified with NOTIFY symbols. The default and last-used RFP view filters are
 * loaded in the constructor when room rights allow, and CurrentRfpViewFilter exposes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Wpf;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix;
using GalteNix;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using Functions = VulcanRTFuncs.Functions;
using Symbol = Vulcan.__Symbol;

/// <summary>
/// oProject, oCurrentQuery and cReportSavedType are not declared here; they come from NewManager,
/// and every method reaches the database, the current user's rights and the shell window through
/// oProject.
/// </summary>
public class RoomManager: NewManager
{
    protected __Array/*@*/ aLevels,
            aUsergroups,
            aUsergroupTypes;

    /// <summary>
    /// Both filters start null. oDefaultRfpView is set only by LoadRfpViewFilter and
    /// oLastUsedRfpViewFilter by LoadLastUsedRfpViewFilter or the LastUsedRfpViewFilter setter.
    /// When the user's RoomRights is 4 or more the constructor loads neither, so both stay null and
    /// CurrentRfpViewFilter returns null.
    /// </summary>
    protected RfpViewFilter/*@*/ /*@*/ oDefaultRfpView = null,
            oLastUsedRfpViewFilter = null;

    /// <summary>
    /// Stores one mapping from a room name and description to a drawing name, which
    /// GeneratedDrawingName later looks up. The result is only the query's Success flag, and the
    /// query is closed on both outcomes.
    /// </summary>
    public virtual bool AddRoomDrawingName(string/*c*/ cDrawingName, string/*c*/ cName, string/*c*/ cDescription)
    {
        bool/*l*/ lRet = false;
        // The bound array is ordered name, description, drawing name to match the column list of
        // the INSERT, not the order of the method's parameters.
        var oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO room_drawing_name(name, description, drawing_name) VALUES (?,?,?)",
            new __Array/*@*/ (cName, cDescription, cDrawingName), true);

        lRet = oQuery.Success;
        oQuery.Close();
        return lRet;
    }

    /// <summary>
    /// The build level tree simple.</summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual LevelItem BuildLevelTreeSimple(params Vulcan.__Usual[] args)
    {
        LevelItem/*C */ oRet;
        // The root is a RoomLevelTopItem with id 0 and an empty name. _BuildLevelTree fills it for
        // the current project number using the simple item factory. If building fails the caller
        // gets null instead of a partly filled tree. BuildLevelTree differs only in the factory it
        // passes.
        LevelItem/*C */ oRoot = new RoomLevelTopItem(0, "", this.oProject);

        if (!this._BuildLevelTree(new RoomLevelItemSimpleFactory(this.oProject),
                            new __Array/*@*/(this.oProject.Number), oRoot))
        {
            oRet = null;
        }
        else
        {
            oRet = oRoot;
        }
        return oRet;
    }

    


    /// <summary>
    /// The source room comes from GetRoomToCopyRFPFrom, which offers only rooms whose rfp_type is 1
    /// to 4. Cancelling that chooser skips the copy and still returns true. Only a No in the
    /// confirmation box returns false.
    /// </summary>
    public bool CopyRFPFromUnique(AbstractRoom oToRoom)
    {
        Room/*oSrc */ oRoomToCopyRFPFrom = this.GetRoomToCopyRFPFrom();
        if (!Functions.Empty(oRoomToCopyRFPFrom) )
        {
            if (!Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_WARNING"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_RFP_COPY"), this.oProject.ShellWindow))
            {
                return false;
            }
            this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.HourGlass);

            oToRoom.CopyRFPFrom(oRoomToCopyRFPFrom.ID);
            // Only targets that are ROOM instances trigger the ROOMCORECHANGED notification; a
            // standard-room target gets its RFP copied without the shell being told.
            if (Functions.IsInstanceOf(oToRoom, "ROOM"))
            {
                Functions.Send(this.oProject.ShellWindow, new Symbol("NOTIFY"), new Symbol("ROOMCORECHANGED"));
            }
            this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
        }

        return true;
    }

    /// <summary>
    /// Returns true only when the user confirmed and Delete was called. A null room, a refusal or a
    /// No all return false.
    /// </summary>
    public bool DeleteRoom(Room/*oRoom */ oRoom)
    {
        bool/*l*/ lRet = false;
        if (oRoom == null)
            return false;
        // A room that still has an RFP (any RFPType other than 0) or any equipment list cannot be
        // deleted. The user is told to remove those first, and no confirmation is asked.
        if ((oRoom.RFPType != 0) || (oRoom.HasAnyEquipmentLists))
        {
            Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_RFP_EQUIPMENT_ROOM_FIRST"), this.oProject.ShellWindow);
            return false;
        }
        if (Library.Functions.YesNoWarningBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_ROOM"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE") + " " + oRoom.RoomFunctionNumber, this.oProject.ShellWindow))
        {
            oRoom.Delete();
            lRet = true;
        }
        return lRet;
    }

    



    /// <summary>
    /// The build level tree.</summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual LevelItem BuildLevelTree(params Vulcan.__Usual[] args)
    {
        LevelItem/*C */ oRet;
        // Same construction as BuildLevelTreeSimple, but the tree items come from
        // RoomLevelItemFactory instead of the simple factory.
        LevelItem/*C */ oRoot = new RoomLevelTopItem(0, "", this.oProject);
        if (!this._BuildLevelTree(new RoomLevelItemFactory(this.oProject), new __Array/*@*/(this.oProject.Number), oRoot))
        {
            oRet = null;
        }
        else
        {
            oRet = oRoot;
        }
        return oRet;
    }


    /// <summary>
    /// Rooms are handled in array order and each is changed as it is reached. An early return
    /// therefore leaves the earlier rooms already derived. Example with rooms of types [0, 2, 1]:
    /// the template is picked and room 1 is derived. The user is asked about room 2. Room 3 then
    /// shows the delete-first message and the method returns false when oWin is set.
    /// </summary>
    public virtual bool CreateDerivedRFP(__Usual/*U       */ uRoom, Window oWin)
    {
        bool/*lChoosen */ lRet;
        bool lYesSetAll = false;
        __Array/*a */ aRooms = this.RoomInputArray(uRoom);
        uint i = Functions.ALen(aRooms);
        Room/*oRoom */ oRoom;

        lRet = true;

        int nRFPType = 0;

        // The loop counter is 1-based, as Vulcan array lengths are, while __GetElement is 0-based;
        // hence n - 1 here and in every similar loop below.
        for (uint n = 1; n <= i; n++)
        {
            oRoom = (Room/*oRoom */)__Usual.ToObject(aRooms.__GetElement((int)n - 1));
            if (oRoom.RFPType == 0) //Standard
            {
                //if not set apply for all else create to this room
                if (nRFPType == 0)
                {
                    nRFPType = this.SelectStandardRoomRFPTemplate();
                    if (nRFPType == 0)
                    {
                        return false;
                    }
                }
                oRoom.CreateDerivedRFP(nRFPType);
            }
            else if (oRoom.RFPType == 2) //Standard-room
            {
                //move standard to unique with questions
                if (lYesSetAll || Library.Functions.YesNoBox(((AbstractRoom)oRoom).RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_RFP_TO_DERIVED_FROM_STANDARD"), oWin))
                {
                    oRoom.CreateDerivedRFP(oRoom.RFPStandardRoom);
                    lYesSetAll = true;
                }
            }
            else //unique or derived rfp has to be deleted first
            {
                // Without a window no message is shown and the loop simply moves on, so rooms of
                // other types are silently skipped instead of stopping the run.
                if (!Functions.Empty(oWin))
                {
                    Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR") + " " + Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM") + ": " + ((AbstractRoom)oRoom).RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_RFP_FIRST"), oWin);
                    return false; //EXIT
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the window now showing the room's list of the given type, or null when nothing is
    /// opened. EquipmentRights 4 never gets a window. A room with no list of this type
    /// (EquipmentTypeFor gives 0) gets one only when the user's rights are below 3 and they agree
    /// to create unique equipment first.
    /// </summary>
    public AbstractRoomArticleQuantityWindow OpenRoomArticleQuantityWindow(AbstractRoom/*oRoom */ oRoom, ListWindowCommon oListWindow, EquipmentListType/*@*/ oListType, bool/*l*/ lNewWindow)
    {
        AbstractRoomArticleQuantityWindow/*w*/ oRet = null;
        if (oRoom == null)
            return null;
        if (this.oProject.User.EquipmentRights == 4)
            return null;

        if (oRoom.EquipmentTypeFor(oListType) == 0)
        {
            if (this.oProject.User.EquipmentRights < 3)
            {
                if (Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT"), Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT_NOT_CREATED_FOR_ROOM_CREATE"), this.oProject.ShellWindow))
                {
                    // The room is wrapped in a __Usual because CreateUniqueEquipment takes the
                    // same input as the multi-room commands. The shell is then notified that the
                    // current room's core data changed.
                    this.CreateUniqueEquipment(new __Usual(oRoom), this.oProject.ShellWindow, oListType);
                    Functions.Send(this.oProject.ShellWindow, new Symbol("NOTIFY"), new Symbol("CURRENTROOMCORECHANGED"));
                }
                else
                { 
                    return null; //EXIT
                }
            }
            else
            {
                return null; //EXIT
            }
        }
        if (!lNewWindow)
        {
            // Existing child windows are scanned for one whose class matches the room kind (a
            // STANDARDROOM uses STDROOMARTICLEQUANTITYWINDOW, a ROOM uses
            // ROOMARTICLEQUANTITYWINDOW) and whose ListType equals oListType. The first match is
            // reused, so at most one window per room kind and list type is brought forward.
            __Array/*a */ aChildren = (__Array)this.oProject.ShellWindow.GetAllChildren();
            int n = 1;
            while (n <= Functions.ALen(aChildren))
            {
                if (Functions.IsInstanceOf(oRoom, "STANDARDROOM") && Functions.IsInstanceOf(__Usual.ToObject(aChildren.__GetElement(n - 1)), "STDROOMARTICLEQUANTITYWINDOW")
                    && ((ArticleQuantityWindow)__Usual.ToObject(aChildren.__GetElement(n - 1))).ListType == oListType)
                {
                    oRet = (AbstractRoomArticleQuantityWindow)__Usual.ToObject(aChildren.__GetElement(n - 1));
                    break;
                }
                else if (Functions.IsInstanceOf(oRoom, "ROOM") && Functions.IsInstanceOf(__Usual.ToObject(aChildren.__GetElement(n - 1)), "ROOMARTICLEQUANTITYWINDOW")
                    && ((ArticleQuantityWindow)__Usual.ToObject(aChildren.__GetElement(n - 1))).ListType == oListType)
                {
                    oRet = (AbstractRoomArticleQuantityWindow)__Usual.ToObject(aChildren.__GetElement(n - 1));
                    break;
                }
                n++;
            }
            if (!Functions.Empty(oRet))
            {
                oRet.SetFocus();
                oRet.Show();
                // A reused window that shows another room is refilled through FillDataSavingFirst
                // and bound to the caller's list window. When it already shows this room it is
                // only focused and shown, and its list window binding is left as it was.
                if (oRet.Room.ID != oRoom.ID)
                {
                    oRet.FillDataSavingFirst(new __Usual(oRoom));
                    oRet.ListWindow = oListWindow;
                }
                return oRet; //EXIT
            }
        }
        // No reusable window was found, or a new one was asked for. The window class again follows
        // the room kind, and the list type is passed to its constructor.
        this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.HourGlass);
        if (Functions.IsInstanceOf(oRoom, "ROOM"))
        {
            oRet = new RoomArticleQuantityWindow(this.oProject.ShellWindow, this.oProject, oListType);
        }
        else if (Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            oRet = new StdRoomArticleQuantityWindow/*s */(this.oProject.ShellWindow,this.oProject,true,oListType,false);
        }

        oRet.ListWindow = oListWindow;

        ((ArticleQuantityWindow)oRet).FillData(oRoom);
        oRet.Show();
        this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
        return (AbstractRoomArticleQuantityWindow)oRet;
    }

    /// <summary>
    /// The target is fixed and _CopyPartOfRFP asks the user for the source room. CopyPartOfRFPTo is
    /// the reverse: source fixed, targets chosen.
    /// </summary>
    public bool CopyPartOfRFPFrom(Room/*oToRoom */ oToRoom)
    {
        return this._CopyPartOfRFP(null, oToRoom);
    }

    /// <summary>
    /// The source chooser lists only rooms that have a list of oListType. An empty target array or
    /// a cancelled chooser returns false before any question is asked.
    /// </summary>
    public virtual bool CopyEquipmentFrom(__Array/*aRooms */ aRooms, Window/*oWin */ oWin, EquipmentListType/*@*/ oListType)
    {
        //Extract the source room. Display all rooms that have equipment lists so the user could chose.

        if (Functions.Empty(aRooms))
        {
            return false;
        }

        AbstractRoom oRoomSource = this.GetRoomToCopyEquipmentFrom(oListType);
        AbstractRoom/*r */  r;

        if (Functions.Empty(oRoomSource))
        {
            return false;
        }

        // The copy-to-itself check runs only when exactly one target is given. With several
        // targets the source is not removed from the array.
        if (Functions.ALen(aRooms) == 1)
        {
            r = (AbstractRoom)__Usual.ToObject(aRooms.__GetElement(0));
            if (r.ID == oRoomSource.ID)
            {
                Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANT_COPY_TO_ITSELF"), this.oProject.ShellWindow);
                return false;
            }
        }

        if (Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_EQUIPMENT_FROM_ROOM"), String.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_SAME_AS_ROOM_WARNING"), oRoomSource.RoomFunctionNumber), oWin))
        {
            // n counts rooms handled so far. When a copy fails, OK continues and that room is
            // still reloaded and counted. Cancel returns n > 0. Example: three targets where the
            // second fails and the user cancels gives n = 1, so the result is true.
            uint n = 0;
            for (uint i = 1; i <= Functions.ALen(aRooms); i++)
            {
                r = (AbstractRoom /*r */)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
                if (!r.CopyEquipmentFrom(oRoomSource.ID, oListType))
                {
                    if (!Library.Functions.OkCancelBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR") + ": " + r.RoomFunctionNumber,
                                Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_OK_TO_CONTINUE_CANCEL_TO_ABORT"), oWin))
                    {
                        return n > 0; //EXIT
                    }
                }
                // Each target is reloaded after its copy so the in-memory room shows the new
                // equipment.
                r.Load(null);
                n++;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool CopyPartOfRFPTo(Room/*oFromRoom */ oFromRoom)
    {
        return this._CopyPartOfRFP(oFromRoom, null);
    }

    /// <summary>
    /// One confirmation covers all rooms. Rooms whose RFPType is 0 have no RFP and are skipped.
    /// After a Yes the result is true even if no room had an RFP to delete.
    /// </summary>
    public virtual bool DeleteRFP(__Usual/*U */ uRoom)
    {
        bool/*l */ lRet;
        __Array/*a*/ aRooms = this.RoomInputArray(uRoom);
        Room oRoom;
        uint i = Functions.ALen(aRooms);

        if (Library.Functions.YesNoWarningBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_RFP"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE_RFP"), this.oProject.ShellWindow))
        {
            for (uint n = 1; n <= i; n++)
            {
                oRoom = (Room/*r */)__Usual.ToObject(aRooms.__GetElement((int)n - 1));
                if (oRoom.RFPType != 0)
                {
                    oRoom.DeleteRFP();
                }
            }
            lRet = true;
        }
        else
        {
            lRet = false;
        }
        return lRet;
    }

    /// <summary>
    /// Create unique RFP for the rooms
    /// </summary>
    public virtual bool CreateUniqueRFP(__Usual/*U */ uRoom, Window oWin)
    {
        bool lRet;
        bool lCreateForAll = false;
        __Array/*a */ aRooms = this.RoomInputArray(uRoom);
        Room/*r */ oRoom;
        uint i = Functions.ALen(aRooms);
        // Rooms are converted one at a time in array order, so an early exit keeps the earlier
        // conversions.
        for (uint n = 1; n <= i; n++)
        {
            oRoom = (Room/*r */)__Usual.ToObject(aRooms.__GetElement((int)n - 1));
            // Type 0 rooms are converted without a question. A type 1 room stops the run with
            // false. Any other type asks unless lCreateForAll is set. That flag is set after every
            // conversion, including a type 0 one, so after the first converted room no further
            // question is asked. Example: types [0, 3] converts both silently, while [3, 3] asks
            // once. A No returns false at once.
            if (oRoom.RFPType == 0 || (oRoom.RFPType != 1
                        && (lCreateForAll || Library.Functions.YesNoBox(oRoom.RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_RFP_TO_UNIQUE"), oWin))))
            {
                oRoom.CreateUniqueRFP();
                lCreateForAll = true;
            }
            else
            {
                return false; //EXIT
            }
        }
        return true;
    }

    /// <summary>
    /// The template is picked before the confirmation, and 0 from the picker means cancel. Every
    /// exit path sets the pointer back to the arrow. Unlike CopyRFPFromUnique, no ROOMCORECHANGED
    /// notification is sent.
    /// </summary>
    public bool CopyRFPFromStd(AbstractRoom/*oToRoom */ oToRoom)
    {
        bool/*l */ lRet;
        int/*n */ nRet;

        this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.HourGlass);
        nRet = this.SelectStandardRoomRFPTemplate();
        if (nRet == 0)
        {
            this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
            return false;
        }
        int/*n */ i = nRet;
        if (Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_WARNING"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_RFP_COPY"), this.oProject.ShellWindow))
        {
            oToRoom.CopyRFPFrom(i);
            this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
            lRet = true;
        }
        else
        {
            this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
            lRet = false;
        }
        return lRet;
    }
	/// <summary>
	/// The chooser allows several rooms whose surface treatment type is 0, 1 or 4 and that are not
	/// deleted. The pointer is set to the arrow while the modal dialog is open and back to the
	/// hourglass afterwards.
	/// </summary>
	public bool CopyRoomSurfaceTreatmentTo(AbstractRoom oRoom)
	{
	    this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.HourGlass);
	    RoomChooseDialog roomChooseDialog = new RoomChooseDialog(this.oProject.ShellWindow, this.oProject, true, "(r.room_surface_treatment_type = '0' OR r.room_surface_treatment_type = '1' OR r.room_surface_treatment_type='4') AND NOT r.deleted", false);
	    this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
	    roomChooseDialog.Show(3);
	    this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.HourGlass);
	    // ChoosenItems is read before Result is checked. The items are used only when Result is 1,
	    // and the method returns true also when the dialog was cancelled.
	    __Array aRooms = roomChooseDialog.ChoosenItems;	

	    if (roomChooseDialog.Result == 1)
	    {
	        for (uint i = 1; i <= Functions.ALen(aRooms); i++)
	        {
	            AbstractRoom/*r*/ r = (AbstractRoom)__Usual.ToObject(aRooms.__GetElement(((int) i) - 1));
	            // Each chosen room's id is passed to the source room's CopyRoomSurfaceTreatment,
	            // once per chosen room. The shell is notified once after the loop.
	            oRoom.CopyRoomSurfaceTreatment(r.ID);
	        }

	        Functions.Send(this.oProject.ShellWindow, new Symbol("NOTIFY"), new Symbol("ROOMCORECHANGED"));
	    }
	    this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
	    return true;
	}

    public void ShowRFPLog(AbstractRoom/*oRoom */ oRoom)
    {
        if (oRoom == null)
            return;
        string/*c */ cType;
        // The log view type follows the room kind, and the RFP subtype limits the log to RFP
        // entries. ShowRoomLog, ShowQuantityLog and ShowRoomSurfaceTreatmentLog differ only in the
        // subtype they pass.
        if (Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            cType = "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM";
        }
        else
        {
            cType = "ENUM_LOG_VIEW_TYPE_ROOM";
        }

        LogViewWindowItem/*o */ oLog = new LogViewWindowItem(this.oProject.ShellWindow, this.oProject,cType,oRoom,"ENUM_LOG_VIEW_SUB_TYPE_RFP");
        oLog.Show();
        return;
    }

    /// <summary>
    /// Copies only the chosen RFP fields from a standard-room template into a standard room. The
    /// order is fields, then template, then the self-copy check, then overwrite confirmation. Any
    /// cancel or refusal returns false before the database is touched.
    /// </summary>
    public virtual bool CopyPartOfRFPFromStdRoom(StandardRoom oToRoom)
    {
        bool /*lRet*/ lRet;
        __Array/*a */ aFields;
        RFPDynFieldSelectorDialog oDlg;
        oDlg = new RFPDynFieldSelectorDialog(this.oProject.ShellWindow, this.oProject);
        oDlg.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_SPESIFICATION_TO_COPY");
        oDlg.Show(3);
        if (oDlg.Result == 1)
            aFields = oDlg.SelectedFields;
        else
            return false;

        if (Functions.Empty(aFields))
        {
            lRet = false;
        }
        else
        {
            int nStandard = this.SelectStandardRoomRFPTemplate();

            // Functions.Empty treats the integer 0 as empty, so a cancelled template picker ends
            // here.
            if (Functions.Empty(nStandard))
            {
                return false;
            }

			// Room ids and template ids are compared directly: picking the target itself as
			// template is refused.
			if (oToRoom.ID == nStandard)
			{
				Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
				return false;
			}
			
			if (!Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_WARNING"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_OVERWRITE_DATA"), oProject.ShellWindow))
            {
                return false;
            }

            oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.HourGlass);

            SQLQuery oQuery;
            Torvoza.Galtenix.Classes.FieldCache oField;
            __Array aElements = new __Array();
            uint i, n;
            string s = "";
            // Every field is batched into one SQL string of copy_rfp_field calls with six bound
            // values per field: source, target, then flag, group, group element and field number.
            // Example: two fields give two SELECT statements and twelve parameters in that order.
            // The 'S' argument differs from the 'U' used by _CopyPartOfRFP.
            n = Functions.ALen(aFields);
            for (i = 1; i <= n; i++)
            {
                oField = (Torvoza.Galtenix.Classes.FieldCache)__Usual.ToObject(aFields.__GetElement(((int)i)-1));
                s = s + "SELECT copy_rfp_field(?,?,'S',?,?,?,?); ";
                aElements.AAdd(nStandard);
                aElements.AAdd(oToRoom.ID);
                aElements.AAdd(oField.FlagNo);
                aElements.AAdd(oField.GroupNo);
                aElements.AAdd(oField.GroupElementNo);
                aElements.AAdd(oField.FieldNo);
            }
            oQuery = new SQLQuery(this.oProject.Connection,
                s,
                aElements,false);

            // If the batched statement fails, the query is closed and the pointer restored before
            // returning false, and the follow-up insert below is not run.
            if (!oQuery.Success)
            {
                oQuery.Close();
                this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
                return false; //EXIT
            }
            oQuery.Close();

            // Adds rows for logical (type 'l') fields that another field of the same flag names in
            // disabled_by. Element 3 holds the group number, element 2 the group element number
            // and element 1 the field number. A row is inserted with logical_data true only when
            // the target room has data for the naming field but no row yet for the logical one.
            // The NOT EXISTS clause keeps existing rows untouched.
            s = "INSERT INTO rfp_data_std_room(flag_no, group_no, group_element_no, field_no, logical_data, room) "
                + "SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.room "
                + "FROM rfp_field f1, rfp_field f2, rfp_data_std_room d2 "
                + "WHERE f1.type='l' AND " 
                +   "f1.flag_no=f2.flag_no AND "
                + "trim(f2.disabled_by[3])=f1.group_no and "
                + "trim(f2.disabled_by[2]) = f1.group_element_no and "
                + "trim(f2.disabled_by[1]) = f1.field_no AND "
                + "d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no "
                + "AND d2.field_no=f2.field_no AND d2.room=? "
                + "AND NOT EXISTS (select * from rfp_data_std_room d1 WHERE d1.flag_no=f1.flag_no "
                +        "and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no "
                +        "AND d1.field_no=f1.field_no AND d1.room=d2.room)";

            // This query is closed without its Success being read, so the method returns true once
            // the field copies have succeeded.
            oQuery = new SQLQuery(this.oProject.Connection, s ,
                new __Array/*@*/(oToRoom.ID));
            oQuery.Close();
            oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
            
            lRet = true;
        }
        return lRet;
    }

    /// <summary>
    /// The target chooser includes rooms with no RFP (type 0), so a full RFP can be given to a room
    /// that has none. The source room's CopyRFP is called once per chosen target id.
    /// </summary>
    public bool CopyRFPTo(Room/*oFromRoom */ oFromRoom)
    {
        uint/*_n */ i, n;
        AbstractRoom/*o */ oToRoom;

        __Array/*a */ aTables = this.GetRoomsToCopyRFPTo(true);
        if (Functions.Empty(aTables))
        {
            return false;
        }

        // A cancelled chooser returns null, which Functions.Empty catches above, so the warning
        // appears only when targets were chosen.
        if (!Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_WARNING"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_RFP_COPY"), this.oProject.ShellWindow))
        {
            return false;
        }
        this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.HourGlass);
        n = Functions.ALen(aTables);
        for (i = 1; i <= n; i++)
        {
            oToRoom = (AbstractRoom/*o */)__Usual.ToObject(aTables.__GetElement((int)i - 1));
            ((AbstractRoom)oFromRoom).CopyRFP(oToRoom.ID);
        }
        Functions.Send(this.oProject.ShellWindow, new Symbol("NOTIFY"), new Symbol("ROOMCORECHANGED"));

        this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
        return true;
    }

    /// <summary>
    /// Create room,zone, item copy
    /// </summary>
    public virtual bool CopyRoom(/*_n */ int nRoomID, /*_n */ int nLevelID, bool lMark, string cText)
    {
        bool lRet;
        // Copying needs both ids above 0 and RoomRights exactly 1. Any other combination returns
        // false without a query.
        if (nRoomID > 0 && nLevelID > 0 && this.oProject.User.RoomRights == 1)
        {
            // For users with EquipmentRights above 2, the source room is loaded to check for
            // equipment lists and an information box is shown when it has any. The box does not
            // stop the copy: copy_room runs afterwards in every case that reaches this branch.
            if (this.oProject.User.EquipmentRights > 2)
            {
                Room/*r */ oRoom = new Room(nRoomID, this.oProject, null, true);
                if (oRoom.HasAnyEquipmentLists)
                {
                    Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_ROOM") + ": " + oRoom.RoomFunctionNumber + "\r\n" +
                        "\r\n" + Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_ROOM_NO_EQUIPMENT_RIGHTS"), this.oProject.ShellWindow);
                }
            }
            SQLQuery oQuery;
            // copy_room gets the room id, the target level id, the mark flag and the text, in that
            // order. The result is only the query's Success flag.
            oQuery = new SQLQuery(this.oProject.Connection, "SELECT copy_room(?,?,?,?)",
                new __Array/*@*/(nRoomID, nLevelID, lMark, cText), false);
            lRet = oQuery.Success;
            oQuery.Close();
        }
        else
        {
            lRet = false;
        }
        return lRet;
    }


    private Room/*o */ GetRoomToCopyRFPFrom()
    {
        // rfp_type 0 is left out of the filter, so only rooms that already have an RFP can be
        // picked as a source.
        return this.GetRoomToCopyFrom("(r.rfp_type = '1' OR r.rfp_type = '2' OR r.rfp_type = '3' OR r.rfp_type='4')");
    }

    /// <summary>
    /// Copies the selected RFP fields from one room to one or more rooms.
    /// </summary>
    private bool _CopyPartOfRFP(/*_o */ Room oFromRoom, /*_o */ Room oToRoom)
    {
        bool/*l*/ lRet;
        SQLQuery/*oQuery*/ oQuery;



        Room/*oRoom*/ oRoom;
        __Array/*a*/ aFields;


        RFPDynFieldSelectorDialog oDlg = new RFPDynFieldSelectorDialog(this.oProject.ShellWindow, this.oProject);
        oDlg.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_SPESIFICATION_TO_COPY");
        oDlg.Show(3);
        if (oDlg.Result == 1) {
            aFields = oDlg.SelectedFields;
        }
        else {
            return false; //EXIT
        }

        if (Functions.Empty(aFields)) {
            return false; //EXIT
        }

        __Array/*a*/ aRooms;
        uint/*_n*/ i;
        uint/*_n*/ n;

        //If oToRoom is empty show selector dialog to get all room to copy RfpData to.
        if (Functions.Empty(oToRoom))
        {
            aRooms = this.GetRoomsToCopyRFPTo(false);
            if (Functions.Empty(aRooms))
            {
                return false; //EXIT
            }
        }
        else {
            // A given target is wrapped into a one-element array so the loop below handles both
            // cases the same way.
            aRooms = new __Array(new __Usual(oToRoom));
        }

        //If oFromRoom is empty show selector dialog.
        if (Functions.Empty(oFromRoom))
        {
            oFromRoom = this.GetRoomToCopyRFPFrom();
            if (Functions.Empty(oFromRoom))
            {
                return false; //EXIT
            }
        }

        // With one target, picking the source again is an error. With several targets the source
        // is skipped inside the loop instead.
        if (Functions.ALen(aRooms) == 1)
        {
            oRoom = (Room/*o*/)__Usual.ToObject(aRooms.__GetElement(0));
            if (oRoom.ID == oFromRoom.ID)
            {
                Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
                return false;
            }
        }

        if (!Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_WARNING"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_OVERWRITE_DATA"), oProject.ShellWindow))
        {
            return false;
        }

        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.HourGlass);


        String/*s*/ s = "";

        __Array/*a*/ aElements;
        Torvoza.Galtenix.Classes.FieldCache/*field */ oField;

        n = Functions.ALen(aFields);
        // The progress range runs from 0 to the number of targets. ReportProgress is called before
        // the source check, so a skipped source still moves the bar. The text reads, for example,
        // "2/5: " followed by the room function number and name.
        ModalProgressDialog oProgress = new ModalProgressDialog(this.oProject.ShellWindow, Language.GetLang("LANG_UPDATING_ROOMS"));
        oProgress.Range = new Range(0,Functions.ALen(aRooms));
        oProgress.Show(3);
        for (uint j = 1; j <= Functions.ALen(aRooms); j++)
        {
            oRoom = (Room/*o */)__Usual.ToObject(aRooms.__GetElement((int)j - 1));
            s = "";
            // s and aElements are rebuilt for every room, so each target gets its own batched
            // query. A failure stops the run but leaves earlier targets already copied.
            aElements = new __Array();
            oProgress.ReportProgress((int)j, String.Format("{0}/{1}: {2} {3}",j, Functions.ALen(aRooms),oRoom.RoomFunctionNumber,oRoom.Name));
            if (oRoom.ID == oFromRoom.ID)
            {
                continue;
            }
            for (i = 1; i <= n; i++)
            {
                oField = (Torvoza.Galtenix.Classes.FieldCache/*field */)__Usual.ToObject(aFields.__GetElement((int)i - 1));

                // Each field adds one copy_rfp_field call with six bound values: source id, target
                // id, flag, group, group element and field number.
                s = s + "SELECT copy_rfp_field(?,?,'U',?,?,?,?); ";
                aElements.AAdd(oFromRoom.ID);
                aElements.AAdd(oRoom.ID);
                aElements.AAdd(oField.FlagNo);
                aElements.AAdd(oField.GroupNo);
                aElements.AAdd(oField.GroupElementNo);
                aElements.AAdd(oField.FieldNo);
            }

            oQuery = new SQLQuery(this.oProject.Connection,
                s,
                aElements, false);


            if (!oQuery.Success)
            {
                oQuery.Close();
                oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
                oProgress.DoClose();
                return false; //EXIT
            }
            oQuery.Close();
        }
        //any field required with logical data
        //copy if exists and any changing field is empty

        s = "";

        aElements = new __Array();
        // Same insert of implied logical fields as in CopyPartOfRFPFromStdRoom, but against
        // rfp_data_room and for every room in aRooms at once. The room filter is an OR list with
        // one placeholder per room.
        s = "INSERT INTO rfp_data_room(flag_no, group_no, group_element_no, field_no, logical_data, room) "
            + "SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.room "
            + "FROM rfp_field f1, rfp_field f2, rfp_data_room d2 "
            + "WHERE f1.type='l' AND " 
            +   "f1.flag_no=f2.flag_no AND "
            + "trim(f2.disabled_by[3])=f1.group_no and "
            + "trim(f2.disabled_by[2]) = f1.group_element_no and "
            + "trim(f2.disabled_by[1]) = f1.field_no AND "
            + "d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no "
            + "AND d2.field_no=f2.field_no AND (";
            // z is 0-based because it indexes __GetElement directly. Example: three rooms build "
            // d2.room=? OR  d2.room=? OR  d2.room=?" with three ids bound. The list holds every
            // room in aRooms, including the source when it was among the chosen rooms.
            uint z=0;
            while (z < Functions.ALen(aRooms))
            {
                s = s + (z > 0 ? " OR " : "") + " d2.room=?";
                aElements.AAdd( ((Room)__Usual.ToObject(aRooms.__GetElement((int)z))).ID);
                z=z+1;
            }
            s = s + ") "
            + "AND NOT EXISTS (select * from rfp_data_room d1 "
            + "WHERE d1.flag_no=f1.flag_no "
            +        "and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no "
            +        "AND d1.field_no=f1.field_no AND d1.room=d2.room)";
            // The result of this insert is not read. Once the per-room copies have gone through,
            // the method notifies the shell and returns true.
            oQuery = new SQLQuery(this.oProject.Connection, s , aElements);
            oQuery.Close();

            Functions.Send(this.oProject.ShellWindow, new Symbol("NOTIFY"), new Symbol("ROOMCORECHANGED"));
            oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
            oProgress.DoClose();
            return true;
    }

    /// <summary>
    /// Falls back to the default filter only when no last-used filter is set. The result is null
    /// when neither was loaded.
    /// </summary>
    public virtual RfpViewFilter CurrentRfpViewFilter
    {
        get
        {
            if (Functions.Empty(this.LastUsedRfpViewFilter))
            {
                return this.DefaultRfpViewFilter;
            }
            else
            {
                return this.LastUsedRfpViewFilter;
            }
        }
    }

    /// <summary>
    /// Rooms with rfp_type 2 are never offered. Passing true adds rooms with no RFP (type 0). The
    /// dialog allows several rooms, and null comes back unless the user accepted.
    /// </summary>
    private __Array/*@*/ GetRoomsToCopyRFPTo(bool/*l*/ lIncludeRoomsWithNoRFP)
    {
        __Array/*a*/ oRet;
        string/*c*/ cCondition = "";
        if (lIncludeRoomsWithNoRFP)
        {
            cCondition = "(r.rfp_type = '0' OR r.rfp_type = '1' OR r.rfp_type = '3' OR r.rfp_type='4')";
        }
        else
        {
            cCondition = "(r.rfp_type = '1' OR r.rfp_type = '3' OR r.rfp_type='4')";
        }
        this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.HourGlass);
        RoomChooseDialog/*o */ oDlg = new RoomChooseDialog(this.oProject.ShellWindow,
            this.oProject, true,
            cCondition,false);

        this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
        oDlg.Show(3);
        __Array aArray = oDlg.ChoosenItems;

        if (oDlg.Result == 1)
        {
            oRet = aArray;
        }
        else
        {
            oRet = null;
        }
        return oRet;
    }

    /// <summary>
    /// Every chosen room gets the same RFP as one source room picked from rfp_type 1 to 4. The
    /// source is skipped when it appears among several targets.
    /// </summary>
    public virtual bool CreateRFPSameAsRoom(__Array/*a*/ aRooms, Window/*w*/ oWin)
    {
        if (Functions.Empty(aRooms))
        {
            return false;
        }
        Room/*oRoom */ oCopyFrom = this.GetRoomToCopyRFPFrom();
        if (Functions.Empty(oCopyFrom))
        {
            return false;
        }
        Room/*oRoom */ oRoom;
        if (Functions.ALen(aRooms)==1)
        {
            oRoom = (Room /*oRoom */)__Usual.ToObject(aRooms.__GetElement(0));
            if (oRoom.ID == oCopyFrom.ID)
            {
                Library.Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
                return false;
            }
        }

    if (Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_RFP_TO_SAME_AS_ROOM"),
        String.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_RFP_TO_SAME_AS_ROOM_WARNING"), oCopyFrom.RoomFunctionNumber), oWin))
    {
        uint n = 0;
        for (uint i = 1; i <= Functions.ALen(aRooms); i++)
        {
            oRoom = (Room /*oRoom */)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
            if (oRoom.ID == oCopyFrom.ID) continue;

            // create_rfp_same_as_room takes the target id first and the source id second.
            SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT create_rfp_same_as_room(?, ?)",
                                   new __Array/*@*/(oRoom.ID, oCopyFrom.ID),
                                   false);

            // A failure on any room asks whether to go on. Cancelling returns
            // true only if at least one room was done before.
            if (!oQuery.Success)
            {
                if (!Library.Functions.OkCancelBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR") + ": " + oRoom.RoomFunctionNumber,
                    Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_OK_TO_CONTINUE_CANCEL_TO_ABORT"), oWin))
                {
                    oQuery.Close();
                    return n > 0; //EXIT
                }
            }
            // After OK on a failure the loop continues here, so a failed room is still reloaded
            // and counted in n.
            oQuery.Close();
            oRoom.Load(null);
            // Besides the reload, the room's lZonesLoaded flag is cleared.
            oRoom.lZonesLoaded = false;
            n++;
        }
        return true;
    }
    else
    {
        return false;
    }


    }


	/// <summary>
	/// Follows the same rules as CreateUniqueRFP, applied to RoomSurfaceTreatmentType. Type 0 rooms
	/// convert silently, a type 1 room stops the run with false, and other types ask once until any
	/// room has been converted. A No stops with false and keeps earlier conversions.
	/// </summary>
	public virtual bool CreateUniqueRoomSurfaceTreatment(Vulcan.__Usual uRoom, Window oWin)
	{
	    bool lYesSetAll = false;
	        __Array aRooms = RoomInputArray(uRoom);
            uint i = Functions.ALen(aRooms);
	    for (uint n = 1; n <= i; n++)
	    {
	        Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int) n - 1));
	        if (((AbstractRoom) oRoom).RoomSurfaceTreatmentType == 0 || (((AbstractRoom)oRoom).RoomSurfaceTreatmentType != 1 && (lYesSetAll || Library.Functions.YesNoBox(((AbstractRoom)oRoom).RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_ROOM_SURFACE_TREATMENT_TO_UNIQUE"), oWin))))
	        {
	            oRoom.CreateUniqueRoomSurfaceTreatment();
	            lYesSetAll = true;
	        }
	        else
	        {
	            return false; //EXIT
	        }
	    }
	    return true;
	}

    
    /// <summary>
    /// Extract the room to copy equipment from. Show all rooms with equipment lists so the user could choose.
    /// </summary>
    /// <param name="oListType"></param>
    /// <returns></returns>
    private Room/*oRoom*/ GetRoomToCopyEquipmentFrom(EquipmentListType/*@*/ oListType)
    {
        return this.GetRoomToCopyFrom("((SELECT room_id FROM room_equipment_type eq WHERE eq.room_id = r.id" +
            " AND eq.equipment_list_type_id = " + oListType.Id + " LIMIT 1) IS NOT NULL)");
    }

    private Room/*[o]*/ GetRoomToCopyFrom(string/*c*/ cCondition)
    {
        this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.HourGlass);
        RoomChooseDialog/*o */ oDlg = new RoomChooseDialog(this.oProject.ShellWindow,
            this.oProject, false, cCondition, true);
        this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);

        oDlg.Show(3);

        Room/*oRet*/ oRet;

        if (oDlg.Result == 1)
        {
            Room/*r*/ r = (Room/*r */)oDlg.ChoosenItem;
            oRet = r;
        }
        else
        {
            oRet = null;
        }
        return oRet;
    }


    public void ShowRoomLog(AbstractRoom/*oRoom */ oRoom)
    {
        if (oRoom == null)
            return;

        string/*c */ cType = "ENUM_LOG_VIEW_TYPE_ROOM";
        if (Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            cType = "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM";
        }
        LogViewWindowItem/*o */ oLogView = new LogViewWindowItem(this.oProject.ShellWindow, this.oProject, cType, oRoom);
        oLogView.Show();
    }

    public bool CopyRoomSurfaceTreatmentFrom(AbstractRoom oRoom)
    {
        this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.HourGlass);
        RoomChooseDialog oDlg;
        if (Functions.IsInstanceOf(oRoom, "ROOM"))
        {
            oDlg = new RoomChooseDialog(this.oProject.ShellWindow, this.oProject, false, "(r.room_surface_treatment_type = '1' OR r.room_surface_treatment_type = '4') AND NOT r.deleted", true);
            this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
            oDlg.Show(3);
            this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.HourGlass);
            if (oDlg.Result == 1)
            {
                Room/*r */ r = (Room /*r */)oDlg.ChoosenItem;
                if (!Functions.Empty(r))
                {
                    oRoom.CopyRoomSurfaceTreatmentFrom(r.ID);
                }
                Functions.Send(this.oProject.ShellWindow, new Symbol("NOTIFY"), new Symbol("ROOMCORECHANGED"));
            }
            else
            {
                this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
                return false;
            }
        }
        else if (Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            int nSTemplate = this.SelectStandardRoomSurfaceTreatmentTemplate();
            if (!Functions.Empty(nSTemplate))
            {
                oRoom.CopyRoomSurfaceTreatmentFrom(nSTemplate);
            }
        }
        else
        {
            this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
            return false;
        }
        this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
        return true;
    }

	/// <summary>
	/// Mirrors CreateDerivedRFP for surface treatment. Despite its name, nRFPType holds the
	/// surface-treatment template id, chosen once for all type 0 rooms. Type 2 rooms derive from
	/// their own RoomSurfaceTreatmentStandardRoom after a single Yes. Other types stop the run only
	/// when a window is given.
	/// </summary>
	public virtual bool CreateDerivedRoomSurfaceTreatment(Vulcan.__Usual uRoom, Window oWin)
	{
	    bool/*lChoosen */ lRet;
	    bool lYesSetAll = false;
        __Array aRooms = RoomInputArray(uRoom);
        uint i = Functions.ALen(aRooms);
	    Room/*oRoom */ oRoom;

	    lRet = true;

	    int nRFPType = 0;

	    for (uint n = 1; n <= i; n++)
	    {
	        oRoom = (Room/*oRoom */)__Usual.ToObject(aRooms.__GetElement((int)n - 1));
	        if (((AbstractRoom)oRoom).RoomSurfaceTreatmentType == 0) //Standard
	        {
	            //if not set apply for all else create to this room
	            if (nRFPType == 0)
	            {
	                nRFPType = this.SelectStandardRoomSurfaceTreatmentTemplate();
	                if (nRFPType == 0)
	                {
	                    return false;
	                }
	            }
	            oRoom.CreateDerivedRoomSurfaceTreatment(nRFPType);
	        }
	        else if (((AbstractRoom)oRoom).RoomSurfaceTreatmentType == 2) //Standard-room
	        {
	            //move standard to unique with questions
	            if (lYesSetAll || Library.Functions.YesNoBox(((AbstractRoom)oRoom).RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_ROOM_SURFACE_TREATMENT_TO_DERIVED_FROM_STANDARD"), oWin))
	            {
	                oRoom.CreateDerivedRoomSurfaceTreatment(oRoom.RoomSurfaceTreatmentStandardRoom);
	                lYesSetAll = true;
	            }
	        }
	        else //unique or derived has to be deleted first
	        {
	            if (!Functions.Empty(oWin))
	            {
		            Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR") + " " + Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM") + ": " + ((AbstractRoom)oRoom).RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_ROOM_SURFACE_TREATMENT_FIRST"), oWin);
		            return false; //EXIT
	            }
	        }
	    }
	    return true;
	}


	/// <summary>
	/// Unlike the derived and standard variants, the template is picked before any room is looked
	/// at, so the picker opens even when no room has type 0. Only type 0 rooms get a copy. Every
	/// other type stops the run when oWin is set and is skipped otherwise.
	/// </summary>
	public virtual bool CreateCopiedRoomSurfaceTreatment(Vulcan.__Usual uRoom, Window oWin)
	{
	    __Array aRooms = RoomInputArray(uRoom);

	    uint i = Functions.ALen(aRooms);
        
        int nRFPType = this.SelectStandardRoomSurfaceTreatmentTemplate();
        if (nRFPType == 0)
        {
            return false;
        }

        for (uint n = 1; n <= i; n++)
        {
            Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)n - 1));
            if (((AbstractRoom)oRoom).RoomSurfaceTreatmentType == 0) //Standard
            {
                oRoom.CreateCopiedRoomSurfaceTreatment(nRFPType);
            }
	        else //unique or derived has to be deleted first
	        {
                if (!Functions.Empty(oWin))
	            {
		            Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR") + " " + Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM") + ": " + ((AbstractRoom)oRoom).RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_ROOM_SURFACE_TREATMENT_FIRST"), oWin);
		            return false; //EXIT
	            }
	        }
        }
	    return true;
	}
    
    
    /// <summary>
    /// Works per list type: EquipmentTypeFor and EquipmentStandardRoomFor read the room's state for
    /// oListType only. Type 0 rooms share one template picked at the first such room, and type 2
    /// rooms derive from their own standard room after a single Yes. Any other type stops the run
    /// with a message in the shell window, whether or not a window was passed.
    /// </summary>
    public virtual bool CreateDerivedEquipment(__Usual/*U       */ uRoom, EquipmentListType/*@*/ oListType)
    {
        bool/*lChoosen */ lRet;
        bool/*lGetOnlyOnce */ lGetOnlyOnce = false;
        __Array/*a */ aRooms = RoomInputArray(uRoom);
        uint i = Functions.ALen(aRooms);
        Room/*oRoom */ oRoom;

        lRet = true;
        uint n;
        int nResult = 0;
        for (n = 1; n <= i; n++)
        {
            oRoom = (Room/*oRoom */)__Usual.ToObject(aRooms.__GetElement((int)n - 1));
            int nRoomEquipmentType = oRoom.EquipmentTypeFor(oListType);
            if (nRoomEquipmentType == 0) //Standard
            {
                //if not set apply for all else create to this room
                if (nResult == 0)
                {
                    nResult = this.SelectStandardRoomEquipmentTemplate(oListType);
                    if (nResult == 0)
                    {
                        return false; //EXIT
                    }
                }
                oRoom.CreateDerivedEquipment(nResult, oListType);
            }
            else if (nRoomEquipmentType == 2) //standard-room
            {
                //move standard to unique with questions
                if (lGetOnlyOnce || Library.Functions.YesNoBox(oRoom.RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_DERIVED_FROM_STANDARD"), this.oProject.ShellWindow))
                {
                    oRoom.CreateDerivedEquipment(oRoom.EquipmentStandardRoomFor(oListType), oListType);
                    lGetOnlyOnce = true;
                }
            }
            else //unique or derived equipment has to be deleted first
            {
                Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR") + " " + Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM") + ": " + ((AbstractRoom)oRoom).RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_EQUIPMENT_FIRST"), this.oProject.ShellWindow);
                return false; //EXIT
            }
        }
        return true;
    }


    /// <summary>
    /// The base manager gets a RoomAttributeBuilder for this project, and saved reports are tagged
    /// with the type "Room".
    /// </summary>
    public RoomManager(Project oProject) : base(oProject, new RoomAttributeBuilder(oProject))
    {
        this.cReportSavedType = "Room";

        // View filters are loaded only for RoomRights below 4. The default filter is read first,
        // then the last-used one from the project preference.
        if (this.oProject.User.RoomRights < 4)
        {
            this.LoadRfpViewFilter();
            this.LoadLastUsedRfpViewFilter();
        }
    }

    /// <summary>
    /// Open a standard room creation view for all rooms or remove room standard template relations
    /// </summary>
    /// <param name="uRooms">Array or room</param>
    /// <returns></returns>
    public virtual bool CreateStandardAll(__Usual uRooms)
    {
        // A single room uses the view model's single-room constructor. Several rooms are converted
        // to a .NET array and then to a list of AbstractRoom. The method returns what the modal
        // dialog returns.
        var aRooms = RoomInputArray(uRooms);
        if (Functions.Empty(aRooms))
            return false;
        SelectRoomTemplateRelationWindow window = new SelectRoomTemplateRelationWindow();
        SelectRoomTemplateRelationViewModel viewModel;
        if(Functions.ALen(aRooms) == 1)
          viewModel= new SelectRoomTemplateRelationViewModel(window, this.oProject, (AbstractRoom)__Usual.ToObject(aRooms.__GetElement(0)));
        else
          viewModel = new SelectRoomTemplateRelationViewModel(window, this.oProject, Torvoza.Galtenix.Utils.ObjectArrayToList<Torvoza.Galtenix.Classes.AbstractRoom>((object[])Library.Functions.ToDotNetArray(aRooms)));
        return WpfUtil.ShowModalDialog(window, viewModel);
    }

	/// <summary>
	/// Type 0 rooms share one template picked at the first such room. Type 3 rooms move to the
	/// standard room they already refer to for this list type after a single Yes. Any other type, 1
	/// and 2 included, stops the run with a message.
	/// </summary>
	public virtual bool CreateStandardEquipment(Vulcan.__Usual uRoom, EquipmentListType oListType)
	{
	    bool/*lChoosen */ lRet;
	    bool lGetOnlyOnce = false;
	    __Array/*a */ aRooms = RoomInputArray(uRoom);
	    uint i = Functions.ALen(aRooms);
	    Room/*oRoom */ oRoom;

	    lRet = true;
	    uint n;
	    int nResult = 0;
	    for (n = 1; n <= i; n++)
	    {
	        oRoom = (Room/*oRoom */)__Usual.ToObject(aRooms.__GetElement((int)n - 1));
            int nRoomEquipmentType = oRoom.EquipmentTypeFor(oListType);
            if (nRoomEquipmentType == 0) //Standard
	        {
	            //if not set apply for all else create to this room
	            if (nResult == 0)
	            {
	                nResult = this.SelectStandardRoomEquipmentTemplate(oListType);
	                if (nResult == 0)
	                {
	                    return false; //EXIT
	                }
	            }
	            oRoom.CreateStandardEquipment(nResult, oListType);
	        }
            else if (nRoomEquipmentType == 3) //derived
	        {
	            //move derived to standard with questions
	            if (lGetOnlyOnce || Library.Functions.YesNoBox(((AbstractRoom)oRoom).RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_STANDARD_FROM_DERIVED"), this.oProject.ShellWindow))
	            {
                    oRoom.CreateStandardEquipment(oRoom.EquipmentStandardRoomFor(oListType), oListType);
	                lGetOnlyOnce = true;
	            }
	        }
	        else //unique equipment has to be deleted first
	        {
	            Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR") + " " + Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM") + ": " + ((AbstractRoom)oRoom).RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_EQUIPMENT_FIRST"), this.oProject.ShellWindow);
	            return false; //EXIT
	        }
	    }
	    return true;
	}

	/// <summary>
	/// Follows the same rules as CreateStandardEquipment, applied to RFPType. Type 0 rooms share
	/// one template and type 3 rooms move to their own RFPStandardRoom after a single Yes. Other
	/// types stop the run only when oWin is given and are skipped otherwise.
	/// </summary>
	public virtual bool CreateStandardRFP(Vulcan.__Usual uRoom, Window oWin)
	{
	    bool/*lChoosen */ lRet;
	    bool lYesSetAll = false;
	    __Array/*a */ aRooms = RoomInputArray(uRoom);
	    uint i = Functions.ALen(aRooms);
	    Room/*oRoom */ oRoom;

	    lRet = true;

	    int/*n */ nRFPType = 0;

	    for (uint n = 1; n <= i; n++)
	    {
	        oRoom = (Room/*oRoom */)__Usual.ToObject(aRooms.__GetElement((int)n - 1));
	        if (oRoom.RFPType==0) //Standard
	        {
	            //if not set apply for all else create to this room
	            if (nRFPType == 0)
	            {
	                nRFPType = this.SelectStandardRoomRFPTemplate();
	                if (nRFPType == 0)
	                {
	                    return false;
	                }
	            }
	            oRoom.CreateStandardRFP(nRFPType);
	        }
	        else if (oRoom.RFPType == 3) //derived
	        {
	            //move derived to standard with questions
	            if (lYesSetAll || Library.Functions.YesNoBox(((AbstractRoom)oRoom).RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_RFP_TO_STANDARD_FROM_DERIVED"), oWin))
	            {
	                oRoom.CreateStandardRFP(oRoom.RFPStandardRoom);
	                lYesSetAll = true;
	            }
	        }
	        else //unique rfp has to be deleted first
	        {
	            if (!Functions.Empty(oWin))
	            {
		            Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR") + " " + Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM") + ": " + ((AbstractRoom)oRoom).RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_RFP_FIRST"), oWin);
		            return false; //EXIT
	            }
	        }
	    }
	    return true;
	}


    /// <summary>
    /// Reads the "level" column of the row oCurrentQuery is positioned on, so GetItems must have
    /// succeeded first. The value is converted to a string and trimmed.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override string GetItemParentLevelId(params Vulcan.__Usual[] args)
    {
        return Functions.AllTrim(Functions.AsString(((SQLQuery)oCurrentQuery).FieldGetByName("level")));
    }

    /// <summary>
    /// Surface-treatment version of CreateStandardRFP. Type 0 rooms share one template and type 3
    /// rooms move to their own RoomSurfaceTreatmentStandardRoom after a single Yes. Other types
    /// stop the run only when a window is given.
    /// </summary>
    public virtual bool CreateStandardRoomSurfaceTreatment(Vulcan.__Usual uRoom, Window oWin)
    {
        bool/*lChoosen */ lRet;
        bool lYesSetAll = false;
    __Array aRooms = RoomInputArray(uRoom);
    uint i = Functions.ALen(aRooms);
        Room/*oRoom */ oRoom;

        lRet = true;

        int/*n */ nRFPType = 0;

        for (uint n = 1; n <= i; n++)
        {
            oRoom = (Room/*oRoom */)__Usual.ToObject(aRooms.__GetElement((int)n - 1));
            if (((AbstractRoom)oRoom).RoomSurfaceTreatmentType == 0) //Standard
            {
                //if not set apply for all else create to this room
                if (nRFPType == 0)
                {
                    nRFPType = this.SelectStandardRoomSurfaceTreatmentTemplate();
                    if (nRFPType == 0)
                    {
                        return false;
                    }
                }
                oRoom.CreateStandardRoomSurfaceTreatment(nRFPType);
            }
            else if (((AbstractRoom)oRoom).RoomSurfaceTreatmentType == 3) //derived
            {
                //move derived to standard with questions
                if (lYesSetAll || Library.Functions.YesNoBox(((AbstractRoom)oRoom).RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_ROOM_SURFACE_TREATMENT_TO_STANDARD_FROM_DERIVED"), oWin))
                {
                    oRoom.CreateStandardRoomSurfaceTreatment(oRoom.RoomSurfaceTreatmentStandardRoom);
                    lYesSetAll = true;
                }
            }
            else //unique has to be deleted first
            {
                if (!Functions.Empty(oWin))
                {
                Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR") + " " + Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM") + ": " + ((AbstractRoom)oRoom).RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_ROOM_SURFACE_TREATMENT_FIRST"), oWin);
                return false; //EXIT
                }
            }
        }
        return true;
    }

    public virtual RfpViewFilter DefaultRfpViewFilter
    {
        get { return this.oDefaultRfpView; }
    }
    /// <summary>
    /// Same question rules as CreateUniqueRFP, per list type. The result is the return value of the
    /// last CreateUniqueEquipment call, so an earlier room's false is overwritten by a later room's
    /// true. An array with no rooms returns true.
    /// </summary>
    public virtual bool CreateUniqueEquipment(Vulcan.__Usual uRoom, Window oWin, EquipmentListType/*@*/ oListType)
    {
        bool/*lChoosen */ lRet;
        bool lYesSetAll = false;
    __Array aRooms = RoomInputArray(uRoom);
    uint i = Functions.ALen(aRooms);
        Room/*oRoom */ oRoom;

        lRet = true;
        for (uint n = 1; n <= i; n++)
        {
            oRoom = (Room/*oRoom */)__Usual.ToObject(aRooms.__GetElement((int)n - 1));
            int nRoomEquipmentType = oRoom.EquipmentTypeFor(oListType);
            if (nRoomEquipmentType == 0 || (nRoomEquipmentType != 1 && (lYesSetAll || Library.Functions.YesNoBox(((AbstractRoom)oRoom).RoomFunctionNumber, Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_UNIQUE"), oWin))))
            {
                lRet = oRoom.CreateUniqueEquipment(oListType);
                lYesSetAll = true;
            }
            else
            {
                return false; //EXIT
            }
        }
        return lRet;
    }

    /// <summary>
    /// One confirmation covers all rooms. Only rooms that have a list of oListType (type not 0)
    /// have it deleted. The result is true after a Yes even if none had one.
    /// </summary>
    public virtual bool DeleteEquipment(__Usual/*U*/ uRoom, EquipmentListType/*@*/ oListType)
    {
        bool/*l*/ lRet;
        __Array/*a*/ aRooms = this.RoomInputArray(uRoom);
        Room oRoom;
        uint i =  Functions.ALen(aRooms);
        if (Library.Functions.YesNoWarningBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_EQUIPMENT_ROOM"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE_EQUIPMENT"), this.oProject.ShellWindow))
        {
            for (uint n = 1; n <= i; n++)
            {
                oRoom = (Room /*r */)__Usual.ToObject(aRooms.__GetElement((int)n - 1));
                int nRoomEquipmentType = oRoom.EquipmentTypeFor(oListType);
                if (nRoomEquipmentType != 0)
                {
                    oRoom.DeleteEquipment(oListType);
                }
            }
            lRet = true;
        }
        else
        {
            lRet = false;
        }
        return lRet;
    }

    public virtual bool DeleteRoomSurfaceTreatment(Vulcan.__Usual uRoom)
{
    __Array aRooms = RoomInputArray(uRoom);

    // Unlike DeleteRFP and DeleteEquipment, an empty input returns false before the confirmation
    // box is shown.
    if (Functions.Empty(aRooms))
    {
        return false;
    }

    Room oRoom;
    uint i = Functions.ALen(aRooms);

    if (Library.Functions.YesNoWarningBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE_ROOM_SURFACE_TREATMENT"), this.oProject.ShellWindow))
    {
        for (uint n = 1; n <= i; n++)
        {
            oRoom = (Room/*r */)__Usual.ToObject(aRooms.__GetElement((int)n - 1));
            // Rooms with surface treatment type 0 have none and are skipped. The shell gets a
            // CURRENTROOMCORECHANGED notice once per room actually cleared.
            if (((AbstractRoom) oRoom).RoomSurfaceTreatmentType != 0)
            {
                oRoom.DeleteRoomSurfaceTreatment();
                Functions.Send(this.oProject.ShellWindow, new Symbol("NOTIFY"), new Symbol("CURRENTROOMCORECHANGED"));
            }
        }
        return true;
    }
    else
    {
        return false;
    }
}


    //gets object xRoom and setts it as current window
    public void EditRFP(AbstractRoom/*oRoom */ oRoom, ListWindowCommon oListWindow, bool/*l */ lNewWindow)
    {
        // Nothing opens for RoomRights 4 or for a ROOM that is marked. Objects that are neither
        // ROOM nor STANDARDROOM only write a console message. Every early exit after the hourglass
        // is set restores the arrow pointer.
        if (oRoom == null)
            return;

        DynamicTabWindow/*oWin */ oWin = null;

        if (this.oProject.User.RoomRights == 4)
        {
            return;
        }
        this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.HourGlass);
        bool/*l */ lIsStandardRoom;
        if (Functions.IsInstanceOf(oRoom, "ROOM"))
        {
            lIsStandardRoom = false;
            Room/*r */ r = (Room/*r */)oRoom;
            if (r.IsMarked)
            {
                this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
                return; //EXIT
            }
        }
        else if (Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            lIsStandardRoom = true;
        }
        else
        {
            VulcanRTFuncs.Functions.QOut("RoomManager:EditRFP() Error oRoom is not instanse of Room or StandardRoom");
            this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
            return;
        }


        // A room with no RFP is offered unique RFP creation only for RoomRights below 3. The
        // window is then opened whatever CreateUniqueRFP returned.
        if (oRoom.RFPType == 0)
        {
            if (this.oProject.User.RoomRights < 3)
            {
                if (Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP"), Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP_NOT_CREATED_FOR_ROOM_CREATE"), this.oProject.ShellWindow))
                {
                    this.CreateUniqueRFP(new __Usual(oRoom), this.oProject.ShellWindow);
                    Functions.Send(this.oProject.ShellWindow, new Symbol("NOTIFY"), new Symbol("CURRENTROOMCORECHANGED"));
                }
                else
                {
                    this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
                    return; //EXIT
                }
            }
            else
            {
                this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
                return; //EXIT
            }
        }

        // The search stops at the first matching window: RFPSTANDARDWINDOW for standard rooms,
        // RFPWINDOW otherwise. It is reloaded only when it shows another room. If nothing matches,
        // lNewWindow is switched to true so the branch below creates a window.
        if (!lNewWindow)
        {
            /* Same type of window as requested is reused and loaded with the room */
            __Array aChildren = (__Array)this.oProject.ShellWindow.GetAllChildren();

            for (uint n = 1; n <= Functions.ALen(aChildren); n++)
            {
                if (lIsStandardRoom && Functions.IsInstanceOf(__Usual.ToObject(aChildren.__GetElement((int)n - 1)), "RFPSTANDARDWINDOW"))
                {
					oWin = (RFPStandardWindow)__Usual.ToObject(aChildren.__GetElement((int) n - 1));
					if (((RoomDynamicTabWindow)oWin).Room.ID != oRoom.ID)
					{
					    oWin.Load(oRoom, true, true);
					}
					oWin.SetFocus();
					oWin.Show();
                    break;/* should be only one oWin open */
                }
                else if (!lIsStandardRoom && Functions.IsInstanceOf(__Usual.ToObject(aChildren.__GetElement((int)n - 1)), "RFPWINDOW"))
                {
                    oWin = (RFPWindow /*w */)__Usual.ToObject(aChildren.__GetElement((int)n - 1));
                    // An RFPWindow with no room loaded is treated like one showing another room.
                    // Its list window is rebound only in that case.
                    if (((RFPWindow)oWin).Room == null || ((RFPWindow)oWin).Room.ID != oRoom.ID)
                    {
                        oWin.Load(oRoom, true, true);
                        ((NextPrevSplitWindow)oWin).ListWindow = oListWindow;
                    }
                    oWin.SetFocus();
                    oWin.Show();
                    break; /* should be only one oWin open */
                }
            }  /* go thru child windows */
            if (Functions.Empty(oWin))
            {
                lNewWindow = true;
            }
        }
        if (lNewWindow)
        {
            if (lIsStandardRoom)
            {
                oWin = new RFPStandardWindow(this.oProject.ShellWindow, this.oProject, 5, true);
            }
            else
            {
                oWin = new RFPWindow(this.oProject.ShellWindow, this.oProject);
            }
            ((NextPrevSplitWindow)oWin).ListWindow = oListWindow;
            // Load is called with false here and with true when reusing a window. A window whose
            // Load fails is destroyed instead of shown.
            if (oWin.Load(oRoom, false, true))
            {
                oWin.Show();
            }
            else
            {
                oWin.Destroy();
            }
        }
        this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
    }

    public override bool GetItems(string cString)
    {
        if (Functions.Empty(cString))
        {
            // An empty cString selects the default list: this project's rooms joined to
            // room_function_structure and ordered by room function number. The project number is
            // always bound as the only parameter, so a caller's own query must take exactly one
            // placeholder for it.
            cString = "SELECT r.id, r.name, r.level, r.room_func_no, r.rfp_type FROM room r, room_function_structure f WHERE r.level = f.id AND f.project_id = ? ORDER BY room_func_no";
        }
        this.oCurrentQuery = new SQLQuery(this.oProject.Connection, cString,
            new __Array/*@*/(this.oProject.Number));
        // On failure the query is closed and false returned. On success the query is moved to its
        // first row, where the GetItem* methods read it.
        if (this.oCurrentQuery.Success == false)
        {
            ((SQLQuery)oCurrentQuery).Close();
            return false;
        }
        ((SQLQuery)oCurrentQuery).GoTop();
        return true;
    }

    public void EditRoomSurfaceTreatment(AbstractRoom/*oRoom */ oRoom, ListWindowCommon oListWindow, bool lNewWindow)
    {
        SurfaceTreatmentWindow/*w */ oWin = null;
        if (oRoom == null)
            return;
        if (this.oProject.User.RoomSurfaceTreatmentRights == 4)
        {
            return;
        }
        // Rights 4 and rooms with surface treatment type 0 return before the pointer changes. Only
        // the type 0 case shows a message.
        if (oRoom.RoomSurfaceTreatmentType == 0)
        {
            Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT_NOT_CREATED_FOR_ROOM"), this.oProject.ShellWindow);
            return;
        }
        this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.HourGlass);
        bool/*l */ lIsStandardRoom;
        if (Functions.IsInstanceOf(oRoom, "ROOM"))
        {
            lIsStandardRoom = false;
        }
        else if (Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            lIsStandardRoom = true;
        }
        else
        {
            VulcanRTFuncs.Functions.QOut("RoomManager:EditRoomSurfaceTreatment() Error oRoom is not instanse of Room or StandardRoom");
            this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
            return;
        }

        // No existing window is looked up. With lNewWindow false only a console message is written
        // and no window is opened.
        if (!lNewWindow)
        {
            VulcanRTFuncs.Functions.QOut("RoomManager:EditRoomSurfaceTreatment() reuse window NA yet");
        }
        if (lNewWindow)
        {
            if (lIsStandardRoom)
            {
				oWin = new StandardRoomSurfaceTreatmentWindow(this.oProject.ShellWindow, this.oProject);
				oWin.ListWindow = oListWindow;
            }
            else
            {
                oWin = new RoomSurfaceTreatmentWindow(this.oProject.ShellWindow, this.oProject);
				oWin.ListWindow = oListWindow;
            }
            if (oWin.Load(oRoom, false))
            {
                oWin.Show();
            }
            else
            {
				Library.Functions.DebugOutput("Load on dynamic window failed");
                oWin.Destroy();
            }
        }
        this.oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(Vulcan.VO.PointerType.Arrow);
    }
    public virtual string GeneratedDrawingName(string/*C*/ cRoomName, string/*c*/ cRoomDescription)
    {
        string/*c*/ cDNameRet;
        SQLQuery oQuery;

        string cName;
        // An empty description is matched with IS NULL, not with an empty-string comparison, so
        // rows stored with a NULL description are found.
        if (Functions.Empty(cRoomDescription))
        {
            oQuery = new SQLQuery(this.oProject.Connection, "SELECT drawing_name FROM room_drawing_name WHERE name=? AND description IS NULL",
                new __Array/*@*/(cRoomName), new __Array/*@*/(false));
        }
        else
        {
            oQuery = new SQLQuery(this.oProject.Connection, "SELECT drawing_name FROM room_drawing_name WHERE name=? AND description=?",
                new __Array/*@*/(cRoomName, cRoomDescription), new __Array/*@*/(false, false));
        }

        cName = "";

        // Returns the first matching drawing name. An empty string comes back when the query fails
        // or finds no row.
        if (oQuery.Success && !oQuery.EOF)
        {
	        cName = Library.Functions.FromDBToString(oQuery.FieldGet(1));
        }

        oQuery.Close();
        cDNameRet = cName;
        return cDNameRet;
    }

    public virtual void LoadLastUsedRfpViewFilter()
    {
        string/*c*/ cViewFilterName = "";

        // The saved name is used only when it is non-empty and still among the project's
        // RfpViewFilterNames. AScan returns 0 when no element matches. A name that is no longer
        // known leaves the field as it was.
        cViewFilterName = this.oProject.ReadRegistryProjectPreference("LastUsedRfpViewFilter");
        this.oProject.LoadRfpViewFilterData();
        if (!Functions.Empty(cViewFilterName) && Functions.AScan((__Usual)this.oProject.RfpViewFilterNames, (__Usual)new RfpViewFilterNameBlock(cViewFilterName)) != 0)
        {
            // The field is assigned directly instead of through the LastUsedRfpViewFilter setter,
            // so loading never writes the preference back.
            this.oLastUsedRfpViewFilter = new RfpViewFilter(this.oProject);
            this.oLastUsedRfpViewFilter.SetViewType(cViewFilterName);
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override SearchViewWindowResult GetAdvancedSearch(params __Usual/*U */[] args)
    {
        SearchViewWindowResult/*aRet */ aRet;
        RoomSearchViewWindow/*oDlg */ oDlg = new RoomSearchViewWindow(this.oProject.ShellWindow, this.oProject);
        oDlg.Show(3);

        // Result 1 means the search dialog was accepted. Any other result returns null.
        if (oDlg.Result == 1)
        {
            aRet = oDlg.SearchBuilderResult;
        }
        else
        {
            aRet = null;
        }
        return aRet;
    }
    public virtual __Array GetZones(string cType)
    {
        __Array/*aRet */ aRet;
        SQLQuery/*oQuery */ oQuery;
        ZoneFactory oZoneCacheFactory = new ZoneFactory(this.oProject);
        Zone /*oZoneCache*/ oZoneCache;
        __Array/*a */ aZones = new __Array();
        // Zone rows of the given type are read in name order. Each row is turned into a Zone by
        // ZoneFactory until EOF. Skip(1) advances one row per pass.
        oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM zone WHERE zone_type=? ORDER BY name", new __Array(cType), false);
        while (!oQuery.EOF)
        {
            oZoneCache = (Zone)oZoneCacheFactory.Create(oQuery, this.oProject);
            aZones.AAdd(oZoneCache);
            oQuery.Skip(1);
        }
        oQuery.Close();
        aRet = aZones;
        return aRet;
    }

    

    /// <summary>
    /// Move room to a level
    /// </summary>
    public virtual void MoveRoom(/*_n */int nRoomID, /*_n */int nLevelID)
    {
        // Only administrators with AdmRights 1 can move. The no column is reset to NULL, so the
        // database gives the room a new number in the new level.
        if (nRoomID > 0 && nLevelID > 0 && this.oProject.User.AdmRights == 1)
        {
            var oQuery = new SQLQuery(this.oProject.Connection, "UPDATE room SET level=?, no=NULL WHERE id=?",
                    new __Array/*@*/(nLevelID, nRoomID), false);
            oQuery.Close();
        }
        return;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override string GetItemFuncNo(params Vulcan.__Usual[] args)
    {
        // Returns the raw room_func_no of the current row. GetItemTextValue trims it before use.
        return Library.Functions.FromDBToString(((SQLQuery)oCurrentQuery).FieldGetByName("room_func_no"));
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override string GetItemId(params Vulcan.__Usual[] args)
    {
        return Functions.AllTrim(Functions.AsString(((SQLQuery)oCurrentQuery).FieldGetByName("id")));
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override string GetItemTextValue(params Vulcan.__Usual[] args)
    {
        // Joins the trimmed function number and the untrimmed name. Example: room_func_no " A12 "
        // and name "Lab" give "A12 - Lab".
        return Functions.AllTrim(Library.Functions.FromDBToString(((SQLQuery)oCurrentQuery).FieldGetByName("room_func_no"))) + " - " + Library.Functions.FromDBToString(((SQLQuery)oCurrentQuery).FieldGetByName("name"));
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override TreeItemDesc GetItemValue(params Vulcan.__Usual[] args)
    {
        TreeItemDesc ret;
        // Only FuncNo is filled in, taken from the current row through GetItemFuncNo.
        var item = new TreeItemFuncNoDesc(2);
        item.FuncNo = this.GetItemFuncNo();
        ret = item;
        return ret;
    }

    public virtual ZoneTopItem GetZoneTopItem(bool lUseCachedVersionIfPossible)
    {
        return this.oProject.RoomPreferencesManager.GetZoneTopItem(lUseCachedVersionIfPossible);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual __Array GetZoneTypes(params Vulcan.__Usual[] args)
    {
        __Array aRet;
        SQLQuery oQuery;
        ZoneTypeFactory oComponentCacheFactory = new ZoneTypeFactory(this.oProject);
        ZoneType oComponentCache;
        __Array aComponents = new __Array();
        // The SQL text comes from the factory's Query property, with no parameters. Every row
        // becomes a ZoneType.
        oQuery = new SQLQuery(this.oProject.Connection, oComponentCacheFactory.Query, __Usual._NIL, false);
        while (!oQuery.EOF)
        {
            oComponentCache = (ZoneType)oComponentCacheFactory.Create(oQuery, this.oProject);
            aComponents.AAdd(oComponentCache);
            oQuery.Skip(1);
        }
        oQuery.Close();
        aRet = aComponents;
        return aRet;
    }
    /// <summary>
    /// The standard-room pickers differ only in the flags and list types given to the dialog. Each
    /// returns 0 when the dialog result is 0. Otherwise it returns the selected row's ID column
    /// converted with Val, which callers treat as a room id and test against 0 for cancel.
    /// </summary>
    public virtual int SelectStandardRoom()
    {
        StandardRoomSelectorDialog oDlg = new StandardRoomSelectorDialog(this.oProject.ShellWindow, this.oProject, false, true, null, false, false);
        oDlg.ListView.Show();
        oDlg.Show(3);
        if (oDlg.Result == 0)
            return 0;
        Vulcan.VO.ListViewItem r = oDlg.GetSelectedItem;
        int ret = (int)Functions.Val((string)r.GetText(new Symbol("ID")));
        return ret;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual int SelectStandardRoomSurfaceTreatmentTemplate(params Vulcan.__Usual[] args)
    {
        StandardRoomSelectorDialog oDlg = new StandardRoomSelectorDialog(this.oProject.ShellWindow, this.oProject, true, true, null, false, true);
        oDlg.ListView.Show();
        oDlg.Show(3);
        if (oDlg.Result == 0)
            return 0;
        Vulcan.VO.ListViewItem r = oDlg.GetSelectedItem;
        int ret = (int)Functions.Val((string)r.GetText(new Symbol("ID")));
        return ret;
    }

    public virtual RfpViewFilter LastUsedRfpViewFilter
    {
        get { return this.oLastUsedRfpViewFilter; }
        set
        {
            // The setter does nothing when given the same instance, or a filter with the same
            // ViewType as the current one. Otherwise it stores the value and saves its ViewType as
            // the project preference, or an empty string for null. LoadLastUsedRfpViewFilter reads
            // that preference back.
            if (ReferenceEquals(oLastUsedRfpViewFilter, value))
                return;
            if (oLastUsedRfpViewFilter != null && value != null && oLastUsedRfpViewFilter.ViewType == value.ViewType)
                return;
            this.oLastUsedRfpViewFilter = value;
            if (value == null)
                this.oProject.WriteRegistryProjectPreference("LastUsedRfpViewFilter", "");
            else
                this.oProject.WriteRegistryProjectPreference("LastUsedRfpViewFilter", value.ViewType);
        }
    }
    public virtual __Array LevelNames
    {
        get
        {
            // Builds a new VO array from the room function structure names on every read.
            return Library.Functions.StringArray2VoArray(RoomLevel.GetRoomFunctionStructureNames(this.oProject));
        }
    }

    public virtual void LoadRfpViewFilter()
    {
        SQLQuery oQuery;
        oQuery = new SQLQuery(this.oProject.Connection,
                "SELECT type FROM rfp_view_type WHERE default_type is true", __Usual._NIL, false);
        // A default filter is built only when exactly one view type is flagged as default. With
        // none or several, oDefaultRfpView stays as it was.
        if (oQuery.Success && oQuery.RowCount == 1)
        {
            this.oDefaultRfpView = new RfpViewFilter(this.oProject);
            this.oDefaultRfpView.SetViewType((string)oQuery.FieldGet(1));
        }

        oQuery.Close();
        return;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual int SelectStandardRoomRFPTemplate(params Vulcan.__Usual[] args)
    {
        StandardRoomSelectorDialog oDlg = new StandardRoomSelectorDialog(this.oProject.ShellWindow, this.oProject, true, true, null, true, false);
        oDlg.ListView.Show();
        oDlg.Show(3);
        if (oDlg.Result == 0)
            return 0;
        Vulcan.VO.ListViewItem r = oDlg.GetSelectedItem;
        int ret = (int)Functions.Val((string)r.GetText(new Symbol("ID")));
        return ret;
    }

    public virtual __Array RoomInputArray(Vulcan.__Usual uRoom)
    {
        __Array/*a */ a = null;
        // UsualType 5 is a Vulcan array, which is returned as given without checking its elements.
        // A ROOM object is wrapped into a one-element array. Anything else returns null.
        if (Functions.UsualType(uRoom) == 5 /*ARRAY_ARAY*/)
        {
            a = (__Array)uRoom;
        }
        else if (Functions.IsInstanceOf(__Usual.ToObject(uRoom), "ROOM"))
        {
            a = new __Array();
            a.AAdd(uRoom);
        }
        return a;
    }

    public virtual int SelectStandardRoomEquipmentTemplate(EquipmentListType/*@*/ oListType)
    {
        // The list type is passed to the dialog as a one-element list. The rest follows
        // SelectStandardRoom.
        List<EquipmentListType> v = new List<EquipmentListType>();
        v.Add(oListType);
        StandardRoomSelectorDialog oDlg = new StandardRoomSelectorDialog(this.oProject.ShellWindow, this.oProject, true, true, v, false, false);
        oDlg.ListView.Show();
        oDlg.Show(3);
        if (oDlg.Result == 0)
            return 0;
        Vulcan.VO.ListViewItem r = oDlg.GetSelectedItem;
        int ret = (int)Functions.Val((string)r.GetText(new Symbol("ID")));
        return ret;
    }

    public void ShowQuantityLog(AbstractRoom/*oRoom*/ oRoom, EquipmentListType/*@*/ oListType)
    {
        if (oRoom == null || oListType == null)
        {
            return;
        }

        string cType = "ENUM_LOG_VIEW_TYPE_ROOM";
        if (Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            cType = "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM";
        }

        // The subtype is the equipment subtype name followed by the list type's Id, so a list type
        // with Id 7 gives "ENUM_LOG_VIEW_SUB_TYPE_EQUIPMENT7".
        LogViewWindowItem/*oLog*/ oLog = new LogViewWindowItem(this.oProject.ShellWindow, this.oProject, cType, oRoom, "ENUM_LOG_VIEW_SUB_TYPE_EQUIPMENT" + oListType.Id);
        oLog.Show();
        return;
    }

    public void ShowRoomSurfaceTreatmentLog(AbstractRoom/*oRoom*/ oRoom)
    {
        if (oRoom == null)
            return;
        string/*c*/ cType = "ENUM_LOG_VIEW_TYPE_ROOM";
        if (Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            cType = "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM";
        }
        LogViewWindowItem o = new LogViewWindowItem(this.oProject.ShellWindow, this.oProject, cType, oRoom, "ENUM_LOG_VIEW_SUB_TYPE_RST");
        o.Show();

        return;
    }

    /// <summary>
    /// Marks the rooms not marked yet as expired (delete_room: the room stays, shown as marked, and
    /// UnmarkRooms reactivates it), after a confirmation naming the room or the count as
    /// UnmarkRooms asks it. Needs room rights 2 or better (above 2 nothing is deleted); no reason
    /// text is asked (the callers give none). True when rooms were marked.
    /// </summary>
    public virtual bool MarkRooms(__Array aRooms)
    {
        if (Functions.Empty(aRooms) || this.oProject.User.RoomRights > 2)
            return false;
        List<Room> oRoomsToMark = new List<Room>();
        uint n = Functions.ALen(aRooms);
        for (uint i = 1; i <= n; i++)
        {
            // Elements that are not Room are dropped by the as cast, and rooms already marked are
            // left out.
            Room oRoom = __Usual.ToObject(aRooms.__GetElement((int)i - 1)) as Room;
            if (oRoom != null && !oRoom.IsMarked)
                oRoomsToMark.Add(oRoom);
        }
        if (oRoomsToMark.Count == 0)
            return false;
        // One room is named by function number and name. Several are counted, for example the
        // LANG_DELETE text, then 3, then the LANG_ROOMS text and a question mark.
        String cConfirmMessage = oRoomsToMark.Count == 1
            ? String.Format("{0} {1} - {2}?", Language.GetLang("LANG_DELETE"), oRoomsToMark[0].RoomFunctionNumber, oRoomsToMark[0].Name)
            : String.Format("{0} {1} {2}?", Language.GetLang("LANG_DELETE"), oRoomsToMark.Count, Language.GetLang("LANG_ROOMS"));
        if (!Library.Functions.YesNoWarningBox(Language.GetLang("LANG_DELETE_ROOM"), cConfirmMessage, this.oProject.ShellWindow))
            return false;
        // The empty string is passed to Mark for every room after one confirmation.
        foreach (Room oRoom in oRoomsToMark)
            oRoom.Mark("");
        return true;
    }

    public virtual void UnmarkRooms(__Array aRooms)
    {
        if (Functions.Empty(aRooms))
            return;

        // Only RoomRights 1 or lower may reactivate. Other users return with no message.
        if (this.oProject.User.RoomRights <= 1)
        {
            List<Room> oMarkedRoomsToUnmark = new List<Room>();
            uint n = Functions.ALen(aRooms);
            Room oRoom;
            for (uint i = 1; i <= n; i++)
            {
                // The direct cast assumes every element is a Room, unlike MarkRooms, which filters
                // with as.
                oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
                if (oRoom.IsMarked)
                {
                    oMarkedRoomsToUnmark.Add(oRoom);
                }
            }
            String cConfirmMessage = "";
            // The confirmation is shown even when none of the rooms is marked. It then counts 0
            // rooms, and a Yes unmarks nothing.
            if (oMarkedRoomsToUnmark.Count == 1)
            {
                oRoom = (Room)(oMarkedRoomsToUnmark[0]);
                cConfirmMessage = String.Format("{0} {1} - {2}?", Language.GetLang("LANG_CONFIRM_REACTIVATION"), oRoom.RoomFunctionNumber, oRoom.Name);
            }
            else
            {
                cConfirmMessage = String.Format("{0} {1} {2}?", Language.GetLang("LANG_CONFIRM_REACTIVATION"), oMarkedRoomsToUnmark.Count, Language.GetLang("LANG_ROOMS"));
            }
            if (Library.Functions.YesNoWarningBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_REACTIVATE_ROOM"), cConfirmMessage,this.oProject.ShellWindow))
            {
                foreach (Room oMarkedRoom in oMarkedRoomsToUnmark)
                {
                    oRoom = oMarkedRoom;
                    oRoom.Unmark();
                }
            }
        }
    }

    /// <summary>
    /// One-argument codeblock used as the AScan predicate in LoadLastUsedRfpViewFilter. Eval
    /// compares the scanned element with the stored filter name and yields true on a match.
    /// </summary>
    private sealed class RfpViewFilterNameBlock : Codeblock
    {
        private readonly string cViewFilterName;

        internal RfpViewFilterNameBlock(string cName) : base(1)
        {
            this.cViewFilterName = cName;
        }

        public override __Usual Eval(params __Usual[] args)
        {
            // _BlockArg(args, 0) is the element AScan passes in. The comparison is done between
            // __Usual values and the outcome is wrapped back into a __Usual.
            return (__Usual)(Codeblock._BlockArg(args, 0) == (__Usual)this.cViewFilterName);
        }
    }
}
