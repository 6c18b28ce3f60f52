/*
 * Follows the same loop as the component variant but builds folder file objects. Every row from
 * the query's current position to EOF becomes one entry in aRet, with no read-only or icon
 * handling.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Classes;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GetTdbFilesForFolderManager : GetTdbFilesForItemManager
{
	public GetTdbFilesForFolderManager(DBItem oContainingItem, Project oProject) : base(oContainingItem, oProject)
	{
	}

	public override void _BuildFileRecords(SQLQuery oQuery, __Array aRet, FileServiceManager oFSM) {
		
		while (! oQuery.EOF) {
			TdbFolderFile oNewFile = new TdbFolderFile(oQuery.FieldGetByName("fileid"), new __Usual((object)oContainingItem), new __Usual((object)oProject)) ;
			
			oNewFile.Load(oQuery) ;
			oNewFile.FileServiceManager = oFSM ;
		
			VulcanRTFuncs.Functions.AAdd(aRet, new __Usual((object)oNewFile)) ;
			oQuery.Skip(1) ;
		}
	}
}
