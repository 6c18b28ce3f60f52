/*
 * Imports rooms from Excel rows in one of two ways: by creating new rooms under a level tree, or
 * by updating existing rooms found by their function number. A third, abstract dialog collects
 * files from a folder and lets the user pick that folder. The importer reads the room id sequence
 * before import, hands out consecutive ids row by row and writes the sequence back afterwards.
 * Both room dialogs save any dynamic RFP field data through a shared field data manager. After
 * that they run the same SQL step that fills in logical RFP rows for rooms that have data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan.VO;
using Vulcan.Internal;



	/// <summary>
	/// Creates new rooms from spreadsheet rows. Each row names a level path, an optional room count
	/// and the room's attributes.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class RoomExcelImporterDialog : ExcelImporterWithLevelsDialog
	{

	/// <summary>
	/// Set in BuildImportAttributes to the first simple attribute whose symbol is NAME. ImportRow
	/// reads its column to skip rows with an empty name.
	/// </summary>
	protected SimpleImportAttribute oNameAttribute;
	/// <summary>
	/// Created in InitializeAttributes. When it is included in the import, its column gives how
	/// many rooms a row creates.
	/// </summary>
	protected CustomImportAttribute oRoomQuantityAttrib;


	/// <summary>
	/// The caption and messages are taken from the language table. Matched fields are switched on
	/// for this importer.
	/// </summary>
	public RoomExcelImporterDialog( Window oOwner,  Project oProject ) : base( oOwner, oProject )

	{
		lEnableMatchedFields = true;
		this.Caption = (Language.GetLang("LANG_IMPORT_ROOMS_FROM_EXCEL"));
		cErrMsgUnableToAddLevelBecauseHasItems = Language.GetLang("LANG_LEVELS_HAS_ROOMS");
		cNumberOfRowsAffected = (__Usual) (Language.GetLang("LANG_ROOMWASIMPORTED"));
	}

	/// <summary>
	/// Runs an SQL step only when at least one row was affected and dynamic attributes were part of
	/// the import. The result is then combined with the base result and the id sequence write-back.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override bool AfterImport( params __Usual[] _V_a )
	{
		SQLQuery roomDataHouskeepingSQLStatement = null;
		bool success1 = true;
		string sSQL = "";

		if ( this.oLogger.AffectedRows > 0 && this.IncludeDynamicAttributeInImport(  ) )
		{
			// For each logical field f1 that another field f2 names in its disabled_by array
			// (elements 3, 2 and 1 give group_no, group_element_no and field_no), this inserts a
			// true value for every room that has data for f2. NOT EXISTS skips rooms that already
			// have the f1 row, and DISTINCT removes repeated pairs.
			sSQL = (("INSERT INTO rfp_data_room(flag_no, group_no, group_element_no, field_no, "
				) + ("logical_data, room) SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, "
				) + ("f1.field_no, true, d2.room FROM rfp_field f1, rfp_field f2, rfp_data_room d2 "
				) + ("WHERE f1.type='l' AND f1.flag_no=f2.flag_no AND trim(f2.disabled_by[3])=f1.group_no "
				) + ("and trim(f2.disabled_by[2]) = f1.group_element_no and trim(f2.disabled_by[1]) "
				) + ("= f1.field_no AND d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND "
				) + ("d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no AND "
				) + ("NOT EXISTS (select * from rfp_data_room d1 WHERE d1.flag_no=f1.flag_no "
				) + ("and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no "
				) + ("AND d1.field_no=f1.field_no AND d1.room=d2.room)"));
			roomDataHouskeepingSQLStatement = new SQLQuery(this.oProject.Connection, sSQL, (__Array)null);
			success1 = roomDataHouskeepingSQLStatement.Success;
			roomDataHouskeepingSQLStatement.Close();
		}

		// The && chain short-circuits, so if the base AfterImport or the SQL step fails,
		// _SetCurrentId is never called and the room_id_seq sequence is not written back.
		return ( base.AfterImport(  )
			&& success1 && this._SetCurrentId( "room_id_seq") );
	}	// AfterImport

	/// <summary>
	/// Prepares the level tree and the level factory that the rows are placed into. It then loads
	/// the current room id so that ImportRow can assign ids.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override bool BeforeImport( params __Usual[] _V_a )
	{
		RoomManager oRoomManager;

		oRoomManager = ( RoomManager) this.oProject.RoomManager;
		oTopLevel = oRoomManager.BuildLevelTreeSimple(  );

		// An empty level tree leaves no place to put rooms, so the import is refused.
		if ( Functions.Empty(__Usual.op_Implicit((object) oTopLevel)) )
		{
			return false;
		}

		oLevelFactory = new RoomLevelItemSimpleFactory( this.oProject );

		return this._ReadCurrentId( "room_id_seq");
	}	// BeforeImport

	/// <summary>
	/// Marks the NAME attribute as mandatory and sets up the RFP window cache, the field data
	/// manager and the dynamic data label. It returns the custom attributes merged with the room
	/// manager's import attributes.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override __Array BuildImportAttributes( params __Usual[] _V_a )
	{
		__Array allattribs = null;
		RoomManager oRoomManager;
		uint iLen;
		uint iPos;
		SimpleImportAttribute oAttr;

		oRoomManager = ( RoomManager) this.oProject.RoomManager;
		allattribs = oRoomManager.ImportAttribs();

		iLen = Functions.ALen(allattribs);

		// ALen and the loop are 1-based, while __GetElement is 0-based, hence the iPos - 1. The
		// loop stops at the first match, and if no NAME attribute exists oNameAttribute keeps its
		// earlier value.
		for ( iPos = 1; iPos <= iLen; iPos += 1 )
		{
			if ( Functions.IsInstanceOfUsual(allattribs.__GetElement( (int)(iPos - 1) ), "SIMPLEIMPORTATTRIBUTE") )
			{
				oAttr = (SimpleImportAttribute) __Usual.ToObject(allattribs.__GetElement( (int)(iPos - 1) ));
				if ( oAttr.AssignSymbol == new __Symbol("NAME") )
				{
					oNameAttribute = oAttr;
					((ImportAttribute) oNameAttribute).IsMandatory = true;
					break;

				}

			}

		}

		this.oWindowCache = this.oProject.RFPWindowCache;
		this.oFieldDataManager = new RFPFieldDataManager( this.oProject );
		this.cDynDataName = Language.GetLang("LANG_RFP");

		return Library.Functions.ArrayMerge( this.aCustomAttributes, allattribs );
	}	// BuildImportAttributes

	/// <summary>
	/// Tells the shell window that room data changed, whether or not the import was committed.
	/// </summary>
	public override void NotifyImportDone( bool lCommitted )
	{
        __Usual[] _V_aArgs = new __Usual[3];
        _V_aArgs[ 0 ] = __Usual.op_Implicit((object) oProject.ShellWindow);
        _V_aArgs[ 1 ] = (__Usual) new __Symbol("NOTIFY");
        _V_aArgs[ 2 ] = (__Usual) new __Symbol("ROOMCORECHANGED");
        VulcanRTFuncs.Functions.Send(_V_aArgs);
	}

	/// <summary>
	/// Creates the row's rooms under the level read from the row. It returns true after logging a
	/// row-level problem, and false when a save or attribute import fails.
	/// </summary>
	public override bool ImportRow( __Array aRowData, __Array aAttribs )
	{
		ImportRoom oImportRoom;
		bool lDynamicDataAttributesExist = false;
		bool lSaveBeforeDynamicData;
		uint iLen;
		uint i;
		uint iPos;
		ImportAttribute oAttr;
		SaveResult nSaveRes;
		uint iNumRooms;
		LevelItem levelItem = null;

		this.oLogger.CurrentRowAffected = false;

		// _ReadLevels sets oCurrentLevel from the row's level columns. A failure here ends the
		// import with false.
		if ( ! this._ReadLevels( (__Array) aRowData ) )
		{
			this.oLogger.LogErr( "Error reading levels - aborting" );

			return false;
		}

		levelItem = this.oCurrentLevel;

		// A missing level, or one without an ID, skips just this row.
		if ( Functions.Empty(__Usual.op_Implicit((object) levelItem)) || Functions.Empty(((__Usual) (((DBRecord) levelItem).ID))) )
		{
			this.oLogger.LogErr( Language.GetLang("LANG_LEVEL_NOT_FOUND") );

			return true ;
		}

		// Example: with the count column included and holding 3, the row creates three rooms. A
		// value of 0 or below gives 0 and the row is skipped. When the column is not included, one
		// room is created.
		iNumRooms = 0;
		if ( ! this.oRoomQuantityAttrib.IncludeInImport )
		{
			iNumRooms = 1;
		}
		else if ( ( int) Library.Functions.FromExcelToInt(aRowData.__GetElement( (int)(this.oRoomQuantityAttrib.DataColInRow - 1) )) > 0 )
		{
			iNumRooms = ( uint) Library.Functions.FromExcelToInt(aRowData.__GetElement( (int)(this.oRoomQuantityAttrib.DataColInRow - 1) ));
		}
		else
		{
			iNumRooms = 0;
		}

		// Rows with a zero count or an empty name are skipped silently, without a log entry.
		if ( iNumRooms == 0 || Functions.Empty(((__Usual) (Library.Functions.FromExcelToString(aRowData.__GetElement( (int)(this.oNameAttribute.DataColInRow - 1) )))) ))
		{
			return true ;
		}

		// Rooms may only be added to leaf levels.
		if ( levelItem.HasChildren )
		{
			this.oLogger.LogErr( Language.GetLang("LANG_UNABLE_TO_ADD_ITEM_LEVEL_HAS_SUB_LEVELS") );

			return true ;
		}

		// AScan returns the 1-based position of the first DynamicImportAttribute, or 0 when there
		// is none.
		if ( Functions.AScan(((__Usual) (aAttribs)), (__Usual) (Codeblock) new DynamicAttributeBlock()) != 0 )
		{
			lDynamicDataAttributesExist = true;
		}

		// Example: nCurrentId 100 and iNumRooms 3 give rooms 100, 101 and 102, and nCurrentId ends
		// at 103.
		for ( i = 1; i <= iNumRooms; i += 1 )
		{
			oImportRoom = new ImportRoom( this.nCurrentId, this.oProject, ((DBRecord) levelItem).ID );
			// Reset for each room, so each new room is saved once, just before its first dynamic
			// attribute is imported. Attributes listed earlier are therefore already stored in
			// that save.
			lSaveBeforeDynamicData = lDynamicDataAttributesExist;

			if ( lDynamicDataAttributesExist )
			{
				// A room with dynamic data gets its own RFP and becomes the item the field data
				// manager writes to.
				oImportRoom.CreateUniqueRFP(  );
				this.oFieldDataManager.Item = (DBItem) oImportRoom;
			}

			iLen = Functions.ALen(aAttribs);

			for ( iPos = 1; iPos <= iLen; iPos += 1 )
			{
				oAttr = (ImportAttribute) __Usual.ToObject(aAttribs.__GetElement( (int)(iPos - 1) ));

				if ( lSaveBeforeDynamicData && Functions.IsInstanceOfUsual(__Usual.op_Implicit((object) oAttr), "DYNAMICIMPORTATTRIBUTE") )
				{
					lSaveBeforeDynamicData = false;

					if ( ! oImportRoom.Save(  ) )
					{
						this.oLogger.LogErr( Language.GetLang("LANG_ERROR_SAVING_ROOM") );

						return false;
					}

				}

				if ( ! oAttr.ImportData(oImportRoom, aRowData) )
				{
					this.oLogger.LogErrCol( oAttr, Language.GetLang("LANG_ERROR_WHEN_IMPORTING_ATTRIBUTE") );

					return false;
				}

			}

			// Saves again after all attributes, covering the plain attributes imported after the
			// first dynamic one.
			if ( ! oImportRoom.Save(  ) )
			{
				this.oLogger.LogErr( Language.GetLang("LANG_ERROR_SAVING_ROOM") );

				return false;
			}


			// NO_CHANGES is accepted silently. SAVE_SUCCESS marks the row as affected, and any
			// other result aborts the import.
			if ( lDynamicDataAttributesExist )
			{
				nSaveRes = this.oFieldDataManager.SaveOptimized(  );

				if ( nSaveRes == SaveResult.NO_CHANGES )
				{
				}
				else if ( nSaveRes == SaveResult.SAVE_SUCCESS )
				{
					this.oLogger.CurrentRowAffected = true;
				}
				else
				{
					this.oLogger.LogErr( Language.GetLang("LANG_ERROR_SAVING_FIELD") );

					return false;
				}

			}

			this.nCurrentId += 1;

		}

		// Counts every room created from the row, not just one per row.
		this.oLogger.IncreaseAffectedRows( (int) iNumRooms );

		return true ;
	}	// ImportRow

	/// <summary>
	/// Builds the custom attributes: the level columns from the room manager's level names,
	/// followed by the room count attribute.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	protected override void InitializeAttributes( params __Usual[] _V_a )
	{
		RoomManager oRoomManager;

		this.aCustomAttributes = new __Array( new __Usual[0] );

		oRoomManager = ( RoomManager) this.oProject.RoomManager;
		this._AddLevelAttribs( oRoomManager.LevelNames );

		this.oRoomQuantityAttrib = new CustomImportAttribute( Language.GetLang("LANG_COUNT_ROOM"), this.oProject );
		Functions.AAdd(aCustomAttributes, __Usual.op_Implicit((object) oRoomQuantityAttrib));
	}	// InitializeAttributes

	/// <summary>
	/// Predicate for AScan that is true when its single argument is a DynamicImportAttribute.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	private sealed class DynamicAttributeBlock : Codeblock
	{
		internal DynamicAttributeBlock() : base( 1 )
		{
		}

		public override __Usual Eval( params __Usual[] aArgs )
		{
			return (__Usual) Functions.IsInstanceOf(__Usual.ToObject(Codeblock._BlockArg(aArgs, 0)), "DynamicImportAttribute");
		}
	}	// DynamicAttributeBlock
	}	// RoomExcelImporterDialog



	/// <summary>
	/// Updates existing rooms, matching each row by room function number. It can also list the
	/// project rooms that no row matched.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class RoomExcelUpdaterDialog : ExcelUpdaterDialog
	{

	/// <summary>
	/// Mandatory attribute whose column holds the room function number.
	/// </summary>
	protected ImportAttribute oFuncNoAttribute;
	protected GUIElementLogical oCheckForRoomsInDBNotInExcelGE;
	/// <summary>
	/// 1-based column of the function number, copied in BeforeImport.
	/// </summary>
	protected int nFuncNoCol = 0;
	/// <summary>
	/// Rooms already updated in this run, keyed by room ID. It catches duplicate rows, and
	/// AfterImport uses it to find rooms absent from the sheet.
	/// </summary>
	protected Dictionary<int, Room> oRoomHash;


	public RoomExcelUpdaterDialog( Window oOwner,  Project oProject ) : base( oOwner, oProject, true )
	{
		this.Caption = (Language.GetLang("LANG_IMPORT_ROOMCORE"));
		cNumberOfRowsAffected = (__Usual) (Language.GetLang("LANG_ROOMWASUPDATED"));
	}

	/// <summary>
	/// With the check box ticked, logs every active project room whose ID is not in oRoomHash. It
	/// then runs the same logical RFP insert as the importer.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override bool AfterImport( params __Usual[] _V_a )
	{
		SQLQuery referencedSQLStatement = null;
		SQLQuery updateRFPSqlStmt = null;
		bool colHeaderWritten = true;
		string notFoundRoom = "";
		bool success = true;
		string sSQL = "";
		int id;
		
		if ( (bool) this.oCheckForRoomsInDBNotInExcelGE.Value )
		{
			referencedSQLStatement = new SQLQuery(this.oProject.Connection, ("SELECT r.id, r.room_func_no, r.name || COALESCE(', '|| r.description, '') as fullname FROM room "
				) + ("r JOIN room_function_structure f ON (f.id=r.level) WHERE deleted IS FALSE "
				) + ("AND f.project_id=? ORDER BY room_func_no"), new __Array( new __Usual[] { (__Usual) this.oProject.Number } ), (__Usual) false);

			// Stays true until the first unmatched room is logged. That entry carries the heading
			// message, and later rooms are logged alone.
			colHeaderWritten = true;
			// A failed query returns false at once, which skips the SQL insert and the base
			// AfterImport.
			if ( ! referencedSQLStatement.Success )
			{
				referencedSQLStatement.Close();
				return false;
			}
			else
			{
				while ( referencedSQLStatement.EOF == false )
				{
					id = (int) referencedSQLStatement.FieldGetByName("id");
					if ( ! this.oRoomHash.ContainsKey(id) )
					{
						notFoundRoom = Library.Functions.FromDBToString(referencedSQLStatement.FieldGetByName("room_func_no")) + " - " + Library.Functions.FromDBToString(referencedSQLStatement.FieldGetByName("fullname"));
						if (colHeaderWritten)
						{
							oLogger.LogErrNoRow("\r\n" + Language.GetLang("LANG_CHECK_ROOMS_IN_DB_NOT_IN_EXCEL_ERROR_MSG") + "\r\n" + notFoundRoom);
							colHeaderWritten = false;
						}
						else
						{
							oLogger.LogErrNoRow(notFoundRoom);
						}
					} 
					// Advances one record. The loop stops when EOF becomes true.
					referencedSQLStatement.Skip(1);
				}
				referencedSQLStatement.Close();		
			}
		}
		if ( this.oLogger.AffectedRows > 0 && this.IncludeDynamicAttributeInImport() )
		{
			sSQL = (("INSERT INTO rfp_data_room(flag_no, group_no, group_element_no, field_no, "
				) + ("logical_data, room) SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, "
				) + ("f1.field_no, true, d2.room FROM rfp_field f1, rfp_field f2, rfp_data_room d2 "
				) + ("WHERE f1.type='l' AND f1.flag_no=f2.flag_no AND trim(f2.disabled_by[3])=f1.group_no "
				) + ("and trim(f2.disabled_by[2]) = f1.group_element_no and trim(f2.disabled_by[1]) "
				) + ("= f1.field_no AND d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND "
				) + ("d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no AND "
				) + ("NOT EXISTS (select * from rfp_data_room d1 WHERE d1.flag_no=f1.flag_no "
				) + ("and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no "
				) + ("AND d1.field_no=f1.field_no AND d1.room=d2.room)"));
			updateRFPSqlStmt = new SQLQuery(this.oProject.Connection, sSQL, (__Array)null);
			success = updateRFPSqlStmt.Success;
			updateRFPSqlStmt.Close();
		}

		return (base.AfterImport() && success);

	}	// AfterImport

	/// <summary>
	/// Starts a fresh room map. It refuses the import when the function number attribute has no
	/// column, that is when DataColInRow is not above 0.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override bool BeforeImport( params __Usual[] _V_a )
	{
		this.oRoomHash = new Dictionary<int, Room>();

		this.nFuncNoCol = this.oFuncNoAttribute.DataColInRow;

		return (this.nFuncNoCol > 0);
	}	// BeforeImport

	/// <summary>
	/// Sets up the RFP window cache and field data manager, and merges the function number
	/// attribute with the room manager's attributes.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override __Array BuildImportAttributes( params __Usual[] _V_a )
	{
		RoomManager oRoomManager;

		this.oWindowCache = this.oProject.RFPWindowCache;
		this.oFieldDataManager = new RFPFieldDataManager( this.oProject );
		this.cDynDataName = Language.GetLang("LANG_RFP");

		oRoomManager = ( RoomManager) this.oProject.RoomManager;
		return Library.Functions.ArrayMerge( this.aCustomAttributes, oRoomManager.ImportAttribs() );
	}	// BuildImportAttributes

	public override void NotifyImportDone( bool lCommitted )
	{
        __Usual[] _V_aArgs = new __Usual[3];
        _V_aArgs[ 0 ] = __Usual.op_Implicit((object) this.oProject.ShellWindow);
        _V_aArgs[ 1 ] = (__Usual) new __Symbol("NOTIFY");
        _V_aArgs[ 2 ] = (__Usual) new __Symbol("ROOMCORECHANGED");
        VulcanRTFuncs.Functions.Send(_V_aArgs);
	}
	
	/// <summary>
	/// Adds the check box that AfterImport reads to decide whether to list rooms missing from the
	/// sheet.
	/// </summary>
	public override void AddExtraSettings(DynamicGUIDrawer oDrawer)
	{
		oCheckForRoomsInDBNotInExcelGE = new GUIElementLogical();
		oDrawer.Add(new __Usual[] { (__Usual) Language.GetLang("LANG_CHECK_ROOMS_IN_DB_NOT_IN_EXCEL"),
			__Usual.op_Implicit((object) oCheckForRoomsInDBNotInExcelGE)});
	}

	/// <summary>
	/// Updates one room per row. Rows that cannot be matched or used are logged, or for deactivated
	/// rooms warned about, and return true. Save and attribute failures return false.
	/// </summary>
	public override bool ImportRow( __Array aRowData, __Array aAttributes )
	{
		Room oRoom;
		bool lDynamicDataAttributesExist = false;
		bool lRoomHasChanged = false;
		uint iLen;
		uint iPos;
		ImportAttribute oAttr;
		String sRoomFuncNo = "";

		this.oLogger.CurrentRowAffected = false;

		// nFuncNoCol is 1-based, while __GetElement is 0-based.
		sRoomFuncNo = Library.Functions.FromDBToString(aRowData.__GetElement( (int)(this.nFuncNoCol - 1) ));
		
		if( Functions.Empty(sRoomFuncNo))
			return true;
		
		// An empty room shell that LoadFromFuncNo fills in. If no room matches the number, the row
		// is skipped.
		oRoom = new Room(0, this.oProject, null, false);
		
		if( !oRoom.LoadFromFuncNo(sRoomFuncNo))		
		{
			this.oLogger.LogErr(Language.GetLang("LANG_ROOMFUNCNONOTFOUND") + ": " + sRoomFuncNo);
			return true;
		}
		
		if( oRoom.IsMarked )
		{
			this.oLogger.LogWarning(sRoomFuncNo + ": " + Language.GetLang("LANG_ROOM_IS_DEACTIVATED"));
			return true;
		}
		
		// lRoomHasChanged is set only here, so it really means that dynamic data must be saved for
		// this row.
		if ( Functions.AScan(((__Usual) (aAttributes)), (__Usual) (Codeblock) new DynamicAttributeBlock()) != 0 )
		{
			lDynamicDataAttributesExist = true;
			lRoomHasChanged = true;
		}
		
		if (lDynamicDataAttributesExist)
		{
			// RFP type 0 gets a unique RFP created. Type 2 cannot take dynamic updates and the row
			// is skipped. Other types are used as they are.
			if (oRoom.RFPType == 0)
			{
				oRoom.CreateUniqueRFP();
			}
			else if (oRoom.RFPType == 2)
			{
				this.oLogger.LogErr(string.Format(Language.GetLang("LANG_CAN_NOT_UPDATE_STANDARD_RFP_FROM_STANDARD_ROOM"), oRoom.FullName));
				return true;
			}
		}
		// A second row with the same function number is rejected, so each room is updated at most
		// once.
		if(this.oRoomHash.ContainsKey(oRoom.ID))
		{
			this.oLogger.LogErr(sRoomFuncNo + ": " + Language.GetLang("LANG_ROOM_ALREADY_IMPORTED"));
			return true;
		}
		
		this.oRoomHash.Add(oRoom.ID, oRoom);
		iLen = Functions.ALen(aAttributes);
		if (lRoomHasChanged)
		{
			this.oFieldDataManager.Item = (DBItem) oRoom;
		}
		for ( iPos = 1; iPos <= iLen; iPos += 1 )
		{
			oAttr = (ImportAttribute) __Usual.ToObject(aAttributes.__GetElement( (int)(iPos - 1) ));

			// The room is saved once, before its first dynamic attribute. CurrentRowAffected
			// records whether the plain attributes changed it.
			if ( lDynamicDataAttributesExist && Functions.IsInstanceOfUsual(__Usual.op_Implicit((object) oAttr), "DYNAMICIMPORTATTRIBUTE") )
			{
				lDynamicDataAttributesExist = false;
				this.oLogger.CurrentRowAffected = oRoom.HasChanged;

				if ( ! oRoom.Save() )
				{
					this.oLogger.LogErr( Language.GetLang("LANG_ERROR_SAVING_ROOM") );
					return false;
				}
			}
			if ( !oAttr.ImportData(oRoom, aRowData))
			{
				this.oLogger.LogErrCol( oAttr, Language.GetLang("LANG_ERROR_WHEN_IMPORTING_ATTRIBUTE") );
				return false;
			}
		}
		
		// Same handling of SaveOptimized as in the importer: NO_CHANGES is ignored and any result
		// other than SAVE_SUCCESS aborts.
		if ( lRoomHasChanged )
		{
			SaveResult nSaveResult = this.oFieldDataManager.SaveOptimized();

			if ( nSaveResult == SaveResult.NO_CHANGES )
			{
			}
			else if ( nSaveResult == SaveResult.SAVE_SUCCESS )
			{
				this.oLogger.CurrentRowAffected = true;
			}
			else
			{
				this.oLogger.LogErr( Language.GetLang("LANG_ERROR_SAVING_FIELD") );
				return false;
			}
		}

		// Each row adds at most 1. It adds 1 when the room still has unsaved changes, or else when
		// the row was already marked affected.
		if ( oRoom.HasChanged )
		{
			if(!oRoom.Save())
			{
				this.oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_ROOM"));
				return false;
			}
			this.oLogger.IncreaseAffectedRows(1);
		}
		
		else if ( this.oLogger.CurrentRowAffected )
		{
			this.oLogger.IncreaseAffectedRows(1);
		}

		return true;
	}	// ImportRow

	/// <summary>
	/// The function number is the only custom attribute and it is mandatory.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	protected override void InitializeAttributes( params __Usual[] _V_a )
	{
		this.oFuncNoAttribute = new CustomImportAttribute( Language.GetLang("LANG_ROOM_FUNC_NO"), this.oProject );
		this.oFuncNoAttribute.IsMandatory = true;
		this.aCustomAttributes = new __Array( new __Usual[] { __Usual.op_Implicit((object) oFuncNoAttribute) } );
	}	// InitializeAttributes

	/// <summary>
	/// AScan predicate, the same as the importer's: true for a DynamicImportAttribute.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	private sealed class DynamicAttributeBlock : Codeblock
	{
		internal DynamicAttributeBlock() : base( 1 )
		{
		}

		public override __Usual Eval( params __Usual[] aArgs )
		{
			return (__Usual) Functions.IsInstanceOf(__Usual.ToObject(Codeblock._BlockArg(aArgs, 0)), "DynamicImportAttribute");
		}
	}	// DynamicAttributeBlock

	}	// RoomExcelUpdaterDialog

	/// <summary>
	/// Base for dialogs that import a set of files from a folder the user picks.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public abstract class FileImportDialog : DialogWithProgressWindow
	{

	protected  Project oProject;
	protected  GUIElementButton oGEFolderButton;
	protected  GUIElementLogical oGEIncludeSubDirs;

	public FileImportDialog( Window oOwner, Project oProject ) : base( oOwner )
	{
		this.oProject = oProject;
	}
	
	/// <summary>
	/// Appends to aFilesRes the full path of every file under cPath whose upper-cased extension is
	/// found in cFileExtentions. It recurses into subfolders only when lFollowSubDirs is set. An
	/// empty filter accepts every file.
	/// </summary>
	public override void _GetFiles( string cPath, bool lFollowSubDirs, string cFileExtentions, __Array aFilesRes )
	{
		__Array aFiles;
		uint iLen, iPos;
		String sFilePath = "";
		String sUpperExtension = "";

		// A trailing backslash is added so that cPath + name forms a valid path.
		if ( VulcanRTFuncs.Functions.Right(cPath, 1) != @"\" )
		{
			cPath = cPath + @"\";
		}

		aFiles = VulcanRTFuncs.Functions.Directory(cPath,16);
		iLen = VulcanRTFuncs.Functions.ALen(aFiles);

		for ( iPos = 1; iPos <= iLen; iPos += 1 )
		{
			// Column 0 of each entry holds the name. The "." and ".." entries are skipped so the
			// recursion does not loop on the same or parent folder.
			if ( aFiles.__GetElement( new int[]{(int)(iPos - 1), 0} ) == (__Usual) "." || aFiles.__GetElement( new int[] {(int)(iPos - 1), 0} ) == (__Usual) ".." )
			{
				continue;
			}

			sFilePath = (string) ((__Usual) cPath + aFiles.__GetElement( new int[]{(int)(iPos - 1), 0} ));

			// Column 4 holds the attribute string, and "D" marks a folder.
			if ( aFiles.__GetElement( new int[]{(int)(iPos - 1), 4} ) == (__Usual) "D" )
			{
				if ( lFollowSubDirs )
				{
					this._GetFiles( sFilePath + "\\", lFollowSubDirs, cFileExtentions, aFilesRes );
				}

			}
			else
			{
				// InStr is a substring test. Example: with the filter ".XLS;.XLSX", a file ending
				// in .xlsx gives ".XLSX" and matches, while ".CSV" does not.
				sUpperExtension = VulcanRTFuncs.Functions.Upper(System.IO.Path.GetExtension(sFilePath));
				if ( VulcanRTFuncs.Functions.InStr(sUpperExtension, cFileExtentions) || (cFileExtentions == "") )
				{
					VulcanRTFuncs.Functions.AAdd(aFilesRes, (__Usual) sFilePath);
				}

			}

		}

	}	// _GetFiles


	/// <summary>
	/// Cancelling leaves everything as it was. Otherwise the folder and the start button are
	/// cleared first, and restored only when a non-empty folder was chosen.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void ChooseFolder( params __Usual[] _V_a )
	{
		StandardFolderDialog oStandardFolderDialog = new StandardFolderDialog( __Usual.op_Implicit((object) this), (__Usual) "" );

		if ( !oStandardFolderDialog.Show() )
		{
			return ;
		}

		this.oStartStopButton.Disable();
		this.oGEFolderButton.SetMethodResult( "", "" );

		if ( Functions.Empty(oStandardFolderDialog.FolderName) )
		{
			return ;
		}

		this.oGEFolderButton.SetMethodResult( ( String) oStandardFolderDialog.FolderName, oStandardFolderDialog.FolderName );
		this.oStartStopButton.Enable();
	}	// ChooseFolder

	}	// FileImportDialog
