/*
 * Extends the join accumulator with an AND/OR where part, its parameters and a readable
 * description, and saves or loads a search in the report_saved table. Before saving,
 * _GetPartAsText fills each part's placeholders with literal values, because Load restores only
 * text and empties every parameter array. ImportStandardRoom queues extra insert statements as
 * text, together with parallel parameter and flag arrays, and its Save sends them after its own
 * INSERT in one command.
 */
using System;
using System.Globalization;
using Vulcan;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes
{
	public class SearchViewWindowResult : QueryPartsResult
	{
		private const UInt32 BUTTONYESNO = 4;
		private const UInt32 BOXICONQUESTIONMARK = 32;
		private const Int32 BOXREPLYYES = 6;

		protected __Array aWhereParams;
		protected String cWherePart = "";
		protected String cWhereConditionDescription = "";
		protected String cSavedReportType = "";

		/// <summary>
		/// Walks the params in order and replaces the next "?" in the remaining text with a
		/// literal: TRUE/FALSE, invariant-culture numbers, quoted DToS dates or quoted strings.
		/// Text that is already substituted is not searched again, so a "?" inside a value stays as
		/// it is. Params beyond the last "?" are dropped, and any unmatched "?" remains in the
		/// result.
		/// </summary>
		public virtual String _GetPartAsText(String cQueryPart, __Array aParams)
		{
			String cRet;
			String cVal = "";
			String cPart = "";
			String cDone = "";
			__Usual xTemp;

			cPart = cQueryPart;

			for (UInt32 i = 1; i <= ALen(aParams); i += 1)
			{
				cVal = "";
				xTemp = aParams.__GetElement((Int32) i - 1);

				if (IsLogic(xTemp))
				{
					if ((Boolean) xTemp)
					{
						cVal = "TRUE";
					}
					else
					{
						cVal = "FALSE";
					}
				}
				else if (IsNumeric(xTemp))
				{
					cVal = ((Double) global::Library.Functions.FromDBToFloat(xTemp)).ToString(CultureInfo.InvariantCulture);
				}
				else if (IsDate(xTemp))
				{
					cVal = "'" + DToS((__VODate) xTemp) + "'";
				}
				else
				{
					if (!IsString(xTemp))
					{
						global::Library.Functions.DebugOutput("WARNING: Not string, but assuming string");
						cVal = AsString(xTemp);
					}
					else
					{
						cVal = (String) xTemp;
					}

					// Backslashes are doubled first and quotes then get a backslash; any backslash
					// marks the literal as a PostgreSQL E'' string, so O'Neil becomes E'O\'Neil'
					// and abc becomes 'abc'.
					cVal = StrTran(cVal, "\\", "\\\\");
					cVal = StrTran(cVal, "'", "\\'");
					if (At("\\", cVal) != 0)
					{
						cVal = "E'" + cVal + "'";
					}
					else
					{
						cVal = "'" + cVal + "'";
					}
				}
				Int32 nPos = cPart.IndexOf('?');
				if (nPos >= 0)
				{
					cDone += cPart.Substring(0, nPos) + cVal;
					cPart = cPart.Substring(nPos + 1);
				}
			}

			cRet = cDone + cPart;

			return cRet;
		}

		public SearchViewWindowResult(Int32 nId, Project oProject) : base(nId, oProject)
		{
			this.aWhereParams = new __Array(new __Usual[0]);
		}

		public SearchViewWindowResult(SearchViewWindowResult oBasedOn) : base(oBasedOn)
		{
			this.cWherePart = oBasedOn.cWherePart;
			this.cWhereConditionDescription = oBasedOn.cWhereConditionDescription;
			this.aWhereParams = AClone(oBasedOn.aWhereParams);
			this.cSavedReportType = oBasedOn.cSavedReportType;
		}

		public virtual void AddExistingQueryPart(SearchViewWindowResult oRestrictionToAdd)
		{
			String cPart = "";

			if (!Empty((__Usual) oRestrictionToAdd.ID))
			{
				global::Library.Functions.DebugOutput("ERROR - not supported saved searches.. I think");
			}

			cPart = AllTrim(oRestrictionToAdd.FromPart);
			if (!Empty(cPart))
			{
				// FromPart starts with " JOIN ", so after AllTrim, SubStr from position 5 drops
				// "JOIN" and keeps the leading space: "JOIN a ON x" passes " a ON x". LEFT JOIN
				// below skips nine characters in the same way, and several joins pass on as one
				// relation text.
				this.AddFromPart(SubStr(cPart, 1 + 4), oRestrictionToAdd.FromParams);
			}

			cPart = AllTrim(oRestrictionToAdd.LeftFromPart);
			if (!Empty(cPart))
			{
				this.AddLeftFromPart(SubStr(cPart, 1 + 9), oRestrictionToAdd.LeftFromParams);
			}

			cPart = AllTrim(oRestrictionToAdd.WherePart);
			if (!Empty(cPart))
			{
				this.AddWhereCondition("AND", cPart, oRestrictionToAdd.WhereParams, "", "", oRestrictionToAdd.WhereConditionDescription);
			}
		}

		/// <summary>
		/// The first condition gets no connector and later ones are joined by cConditionType. The
		/// description uses the localized AND only for "AND" and OR for any other type. For
		/// example, "a = ?" followed by OR "b = ?" gives "(a = ?) OR (b = ?)".
		/// </summary>
		public virtual void AddWhereCondition(String cConditionType, String cSQLCondition, __Array aParams, String cAttribName, String cOperatorValue, String cTextValue)
		{
			if (!Empty(this.cWherePart))
			{
				this.cWherePart += " " + cConditionType + " ";
				if (cConditionType == "AND")
				{
					this.cWhereConditionDescription += " " + Language.Language.GetLang("LANG_AND") + " ";
				}
				else
				{
					this.cWhereConditionDescription += " " + Language.Language.GetLang("LANG_OR") + " ";
				}
			}
			this.cWherePart += "(" + cSQLCondition + ")";

			this.cWhereConditionDescription = this.cWhereConditionDescription + cAttribName + " " + cOperatorValue + " " + cTextValue;

			global::Library.Functions.AAppend(this.aWhereParams, aParams);
		}

		public virtual String FromPartAsText
		{
			get
			{
				return this._GetPartAsText(cFromPart, aFromParams);
			}
		}

		public virtual String LeftFromPartAsText
		{
			get
			{
				return this._GetPartAsText(cLeftFromPart, aLeftFromParams);
			}
		}

		public override Boolean Save()
		{
			SQLQuery qry = null;
			Boolean lRet = false;
			String cUser = "";
			Vulcan.VO.TextBox oTextBox;

			// Only a new record is inserted and a record marked deleted is removed; any other
			// record returns false without running a query.
			if (IsNew)
			{
				if (this.oProject.User.AdmRights == 1)
				{
					oTextBox = new Vulcan.VO.TextBox(__Usual._NIL, "", Language.Language.GetLang("LANG_SAVE_REPORT_AS_ADMIN"));
					oTextBox.TYPE = BUTTONYESNO + BOXICONQUESTIONMARK;
					__Usual nMode = oTextBox.Show();

					// An admin who answers Yes stores an empty user name, so on Load the record is
					// editable only for admins or for a user whose name is also empty.
					if (nMode == (__Usual) BOXREPLYYES)
					{
						cUser = "";
					}
					else
					{
						cUser = this.oProject.User.UserName;
					}
				}
				else
				{
					cUser = this.oProject.User.UserName;
				}

				// The id is taken from the report_saved_id_seq sequence before the insert; if that
				// query fails, Save returns false and nothing is inserted.
				qry = new SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] { "report_saved_id_seq" }));
				if (!qry.Success)
				{
					qry.Close();
					return false;
				}
				else
				{
					this.nID = global::Library.Functions.FromDBToInt(qry.FieldGet(1));
				}
				qry.Close();

				// The parts are stored as text with their values inlined, since Load keeps no
				// parameters.
				qry = new SQLQuery(this.oProject.Connection, "INSERT INTO report_saved (id, name, username, type, query_text, left_from_part, from_part, where_part) VALUES (?,?,?,?,?,?,?,?)", new __Array(new __Usual[] { this.nID, this.cName, cUser, this.cSavedReportType, WhereConditionDescription, this.LeftFromPartAsText, this.FromPartAsText, this.WherePartAsText }), true);
				lRet = qry.Success;

				qry.Close();
			}
			else if (this.lDeleted)
			{
				qry = new SQLQuery(this.oProject.Connection, "DELETE FROM report_saved WHERE id = ?", new __Array(new __Usual[] { this.nID }), false);
				lRet = qry.Success;
			}
			if (qry != null)
			{
				qry.Close();
			}

			return lRet;
		}

		public override Boolean Load(SQLQuery oQuery)
		{
			String cUser;

			if (Empty(new __Usual(oQuery)))
			{
				global::Library.Functions.DebugOutput("ERROR: empty query!");
				return false;
			}

			cName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
			cSavedReportType = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("type"));

			this.cFromPart = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("from_part"));
			this.cLeftFromPart = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("left_from_part"));
			this.cWherePart = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("where_part"));
			this.cWhereConditionDescription = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("query_text"));

			cUser = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("username"));
			if (cUser == this.oProject.User.UserName || this.oProject.User.AdmRights == 1)
			{
				this.lEditable = true;
			}
			else
			{
				this.lEditable = false;
			}

			// The parameter arrays are emptied because the loaded text already holds literal
			// values. aFromParts and aLeftFromParts are not reset, so the Contains checks fall
			// back to a text search while those lists are empty.
			this.aFromParams = new __Array(new __Usual[0]);
			this.aLeftFromParams = new __Array(new __Usual[0]);
			this.aWhereParams = new __Array(new __Usual[0]);

			return true;
		}

		public virtual String SavedReportType
		{
			set
			{
				this.cSavedReportType = value;
			}
		}

		public virtual String WhereConditionDescription
		{
			get
			{
				return this.cWhereConditionDescription;
			}
		}

		public virtual __Array WhereParams
		{
			get
			{
				return this.aWhereParams;
			}
		}

		public virtual String WherePart
		{
			get
			{
				// Wraps the whole combined condition again, as in "((a = ?) OR (b = ?))", so it
				// stays grouped when joined to other text.
				if (this.cWherePart.Length != 0)
				{
					return "(" + this.cWherePart + ")";
				}
				else
				{
					return "";
				}
			}
		}

		public virtual String WherePartAsText
		{
			get
			{
				return this._GetPartAsText(WherePart, aWhereParams);
			}
		}
	}

	public class ImportStandardRoom : StandardRoom
	{
		protected __Array aExtraParams;
		protected __Array aExtraReplace;
		protected String cExtraSaveQueries = "";

		public ImportStandardRoom(Int32 nID, Project oProject) : base(nID, oProject, false)
		{
			this.cExtraSaveQueries = "";
			this.aExtraParams = new __Array(new __Usual[0]);
			this.aExtraReplace = new __Array(new __Usual[0]);
			this.lNew = true;
		}

		public override Boolean Save()
		{
			SQLQuery qry;
			Boolean lRet;
			__Array aParams;

			// Runs only once: after the first call lNew is false, and later calls return true
			// without executing anything, including statements queued since then.
			if (!this.lNew)
			{
				return true;
			}

			aParams = new __Array(new __Usual[] { this.nID, this.cName, this.cDescription, this.cRoomFunctionNumber, this.nProgrammedSqm, this.cNote });
			// Holds one flag per parameter, kept element for element with aParams; SQLQuery
			// receives the merged flags as its fourth argument, so every queued statement must add
			// exactly as many flags as params.
			__Array aNoReplace = new __Array(new __Usual[] { false, true, true, true, false, true });

			qry = new SQLQuery(this.oProject.Connection, "INSERT INTO standard_room (id, name, description, room_func_no, programmed_sqm, room_note) VALUES (?,?,?,?,?,?)" + this.cExtraSaveQueries, global::Library.Functions.ArrayMerge(aParams, this.aExtraParams), global::Library.Functions.ArrayMerge(aNoReplace, this.aExtraReplace));

			lRet = qry.Success;
			qry.Close();

			this.lNew = false;

			return lRet;
		}

		public override Boolean SetZone(String cType, String cName)
		{
			if (Empty(cType) || Empty(cName))
			{
				return true;
			}

			// Each queued statement is appended after a semicolon to the same command text, with
			// its three params and flags in placeholder order. The current nID is captured when
			// the statement is queued.
			this.cExtraSaveQueries += "; INSERT INTO zone_std_room_map (room, zone_type, zone) VALUES (?,?,?)";
			global::Library.Functions.AAppend(aExtraParams, new __Array(new __Usual[] { this.nID, cType, cName }));
			global::Library.Functions.AAppend(aExtraReplace, new __Array(new __Usual[] { false, false, false }));

			return true;
		}

		public override Boolean SetRoomDescription(String cType, String cVal)
		{
			if (Empty(cVal))
			{
				return true;
			}

			// The table name comes from cRoomDescriptionTable and is formatted into the text
			// rather than bound as a parameter; an empty value queues nothing but still returns
			// true.
			this.cExtraSaveQueries += "; " + String.Format("INSERT INTO {0} (value, name, room) VALUES (?,?,?)", this.cRoomDescriptionTable);
			global::Library.Functions.AAppend(aExtraParams, new __Array(new __Usual[] { cVal, cType, this.nID }));
			global::Library.Functions.AAppend(aExtraReplace, new __Array(new __Usual[] { false, false, false }));

			return true;
		}
	}
}
