/*
 * Collects a new room's row and its related rows for one combined save. The constructor marks the
 * room as new. SetSqm, SetMeasurment, SetZone, SetRoomDescription and CreateUniqueRFP each append
 * a "; "-separated statement to cExtraSaveQueries, one parameter group to aExtraParams and one
 * flag group to aExtraReplace. Save then sends the room INSERT followed by every queued statement
 * as a single SQLQuery.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;
using global::Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ImportRoom : Room
	{
		/// <summary>
		/// Holds one group per queued statement, appended in the same order as the statements in
		/// cExtraSaveQueries so that the placeholders line up.
		/// </summary>
		protected __Array aExtraParams;

		/// <summary>
		/// Holds flag groups that match aExtraParams element for element; every group queued here
		/// holds only false.
		/// </summary>
		protected __Array aExtraReplace;

		protected string cExtraSaveQueries = "";

		public ImportRoom(int nId, Project oProject, int nLevelId) : base(nId, oProject, (SQLQuery)null, false)
		{
			nLevel = nLevelId;
			cExtraSaveQueries = "";
			aExtraParams = new __Array(new __Usual[0]);
			aExtraReplace = new __Array(new __Usual[0]);
			// Marks the room unsaved so that the first Save runs the INSERT.
			lNew = true;
		}


		[ClipperCallingConvention(new string[] { })]
		public override void CreateUniqueRFP(params __Usual[] p)
		{
			cExtraSaveQueries += "; SELECT create_unique_rfp(?)";
			Functions.AAppend(aExtraParams, new __Array(new __Usual[] { VulcanRTFuncs.Functions.AsString(nID) }));
			Functions.AAppend(aExtraReplace, new __Array(new __Usual[] { false }));
		}

		public override bool SetSqm(string cType, __VOFloat nVal)
		{
			bool result;
			// Empty is true for a zero value, so a zero area queues nothing and still reports
			// success.
			if (VulcanRTFuncs.Functions.Empty(nVal))
			{
				result = true;
				return result;
			}
			cExtraSaveQueries += "; UPDATE room_sqm SET sqm=? WHERE room=? AND name=?";
			Functions.AAppend(aExtraParams, new __Array(new __Usual[]{nVal,nID,cType}));
			Functions.AAppend(aExtraReplace, new __Array(new __Usual[]{false,false,false}));
			result = true;
			return result;
		}

		public override bool Save()
		{
			bool result;
			if (!lNew)
			{
				result = true;
				return result;
			}
			// The placeholders in this INSERT follow the order of aParams, and aNotQuote gives one
			// flag per column, 13 of each; the merged arrays then continue with the queued groups.
			string query = "";
			query = "INSERT INTO room(id, level, name, drawing_no, drawing_name, arcitect_no, user_room_no, programmed_sqm, actual_sqm, description, room_note, treatment_circumference, treatment_height) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?)";
			__Array aParams = new __Array(new __Usual[]{nID, nLevel, cName, cDrawingNumber, cDrawingName, cArcitectNumber, cUserRoomNumber, nProgrammedSqm, nActualSqm, cDescription, cNote, nTreatmentCircumference, nTreatmentHeight});
			__Array aNotQuote = new __Array(new __Usual[]{false,false,true,true,true,true,true,false,false,true,true,false,false});
			SQLQuery oQuery = new SQLQuery(oProject.Connection, query + cExtraSaveQueries, Functions.ArrayMerge(aParams, aExtraParams), (__Usual)Functions.ArrayMerge(aNotQuote, aExtraReplace));
			bool lSuccess = oQuery.Success;
			oQuery.Close();
			// Cleared whether or not the query succeeded, so a later Save returns true without
			// sending anything.
			lNew = false;
			result = lSuccess;
			return result;
		}

		public virtual bool SetMeasurment(int nType, __VOFloat nVal)
		{
			bool result;
			if (VulcanRTFuncs.Functions.Empty(nVal))
			{
				result = true;
				return result;
			}
			cExtraSaveQueries += "; INSERT INTO room_measurement (room_id, type, value) VALUES (?,?,?)";
			Functions.AAppend(aExtraParams, new __Array(new __Usual[]{nID,nType,nVal}));
			Functions.AAppend(aExtraReplace, new __Array(new __Usual[]{false,false,false}));
			result = true;
			return result;
		}

		public override bool SetZone(string cType, string cName)
		{
			bool result;
			if (VulcanRTFuncs.Functions.Empty(cType) || VulcanRTFuncs.Functions.Empty(cName))
			{
				result = true;
				return result;
			}
			cExtraSaveQueries += "; INSERT INTO zone_room_map (room, zone_type, zone) VALUES (?,?,?)";
			Functions.AAppend(aExtraParams, new __Array(new __Usual[]{nID,cType,cName}));
			Functions.AAppend(aExtraReplace, new __Array(new __Usual[]{false,false,false}));
			result = true;
			return result;
		}

		public override bool SetRoomDescription(string cType, string cVal)
		{
			bool result;
			if (VulcanRTFuncs.Functions.Empty(cVal))
			{
				result = true;
				return result;
			}
			// The table name is formatted into the SQL text from cRoomDescriptionTable; only the
			// value, name and room go in as placeholders.
			cExtraSaveQueries += "; " + string.Format("INSERT INTO {0} (value, name, room) VALUES (?,?,?)", cRoomDescriptionTable);
			Functions.AAppend(aExtraParams, new __Array(new __Usual[]{cVal,cType,nID}));
			Functions.AAppend(aExtraReplace, new __Array(new __Usual[]{false,false,false}));
			result = true;
			return result;
		}
	}
}
