/*
 * Stores project pictures in function_program_project_image with project_no as the item column.
 * _GetItemId ignores the item passed in and always returns this project's Number.
 */
namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class FunctionProgramProjectPicture : DBItemPictureWithGUICacheElement
	{
	    public override Vulcan.__Usual _GetItemId(DBItem oItem)
		{
			return this.oProject.Number;
		}

	    public FunctionProgramProjectPicture(Project oProject, int nID, string cTime, string cUser, string cNote, int nPosition, string cFlagNo, string cGroupNo, string cGroupElementNo) : base(oProject, nID, cTime, cUser, cNote, nPosition, cFlagNo, cGroupNo, cGroupElementNo)
		{
			_cTable   = "function_program_project_image";
			_cItemAtt = "project_no";
		}
	}
}
