/*
 * Points the element note at function_program_project_element_note. The owner column is project_no
 * and its value is the project's Number, read once when the note is built.
 */
namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class FunctionProgramProjectElementNote : FunctionProgramElementNote
	{
	    public FunctionProgramProjectElementNote(int nId, Project oProject, string cFlagNo, string cGroupNo, string cGroupElementNo) : base(nId, oProject, cFlagNo, cGroupNo, cGroupElementNo)
		{
			cNoteTable            = "function_program_project_element_note";
			cRoomLevelIdAttribute = "project_no";
			aRoomLevelIdParams    = new Vulcan.__Array(new Vulcan.__Usual[] { this.oProject.Number });
	    }
	}
}
