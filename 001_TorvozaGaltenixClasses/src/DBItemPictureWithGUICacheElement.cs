/*
 * Saves a picture row together with the flag, group and group-element numbers that tie it to one
 * element of a dynamic GUI cache. _SaveImage first takes a new id from the table's sequence and
 * then inserts the row. The table and item column come from _cTable and _cItemAtt, which
 * subclasses set in their constructors. CacheElementNo and the GroupElementCache setter read and
 * write the same three numbers that the insert stores.
 */
using System.Linq;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class DBItemPictureWithGUICacheElement : DBItemPicture
	{
	    /// <summary>
	    /// The three numbers start as "" and are only changed by the constructor, the setter and
	    /// subclasses, so the insert and CacheElementNo see "" rather than an unset value.
	    /// </summary>
	    protected string              cFlagNo         = "";
	    protected string              cGroupNo        = "";
	    protected string              cGroupElementNo = "";

	    public DBItemPictureWithGUICacheElement(Project oProject, int nID, string cTime, string cUser, string cNote, int nPosition, string cFlagNo, string cGroupNo, string cGroupElementNo) : base(oProject, nID, cTime, cUser, cNote, nPosition)
		{
			// Any argument the runtime's Empty check treats as empty is stored as "".
			this.cFlagNo         = !VulcanRTFuncs.Functions.Empty(cFlagNo)         ? cFlagNo         : "";
			this.cGroupNo        = !VulcanRTFuncs.Functions.Empty(cGroupNo)        ? cGroupNo        : "";
			this.cGroupElementNo = !VulcanRTFuncs.Functions.Empty(cGroupElementNo) ? cGroupElementNo : "";
		}
	
		public override bool _SaveImage(byte[] oFile, Vulcan.__Usual uItemID)
		{
			// The sequence name is the table name plus "_id_seq"; for
			// "function_program_project_image" that is "function_program_project_image_id_seq".
			SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new Vulcan.__Array(new Vulcan.__Usual[] { string.Concat(_cTable, "_id_seq") }), false);
			if (oQuery.Success)
			{
				// The id is read before the insert because the INSERT needs it as its first
				// parameter.
				uID = oQuery.FieldGet(1);
				oQuery.Close();
				// The eight values bind in column order: id, item id, image bytes, position, note,
				// flag_no, group_no and group_element_no. The second array runs parallel to them,
				// one flag per parameter, and marks only the last three.
				oQuery = new SQLQuery(oProject.Connection, "INSERT INTO " + _cTable + " (id," + _cItemAtt + ", " + _cImageAtt + ", position, note, flag_no, group_no, group_element_no) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
					new Vulcan.__Array(new Vulcan.__Usual[] { uID, uItemID, new Vulcan.__Usual(oFile), nPosition, cNote, cFlagNo, cGroupNo, cGroupElementNo }),
					new Vulcan.__Array(new Vulcan.__Usual[] { false, false, false, false, false, true, true, true }));
				if (oQuery.Success)
				{
					oQuery.Close();
					return true;
				}
			}

			// Reached when either query fails; oQuery is then whichever query ran last.
			oQuery.Close();
			return false;
		}
	
		/// <summary>
		/// The three parts are joined with no separator, so flag "A", group "01" and element "3"
		/// give "A013".
		/// </summary>
		public virtual string CacheElementNo { get { return cFlagNo + cGroupNo + cGroupElementNo; }}

		public virtual GroupElementCache GroupElementCache {
			// Write-only: null clears all three numbers, and any other element copies them through
			// value.Group.Flag.
			set {
				if (value == null) {
					cGroupElementNo = cGroupNo = cFlagNo = "";
				} else {
					cFlagNo         = value.Group.Flag.FlagNo;
					cGroupNo        = value.Group.GroupNo;
					cGroupElementNo = value.GroupElementNo;
				}
			}
		}
	}
}
