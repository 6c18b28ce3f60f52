/*
 * Shows a diagram image read from the diagram table as a read-only picture. Save and Delete do
 * nothing and report success, and Editable is false, so the picture is never written back. Only
 * GetBytesFromDb reaches the database.
 */
namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class FunctionProgramDiagramPicture : DBItemPicture
	{
		public FunctionProgramDiagramPicture(Project oProject, int nID, string cTime, string cUser, string cNote, int nPosition) : base(oProject, nID, cTime, cUser, cNote, nPosition)
		{
			this.oProject = oProject;
			// The fields are set again here only when nID is non-empty; with a zero id the values
			// set by the base constructor stay.
			if (!VulcanRTFuncs.Functions.Empty(nID)) {
				uID        = nID;
				this.cUser = cUser;
				this.cTime = cTime;
				this.cNote = cNote;
			}
        }
	
		public override bool Delete(params Vulcan.__Usual[] a) {
			return true;
		}
	
		public override bool Editable { get { return false; } }
	
		public override bool Save() {
			return true;
		}

        protected override byte[] GetBytesFromDb()
		{
			byte[] c = null;
			// Returns null when there is no id, when the query fails or when no diagram row
			// matches.
			if (!VulcanRTFuncs.Functions.Empty(uID)) {
				SQLQuery query = new SQLQuery(oProject.Connection, "SELECT image FROM diagram WHERE id=?", new Vulcan.__Array(new Vulcan.__Usual[] { uID }), false);
				if (query.Success && !query.EOF) {
					c = (byte[])Vulcan.__Usual.ToObject(query.FieldGet(1));
				}
				query.Close();
			}
			return c;
        }
	}
}
