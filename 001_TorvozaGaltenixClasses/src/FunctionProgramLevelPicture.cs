/*
 * Stores function-structure level pictures in function_program_function_structure_image, keyed by
 * level_id. _GetItemId returns the ID of the item set through ItemToGetIdFor when one is set, and
 * otherwise the ID of the item passed in.
 */
namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class FunctionProgramLevelPicture : DBItemPictureWithGUICacheElement
	{
	    protected DBItem           oItemToGetIdFor;

	    public override Vulcan.__Usual _GetItemId(DBItem oItem)
		{
			return oItemToGetIdFor != null ? oItemToGetIdFor.ID : oItem.ID;
		}

	    public FunctionProgramLevelPicture(Project oProject, int nID, string cTime, string cUser, string cNote, int nPosition, string cFlagNo, string cGroupNo, string cGroupElementNo) : base(oProject, nID, cTime, cUser, cNote, nPosition, cFlagNo, cGroupNo, cGroupElementNo)
		{
			_cTable   = "function_program_function_structure_image";
			_cItemAtt = "level_id";
		}
	
		public virtual DBItem ItemToGetIdFor { set { oItemToGetIdFor = value; } }
	}
}
