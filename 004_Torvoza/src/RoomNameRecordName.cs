/*
 * Stores one room name in room_name, along with its description count and its count of
 * near-duplicate names as filled in by the name list. Save chooses insert, delete or rename from
 * the state flags. Except after a delete, it then brings the name-level room_drawing_name row
 * (description IS NULL) in line with cDrawingName. Occurrences lists every room with this name,
 * whatever its description.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows.Forms;
using VulcanRTFuncs;
using Library;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Functions = VulcanRTFuncs.Functions;

public partial class RoomNameRecordName : RoomNameRecordCommon
{
    public RoomNameRecordName(__Usual oProject, string cVal, string cDrawingName, long nNoOccurrences) : base(oProject, cVal, cDrawingName, nNoOccurrences)
    {
    }
    public RoomNameRecordName(Project oProject, string cVal, string cDrawingName, long nNoOccurrences) : base(oProject, cVal, cDrawingName, nNoOccurrences)
    {
    }
    /// <summary>
    /// Number of descriptions defined under this name. The name list sets it from no_descs, and it
    /// is 0 for a new name.
    /// </summary>
    protected int nNoDescs;
    /// <summary>
    /// Number of other names that match this one after trimming and lowercasing but are not
    /// identical, set from no_simular.
    /// </summary>
    protected int nNoSimular;

    public virtual int NoDescs
    {
        get
        {
            return nNoDescs;
        }
        set
        {
            nNoDescs = value;
        }
    }
    public virtual int NoSimular
    {
        get
        {
            return nNoSimular;
        }
        set
        {
            nNoSimular = value;
        }
    }
    public override __Array Occurrences
    {
        get
        {
            // An empty description makes _getOccurrences filter on the name only.
            return _getOccurrences(cVal,"");
        }
    }
    public override bool Save()
    {
        bool lReturn = false;
        SQLQuery oQuery;
        if (lNew)
        {
            oQuery = new SQLQuery(oProject.Connection,
                                  "INSERT INTO room_name(name) VALUES(?)",
                                  new __Array(cVal),
                                  false
                                  );
            lReturn = oQuery.Success;
            oQuery.Close();

            lHasChanged = false;
            lNew = false;


        }
        else if (lDeleted) 
        {
            // Only the room_name row is deleted here, and the early return skips the drawing-name
            // step.
            oQuery = new SQLQuery(oProject.Connection, "DELETE FROM room_name WHERE name = ?", new __Array(cVal), false);
            lReturn = oQuery.Success;
            oQuery.Close();

            return lReturn;
            
        }
        else if(lHasChanged)
        {
            // cOrgVal holds the name as last saved, so the WHERE clause finds the old row. It then
            // takes the new value, so a second rename starts from there.
            oQuery = new SQLQuery(oProject.Connection, "UPDATE room_name SET name=? WHERE name=?", new __Array(cVal, cOrgVal), false);
            lReturn = oQuery.Success;
            cOrgVal = cVal;
            oQuery.Close();
            lHasChanged = false;
        }

        //Drawing Name
        oQuery = new SQLQuery(oProject.Connection, "SELECT room_drawing_name FROM room_drawing_name WHERE name = ? AND description IS NULL", new __Array(cVal));
        if(!oQuery.Success)
        {
            oQuery.Close();
            return false;
        }
        

        // The result comes only from the insert, delete or rename step. The drawing-name
        // statements do not affect it, and it is false when no flag is set.
        if(oQuery.RowCount > 0) //exists
        {
            if(Functions.Empty(cDrawingName))
            {
                oQuery.Close();
                //delete
                oQuery = new SQLQuery(oProject.Connection, "DELETE FROM room_drawing_name WHERE name = ? AND description IS NULL", new __Array(cVal));
                oQuery.Close();
            }
            else if(!Library.Functions.StrEquals(cDrawingName, Library.Functions.FromDBToString(oQuery.FieldGet(1))))
            {
                oQuery.Close();
                //update
                oQuery = new SQLQuery(oProject.Connection, "UPDATE room_drawing_name SET drawing_name=? WHERE name = ? AND description IS NULL", new __Array(cDrawingName, cVal));
                oQuery.Close();
            }
            else
            {
                oQuery.Close();
            }
        }
        else
        {
            //not exists, enter if anything here
            if(!Functions.Empty(cDrawingName))
            {
                oQuery.Close();
                //insert
                oQuery = new SQLQuery(oProject.Connection, "INSERT INTO room_drawing_name (drawing_name, name) VALUES (?,?)", new __Array(cDrawingName, cVal));
                oQuery.Close();
            }
        }

        return lReturn;
    }
}
