/*
 * Acts as the root node of a project's room-level tree and stands in for the project itself. It
 * takes its name, number and file service from the Project passed in, and it neither loads nor
 * saves a row of its own. Its child type and context menu come from the first entry of the room
 * manager's LevelNames array. Notes, files and images are read from SQL tables filtered by the
 * project number, walking each query with Skip(1) until EOF and then closing it. Remove deletes
 * all top-level room levels through a database function, but only after an admin check and a
 * confirmation.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomLevelTopItem : AbstractRoomLevel
	{
		// Constructors
		public RoomLevelTopItem(int nId, string cName, Project oProject) : base(nId, cName, oProject)
		{
			// Load reads nothing for this item, so the inherited color field gets a fixed value
			// here.
			this.cColor = "#FFFFFFFF";
		}

		// Properties
		override public string ChildType
		{
			get
			{
				string _ReturnValue;
				// LevelNames is read late-bound from the room manager. The first name, lowercased,
				// becomes the child type, so {"Building","Floor"} gives "building". An empty array
				// gives "".
				Vulcan.__Array tmpaLevelNames = (Vulcan.__Array)VulcanRTFuncs.Functions.IVarGet(oProject.RoomManager, "LevelNames");
				if (VulcanRTFuncs.Functions.ALen(tmpaLevelNames) != 0) {
					_ReturnValue = (VulcanRTFuncs.Functions.Lower((string)tmpaLevelNames.__GetElement(0)));
				}
				else {
					_ReturnValue = ("");
				}
				return _ReturnValue;
			}

		}
		/// <summary>
		/// There is no row behind this item, so saving always reports false.
		/// </summary>
		override public bool Save()
		{
			bool _ReturnValue = (false);
			return _ReturnValue;
		}

		/// <summary>
		/// Number is the project's number, and GetFiles uses it as the project_id parameter.
		/// </summary>
		virtual public string  Number
		{
			get
			{
				string _ReturnValue = (this.oProject.Number);
				return _ReturnValue;
			}

		}

		override public global::Library.Interface.il_IfcObject IfcObject
		{
			set
			{
				// Only the setter is overridden, and it always throws, so code that assigns an IFC
				// object must not target this item.
				throw new NotSupportedException("Not allowed to assign IfcObject to a RoomLevelTopItem");
			}

		}


		override public Vulcan.__Array ContextMenuAIDs
		{
			get
			{
				Vulcan.__Array _ReturnValue;
				Vulcan.__Array aContext = new Vulcan.__Array(new Vulcan.__Usual[0]);
				Vulcan.__Array tmpaLevelNames = (Vulcan.__Array)VulcanRTFuncs.Functions.IVarGet(oProject.RoomManager, "LevelNames");
				if (VulcanRTFuncs.Functions.ALen(tmpaLevelNames) != 0) {
					// Each menu entry is a three-element array: an ID, a localized caption and
					// true. The "new" caption appends the lowercased first level name, e.g. "New
					// building".
					VulcanRTFuncs.Functions.AAdd(aContext, new Vulcan.__Array(new Vulcan.__Usual[]{1032, (Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW"))+" "+VulcanRTFuncs.Functions.Lower((string)tmpaLevelNames.__GetElement(0)), true}));
					VulcanRTFuncs.Functions.AAdd(aContext, new Vulcan.__Array(new Vulcan.__Usual[]{1352, (Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_ALL")), true}));
				}
				else {
					// With no levels defined, the menu stays empty and the user sees an
					// information box each time this property is read.
					global::Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_LEVELS_DEFINED"), Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"), null);
				}
				_ReturnValue = (aContext);
				return _ReturnValue;
			}

		}
		override public string TypeText
		{
			get
			{
				string _ReturnValue = (Torvoza.Galtenix.Language.Language.GetLang("LANG_PROJECT"));
				return _ReturnValue;
			}

		}

		override public DBItemPicture  NewImageObject
		{
			get
			{
				// Returns a blank project picture with id 0 and empty text fields.
				DBItemPicture _ReturnValue = (new FunctionProgramProjectPicture(this.oProject, 0, "", "", "", 0, "", "", ""));
				return _ReturnValue;
			}

		}
		override public string  StrId
		{
			get
			{
				// The ID is the prefix followed directly by the project number, e.g. Number "12"
				// gives "RoomRootItem12".
				string _ReturnValue = ("RoomRootItem" + this.oProject.Number);
				return _ReturnValue;
			}

		}
		override public string  Label
		{
			get
			{
				string _ReturnValue = (this.cName);
				return _ReturnValue;
			}

		}


		/// <summary>
		/// Nothing is read from the query, and the result is always false.
		/// </summary>
		override public bool Load(SQLQuery oQuery)
		{
			bool _ReturnValue = (false);
			return _ReturnValue;
		}


		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		override public FileRecord NewFile(params Vulcan.__Usual[] _par)
		{
			FileServiceManager tmpoFSM = this.oProject.FileServiceManager;
			FileRecord _ReturnValue;
			// An id of 0 marks a file not yet stored, and this item and the project are passed as
			// its owners.
			var aFileParams = new Vulcan.__Usual[] {0, Vulcan.__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject)};
			ProjectFile oFile = new ProjectFile(aFileParams);
			oFile.FileServiceManager = tmpoFSM;
			_ReturnValue = (oFile);
			return _ReturnValue;
		}




		override public string  Name
		{
			get
			{
				string _ReturnValue = (this.oProject.Name);
				return _ReturnValue;
			}

		}


		sealed override public Vulcan.__Array GetAllFunctionProgramElementNotes()
		{
			Vulcan.__Array _ReturnValue;
			SQLQuery tmpoQuery;
			// Notes come back ordered by flag, group and element. Each note is built from its id
			// and keys, and then Load fills the rest from the same row. A failed query returns
			// null, while no rows returns an empty array.
			if ((tmpoQuery = new SQLQuery(oProject.Connection, "SELECT * FROM function_program_project_element_note WHERE project_no = ? ORDER BY flag_no, group_no, group_element_no", new Vulcan.__Array(new Vulcan.__Usual[]{this.oProject.Number}), false)).Success) {
				Vulcan.__Array aNotes = new Vulcan.__Array(new Vulcan.__Usual[0]);
				FunctionProgramProjectElementNote oNote;
				while (!tmpoQuery.EOF) {
					oNote = new FunctionProgramProjectElementNote(tmpoQuery.FieldGetIntByName("id"), this.oProject, tmpoQuery.FieldGetStringByName("flag_no"), tmpoQuery.FieldGetStringByName("group_no"), tmpoQuery.FieldGetStringByName("group_element_no"));
					oNote.Load(tmpoQuery);
					VulcanRTFuncs.Functions.AAdd(aNotes, Vulcan.__Usual.op_Implicit(oNote));
					tmpoQuery.Skip(1);
				}
				tmpoQuery.Close();
				_ReturnValue = (aNotes);
			}
			else {
				_ReturnValue = (null);
			}
			return _ReturnValue;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		override public Vulcan.__Array GetFiles(params Vulcan.__Usual[] _par)
		{
			FileServiceManager tmpoFSM = this.oProject.FileServiceManager;
			Vulcan.__Array _ReturnValue;
			ProjectFile oNew;
			Vulcan.__Array aFiles = new Vulcan.__Array(new Vulcan.__Usual[0]);
			SQLQuery oQuery;
			// The LEFT JOIN on users keeps files whose uploader has no user row. On failure the
			// query is closed and null is returned.
			if (!(oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM project_file JOIN project_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE project_id = ? ORDER BY document_name", new Vulcan.__Array(new Vulcan.__Usual[]{this.Number}), false)).Success) {
				oQuery.Close();
				_ReturnValue = (null);
			}
			else {
				while (!oQuery.EOF) {
					var aFileParams = new Vulcan.__Usual[] {oQuery.FieldGetIntByName("fileid"), Vulcan.__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject)};
					(oNew = new ProjectFile(aFileParams)).Load(oQuery);
					oNew.FileServiceManager = tmpoFSM;
					VulcanRTFuncs.Functions.AAdd(aFiles, Vulcan.__Usual.op_Implicit(oNew));
					oQuery.Skip(1);
				}
				oQuery.Close();
				_ReturnValue = (aFiles);
			}
			return _ReturnValue;
		}

		sealed override public FunctionProgramElementNote NewFunctionProgramElementNote(GroupElementCache oNoteForGEC)
		{
			FunctionProgramElementNote _ReturnValue;
			// A null cache is logged and yields null, so callers must check the result.
			if (oNoteForGEC == null) {
				global::Library.Functions.DebugOutput("ERROR - Unable to create note for empty group element cache!");
				_ReturnValue = (null);
			}
			else {
				// The note's keys come from the cache's flag, group and element numbers, with id 0
				// for a new note.
				_ReturnValue = (new FunctionProgramProjectElementNote(0, this.oProject, oNoteForGEC.Group.Flag.FlagNo, oNoteForGEC.Group.GroupNo, oNoteForGEC.GroupElementNo));
			}
			return _ReturnValue;
		}


		override public bool Remove()
		{
			bool _ReturnValue = (false);
			// The && short-circuits, so users whose AdmRights is not exactly 1 never see the
			// confirmation. delete_room_level is called once for each root row of the project
			// (parent IS NULL). The result is true only when that query succeeds.
			if ((oProject.User.AdmRights == 1) && (global::Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_ALL_LEVELS"), null))) {
				SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT delete_room_level(id) FROM room_function_structure WHERE project_id=? AND parent IS NULL", new Vulcan.__Array(new Vulcan.__Usual[]{this.oProject.Number}), false);
				if (oQuery.Success) {
					oQuery.Close();
					_ReturnValue = (true);
				}
			}
			return _ReturnValue;
		}

		sealed override protected Vulcan.__Array GetImages(bool lAssignedToGroupElement, GroupElementCache oLimitToGroupElementCache)
		{
			Vulcan.__Array _ReturnValue;
			Vulcan.__Array aImages = new Vulcan.__Array(new Vulcan.__Usual[0]);
			SQLQuery oQuery;
			FunctionProgramProjectPicture oPicture;
			FunctionProgramDiagramPicture oDiagramPicture;
			string cSQL = "";
			Vulcan.__Array aParams;
			string cNoteText = "";
			// aParams is assigned inline, so the array handed to GetImagesQuery is the same one
			// passed to the query.
			cSQL = GetImagesQuery("function_program_project_image", "project_no = ? ", (aParams = new Vulcan.__Array(new Vulcan.__Usual[]{this.oProject.Number})), lAssignedToGroupElement, oLimitToGroupElementCache);
			if (!(oQuery = new SQLQuery(oProject.Connection, cSQL, aParams, false)).Success) {
				oQuery.Close();
				_ReturnValue = (null);
			}
			else {
				while (!oQuery.EOF) {
					oPicture = new FunctionProgramProjectPicture(this.oProject, oQuery.FieldGetIntByName("id"), global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("time")), oQuery.FieldGetStringByName("full_name"), oQuery.FieldGetStringByName("note"), oQuery.FieldGetIntByName("position"), oQuery.FieldGetStringByName("flag_no"), oQuery.FieldGetStringByName("group_no"), oQuery.FieldGetStringByName("group_element_no"));
					VulcanRTFuncs.Functions.AAdd(aImages, Vulcan.__Usual.op_Implicit(oPicture));
					oQuery.Skip(1);
				}
				oQuery.Close();
				// Diagrams are appended after the project images, and only when the result is not
				// limited to one group element.
				if (oLimitToGroupElementCache == null) {
					cSQL = "SELECT id, name, description FROM diagram WHERE project_id=?";
					if (!(oQuery = new SQLQuery(oProject.Connection, cSQL, (aParams = new Vulcan.__Array(new Vulcan.__Usual[]{this.oProject.Number})), false)).Success) {
						oQuery.Close();
						// A failed diagram query returns null for the whole call, discarding the
						// project images already collected.
						return null;
					}
					while (!oQuery.EOF) {
						cNoteText = (oQuery.FieldGetStringByName("description"));
						// An empty description gives an empty note. Otherwise the note becomes
						// "name - description", e.g. "Plan A - ground floor".
						if (VulcanRTFuncs.Functions.Empty(cNoteText)) {
							cNoteText = "";
						}
						else {
							cNoteText = oQuery.FieldGetStringByName("name")+" - "+cNoteText;
						}
						// Diagrams have no stored time, so the default DateTime is formatted
						// instead. The user name is empty and the position is 0.
						oDiagramPicture = new FunctionProgramDiagramPicture(this.oProject, oQuery.FieldGetIntByName("id"), global::Library.Functions.FormatDateTimeString(default(DateTime)), "", cNoteText, 0);
						VulcanRTFuncs.Functions.AAdd(aImages, Vulcan.__Usual.op_Implicit(oDiagramPicture));
						oQuery.Skip(1);
					}
					oQuery.Close();
				}
				_ReturnValue = (aImages);
			}
			return _ReturnValue;
		}

	}

}
