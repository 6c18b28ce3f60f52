/*
 * Runs the room actions of a room list window: assigning rooms to a zone, deleting rooms, creating
 * rooms from IFC spaces, collecting the selected rooms and passing list focus on to the owner.
 * AddRoomToZone is the longest path. It takes rooms from the caller or from a chooser dialog and
 * turns them into an SQL id list. Before acting it asks whether to move rooms that are already
 * mapped to a zone of the same type; it moves those with an SQL update and adds the rest through
 * Zone.AddRoom. Two small codeblock classes serve the Vulcan array functions it uses: one reads a
 * room's id, and one matches a room to the query's current row through a shared holder.
 */
using System;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

    public partial class RoomItemListWindow : RoomListAndTabWindow
    {
        public virtual void AddRoomToZone(Vulcan.__Array aRooms, Zone oZone)
        {
            // The holder lets QueryRowRoomBlock read whichever query is current when AScan
            // evaluates it.
            RoomItemListWindow.RoomQueryHolder oQueryHolder = new RoomItemListWindow.RoomQueryHolder();
            string cIdList = "";
            string cMessage = "";
            string cRoomList = "";

            // With no zone passed in, the method falls back to the zone shown as the current
            // level. It does not guard against oZone still being empty, and the next steps read
            // its name and type.
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oZone)) && VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)this.oCurrentLevel), "ZONE"))
                oZone = (Zone)(object)this.oCurrentLevel;

            if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)aRooms))
            {
                // The four values fill the four placeholders of the filter below, in the same
                // order: zone name, zone type, zone name, zone type.
                Vulcan.__Array aChooseParams = new Vulcan.__Array(new Vulcan.__Usual[] {
                    (Vulcan.__Usual)((DBRecord)oZone).Name,
                    (Vulcan.__Usual)oZone.ZoneTypeName,
                    (Vulcan.__Usual)((DBRecord)oZone).Name,
                    (Vulcan.__Usual)oZone.ZoneTypeName });
                // The filter hides rooms already mapped directly to this zone and type. It also
                // hides rooms whose standard room is mapped to it, when their rfp_type is '2' or
                // '3'.
                RoomChooseDialog roomChooseDialog = new RoomChooseDialog((Vulcan.VO.Window)this.oProject.ShellWindow, this.oProject, true, "r.id NOT IN ((SELECT room FROM zone_room_map m WHERE m.zone=? and m.zone_type=?) UNION ALL (SELECT r.id FROM zone_std_room_map m, room r WHERE m.zone=? and m.zone_type=? AND m.room=r.rfp_standard_room AND (r.rfp_type='2' OR r.rfp_type='3')))", false, aChooseParams);
                roomChooseDialog.Show(new Vulcan.__Usual[] { (Vulcan.__Usual)3 });
                // Any result other than 1 leaves the method without changes.
                if (((Vulcan.VO.DialogWindow)roomChooseDialog).Result != (Vulcan.__Usual)1)
                    return;
                aRooms = roomChooseDialog.ChoosenItems;
            }

            // This covers an empty pick from the dialog as well as an empty array from the caller.
            if (VulcanRTFuncs.Functions.ALen(aRooms) < 1u)
                return;

            // AEvalA replaces each element with the block's result, so it works on a clone. That
            // keeps aRooms holding room objects for AddRoom and AScan. For rooms with ids 10, 11
            // and 12, the clone becomes their three ids, which are joined inside " (" and ")".
            Vulcan.__Array array = VulcanRTFuncs.Functions.AClone(aRooms);
            cIdList = string.Concat(" (", Library.Functions.Array2String2(VulcanRTFuncs.Functions.AEvalA(array, (Vulcan.Codeblock)new RoomItemListWindow.RoomIdBlock())), ")");

            // This finds which of the chosen rooms already have a mapping row for this zone type,
            // together with the zone they are in now.
            oQueryHolder.oQuery = new SQLQuery(this.oProject.Connection,
                string.Concat("SELECT r.id, room_func_no, r.name, zone FROM room r JOIN zone_room_map m ON (r.id=m.room) WHERE r.id IN ", cIdList, " AND zone_type=?"),
                new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oZone.ZoneTypeName }),
                (Vulcan.__Usual)false);

            if (oQueryHolder.oQuery.Success && ((cSQLSelect)oQueryHolder.oQuery).RowCount > 0)
            {
                cRoomList = "";
                // Each row adds one line "func_no - name (zone)" to the warning text. The matching
                // room is also taken out of aRooms, so AddRoom later handles only rooms that have
                // no mapping of this type.
                while (!((cSQLSelect)oQueryHolder.oQuery).EOF)
                {
                    cRoomList = string.Concat(cRoomList, string.Concat(
                        (object)Library.Functions.FromDBToString(((cSQLSelect)oQueryHolder.oQuery).FieldGetByName("room_func_no")),
                        (object)" - ",
                        (object)Library.Functions.FromDBToString(((cSQLSelect)oQueryHolder.oQuery).FieldGetByName("name")),
                        (object)" (",
                        (object)Library.Functions.FromDBToString(((cSQLSelect)oQueryHolder.oQuery).FieldGetByName("zone")),
                        (object)")",
                        (object)"\r\n"));
                    // AScan returns the position of the first room whose ID equals the id of the
                    // current row. ADel and ASize then remove that room, and the array shrinks by
                    // one. With ids 10, 11 and 12, where 11 is already mapped, aRooms ends as 10
                    // and 12.
                    uint nPos = VulcanRTFuncs.Functions.AScan(new Vulcan.__Usual[] { (Vulcan.__Usual)aRooms, (Vulcan.__Usual)(Vulcan.Codeblock)new RoomItemListWindow.QueryRowRoomBlock(oQueryHolder) });
                    VulcanRTFuncs.Functions.ADel(aRooms, nPos);
                    VulcanRTFuncs.Functions.ASize(aRooms, checked(VulcanRTFuncs.Functions.ALen(aRooms) - 1u));
                    ((cSQLSelect)oQueryHolder.oQuery).Skip(1);
                }

                // The placeholders get the count of rooms already mapped, the zone type, the room
                // list and the target zone name.
                cMessage = Library.Functions.StringMergeArray(Torvoza.Galtenix.Language.Language.GetLang("LANG_ZONE_CHANGE_ZONE_SAME_TYPE_WARNING"),
                    new Vulcan.__Array(new Vulcan.__Usual[] {
                        (Vulcan.__Usual)((cSQLSelect)oQueryHolder.oQuery).RowCount,
                        (Vulcan.__Usual)oZone.ZoneTypeName,
                        (Vulcan.__Usual)cRoomList,
                        (Vulcan.__Usual)((DBRecord)oZone).Name }));
                // Answering no cancels the whole call, including the rooms that were not yet
                // mapped.
                if (!Library.Functions.YesNoBox(oZone.ZoneTypeName, cMessage, (Vulcan.VO.Window)this))
                    return;

                ((cSQLSelect)oQueryHolder.oQuery).Close();
                // The update uses the full id list, but only rooms that already have a row for
                // this zone type have rows to change. Those are exactly the rooms listed in the
                // warning, and they are moved to oZone.
                oQueryHolder.oQuery = new SQLQuery(this.oProject.Connection,
                    string.Concat("UPDATE zone_room_map SET zone=? WHERE zone_type=? AND room IN ", cIdList),
                    new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)((DBRecord)oZone).Name, (Vulcan.__Usual)oZone.ZoneTypeName }),
                    (Vulcan.__Usual)false);
            }
            ((cSQLSelect)oQueryHolder.oQuery).Close();

            // The pointer is changed before the room loop and changed back after the list refresh.
            this.Pointer = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Pointer(new Vulcan.__Usual[] { (Vulcan.__Usual)5 }));
            uint nCount = VulcanRTFuncs.Functions.ALen(aRooms);
            for (uint n = 1u; n <= nCount; n = checked(n + 1u))
                oZone.AddRoom((AbstractRoom)(object)Vulcan.__Usual.ToObject(aRooms.__GetElement(checked((int)n - 1))));

            // A zone at the current level is reloaded so the newly added rooms appear; otherwise
            // the room core view is refreshed.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)this.oCurrentLevel), "ZONE"))
                this.Load((DBRecord)this.oCurrentLevel, true);
            else
                this.CurrentRoomCoreChanged(new Vulcan.__Usual[0]);
            this.Pointer = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Pointer(new Vulcan.__Usual[] { (Vulcan.__Usual)6 }));
        }

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
        public virtual void HideRoomCoreTab(params Vulcan.__Usual[] args)
        {
            // Nothing happens without a tab window or while lShowRoomCore is off.
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)this.oTabWindow)) || !this.lShowRoomCore)
                return;
            this._SwitchRoomCoreTab(this.oTabWindow.SelectedTab, (Vulcan.__Array)null);
        }

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
        public virtual void ReconnectIfc(params Vulcan.__Usual[] args)
        {
            // The view flag is passed in inverted.
            this.ConnectAndShowIfcData(!this.ShowIfcDataView);
        }

        /// <summary>
        /// Builds a room array from the selected records. Rooms count directly, and when
        /// lOnlyWithoutSpace is set, only those without an IfcSpace count. An IfcSpace adds its
        /// linked room only when the flag is off and the link is set. Results are not deduplicated,
        /// so selecting a room together with its space gives that room twice.
        /// </summary>
        public virtual Vulcan.__Array _DoGetSelectedRooms(bool lOnlyWithoutSpace)
        {
            Vulcan.__Array aSelected = this.GetSelectedDBRecords(new Vulcan.__Usual[0]);
            uint nCount = VulcanRTFuncs.Functions.ALen(aSelected);
            Vulcan.__Array aResult = new Vulcan.__Array(new Vulcan.__Usual[0]);
            for (uint index = 1u; index <= nCount; index = checked(index + 1u))
            {
                DBRecord dbRecord = (DBRecord)(object)Vulcan.__Usual.ToObject(aSelected.__GetElement(checked((int)index - 1)));
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)dbRecord), "ROOM"))
                {
                    Room room = (Room)(object)dbRecord;
                    if (!lOnlyWithoutSpace || VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)room.IfcSpace)))
                        VulcanRTFuncs.Functions.AAdd(aResult, Vulcan.__Usual.op_Implicit((object)dbRecord));
                }
                else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)dbRecord), "IFCSPACE"))
                {
                    IfcSpace ifcSpace = (IfcSpace)(object)dbRecord;
                    if (!lOnlyWithoutSpace && !VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)ifcSpace.Room)))
                        VulcanRTFuncs.Functions.AAdd(aResult, Vulcan.__Usual.op_Implicit((object)ifcSpace.Room));
                }
            }
            return aResult;
        }

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
        public virtual void DeleteRoom(params Vulcan.__Usual[] args)
        {
            Vulcan.__Array selectedRooms = this.GetSelectedRooms(new Vulcan.__Usual[0]);
            uint nCount = VulcanRTFuncs.Functions.ALen(selectedRooms);
            // An empty selection or a declined confirmation ends the call before anything is
            // deleted.
            if (nCount == 0u || !Library.Functions.YesNoWarningBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_ROOM"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE_ROOM"), (Vulcan.VO.Window)this))
                return;
            for (uint index = 1u; index <= nCount; index = checked(index + 1u))
            {
                Room room = (Room)(object)Vulcan.__Usual.ToObject(selectedRooms.__GetElement(checked((int)index - 1)));
                room.Delete();
                // Only rooms that report IsDeleted are removed from the list; rooms whose deletion
                // failed stay listed.
                if (((DBRecord)room).IsDeleted)
                    ((DBRecordListWindowCommon)this)._UpdateItem((DBRecord)room, new Vulcan.__Symbol("REMOVE"));
            }
        }

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
        public virtual void IfcCreateRoomFromSpace(params Vulcan.__Usual[] args)
        {
            RoomTreeDialog roomTreeDialog = new RoomTreeDialog(new Vulcan.__Usual[] {
                Vulcan.__Usual.op_Implicit((object)this),
                Vulcan.__Usual.op_Implicit((object)this.oProject),
                (Vulcan.__Usual)false });
            ((Vulcan.VO.DialogWindow)roomTreeDialog).Show(new Vulcan.__Usual[] { (Vulcan.__Usual)3 });
            // The call stops if the dialog is not confirmed with 1, if no level was picked, or if
            // the first pick is the top item. Only the first selected level is used.
            if (((Vulcan.VO.DialogWindow)roomTreeDialog).Result != (Vulcan.__Usual)1
                || VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)roomTreeDialog.SelectedLevels)
                || VulcanRTFuncs.Functions.IsInstanceOf((object)Vulcan.__Usual.ToObject(roomTreeDialog.SelectedLevels.__GetElement(0)), "ROOMLEVELTOPITEM"))
                return;

            RoomLevel roomLevel = (RoomLevel)(object)Vulcan.__Usual.ToObject(roomTreeDialog.SelectedLevels.__GetElement(0));
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)roomLevel)))
                return;

            Torvoza.Galtenix.ProjectLibrary.IFC.IFCRoomWriter ifcRoomWriter = new Torvoza.Galtenix.ProjectLibrary.IFC.IFCRoomWriter(this.oProject);
            Vulcan.__Array aSelected = this.GetSelectedDBRecords(new Vulcan.__Usual[0]);
            uint nCount = VulcanRTFuncs.Functions.ALen(aSelected);
            ProgressBarDialog progressBarDialog = new ProgressBarDialog(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit((object)this) });
            // The range spans every selected record, not just the spaces, because non-space
            // records also advance the bar.
            progressBarDialog.Range = new Vulcan.VO.Range(new Vulcan.__Usual[] { (Vulcan.__Usual)0, (Vulcan.__Usual)nCount });
            ((Vulcan.VO.DialogWindow)progressBarDialog).Show(new Vulcan.__Usual[] { (Vulcan.__Usual)3 });
            VulcanVOGUIClasses.Functions.ApplicationExec(new Vulcan.__Usual[] { (Vulcan.__Usual)1 });

            for (uint index = 1u; index <= nCount; index = checked(index + 1u))
            {
                if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(aSelected.__GetElement(checked((int)index - 1)), "IFCSPACE"))
                {
                    progressBarDialog.AdvanceAndProgress("");
                    continue;
                }
                IfcSpace ifcSpace = (IfcSpace)(object)Vulcan.__Usual.ToObject(aSelected.__GetElement(checked((int)index - 1)));
                // If a room cannot be created, the loop stops. Spaces processed so far keep their
                // rooms, and the refresh and dialog close still run.
                Room room = Room.Create(roomLevel);
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)room)))
                    break;
                // Links the new room to its IFC space through the writer. The line after it shows
                // the room's function number and name in the progress dialog.
                ifcRoomWriter.LinkSpaceAndRoom(ifcSpace, room, true, true, true);
                ((ProgressBarDialog)progressBarDialog).AppendProgress(string.Concat(((AbstractRoom)room).RoomFunctionNumber, " - ", room.Name));
                progressBarDialog.Position = checked(index + 1u);
            }

            this.CurrentRoomCoreChanged(new Vulcan.__Usual[0]);
            ((Vulcan.VO.DialogWindow)progressBarDialog).EndDialog(new Vulcan.__Usual[] { (Vulcan.__Usual)1 });
        }

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oTreeView", "oFocusChangeEvent"})]
        public virtual Vulcan.__Usual ListViewFocusChanged(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual oFocusChangeEvent = default(Vulcan.__Usual);
            // The event is the second argument; if it is missing, the handler does nothing and
            // returns NIL.
            if (args != null && args.Length > 1)
                oFocusChangeEvent = args[1];

            if (!VulcanRTFuncs.Functions.Empty(oFocusChangeEvent) && Vulcan.__Usual.op_Implicit(VulcanRTFuncs.Functions.IVarGet((object)Vulcan.__Usual.ToObject(oFocusChangeEvent), "GotFocus")))
            {
                // The owner is told only when it has a CHILDGOTFOCUS method. It receives the #LIST
                // symbol and the currently selected record.
                if (!VulcanRTFuncs.Functions.Empty(this.Owner) && VulcanRTFuncs.Functions.IsMethod((object)Vulcan.__Usual.ToObject(this.Owner), "CHILDGOTFOCUS"))
                {
                    Vulcan.__Usual[] arr = new Vulcan.__Usual[4] {
                        this.Owner,
                        (Vulcan.__Usual)new Vulcan.__Symbol("CHILDGOTFOCUS"),
                        (Vulcan.__Usual)new Vulcan.__Symbol("LIST"),
                        Vulcan.__Usual.op_Implicit((object)this.GetSelectedDBRecord(new Vulcan.__Usual[0])) };
                    VulcanRTFuncs.Functions.Send(arr);
                }
            }
            return Vulcan.__Usual._NIL;
        }

        // The holder of the query AddRoomToZone's room search block reads, and its two blocks:
        // RoomIdBlock gives a room's id, QueryRowRoomBlock finds the room of the query's row.
        internal sealed class RoomQueryHolder
        {
            /// <summary>
            /// AddRoomToZone replaces this query (select, then update), and the block reads the
            /// field at evaluation time, not at construction.
            /// </summary>
            public SQLQuery oQuery;
        }

        internal sealed class RoomIdBlock : Vulcan.Codeblock
        {
            internal RoomIdBlock() : base(1)
            {
            }

            public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
            {
                // Returns the ID instance variable of the block's first argument, which is a room
                // in AddRoomToZone.
                return VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(Vulcan.Codeblock._BlockArg(args, 0)), "ID");
            }
        }

        internal sealed class QueryRowRoomBlock : Vulcan.Codeblock
        {
            private readonly RoomQueryHolder oHolder;

            internal QueryRowRoomBlock(RoomQueryHolder oHolder) : base(1)
            {
                this.oHolder = oHolder;
            }

            public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
            {
                // The result is true when the room's ID equals the id column of the row the query
                // is on, so the match follows the query as it skips.
                return (Vulcan.__Usual)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(Vulcan.Codeblock._BlockArg(args, 0)), "ID") == oHolder.oQuery.FieldGetByName("id"));
            }
        }
    }
