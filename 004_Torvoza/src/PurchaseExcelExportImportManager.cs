/*
 * Moves tender article data to and from Excel. ExportTenderArticles writes the tender heading,
 * then column headers from row 5, then one row per article, either into a chosen template or a new
 * sheet. ImportOfferedArticles reads a supplier's filled copy from row 6 on and saves each row as
 * a primary offered article or an alternative. Both use the project passed to the constructor for
 * every query, and both fall back to its default-currency preference.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using global::Library;
using static VulcanRTFuncs.Functions;
using static Vulcan.__Usual;
using Array = Vulcan.__Array;

	public class PurchaseExcelExportImportManager
	{
		/// <summary>
		/// Style flags for SetStyle on the open dialogs; the values are the Win32 OFN_ flags of the
		/// same names.
		/// </summary>
		private const uint OFN_SHOWHELP = 0x00000010;
		private const uint OFN_ALLOWMULTISELECT = 0x00000200;
		private const uint OFN_ENABLESIZING = 0x00800000;

		protected Project oProject;

		/// <summary>
		/// The project comes as the first Clipper-style argument and is kept for every query and
		/// preference lookup.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
		public PurchaseExcelExportImportManager(params Vulcan.__Usual[] m)
		{
			Vulcan.__Usual uProject = default(Vulcan.__Usual);
			if (m != null && m.Length > 0)
			{
				uProject = m[0];
			}
			oProject = (Project)Vulcan.__Usual.ToObject(uProject);
		}
		
		/// <summary>
		/// Asks whether to use a template, writes heading, headers and article rows, then shows the
		/// workbook. Returns false for an empty tender, an Excel start failure, a failed query or
		/// an Excel error, and true otherwise, Cancel included.
		/// </summary>
		public virtual bool ExportTenderArticles(Tender oTender)
		{
			bool lSucceded;
			ExcelWriter oExport;
			OpenDialog fd;
			string cFileName = "";
			int nValg;
			TextBox oDlg;
			string cCurrency;

			string cQuery;

			// Article Overview
			if (Empty(oTender))
			{
				new ErrorBox(__Usual._NIL, "Empty tender - unable to generate sheet").Show();
				return false;
			}
			else
			{
				// Yes lets the user pick a template or workbook; No leaves cFileName empty when it
				// is handed to ExcelWriter.
				oDlg = new TextBox(__Usual._NIL, Language.GetLang("LANG_USE_OF_TEMPLATE"),
						Language.GetLang("LANG_USE_OF_TEMPLATE_DESC"), (int)System.Windows.Forms.MessageBoxButtons.YesNoCancel);
				nValg = (int)oDlg.Show();
				// Cancel ends the export as successful without writing any sheet.
				if (nValg == (int)(System.Windows.Forms.DialogResult.Cancel))
				{
					lSucceded = true;
				}
				else
				{
					if (nValg == (int)(System.Windows.Forms.DialogResult.Yes))
					{
						// Velg fil
						fd = new OpenDialog(__Usual._NIL, "");
						fd.SetStyle(OFN_ALLOWMULTISELECT, false);
						fd.SetStyle(OFN_SHOWHELP, false);
						fd.SetStyle(OFN_ENABLESIZING, true);
						fd.SetFilter(new Array("*.XLT;*.XLS;*.XLSX"), new Array(Language.GetLang("LANG_MS_EXCEL_FILE_OR_TEMPLATE")), 1);
						fd.Show(3);
						cFileName = (string)fd.FileName;
					}

					// Generer overskrift
					oExport = new ExcelWriter(cFileName);
					// If Excel cannot be started, the export fails before any query runs.
					if (!oExport.Start())
						return false;

					cCurrency = oProject.AppData.GetPreferenceValue("default-currency");

					// The currency bound as a parameter fills the last column, so every exported
					// row names the project's default currency that the import falls back to. The
					// article number goes as text (as the tender number above), so a number such
					// as 953.1 comes back from the supplier's sheet as written.
					cQuery = "SELECT '''' || a.article_func_no, ta.name, sum(toc.quantity) AS quantity, sum(toc.quantity_option) AS quantity_option, '','','','','','',? " +
							"FROM tender_occurrence toc JOIN purchase_occurrence p ON (toc.tender_id = p.article_tender_id AND toc.occurrence_id = p.occurrence_id), " +
							" \tarticle a, tender_article ta " +
							" WHERE toc.tender_id=? AND toc.tender_id=p.article_tender_id AND a.article_id=p.article_id AND p.article_id = ta.article_id " +
							" \tAND p.article_tender_id = ta.tender_id " +
							" GROUP BY a.article_id, a.article_func_no, ta.name ORDER BY a.article_func_no";
					// Parameters bind in order: the currency fills the ? in the select list, the
					// tender ID the one in WHERE. Quantities are summed per article over the
					// tender's occurrences, giving one row per article ordered by article_func_no,
					// and the six '' columns leave the supplier's fields blank.
					SQLQuery orsResultSet = new SQLQuery(oProject.Connection, cQuery, new Array(cCurrency, oTender.ID));
					if (!orsResultSet.Success)
					{
						// On a failed query the workbook is still shown, with nothing written, and
						// the export returns false.
						orsResultSet.Close();
						oExport.Show();
						return false;
					}
					// The heading goes to row 3 starting in column 2; StartRow is moved to 5
					// before the column headers are written.
					oExport.ExcelWrapper.HeaderRowStart = 1;
					oExport.StartColumn = 2;
					oExport.StartRow = 3;
					// The apostrophe before the tender number makes Excel keep it as text.
					Array oHeaderArray = new Array() { new Array() { Language.GetLang("LANG_TENDER") + ":", oTender.Name, "'" + oTender.No } };
					// Eleven headers, one per query column; the import reads price and currency
					// from positions 10 and 11 of this order.
					Array oSubheaderArray = new Array() { new Array() { Language.GetLang("LANG_ARTICLE_NO"),
                                                                    Language.GetLang("LANG_ARTICLE_NAME") + ":",
                                                                    Language.GetLang("LANG_QUANTITY"),
                                                                    Language.GetLang("LANG_QUANTITY_OPTION"),
                                                                    Language.GetLang("LANG_SUPPLIER_ARTICLE_NO"),
                                                                    Language.GetLang("LANG_SUPPLIERS_MODEL_NAME"),
                                                                    Language.GetLang("LANG_MODEL"),
                                                                    Language.GetLang("LANG_MANUFACTURE"),
                                                                    Language.GetLang("LANG_COMMENT"),
                                                                    Language.GetLang("LANG_UNIT_PRICE"),
                                                                    Language.GetLang("LANG_CURRENCY") }
					};

					try
					{
						// With a template only the values are written through FillData; otherwise
						// FillHeader writes them with its formatting arguments.
						if (oExport.UsingTemplate)
						{
							oExport.FillData(oHeaderArray);
							oExport.StartRow = 5;
							oExport.FillData(oSubheaderArray);
						}
						else
						{
							oExport.FillHeader(oHeaderArray, true, true, true, 15, 1, 2, false);
							oExport.StartRow = 5;
							oExport.FillHeader(oSubheaderArray, true, true, true, 15, 1, 15, false);
						}
				

						oExport.WriteQueryResult(orsResultSet, oExport.UsingTemplate);
						oExport.FillGeneratedInfo(oProject);
					}

					catch (ExcelWrapperException ex)
					{
						new ErrorBox(__Usual._NIL, ex.Message).Show();
						orsResultSet.Close();
						return false;
					}
					catch (System.Runtime.InteropServices.COMException)
					{
						// COM errors from the Office automation show a generic export error and
						// end the export as failed.
						Library.Functions.ErrorMsgBox("", Language.GetLang("LANG_ERROR_DURING_OFFICE_EXPORT"), null);
						return false;
					}
					// The query is closed before the workbook is handed to the user.
					orsResultSet.Close();
					oExport.Show();

					lSucceded = true;
				}
			}

			return lSucceded;
		}

		/// <summary>
		/// Each row with an article number in its first element becomes either a new primary
		/// offered article or an alternative to the supplier's existing primary for that article. A
		/// row with an empty first element becomes an alternative to oBaseline. Per-row problems
		/// are only logged. The result is false for a failed start, an unreadable row or a failed
		/// lookup query, and true otherwise.
		/// </summary>
		public virtual bool ImportOfferedArticles(Offer oOffer, String cFileName)
		{
			// The primary most recently created new by this import. Rows with an empty first
			// element add alternatives to it, and a row whose article is not in the tender clears
			// it.
			Torvoza.Galtenix.Classes.OfferedArticle oBaseline = null;
			OpenDialog fd;
			ExcelReader oReader;
			Array aRow;
			uint nCounter;
			bool lRunning;
			bool lCriticalError;

			string cOption; // Primary, Alternative,Block
			string cErrors = "";
			string cCurrency;
			OfferedArticle oOfferedArticle;
			TenderArticle oTenderArticle;


			// Article Overview
			if (Empty(oOffer))
			{
				new ErrorBox(__Usual._NIL, "Empty offer - unable to read sheet").Show();
				return false;
			}
			// With no file name given, the user picks one; if the choice stays empty, the import
			// ends as successful with nothing read.
			if (Empty(cFileName))
			{

				fd = new OpenDialog(__Usual._NIL, "");
				fd.SetStyle(OFN_ALLOWMULTISELECT, false);
				fd.SetStyle(OFN_SHOWHELP, false);
				fd.SetStyle(OFN_ENABLESIZING, true);
				fd.SetFilter(new Array("*.XLS;*.XLSX"), new Array(Language.GetLang("LANG_EXCEL_FILE")), 1);
				fd.Show(3);
				cFileName = (string)fd.FileName;
			}
			if (Empty(cFileName))
				return true;


			oReader = new ExcelReader(cFileName);
			if (!oReader.Start())
				return false;

			cCurrency = oProject.AppData.GetPreferenceValue("default-currency");

			////////////////////////////////
			// read offered articles
			nCounter = 5; // start reading articles from row 6
			lRunning = true;
			// lCriticalError is what the method returns: it starts true, and only a failed lookup
			// query sets it false.
			lCriticalError = true;
			while (lRunning)
			{
				nCounter++;
				// Element 1 of the row holds the article number used as the lookup key.
				aRow = oReader.ReadRow((int)nCounter, 1, 12);
				if (Empty(aRow))
				{
					return false;
				}
				else
				{
					cOption = Library.Functions.FromDBToString(aRow.__GetElement(1));
				}
				// AScan starts at element 2, so a row where only the article number is filled
				// counts as blank. The first row with no non-blank cell in the scanned range ends
				// the loop.
				if (0 == AScan(aRow, new NonEmptyCellBlock(), 2, 11))
				{
					lRunning = false;
				}
				else
				{
					if (!Empty(cOption))
					{
						// cOption is matched against article_func_no within this offer's tender;
						// for example, a cell reading 953.1 finds an article only if the tender
						// holds article 953.1.
						SQLQuery r = new SQLQuery(oProject.Connection, "SELECT article_id FROM tender_article ta JOIN article a USING (article_id) WHERE a.article_func_no=? AND ta.tender_id=?", new Array(cOption, oOffer.TenderID));
						if (!r.Success)
						{
							r.Close();
							lRunning = false;
							lCriticalError = false; // warn that the sheet has maybe not been completely read
						}
						// An article number missing from the tender is logged with its row and
						// skipped. Clearing oBaseline means following empty-key rows are logged,
						// not attached to an earlier article.
						if (r.RowCount == 0)
						{ //No tender article for this optin
							r.Close();
							oBaseline = null;
							cErrors += Library.Functions.StringMergeArray(Language.GetLang("LANG_IMPORT_ERR_UNABLE_TO_GET_ARTICLE") + "\r\n", new Array(nCounter, cOption));

							continue;
						}
						int article_id = (int)r.FieldGet(1);
						r.Close();
						oTenderArticle = new TenderArticle(oProject, article_id, oOffer.Tender, false);
						// Looks for the supplier's existing primary offered article for this
						// article in this tender, the one with alternative_to NULL.
						r = new SQLQuery(oProject.Connection, "SELECT oa.offered_article_id, " +
						"oa.supplier_id, " +
						"oa.tender_id, " +
						"oa.article_id, " +
						"oa.price as oa_price, oa.currency, " +
						"oa.article_no, " +
						"oa.article_name, " +
						"oa.article_model, " +
						"oa.fabricate, " +
						"oa.comment AS offered_comment, " +
						"oa.evaluation, " +
						"oa.alternative_to, " +
						"oa.alternative_no, " +
						"oa.oa_status, " +
						"oa.part_of, " +
						"a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, " +
						"evaluation_sum(oa.offered_article_id) AS evaluation_sum, " +
						" offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, " +
						"value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, " +
                        "present_value(oa.offered_article_id) AS present_value "+
						" FROM offered_article oa JOIN tender_article ta USING (article_id, tender_id) JOIN article a USING (article_id) LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) WHERE a.article_func_no=? AND ta.tender_id=? AND oa.supplier_id=? AND oa.alternative_to IS NULL",
							new Array(cOption, oOffer.Tender.ID, oOffer.Supplier.ID));
						if (!r.Success)
						{
							r.Close();
							lRunning = false;
							lCriticalError = false; // warn that the sheet has maybe not been completely read
						}

						// If a primary exists, the row becomes a new alternative to it. Otherwise
						// the row becomes the primary and, as oBaseline, the parent for following
						// rows with an empty article number.
						if (r.RowCount > 0)
						{ // save baseline for alternatives
							oOfferedArticle = new OfferedArticle((int)r.FieldGetByName("offered_article_id"), oProject, oOffer, oTenderArticle);
							oOfferedArticle.Load(r);
							oOfferedArticle = oOfferedArticle.AddAlternative();
						}
						else
						{
							oOfferedArticle = new OfferedArticle(0, oProject, oOffer, oTenderArticle);
							oBaseline = oOfferedArticle;
						}
						r.Close();
					}
					else
					{ // lEmpty(cOption) creates alternative
						if (Empty(oBaseline))
						{
							cErrors +=
								Library.Functions.StringMergeArray("[row %1] Warning - unable to create alternative because empty primary\r\n", new Array(nCounter));
							continue;
						}
						oOfferedArticle = oBaseline.AddAlternative();
					}
					// Fill in remaning data from sheet
					oOfferedArticle.ModelNo = Library.Functions.FromDBToString(aRow.__GetElement(5));
					oOfferedArticle.Name = Library.Functions.FromDBToString(aRow.__GetElement(6));
					oOfferedArticle.ModelName = Library.Functions.FromDBToString(aRow.__GetElement(7));
					oOfferedArticle.Fabricate = Library.Functions.FromDBToString(aRow.__GetElement(8));
					oOfferedArticle.Comment = Library.Functions.FromDBToString(aRow.__GetElement(9));
					// A non-numeric price is logged and stored as 0, so the row is still saved.
					if (IsNumeric(aRow.__GetElement(10)))
					{
						oOfferedArticle.Price = (Vulcan.__VOFloat)aRow.__GetElement(10);
					}
					else
					{
						cErrors +=
							Library.Functions.StringMergeArray(Language.GetLang("LANG_IMPORT_ERR_PRICE_IS_NOT_NUMMERIC") + "\r\n",
							new Array(nCounter, cOption));
						oOfferedArticle.Price = 0;

					}
					// A blank currency cell falls back to the project's default currency, and the
					// row and the currency used are logged.
					if (Empty(Library.Functions.FromDBToString(aRow.__GetElement(11))))
					{
						cErrors +=
							Library.Functions.StringMergeArray(Language.GetLang("LANG_IMPORT_ERR_EMPY_CURRENCY") +
							"\r\n", new Array(nCounter, cCurrency, cOption));
						oOfferedArticle.Currency = cCurrency;
					}
					else
					{
						oOfferedArticle.Currency = Library.Functions.FromDBToString(aRow.__GetElement(11));
					}
					// A failed save is only logged, and the loop goes on with the next row.
					if (!oOfferedArticle.Save())
					{
						cErrors +=
							Library.Functions.StringMergeArray(Language.GetLang("LANG_IMPORT_ERR_UNABLE_TO_SAVE") + "\r\n", new Array(nCounter, cOption));
					};
				}
			}
			// All collected warnings are shown together in one log box after the loop ends.
			if (((uint)(int)cErrors.Length) > 0)
			{ // display warnings
				MLInfoLogBox loMemo = new MLInfoLogBox(__Usual._NIL, Language.GetLang("LANG_LOG"), cErrors);
				loMemo.Show(3);
			}
			oReader.Quit();
			return lCriticalError;
		}

		/// <summary>
		/// Test used by AScan: a cell counts as filled when its text from FromDBToString, trimmed,
		/// is not empty.
		/// </summary>
		private sealed class NonEmptyCellBlock : Vulcan.Codeblock
		{
			internal NonEmptyCellBlock() : base(1)
			{
			}

			public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
			{
				return Trim(Library.Functions.FromDBToString(Vulcan.Codeblock._BlockArg(args, 0))).Length != 0;
			}
		}

	}
