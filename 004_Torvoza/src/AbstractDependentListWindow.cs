/*
 * Builds a window's item list from the rows of a SQL query. FillListView walks the query from its
 * current position to EOF. For each row that CanSeeEquipmentType accepts, it creates a Room, sets
 * its project name and appends it to Items. For the same row it appends GetExtraDataFor's result
 * to aExtraColData, so both arrays grow in step. Subclasses are expected to replace ChangeRoom,
 * GetExtraDataFor, CanSeeEquipmentType and AddAdditionalColumns.
 */
using System.Windows;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Library;

public class AbstractDependentListWindow : RoomItemListWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public AbstractDependentListWindow(params __Usual[] a) : base(a)
    {
    }

    /// <summary>
    /// The base version only shows an error box saying subclasses must override it.
    /// </summary>
    public virtual void ChangeRoom(StandardRoom oRoom)
    {
        Library.Functions.ErrorMsgBox("", "AbstractDependentListWindow:ChangeRoom() Must be overwritten by subclasses", this);
		return;
    }

    /// <summary>
    /// Whatever this returns, including null, is appended to aExtraColData once per accepted row,
    /// so entry n belongs to the nth room in Items.
    /// </summary>
    public virtual __Array GetExtraDataFor(Torvoza.Galtenix.Classes.Room oRoom, SQLQuery oQuery)
    {
        __Array RetVal = null;
        // this method is intended to be overridden by subclasses
        return RetVal;
    }

    [ClipperCallingConvention(new string[] { "oQueryIn" })]
    public override __Usual FillListView(params __Usual[] a)
    {
        __Usual RetVal;
        SQLQuery oQuery;
		__Array aResultUsual = new __Array(new __Usual[0]);
        __Usual oQueryIn = default(__Usual);
        // With no arguments oQueryIn stays NIL; with one or more, only the first is used.
        switch (a == null ? 0 : a.Length)
        {
            case 0:
                break;
            default:
            case 1:
                oQueryIn = a[0];
                break;
        }
        oQuery = (SQLQuery)__Usual.ToObject(oQueryIn);
        // Cleared on every fill so extra data from an earlier query cannot shift the pairing with
        // the new Items.
        this.aExtraColData = new __Array(new __Usual[0]);
        while (true)
        {
            if (oQuery.EOF)
            {
                break;
            }
			// A rejected row adds nothing to either array, which keeps the two arrays the same
			// length.
			if (CanSeeEquipmentType(oQuery)) {
                Torvoza.Galtenix.Classes.Room oRoom = new Room((int)oQuery.FieldGetByName("id"), this.oProject, oQuery, true);
                // The query must supply "id" and "project_name" columns for every accepted row.
                oRoom.ProjectName = Library.Functions.FromDBToString(oQuery.FieldGetByName("project_name"));
				VulcanRTFuncs.Functions.AAdd(aExtraColData, this.GetExtraDataFor(oRoom, oQuery));
				VulcanRTFuncs.Functions.AAdd(aResultUsual, oRoom);
			}

            // Runs for rejected rows too; without it the loop would never reach EOF.
            oQuery.Skip(1);
        }
        // Items is replaced as a whole, not merged with earlier contents.
        this.Items = aResultUsual;
        RetVal = __Usual._NIL;
        return RetVal;
    }

    /// <summary>
    /// Default accepts every row.
    /// </summary>
    public virtual __Usual CanSeeEquipmentType(SQLQuery oQuery)
    {
        __Usual RetVal;

		RetVal = true;
		return RetVal;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void AddAdditionalColumns(params __Usual[] nil)
    {
        // this method is intended to be overwritten by subclasses
        return;
    }
}
