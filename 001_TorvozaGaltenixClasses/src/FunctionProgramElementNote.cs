/*
 * Keeps a text note attached to one flag, group and group-element triple and to an owner row.
 * Subclasses pick the owner through the table in cNoteTable, the key column in
 * cRoomLevelIdAttribute and the key value in aRoomLevelIdParams. Load fills the object from a
 * query row. The Note setter records edits, and an empty note counts as a deletion. Save then
 * issues an INSERT, a DELETE, an UPDATE or nothing, according to lNew, lDeleted and lHasChanged,
 * checked in that order.
 */
using System.Linq;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class FunctionProgramElementNote : DBRecord
	{
	    /// <summary>
	    /// A single-element array holding the owner key. Save puts it in front of the insert
	    /// parameters so that it binds to the cRoomLevelIdAttribute column, which is listed first.
	    /// </summary>
	    protected  Vulcan.__Array aRoomLevelIdParams;
	    public virtual string    CacheElementNo { get {  return cFlagNo + cGroupNo + cGroupElementNo; } }
	
	    protected  string        cNote                 = "";
	    protected  string        cFlagNo               = "";
	    protected  string        cGroupNo              = "";
	    protected  string        cGroupElementNo       = "";
	    protected  string        cNoteTable            = "";
	    protected  string        cRoomLevelIdAttribute = "";

	    public FunctionProgramElementNote(int    nId, Project oProject, string  cFlagNo, string  cGroupNo, string  cGroupElementNo) : base(nId, oProject)
		{
			this.cFlagNo         = cFlagNo;
			this.cGroupNo        = cGroupNo;
			this.cGroupElementNo = cGroupElementNo;
		}
	
		public override bool Load(SQLQuery oQuery)
		{
			nID                = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("id"));
			// The owner key is read from the column named by cRoomLevelIdAttribute, so a subclass
			// must set that name before Load runs.
			aRoomLevelIdParams = new Vulcan.__Array(new Vulcan.__Usual[] { oQuery.FieldGetByName(cRoomLevelIdAttribute) });
			cNote              = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("note"));
			cFlagNo            = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("flag_no"));
			cGroupNo           = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("group_no"));
			cGroupElementNo    = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("group_element_no"));
			return true;
		}
	
		public virtual string Note {
			get { return cNote; }
	
			set {
				// Assigning the current value changes nothing. Setting "" marks the note deleted,
				// and setting any non-empty text clears that mark again.
				if (value != cNote) {
					cNote = value;
					lHasChanged = true;
					lDeleted = VulcanRTFuncs.Functions.Empty(cNote);
				}
			}
		}
	
		public override bool Save()
		{
			// lNew is checked first, so a note that was never stored never sends a DELETE or an
			// UPDATE.
			if (lNew) {
				// A new note that is empty writes nothing and still counts as saved.
				if (VulcanRTFuncs.Functions.Empty(cNote)) {
					lDeleted = true;
					return true;  // We have worked on our own
				}

				SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new Vulcan.__Array(new Vulcan.__Usual[] { string.Concat(cNoteTable, "_id_seq") }));
				if (!oQuery.Success) {
					oQuery.Close();
					return false;
				}
				nID = (int)oQuery.FieldGet(1);
				oQuery.Close();

				// Parameters: owner key first, then id, note, flag_no, group_no and
				// group_element_no.
				oQuery = new SQLQuery(oProject.Connection, "INSERT INTO " + cNoteTable + "(" + cRoomLevelIdAttribute + ", id, note, flag_no, group_no, group_element_no) VALUES (?,?,?,?,?,?)", global::Library.Functions.ArrayMerge(aRoomLevelIdParams, new Vulcan.__Array(new Vulcan.__Usual[] { nID, cNote, cFlagNo, cGroupNo, cGroupElementNo })), false);
				if (!oQuery.Success) {
					oQuery.Close();
					return false;
				}
				oQuery.Close();
				lNew = false;
				lDeleted = false;
			} else if (lDeleted) {
				SQLQuery oQuery = new SQLQuery(oProject.Connection, "DELETE FROM " + cNoteTable + " WHERE id = ?", new Vulcan.__Array(new Vulcan.__Usual[] { nID }), false);
				if (!oQuery.Success) {
					oQuery.Close();
					return false;
				}
				oQuery.Close();
				lNew        = true;
				lDeleted    = false;
				lHasChanged = false;
			} else if (lHasChanged) {
				// Only the note text is updated; the flag, group and element numbers stay as
				// stored.
				SQLQuery oQuery = new SQLQuery(oProject.Connection, "UPDATE " + cNoteTable + " SET note=? WHERE id=?", new Vulcan.__Array(new Vulcan.__Usual[] { cNote, nID }), false);
				if (!oQuery.Success) {
					oQuery.Close();
					return false;
				}
				oQuery.Close();
				lHasChanged = false;
			}

			// Also reached when nothing was pending.
			return true;
		}
	}
}
