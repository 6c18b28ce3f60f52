/*
 * Turns each row of a file query, from the cursor's current position to EOF, into a component file
 * object. Each object gets the given file service manager and is appended to aRet. Rows from the
 * standard component file map are made read-only and get overlay icon 2.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Classes;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GetTdbFilesForComponentManager : GetTdbFilesForItemManager
{
	public GetTdbFilesForComponentManager(DBItem oContainingItem, Project oProject) : base(oContainingItem, oProject)
	{
	}

	public override void _BuildFileRecords(SQLQuery oQuery, __Array aRet, FileServiceManager oFSM) {
		
		while (! oQuery.EOF) {
			TdbFileComponent oNewFile = new TdbFileComponent(oQuery.FieldGetByName("fileid"), new __Usual((object)oContainingItem), new __Usual((object)oProject)) ;
			
			oNewFile.Load(oQuery) ;
			oNewFile.FileServiceManager = oFSM ;
			
			// if this is a standard file then show a special overlay icon
			if (global::Library.Functions.FromDBToString(oQuery.FieldGetByName("table_name")) == "tdb_standard_component_file_map") {
				oNewFile.ReadOnly 			= true ;
				oNewFile.OverlayIconIndex 	= 2 ;
			}
			
			VulcanRTFuncs.Functions.AAdd(aRet, new __Usual((object)oNewFile)) ;
			// Moving the cursor forward is the only thing that lets the loop reach EOF. Rows
			// already passed before the call are not read.
			oQuery.Skip(1) ;
		}
	}
}
