/*
 * Coordinates three panes: room names, descriptions of the selected name, and rooms where a name
 * occurs. Selecting a name calls RoomNameChanged, which fills the occurrence pane and, for name
 * records, hands the record to the description pane. EditRoomNames takes rooms selected in the
 * occurrence pane and stamps them with a name and description picked in a dialog. It records a
 * description that is new for that name, then reloads and reselects the name pane. OnTabKey moves
 * focus cyclically between the three panes.
 */
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;

public partial class RoomNameEditorViewWindow : FixedSplitWindow
{
    protected Project oProject;
    protected RoomNameListEditorWindowName oNameList;
    protected RoomNameListEditorWindowDesc oDescList;
    protected RoomNameOccurrenceListWindow oRoomList;

    public virtual void EditRoomNames(params __Usual[] args)
    {
        __Array rooms, possibleDescriptions;
        RoomNameRecordName oRoomNameRec;

        string name = "", description = "";

        rooms = oRoomList.GetSelectedRooms();

        var dwSelRoomCount = rooms.ALen();

        // With nothing selected no dialog is shown.
        if (dwSelRoomCount == 0)
        {
            return;
        }

        var selectDialog = new SelectRoomNameDialog(this, oProject, rooms);
        selectDialog.Show(3);

        // Only a dialog result of 1 applies changes. Any other result leaves the rooms untouched.
        if (selectDialog.Result == 1)
        {
            name = selectDialog.SelectedName;
            description = selectDialog.SelectedDescription;

            for (uint win = 1; win <= dwSelRoomCount; win++)
            {
                var oRoom = (Room)__Usual.ToObject(rooms[(int)win - 1]);
                oRoom.Name = name;
             
                oRoom.Description = description;
                // Saving stops at the first room that fails. Rooms after it keep their old values,
                // but the description step below still runs.
                if (!oRoom.Save()) break;
            }

            // Add the description to the name if it is not known yet.
            if (!VulcanRTFuncs.Functions.Empty(description))
            {
                oRoomNameRec = (RoomNameRecordName)oNameList.GetNameRecord(name);

                possibleDescriptions = oProject.RoomPreferencesManager.PossibleDescriptions(name);

                // A description record is created when the name has no record yet, or when the
                // description is not among the name's known descriptions. AScanExact returning 0
                // means no exact match. The selected room count is passed with the new record.
                if (oRoomNameRec.Empty() || (possibleDescriptions.AScanExact(description) == 0) ) 
                {    // Add description.
                    RoomNameRecordDesc oNewDesc = new RoomNameRecordDesc(oProject, description, "", dwSelRoomCount);
                    oNewDesc.Name = name;
                    oNewDesc.Save();
                }
            }

            oNameList.RefreshListView();

            // The record is looked up again after RefreshListView, so the selection uses the entry
            // currently in the list.
            oRoomNameRec = (RoomNameRecordName)oNameList.GetNameRecord(name);
            oNameList.SelectDbRecord(oRoomNameRec);
        }
    }
    public virtual __Usual OnTabKey(params __Usual[] args)
    {
        __Usual result = __Usual._NIL;
        __Usual oWin = default(__Usual);
        __Usual lNext = default(__Usual);
        if (args?.Length > 0)
        {
            oWin = args[0];
            if (args.Length > 1)
            {
                lNext = args[1];
            }
        }

        __Array controls = new __Array(oNameList, oDescList, oRoomList);// where oNameList, oDescList and oRoomList is window objects.

        // Finds the pane that sent the key and moves focus to its neighbour, wrapping at both
        // ends. With three panes, next from pane 3 goes to pane 1 and previous from pane 1 goes to
        // pane 3. A sender not in the list changes nothing.
        for (int i = 1, end = (int)controls.ALen(); i <= end; i++)
        {
            if (oWin == controls[i])
            {
                int setFocusTo;
                if (lNext)
                {
                    setFocusTo = (i == end) ? 1 : i + 1;
                }
                else
                {
                    setFocusTo = (i == 1) ? end : i - 1;
                }
                ((Window)__Usual.ToObject(controls[setFocusTo])).SetFocus();
                break;
            }
        }
        return result;
    }
    public virtual void RoomNameChanged(RoomNameRecordCommon oName, bool lForce)
    {
        // An empty record is ignored unless lForce is set. A forced empty record clears the
        // occurrence pane.
        if (oName.Empty() && !lForce)
        {
            return;
        }

        // The Pointer is set before the panes change and set to another value after either branch.
        Pointer = new Pointer(5);

        if (oName.Empty())
        {	// no Room Names  exist  
            oRoomList.Items = new __Array();
            Pointer = new Pointer(6);
        }
        else
        {
            // Only name records are passed to the description pane. Any other record just supplies
            // its occurrences.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oName), "ROOMNAMERECORDNAME"))
            {
                oDescList.NameRec = (RoomNameRecordName)oName;
            }
            oRoomList.Items = oName.Occurrences;
            Pointer = new Pointer(6);
        }
    }
    public virtual void RefreshDescriptions()
    {
        oDescList.RefreshListView();
    }
}
