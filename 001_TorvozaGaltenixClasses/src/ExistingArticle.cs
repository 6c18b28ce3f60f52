/*
 * Holds one article_existing_equipment row of a project, loaded either by id or from a query
 * already positioned on a row, and records edits in lHasChanged. Most property setters raise that
 * flag only when the new value differs from the stored one. Save picks insert, delete or update
 * from lNew and lDeleted. An object made by Copy also carries the source id, and the source's
 * existing_article_data spec rows are duplicated under the new id once the row exists. The other
 * members read the record's images, its files, its latest log entry and a text that compares its
 * spec with the linked article's spec.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	using Functions = global::Library.Functions;
	using Language = Torvoza.Galtenix.Language.Language;

	public class ExistingArticle : DBItem
	{
		/// <summary>
		/// Set by AssignRoom or Load and cleared by DeAssignRoom; when it is null, Save writes 0 as
		/// room_id.
		/// </summary>
		protected Room oRoom;
		protected Article oArticle;

		/// <summary>
		/// Id of the record whose spec rows are still to be copied to this one; Copy sets it, and
		/// it returns to 0 once CopySpecRows succeeds.
		/// </summary>
		protected int nCopySpecFromIdAtSave;

		/// <summary>
		/// Set only together with the room in AssignRoom and zeroed with it in DeAssignRoom; Save
		/// writes it as quantity_id.
		/// </summary>
		protected int nQuantityID;

		protected string cStatus;
		protected string cCurrentRoom;
		protected string cCurrentBuilding;
		protected string cLevel1;
		protected string cLevel2;
		protected string cLevel3;
		protected string cCode;
		protected string cModel;
		protected string cManufacture;
		protected string cSupplier;
		protected __VOFloat nPrice;
		protected __VOFloat nValue;
		protected uint nBarcode;
		protected __VOFloat nTransfercost;
		protected __VOFloat nUpgradeCost;
		protected __VODate dPurchaseDate;
		protected string cComment;
		protected string cRegistrationNo;

		protected bool lDifferentSpec;
		protected string cDifferentSpecComment;

		public virtual Article Article
		{
			get { return oArticle; }
			set
			{
				// Compares references, so assigning another Article instance with the same ID
				// still marks the record changed.
				if ((object)value != (object)oArticle)
				{
					lHasChanged = true;
					oArticle = value;
				}
			}
		}

		/// <summary>
		/// Clears the room and the quantity id together; the arguments are ignored.
		/// </summary>
		public virtual void DeAssignRoom(params __Usual[] args)
		{
			lHasChanged = true;
			oRoom = null;
			nQuantityID = 0;
		}

		/// <summary>
		/// Doubles single quotes so the translated yes/no words can be placed inside SQL string
		/// literals, e.g. it's becomes it''s; null gives an empty string.
		/// </summary>
		private static string SqlLiteral(string cText)
		{
			if (cText == null)
			{
				return "";
			}
			return cText.Replace("'", "''");
		}

		/// <summary>
		/// Builds up to 15 lines of the form field name, this record's value, then the linked
		/// article's value in parentheses. Returns empty when no article is linked or the query
		/// fails.
		/// </summary>
		public virtual string ArticleSpecChanges
		{
			get
			{
				string cRetVal = "";
				SQLQuery oQuery;

				string cSelectData = "";
				string cSelectTrue = "";
				string cSelectArticleData = "";
				string cSelectArticleDataTrue = "";

				if (oArticle == null)
				{
					Functions.DebugOutput("ERROR: Empty article - uable to get spec");
					cRetVal = "";
				}
				else
				{
					// Text values longer than 100 characters are cut to 100 and followed by '...'.
					// The article side is wrapped in COALESCE because the left join yields no
					// article row when the article lacks that field.
					cSelectData = " (replace(CASE WHEN length(ed.text_data) > 100 THEN substring(ed.text_data for 100) || '...' ELSE ed.text_data END, '\\n', ' ')) ";
					cSelectTrue = " CASE WHEN ed.logical_data THEN '" + SqlLiteral(Language.GetLang("LANG_YES")) + "' ELSE '" + SqlLiteral(Language.GetLang("LANG_ANSWER_NO")) + "' END ";
					cSelectArticleData = " (replace(CASE WHEN length(ad.text_data) > 100 THEN substring(ad.text_data for 100) || '...' ELSE COALESCE(ad.text_data, '') END, '\\n', ' ')) ";
					cSelectArticleDataTrue = " CASE WHEN ad.logical_data THEN '" + SqlLiteral(Language.GetLang("LANG_YES")) + "' ELSE '" + SqlLiteral(Language.GetLang("LANG_ANSWER_NO")) + "' END ";

					// Type N prints the numeric value, type l prints the yes/no word, and type D
					// starts the value on a new indented line. The first placeholder is the
					// article id in the join condition, the second is this record's id. ORDER BY 1
					// sorts by the built text, which starts with the field name.
					oQuery = new SQLQuery(oProject.Connection, "SELECT get_article_field_name(f.flag_no, f.group_no, f.group_element_no, f.field_no) || ' ' || " +
									"CASE WHEN f.type = 'N' THEN ed.numeric_data::text WHEN f.type = 'l' THEN " + cSelectTrue + " WHEN f.type = 'D' THEN '\\n   ' || " + cSelectData + " ELSE " + cSelectData + " END || " +
									"CASE WHEN f.type <> 'D' THEN ' (' ELSE '\\n   (' END || " +
									"CASE WHEN f.type = 'N' THEN COALESCE(ad.numeric_data, 0)::text WHEN f.type = 'l' THEN " + cSelectArticleDataTrue + " ELSE " + cSelectArticleData + " END || ')' " +
									" AS data FROM existing_article_data ed NATURAL JOIN article_field f LEFT JOIN article_data ad " +
									"ON (f.flag_no = ad.flag_no AND f.group_no = ad.group_no AND f.group_element_no = ad.group_element_no AND f.field_no = ad.field_no AND ad.article_id = ?) " +
									"WHERE existing_article_id = ? ORDER BY 1",
									new __Array(new __Usual[] { oArticle.ID, ID }), false);

					if (!oQuery.Success)
					{
						oQuery.Close();
						cRetVal = "";
						return cRetVal;
					}

					// For example, 20 matching rows give 15 lines, and then the check below adds a
					// '....' line.
					uint nCounter = 0;
					while (!oQuery.EOF && nCounter < 15)
					{
						// CRLF goes before every line except the first, so the text neither starts
						// nor ends with a line break.
						cRetVal = (string)((__Usual)cRetVal + ((__Usual)(nCounter > 0 ? "\r\n" : "") + oQuery.FieldGet(1)));
						oQuery.Skip(1);
						nCounter++;
					}

					if (!oQuery.EOF)
					{
						cRetVal += "\r\n....";
					}

					oQuery.Close();
				}

				return cRetVal;
			}
		}

		public virtual string Model
		{
			get
			{
				string cRetVal = cModel;

				return cRetVal;
			}
			set
			{
				if (!(Functions.StrEquals(value, cModel)))
				{
					lHasChanged = true;
					cModel = value;
				}
			}
		}

		/// <summary>
		/// Needs a nonzero room id, a nonzero quantity id and a linked article. Otherwise it
		/// returns null and leaves the room, quantity and change flag as they were. The Room is
		/// built fresh from the id.
		/// </summary>
		public virtual Room AssignRoom(int nRoomID, int nQuantityID)
		{
			Room oRet;

			if (nRoomID != 0 && oArticle != null && nQuantityID != 0)
			{
				this.nQuantityID = nQuantityID;
				oRoom = new Room(nRoomID, oProject);
				lHasChanged = true;
				oRet = oRoom;
			}
			else
			{
				oRet = null;
			}

			return oRet;
		}

		public virtual string ArticleCode
		{
			get
			{
				string cRetVal = cCode;

				return cRetVal;
			}
			set
			{
				if (!(Functions.StrEquals(value, cCode)))
				{
					lHasChanged = true;
					cCode = value;
				}
			}
		}

		public virtual string RegistrationNo
		{
			get
			{
				string cRetVal = cRegistrationNo;

				return cRetVal;
			}
			set
			{
				if (!(Functions.StrEquals(value, cRegistrationNo)))
				{
					lHasChanged = true;
					cRegistrationNo = value;
				}
			}
		}

		public virtual uint Barcode
		{
			get
			{
				// Copy assigns nBarcode directly instead of through this setter, so that copy is
				// not flagged as changed.
				uint nRetVal = nBarcode;

				return nRetVal;
			}
			set
			{
				if (value != nBarcode)
				{
					lHasChanged = true;
					nBarcode = value;
				}
			}
		}

		public virtual string Manufacture
		{
			get
			{
				string cRetVal = cManufacture;

				return cRetVal;
			}
			set
			{
				if (!(Functions.StrEquals(value, cManufacture)))
				{
					lHasChanged = true;
					cManufacture = value;
				}
			}
		}

		public virtual string Comment
		{
			get
			{
				string cRetVal = cComment;

				return cRetVal;
			}
			set
			{
				if (!(Functions.StrEquals(value, cComment)))
				{
					lHasChanged = true;
					cComment = value;
				}
			}
		}

		public virtual string CurrentBuilding
		{
			get
			{
				string cRetVal = cCurrentBuilding;

				return cRetVal;
			}
			set
			{
				if (!(Functions.StrEquals(value, cCurrentBuilding)))
				{
					lHasChanged = true;
					cCurrentBuilding = value;
				}
			}
		}

		/// <summary>
		/// Gives the translated yes or no word for lDifferentSpec, the same words used in
		/// ArticleSpecChanges.
		/// </summary>
		public virtual string DifferentSpecText
		{
			get
			{
				if (lDifferentSpec)
				{
					return Language.GetLang("LANG_YES");
				}
				else
				{
					return Language.GetLang("LANG_ANSWER_NO");
				}
			}
		}

		public virtual bool LoadFromDB(params __Usual[] args)
		{
			// The image_count subquery feeds nImageCount, and the aliased room and article columns
			// are the ones Load reads to build the linked objects.
			SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT e.*, (SELECT count(*) FROM existing_article_image WHERE existing_article_id=e.id) as image_count, r.name AS room_name, r.room_func_no, a.article_func_no, a.name AS to_article_name, a.price as to_article_price  FROM article_existing_equipment e LEFT OUTER JOIN room r ON e.room_id=r.id LEFT OUTER JOIN article a USING (article_id) WHERE e.id =?", new __Array(new __Usual[] { nID }), false);

			// Exactly one row is required; on no row, a failed query or duplicates it returns
			// false and leaves the fields untouched.
			if (!oQuery.Success || oQuery.RowCount != 1)
			{
				oQuery.Close();
				return false;
			}

			Load(oQuery);

			oQuery.Close();

			return true;
		}

		public virtual Room Room
		{
			get { return oRoom; }
		}

		/// <summary>
		/// Makes a new, unsaved object: the constructor with only a project sets lNew. Values are
		/// assigned through the setters, so the copy is flagged changed. The copy gets no room or
		/// quantity id.
		/// </summary>
		public override DBRecord Copy(params __Usual[] args)
		{
			ExistingArticle oCopy = new ExistingArticle(new __Usual(oProject));

			oCopy.Article = oArticle;
			oCopy.ArticleCode = cCode;
			oCopy.Comment = cComment;
			oCopy.CurrentBuilding = cCurrentBuilding;
			oCopy.CurrentRoom = cCurrentRoom;
			oCopy.CurrentLevel1 = cLevel1;
			oCopy.CurrentLevel2 = cLevel2;
			oCopy.CurrentLevel3 = cLevel3;
			oCopy.DifferentSpecComment = cDifferentSpecComment;
			oCopy.DifferentSpec = lDifferentSpec;
			oCopy.Manufacture = cManufacture;
			oCopy.Model = cModel;
			oCopy.Name = cName;
			oCopy.nBarcode = Barcode;
			oCopy.Price = nPrice;
			oCopy.PurchaseDate = dPurchaseDate;
			oCopy.RegistrationNo = cRegistrationNo;
			oCopy.Status = cStatus;
			oCopy.Supplier = cSupplier;
			oCopy.Transfercost = nTransfercost;
			oCopy.UpgradeCost = nUpgradeCost;
			oCopy.Value = nValue;

			// Keeps this record's id so that the copy's first successful Save duplicates its spec
			// rows.
			oCopy.CopySpecFromIdAtSave = nID;

			return oCopy;
		}

		/// <summary>
		/// Write-only and does not set lHasChanged.
		/// </summary>
		public virtual int CopySpecFromIdAtSave
		{
			set { nCopySpecFromIdAtSave = value; }
		}

		public virtual string CurrentLevel1
		{
			get
			{
				string cRetVal = cLevel1;
				return cRetVal;
			}
			set
			{
				if (!(Functions.StrEquals(value, cLevel1)))
				{
					lHasChanged = true;
					cLevel1 = value;
				}
			}
		}

		/// <summary>
		/// Runs the query that copies the spec rows of nCopySpecFromIdAtSave to this record.
		/// </summary>
		private SQLQuery CopySpecRows()
		{
			// The new rows take this record's nID, so it can run only after the insert has given
			// the record its id.
			return new SQLQuery(oProject.Connection, "INSERT INTO existing_article_data(existing_article_id, field_no, group_element_no, group_no, flag_no, text_data, numeric_data, logical_data) " +
				"SELECT ?, field_no, group_element_no, group_no, flag_no, text_data, numeric_data, logical_data FROM existing_article_data WHERE existing_article_id = ?", new __Array(new __Usual[] { nID, nCopySpecFromIdAtSave }), false);
		}

		public override bool Save()
		{
			bool lReturn;
			SQLQuery oQuery;
			bool lSuccess;

			// A missing room or article is stored as id 0.
			int nRoom = 0;
			int nArticle = 0;

			if (oRoom != null)
			{
				nRoom = oRoom.ID;
			}

			if (oArticle != null)
			{
				nArticle = oArticle.ID;
			}

			if (lNew)
			{
				// The id comes from the sequence before the insert so that both the insert and the
				// later spec copy can use it.
				oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] { "article_existing_equipment_id_seq" }), new __Array(new __Usual[] { false }));
				nID = Functions.FromDBToInt(oQuery.FieldGet(1));
				oQuery.Close();

				oQuery = new SQLQuery(oProject.Connection, "INSERT INTO article_existing_equipment (id, project_id, status, article_model, current_room, current_building, article_name, article_code, manufacture, supplier, price, value, barcode, transfer_cost, purcase_date, registration_no, upgrade_cost, comment, room_id, article_id, quantity_id, current_level_1, current_level_2, current_level_3, different_spec, different_spec_comment) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)",
									new __Array(new __Usual[] { nID, oProject.Number, cStatus, cModel, cCurrentRoom, cCurrentBuilding, cName, cCode, cManufacture, cSupplier, nPrice, nValue, nBarcode, nTransfercost, dPurchaseDate, cRegistrationNo, nUpgradeCost, cComment, nRoom, nArticle, nQuantityID, CurrentLevel1, CurrentLevel2, CurrentLevel3, DifferentSpec, DifferentSpecComment }),
									new __Array(new __Usual[] { false, false, true, true, true, true, true, true, true, true, false, false, true, false, true, true, false, true, true, true, true, true, true, true, true, true }));

				lSuccess = oQuery.Success;
				if (lSuccess)
				{
					// Set as soon as the row exists, so a retry after a failed spec copy takes the
					// update branch instead of inserting again.
					lNew = false;
				}

				if (nCopySpecFromIdAtSave != 0 && lSuccess)
				{
					// The insert query is replaced by the copy query. The Success read after the
					// branches then reports the copy, so Save returns false when the copy fails
					// even though the row was inserted.
					oQuery.Close();

					oQuery = CopySpecRows();

					// Cleared once the copy succeeds so that a later save of the same object never
					// copies the spec rows a second time.
					if (oQuery.Success)
					{
						nCopySpecFromIdAtSave = 0;
					}
				}
			}
			else if (lDeleted)
			{
				// Deletes only the main row; no other table is touched here.
				oQuery = new SQLQuery(oProject.Connection, "DELETE FROM article_existing_equipment WHERE id=?", new __Array(new __Usual[] { nID }), false);
			}
			else
			{
				// The update writes the fields from the backing fields; the insert writes the
				// level and spec values through their getters, which return the same fields.
				oQuery = new SQLQuery(oProject.Connection, "UPDATE article_existing_equipment SET status=?, article_model=?, current_room=?, current_building=?, article_name=?, article_code=?, manufacture=?, supplier=?, price=?, value=?, barcode=?, transfer_cost=?, purcase_date=?, registration_no=?, upgrade_cost=?, comment=?, room_id=?, article_id=?, quantity_id=?, current_level_1=?, current_level_2=?, current_level_3=?, different_spec=?, different_spec_comment=? WHERE id=?",
									new __Array(new __Usual[] { cStatus, cModel, cCurrentRoom, cCurrentBuilding, cName, cCode, cManufacture, cSupplier, nPrice, nValue, nBarcode, nTransfercost, dPurchaseDate, cRegistrationNo, nUpgradeCost, cComment, nRoom, nArticle, nQuantityID, cLevel1, cLevel2, cLevel3, lDifferentSpec, cDifferentSpecComment, nID }),
									new __Array(new __Usual[] { true, true, true, true, true, true, true, true, false, false, true, false, true, true, false, true, true, true, true, true, true, true, true, true, false }));

				// A spec copy that failed at the first save is tried again here.
				if (nCopySpecFromIdAtSave != 0 && oQuery.Success)
				{
					oQuery.Close();
					oQuery = CopySpecRows();
					if (oQuery.Success)
					{
						nCopySpecFromIdAtSave = 0;
					}
				}
			}

			// oQuery here is whichever query ran last in the chosen branch.
			lSuccess = oQuery.Success;
			oQuery.Close();

			// Flags are reset only on success, so a failed save keeps the object changed (and new
			// when the insert failed) and a retry saves it again.
			if (lSuccess)
			{
				lNew = false;
				lHasChanged = false;
			}

			lReturn = lSuccess;
			return lReturn;
		}

		public virtual string CurrentLevel2
		{
			get
			{
				string cRetVal = cLevel2;
				return cRetVal;
			}
			set
			{
				if (!(Functions.StrEquals(value, cLevel2)))
				{
					lHasChanged = true;
					cLevel2 = value;
				}
			}
		}

		public virtual string CurrentLevel3
		{
			get
			{
				string cRetVal = cLevel3;
				return cRetVal;
			}
			set
			{
				if (!(Functions.StrEquals(value, cLevel3)))
				{
					lHasChanged = true;
					cLevel3 = value;
				}
			}
		}

		public virtual string CurrentRoom
		{
			get
			{
				string cRetVal = cCurrentRoom;

				return cRetVal;
			}
			set
			{
				if (!(Functions.StrEquals(value, cCurrentRoom)))
				{
					lHasChanged = true;
					cCurrentRoom = value;
				}
			}
		}

		public virtual __VODate PurchaseDate
		{
			get
			{
				__VODate dRetVal = dPurchaseDate;

				return dRetVal;
			}
			set
			{
				if (value != dPurchaseDate)
				{
					lHasChanged = true;
					dPurchaseDate = value;
				}
			}
		}

		public virtual bool DifferentSpec
		{
			get
			{
				bool lRetVal = lDifferentSpec;

				return lRetVal;
			}
			set
			{
				if (lDifferentSpec != value)
				{
					lHasChanged = true;
					lDifferentSpec = value;
				}
			}
		}

		/// <inheritdoc />
		public override DBItemPicture NewImageObject
		{
			// A new record is saved first so that it has an id before an image is attached; the
			// returned picture is empty, with id 0.
			get
			{
				if (lNew)
				{
					Save();
				}

				return new ExistingArticlePicture(oProject, 0, "", "", "", 0);
			}
		}

		public virtual string DifferentSpecComment
		{
			get
			{
				string cRetVal = cDifferentSpecComment;

				return cRetVal;
			}
			set
			{
				if (!(Functions.StrEquals(value, cDifferentSpecComment)))
				{
					lHasChanged = true;
					cDifferentSpecComment = value;
				}
			}
		}

		/// <summary>This method is used to get all file subrecords</summary>
		/// <returns>Array with FileRecord subrecords</returns>
		public override __Array GetFiles(params __Usual[] args)
		{
			// Returns null when the query fails but an empty array when the record simply has no
			// files. Each file is loaded from its row and given the project's FileServiceManager.
			__Array oRetVal;
			SQLQuery oQuery;
			__Array aRetVal;
			ExistingArticleFile oFile;
			FileServiceManager oFSM = oProject.FileServiceManager;
			aRetVal = new __Array(new __Usual[0]);

			// Files are linked through existing_article_file_map by equipment_id and ordered by
			// document name.
			oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM existing_article_file JOIN existing_article_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE equipment_id = ? ORDER BY document_name", new __Array(new __Usual[] { nID }), false);

			if (!oQuery.Success)
			{
				oQuery.Close();
				return null;
			}

			while (!oQuery.EOF)
			{
				oFile = new ExistingArticleFile(oQuery.FieldGetByName("fileid"), this, oProject);
				((FileRecord)oFile).Load(oQuery);
				oFile.FileServiceManager = oFSM;
				VulcanRTFuncs.Functions.AAdd(aRetVal, oFile);

				oQuery.Skip(1);
			}

			oQuery.Close();

			oRetVal = aRetVal;

			return oRetVal;
		}

		public virtual __VOFloat UpgradeCost
		{
			get
			{
				__VOFloat fRetVal = nUpgradeCost;

				return fRetVal;
			}
			set
			{
				if (value != nUpgradeCost)
				{
					lHasChanged = true;
					nUpgradeCost = value;
				}
			}
		}

		public override void GetLastChanged(params __Usual[] args)
		{
			SQLQuery oQ;

			// Reads the log entry with the latest time for this record; nID is passed as a string
			// to both placeholders.
			oQ = new SQLQuery(oProject.Connection, "SELECT username, time FROM log_existing_article WHERE time=(SELECT MAX(time) FROM log_existing_article WHERE existing_article=?) AND existing_article=?", new __Array(new __Usual[] { VulcanRTFuncs.Functions.AsString(nID), VulcanRTFuncs.Functions.AsString(nID) }));

			// On failure cChanged and cChangedBy keep their previous values.
			if (!oQ.Success)
			{
				oQ.Close();
				return;
			}

			cChanged = Functions.FormatDateTimeString(oQ.FieldGetDateTimeByName("time"));
			cChangedBy = Functions.FromDBToString(oQ.FieldGetByName("username"));

			oQ.Close();

			//If this article hasn't been changed we should show when it was created.
			if (VulcanRTFuncs.Functions.Empty(cChanged))
			{
				cChanged = cCreated;
				cChangedBy = cCreatedBy;
			}

			return;
		}

		/// <summary>
		/// Pictures come ordered by position, then time. The getter returns null when the query
		/// fails and an empty array when there are no images.
		/// </summary>
		public override __Array Images
		{
			get
			{
				SQLQuery oQuery;
				__Array aImages = new __Array(new __Usual[0]);
				ExistingArticlePicture oImage;

				oQuery = new SQLQuery(oProject.Connection, "SELECT id, time, username, last_name ||', '||first_name as full_name, note, position FROM existing_article_image LEFT JOIN users USING (username) WHERE existing_article_id=? ORDER BY position, time", new __Array(new __Usual[] { nID }), false);

				if (!oQuery.Success)
				{
					oQuery.Close();
					return null;
				}

				while (!oQuery.EOF)
				{
					oImage = new ExistingArticlePicture(oProject, oQuery.FieldGetIntByName("id"), Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("time")), oQuery.FieldGetStringByName("full_name"), oQuery.FieldGetStringByName("note"), oQuery.FieldGetIntByName("position"));

					VulcanRTFuncs.Functions.AAdd(aImages, oImage);

					oQuery.Skip(1);
				}

				oQuery.Close();

				return aImages;
			}
		}

		public virtual string Status
		{
			get
			{
				string cRetVal = cStatus;

				return cRetVal;
			}
			set
			{
				if (!(Functions.StrEquals(value, cStatus)))
				{
					lHasChanged = true;
					cStatus = value;
				}
			}
		}

		/// <summary>
		/// Arguments are project, id and query, in that order. An id takes priority and loads from
		/// the database; otherwise a query loads from its current row; with neither, the object is
		/// new.
		/// </summary>
		public ExistingArticle(params __Usual[] args)
		{
			__Usual uProject = default(__Usual), uId = default(__Usual), uQuery = default(__Usual);
			if (args != null && args.Length > 0)
			{
				uProject = args[0];
				if (args.Length > 1)
				{
					uId = args[1];
					if (args.Length > 2)
					{
						uQuery = args[2];
					}
				}
			}

			// Strings start empty so that setters comparing with StrEquals and Save see empty text
			// for fields never set.
			cStatus = "";
			cCurrentRoom = "";
			cCurrentBuilding = "";
			cLevel1 = "";
			cLevel2 = "";
			cLevel3 = "";
			cCode = "";
			cModel = "";
			cManufacture = "";
			cSupplier = "";
			cComment = "";
			cRegistrationNo = "";
			cDifferentSpecComment = "";

			oProject = (Project)__Usual.ToObject(uProject);

			// Any non-NIL id, even 0, goes to LoadFromDB; a failed load leaves the object neither
			// new nor loaded.
			if (__Usual.__InexactNotEquals(uId, __Usual._NIL))
			{
				nID = (int)uId;
				LoadFromDB();
			}
			else if (__Usual.__InexactNotEquals(uQuery, __Usual._NIL))
			{
				Load((SQLQuery)__Usual.ToObject(uQuery));
			}
			else
			{
				lNew = true;
			}
		}

		public virtual __VOFloat Price
		{
			get
			{
				__VOFloat fRetVal = nPrice;

				return fRetVal;
			}
			set
			{
				if (value != nPrice)
				{
					lHasChanged = true;
					nPrice = value;
				}
			}
		}

		/// <summary>
		/// Reads every column by name from the current row and sets the backing fields directly, so
		/// loading never sets lHasChanged. It always returns true.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		{
			cCode = Functions.FromDBToString(oQuery.FieldGetByName("article_code"));
			cComment = Functions.FromDBToString(oQuery.FieldGetByName("comment"));
			cCreated = Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("created"));
			cCreatedBy = Functions.FromDBToString(oQuery.FieldGetByName("created_by"));
			cCurrentBuilding = Functions.FromDBToString(oQuery.FieldGetByName("current_building"));
			cCurrentRoom = Functions.FromDBToString(oQuery.FieldGetByName("current_room"));
			cLevel1 = Functions.FromDBToString(oQuery.FieldGetByName("current_level_1"));
			cLevel2 = Functions.FromDBToString(oQuery.FieldGetByName("current_level_2"));
			cLevel3 = Functions.FromDBToString(oQuery.FieldGetByName("current_level_3"));
			cManufacture = Functions.FromDBToString(oQuery.FieldGetByName("manufacture"));
			cModel = Functions.FromDBToString(oQuery.FieldGetByName("article_model"));
			cName = Functions.FromDBToString(oQuery.FieldGetByName("article_name"));
			dPurchaseDate = Functions.FromDBToDate(oQuery.FieldGetByName("purcase_date"));
			cRegistrationNo = Functions.FromDBToString(oQuery.FieldGetByName("registration_no"));
			cStatus = Functions.FromDBToString(oQuery.FieldGetByName("status"));
			cSupplier = Functions.FromDBToString(oQuery.FieldGetByName("supplier"));
			nBarcode = Functions.FromDBToDword(oQuery.FieldGetByName("barcode"));
			nPrice = Functions.FromDBToFloat(oQuery.FieldGetByName("price"));
			nQuantityID = Functions.FromDBToInt(oQuery.FieldGetByName("quantity_id"));
			nTransfercost = Functions.FromDBToFloat(oQuery.FieldGetByName("transfer_cost"));
			nUpgradeCost = Functions.FromDBToFloat(oQuery.FieldGetByName("upgrade_cost"));
			nValue = Functions.FromDBToFloat(oQuery.FieldGetByName("value"));
			lDifferentSpec = Functions.FromDBToLogic(oQuery.FieldGetByName("different_spec"));
			cDifferentSpecComment = Functions.FromDBToString(oQuery.FieldGetByName("different_spec_comment"));
			nImageCount = Functions.FromDBToInt(oQuery.FieldGetByName("image_count"));

			// Room and Article objects are built only for nonzero ids, and they are filled from
			// joined columns instead of being loaded separately.
			if (Functions.FromDBToInt(oQuery.FieldGetByName("room_id")) != 0)
			{
				oRoom = new Room((int)oQuery.FieldGetByName("room_id"), oProject);
				oRoom.RoomFunctionNumber = Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
				oRoom.Name = Functions.FromDBToString(oQuery.FieldGetByName("room_name"));
				// LoadFromDB's select does not name these columns: they read as empty there.
				oRoom.ArcitectNumber = Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
				oRoom.UserRoomNumber = Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));
			}

			if (Functions.FromDBToInt(oQuery.FieldGetByName("article_id")) != 0)
			{
				oArticle = new Article((int)oQuery.FieldGetByName("article_id"), oProject);
				oArticle.ArticleNumber = Functions.FromDBToString(oQuery.FieldGetByName("article_func_no"));
				oArticle.Name = Functions.FromDBToString(oQuery.FieldGetByName("to_article_name"));
				oArticle.Price = (double)Functions.FromDBToFloat(oQuery.FieldGetByName("to_article_price"));
			}

			// The id is read last, from the same row, so a query from another caller must include
			// an id column.
			nID = (int)oQuery.FieldGetByName("id");

			return true;
		}

		/// <inheritdoc />
		public override FileRecord NewFile(params __Usual[] args)
		{
			// Gives a file with id 0 bound to this record and the project's FileServiceManager; it
			// is not saved here.
			FileRecord oRetVal;
			ExistingArticleFile oFile;
			FileServiceManager oFSM = oProject.FileServiceManager;

			oFile = new ExistingArticleFile(0, this, oProject);
			oFile.FileServiceManager = oFSM;

			oRetVal = oFile;

			return oRetVal;
		}

		public virtual string Supplier
		{
			get
			{
				string cRetVal = cSupplier;
				return cRetVal;
			}
			set
			{
				if (!(Functions.StrEquals(value, cSupplier)))
				{
					lHasChanged = true;
					cSupplier = value;
				}
			}
		}

		public virtual __VOFloat Transfercost
		{
			get
			{
				__VOFloat fRetVal = nTransfercost;

				return fRetVal;
			}
			set
			{
				// Like the other numeric setters, this compares the __VOFloat values and marks a
				// change only on a difference.
				if (value != nTransfercost)
				{
					lHasChanged = true;
					nTransfercost = value;
				}
			}
		}

		public virtual __VOFloat Value
		{
			get
			{
				__VOFloat fRetVal = nValue;

				return fRetVal;
			}
			set
			{
				if (value != nValue)
				{
					lHasChanged = true;
					nValue = value;
				}
			}
		}
	}
}
