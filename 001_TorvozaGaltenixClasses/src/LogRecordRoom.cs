/*
 * Log record that also builds the Room its row refers to, from the row's "room" column.
 */
using Vulcan;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordRoom : LogRecordNew
    {
    	protected Room oRoom;
    	
    	
    	override public bool Load(SQLQuery oQuery)
		{
			base.Load(oQuery);
			
			// Built from the same query row after the common fields are loaded; Load returns true
			// whatever the base Load returned.
			oRoom = new Room((int)((cSQLSelect)oQuery).FieldGetByName("room"), oProject, oQuery, true);
			

			return true;
		}
		
		
		

		public LogRecordRoom(int nID, Project oProject, string cTableName, string cLogName) : base(nID, oProject, cTableName, cLogName) { 
		}
		
 		public virtual Room Room
    	{
    		get
    		{
    		    Room res;
    	
    		    res = oRoom;
    		    return res;
    		}
    	}
    }
}
