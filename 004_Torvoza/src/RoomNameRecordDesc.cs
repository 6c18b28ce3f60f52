/*
 * Stores one description allowed under a room name in room_name_description, keyed by cName and
 * the description text in cVal. Save picks one of three paths from the state flags: insert when
 * new, delete when marked deleted, rename when changed. Except after a delete, it then makes the
 * room_drawing_name row for this name and description match cDrawingName. Occurrences lists the
 * rooms that carry this name and description.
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

public partial class RoomNameRecordDesc : RoomNameRecordCommon
{
    public RoomNameRecordDesc(__Usual oProject, string cVal, string cDrawingName, long nNoOccurrences) : base(oProject, cVal, cDrawingName, nNoOccurrences)
    {
    }
    public RoomNameRecordDesc(Project oProject, string cVal, string cDrawingName, long nNoOccurrences) : base(oProject, cVal, cDrawingName, nNoOccurrences)
    {
    }
    public override __Array Occurrences
    {
        get
        {
            return _getOccurrences(cName, cVal);
        }
    }
    public override bool Save()
    {
        bool lReturn = false;
        SQLQuery oQuery;
        // The result reflects only the insert, delete or rename step. The drawing-name statements
        // below never change it, and when no flag is set it stays false.
        if (lNew)
        {
            oQuery = new SQLQuery(oProject.Connection,
                                  "INSERT INTO room_name_description(name, description) VALUES(?,?)",
                                  new __Array(cName, cVal),
                                  false
                                  );
            lReturn = oQuery.Success;
            oQuery.Close();
            
            lHasChanged = false;
            lNew = false;
            
            
        }
        else if (lDeleted) 
        {
            // Deleting returns straight away, so the drawing-name step is skipped for removed
            // descriptions.
            oQuery = new SQLQuery(oProject.Connection, "DELETE FROM room_name_description WHERE name = ? AND description = ?", new __Array(cName, cVal), false);
            lReturn = oQuery.Success;
            oQuery.Close();

            if(lReturn)
            {
                // Rooms still pointing at the removed description have it cleared, but only after
                // the description row itself was deleted.
                oQuery = new SQLQuery(oProject.Connection, "UPDATE room SET description = NULL WHERE name = ? AND description = ?", new __Array(cName, cVal), false);
                lReturn = oQuery.Success;
                oQuery.Close();
            }
            

            return lReturn;
            

            
        }
        else if(lHasChanged)
        {
            // cOrgVal is the key as last saved. Renaming 'Office' to 'Office A' updates the
            // description row and every room WHERE description = 'Office'. Afterwards cOrgVal
            // becomes 'Office A', ready for the next rename.
            oQuery = new SQLQuery(oProject.Connection, "UPDATE room_name_description SET description =? WHERE name = ? AND description = ?", new __Array(cVal, cName, cOrgVal), false);
            lReturn = oQuery.Success;
            oQuery.Close();

            if(lReturn)
            {
                oQuery = new SQLQuery(oProject.Connection, "UPDATE room SET description = ? WHERE name = ? AND description = ?", new __Array(cVal, cName, cOrgVal), false);
                lReturn = oQuery.Success;
                oQuery.Close();
            }

            cOrgVal = cVal;
            lHasChanged = false;
        }

        //Drawing Name
        oQuery = new SQLQuery(oProject.Connection, "SELECT room_drawing_name FROM room_drawing_name WHERE name = ? AND description = ?", new __Array(cName, cVal));
        if(!oQuery.Success)
        {
            oQuery.Close();
            return false;
        }
        

        // An existing row is deleted when the drawing name is empty, updated when it differs, and
        // otherwise left as it is. A missing row is inserted only when there is a drawing name.
        if(oQuery.RowCount > 0) //exists
        {
            if(Functions.Empty(cDrawingName))
            {
                oQuery.Close();
                //delete
                oQuery = new SQLQuery(oProject.Connection, "DELETE FROM room_drawing_name WHERE name = ? AND description = ?", new __Array(cName, cVal));
                oQuery.Close();
            }
            else if(!Library.Functions.StrEquals(cDrawingName, Library.Functions.FromDBToString(oQuery.FieldGet(1))))
            {
                oQuery.Close();
                //update
                oQuery = new SQLQuery(oProject.Connection, "UPDATE room_drawing_name SET drawing_name=? WHERE name = ? AND description = ?", new __Array(cDrawingName, cName, cVal));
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
                oQuery = new SQLQuery(oProject.Connection, "INSERT INTO room_drawing_name (drawing_name, name, description) VALUES (?,?,?)", new __Array(cDrawingName, cName, cVal));
                oQuery.Close();
            }
        }
        
        

        return lReturn;
    }
}
