/*
 * Points the element note at function_program_function_structure_element_note. The owner column is
 * level_id and its value is oRoomLevel.ID, read once here, so oRoomLevel must not be null.
 */
namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class FunctionProgramRoomLevelElementNote : FunctionProgramElementNote
	{
	    public FunctionProgramRoomLevelElementNote(int    nId, Project oProject, string  cFlagNo, string  cGroupNo, string  cGroupElementNo, RoomLevel oRoomLevel) : base(nId, oProject, cFlagNo, cGroupNo, cGroupElementNo)
		{
			cNoteTable            = "function_program_function_structure_element_note";
			cRoomLevelIdAttribute = "level_id";
			aRoomLevelIdParams    = new Vulcan.__Array(new Vulcan.__Usual[] { oRoomLevel.ID });
	    }
	}
}
