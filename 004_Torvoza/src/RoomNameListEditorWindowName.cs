/*
 * Lists every room name of the project and lets the user add or edit names. RefreshListView loads
 * each name with its drawing name, room count, description count and count of near-duplicate names
 * into aItems, and then lets the base class draw them. Add saves a new or given record and adds it
 * to the list only if the save succeeds. Clicking a row passes the selected record to
 * oViewWin.RoomNameChanged.
 */
using System.Linq;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows.Forms;
using VulcanRTFuncs;
using Library;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;

public partial class RoomNameListEditorWindowName : RoomNameListEditorWindowCommon
{
    public virtual void AddMenuCommand()
    {
        Add(null);
    }
    /// <summary>
    /// A null record starts a new name from _GetName: its first element is the name and its second
    /// the drawing name, with zero rooms and zero descriptions. A cancelled or empty prompt returns
    /// without saving. A successful save invalidates the project's cached names and descriptions
    /// before the row is added.
    /// </summary>
    public override void Add(DBRecord oRecord)
    {
        RoomNameRecordName oResult;
        if(VulcanRTFuncs.Functions.Empty(new __Usual(oRecord)))
        {
            __Array oNames = _GetName("","");
            if(VulcanRTFuncs.Functions.Empty(oNames) || VulcanRTFuncs.Functions.Empty(oNames[0]))
            {
                return;
            }
            oResult = new RoomNameRecordName(new __Usual(oProject), (string)oNames[0], (string)oNames[1], 0);
            oResult.NoDescs = 0;
                        
        }
        else
        {
            oResult = (RoomNameRecordName)oRecord;
        }

        if(oResult.Save())
        {
            oProject.RoomPreferencesManager.InvalidateRoomNamesAndDescriptions();
            base.Add(oResult);
        }
    }

    public override void RefreshListView(params __Usual[] a)
    {

        SQLQuery oQuery;
        __Array aItems = new __Array();

        // no_simular counts the other names that are equal after trimming and lowercasing but not
        // identical. For example, ' Office' and 'office' each count the other, giving 1. Only
        // name-level drawing names (description IS NULL) are joined.
        oQuery = new SQLQuery(oProject.Connection,
                "SELECT n.name, rd.drawing_name "
                + ", count(r.id) as no_occurrences"
                + ", (select count(*) "
                    + "FROM room_name_description "
                    + "WHERE name=n.name) as no_descs"
                + ", (select count(*) from room_name n2"
                    + " where lower(trim(both from n.name)) = lower(trim(both from n2.name)) and n.name<>n2.name)"
                    + " AS no_simular"
                + " FROM room_name n"
                + " LEFT JOIN room r using (name)"
                + " LEFT JOIN room_drawing_name rd ON(n.name=rd.name AND rd.description IS NULL)"
                + " GROUP BY 1,2"
                + " ORDER BY 1,2"

                );
        if(!oQuery.Success)
        {
            oQuery.Close();
            return;
        }
        
        while(!oQuery.EOF)
        {
            RoomNameRecordName oItem = new RoomNameRecordName(
                    oProject
                    , Library.Functions.FromDBToString(oQuery.FieldGetByName("name"))
                    , Library.Functions.FromDBToString(oQuery.FieldGetByName("drawing_name"))
                    , Library.Functions.FromDBToInt(oQuery.FieldGetByName("no_occurrences"))
                    );
            oItem.NoDescs = Library.Functions.FromDBToInt(oQuery.FieldGetByName("no_descs"));
            oItem.NoSimular = Library.Functions.FromDBToInt(oQuery.FieldGetByName("no_simular"));
            oItem.IsNew = false;
            VulcanRTFuncs.Functions.AAdd(aItems, oItem);
            oQuery.Skip(1);
        }
        oQuery.Close();


        this.aItems = aItems;


        base.RefreshListView();
        
        
    }

    public virtual void Edit(params __Usual[] a)
    {
        _DoEdit(true);
        oViewWin.RefreshDescriptions();
    }
    
    public override __Usual ListViewMouseButtonDown(params __Usual[] a)
    {
        
        __Usual oReturn, oListViewMouseEvent = __Usual._NIL;
        if(a != null && a.Length > 0) oListViewMouseEvent = a[0];

        // The base handler runs first, so the selection reflects the click before the selected
        // record is passed on.
        base.ListViewMouseButtonDown(oListViewMouseEvent);

        oViewWin.RoomNameChanged((RoomNameRecordCommon)this.GetSelectedDBRecord(), true);
        oReturn = __Usual._NIL;
        return oReturn;
    }
}
