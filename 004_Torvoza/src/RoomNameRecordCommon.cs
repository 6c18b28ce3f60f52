/*
 * Holds one room name or one room description together with its drawing name and room count, and
 * serves as the base for RoomNameRecordName and RoomNameRecordDesc. Val and DrawingName mark the
 * record changed only when the value really differs. cOrgVal keeps the value as constructed or
 * last saved, so a subclass Save can find the old row when renaming. _getOccurrences loads the
 * rooms that use a given name and, optionally, a description; each subclass's Occurrences calls it
 * with its own key. Load and Save here do nothing and return false.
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
using Functions = VulcanRTFuncs.Functions;

public class RoomNameRecordCommon : DBRecord
{
    protected string cVal;
    protected string cOrgVal;
    protected int nNoOccurrences;
    protected string cDrawingName;
    /// <summary>
    /// Unwraps the project from a usual and forwards to the typed constructor.
    /// </summary>
    public RoomNameRecordCommon(__Usual oProject, string cVal, string cDrawingName, long nNoOccurrences) : this((Project)__Usual.ToObject(oProject), cVal, cDrawingName, nNoOccurrences)
    {
    }
    public RoomNameRecordCommon(Project oProject, string cVal, string cDrawingName, long nNoOccurrences) : base(0, oProject)
    {
        this.cVal = cVal;
        this.cOrgVal = cVal;
        this.cDrawingName = cDrawingName;
        this.nNoOccurrences = (int)nNoOccurrences;
    }
    public virtual int NoOccurrences
    {
        get
        {
            return nNoOccurrences;
        }
    }
    

    public override bool Load(SQLQuery oQuery)
    {
        bool lReturn = false;
        return lReturn;
    }
    public override bool Save()
    {
        bool lReturn = false;
        return lReturn;
    }
    /// <summary>
    /// An empty cDesc filters on the name only. Placeholders and parameters grow together. For
    /// example, name 'Office' with description 'North' gives r.name=? AND r.description=? with
    /// parameters ('Office','North'). A failed query returns an empty array, not null.
    /// </summary>
    public virtual __Array _getOccurrences(string cName, string cDesc)
    {
        __Array aReturn;
        SQLQuery oQuery;
        string cSQL = "";
        __Array aRooms = new __Array();
        Room cRoom;
        string cSQLWhere = "";

        cSQLWhere = "r.name=? ";
        __Array oSQLPara = new __Array(cName);

        if(!Functions.Empty(cDesc))
        {
            cSQLWhere += " AND r.description=? ";
            Functions.AAdd(oSQLPara, cDesc);
        }

        cSQL =
"SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists , p.name as project_name FROM room r JOIN room_function_structure fs ON r.level=fs.id JOIN project p ON fs.project_id=p.id WHERE "
+ cSQLWhere
+ "ORDER BY room_func_no"
;
        oQuery = new SQLQuery(oProject.Connection
                            , cSQL
                            , oSQLPara
                            , false
                            );

        if(!oQuery.Success)
        {
            oQuery.Close();
            aReturn = new __Array();
            return aReturn;
        }

        while(!oQuery.EOF)
        {
            // Each Room is built from the current row, and the project name from the joined
            // project table is set on it afterwards.
            cRoom = new Room( (int)oQuery.FieldGetByName("id"), oProject, oQuery, true);

            cRoom.ProjectName = Library.Functions.FromDBToString(oQuery.FieldGetByName("project_name"));
            
            Functions.AAdd(aRooms, cRoom);
            oQuery.Skip(1);
        }
        oQuery.Close();
        aReturn = aRooms;
        return aReturn;
    }
    public virtual string Val
    {
        get
        {
            return cVal;
        }
        set
        {
            // Only a real change sets lHasChanged, so assigning the same text gives Save nothing
            // to rename.
            if(value != cVal)
            {
                lHasChanged = true;
                cVal = value;
            }
        }
    }
    public virtual string DrawingName
    {
        get
        {
            return cDrawingName;
        }
        set
        {
            if(value != cDrawingName)
            {
                lHasChanged = true;
                cDrawingName = value;
            }
        }
    }

    public virtual __Array Occurrences
    {
        // Subclasses override this. The base version writes a debug message and returns an empty
        // array.
        get
        {
            Library.Functions.DebugOutput(new __Usual[]{"ERROR: Must be overwritten"});
            return new __Array();
        }
    }

}
