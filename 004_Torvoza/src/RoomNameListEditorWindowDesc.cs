/*
 * Shows the descriptions allowed for one room name and lets the user add or edit them. The name
 * arrives through the NameRec setter, which reloads the list. RefreshListView reads each
 * description of that name, with its drawing name and room count, into aItems, and then the base
 * class redraws the list. Add needs the name to be set first. It builds or takes a
 * RoomNameRecordDesc, saves it, and puts it in the list only if the save succeeds.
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

public partial class RoomNameListEditorWindowDesc : RoomNameListEditorWindowCommon
{
    /// <summary>
    /// The room name whose descriptions are listed. While it is empty, RefreshListView clears the
    /// list and Add refuses to run.
    /// </summary>
    protected RoomNameRecordName oNameRec;
    public virtual void AddMenuCommand()
    {
        Add(null);
    }
    /// <summary>
    /// A null record means a new one. _GetName prompts the user; its first element becomes the
    /// description and its second the drawing name. An empty result or an empty first element ends
    /// the method without saving. After a successful save, the project's cached names and
    /// descriptions are invalidated so later lookups see the change.
    /// </summary>
    public override void Add(DBRecord oRecord)
    {
        if(VulcanRTFuncs.Functions.Empty(new __Usual(oNameRec)))
        {
            __Usual[] __params0 = new __Usual[]{"ERROR empty name rec"};
            Library.Functions.DebugOutput(__params0);
            return;
        }

        RoomNameRecordDesc oResult;
        if(VulcanRTFuncs.Functions.Empty(new __Usual(oRecord)))
        {
            __Array oNames = _GetName("","");
            if(VulcanRTFuncs.Functions.Empty(oNames) || VulcanRTFuncs.Functions.Empty(oNames[0]))
            {
                return;
            }
            oResult = new RoomNameRecordDesc(new __Usual(oProject), (string)oNames[0], (string)oNames[1], 0);
            // The new description is stored under the room name currently shown.
            oResult.Name = ((RoomNameRecordCommon)oNameRec).Val;
        }
        else
        {
            oResult = (RoomNameRecordDesc)oRecord;
        }
            

        if(oResult.Save())
        {
            oProject.RoomPreferencesManager.InvalidateRoomNamesAndDescriptions();
            base.Add(oResult);
        }
    }

    public override void RefreshListView(params __Usual[] a)
    {

        __Array aItems = new __Array();

        //Name
        if(!VulcanRTFuncs.Functions.Empty(new __Usual(oNameRec)))
        {
            SQLQuery oQuery = new SQLQuery(oProject.Connection,
                                           "SELECT n.description, rd.drawing_name, count(r.id) as no_occurrences "        
                                           + "FROM room_name_description n "
                                           + "LEFT JOIN room_drawing_name rd USING (name, description) "
                                           + "LEFT JOIN room r using (name, description)"
                                           + "WHERE n.name = ? "
                                           + "GROUP BY 1,2 "
                                           + "ORDER BY 1,2"
                                           ,
                                           new __Array(((RoomNameRecordCommon)oNameRec).Val)
                                           );
            if(!oQuery.Success)
            {
                oQuery.Close();
                return;
            }
            
            while(!oQuery.EOF)
            {
                // The query gives one row per description and drawing-name pair. no_occurrences
                // counts the rooms with this name and description, and is 0 when the LEFT JOIN
                // finds none.
                RoomNameRecordDesc oItem = new RoomNameRecordDesc(
                        oProject
                        , Library.Functions.FromDBToString(oQuery.FieldGetByName("description"))
                        , Library.Functions.FromDBToString(oQuery.FieldGetByName("drawing_name"))
                        , Library.Functions.FromDBToInt(oQuery.FieldGetByName("no_occurrences"))
                        );
                oItem.Name = ((RoomNameRecordCommon)oNameRec).Val;
                oItem.IsNew = false;
                VulcanRTFuncs.Functions.AAdd(aItems, oItem);
                oQuery.Skip(1);
            }
            oQuery.Close();
        }


        this.aItems = aItems;


        base.RefreshListView();
        
        
    }

    public virtual RoomNameRecordName NameRec
    {
        set
        {
            // Assigning the same record again does not trigger a reload.
            if(value != oNameRec)
            {
                oNameRec = value;
                RefreshListView();
            }
        }
    }
    public virtual void Edit(params __Usual[] a)
    {
        _DoEdit(false);
    }
}
