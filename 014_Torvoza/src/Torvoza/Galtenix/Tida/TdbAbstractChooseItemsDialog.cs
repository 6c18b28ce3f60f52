/*
 * Provides the base for modal pick-a-record dialogs. A subclass hands its list window to
 * _PlaceListWindow and overrides DoSearch, or DoShowSuggestions in the second class. Search and
 * ShowSuggestions fill the list, and when items are shown they move focus and the default button
 * to OK, so Enter confirms. Ok collects the choice from checkboxes, a multiple selection or the
 * single selected row, in that order of precedence, into aSelected, which callers read through
 * SelectedItems after Show. The second class adds a search line, a suggestions button and query
 * helpers; each helper first rebuilds the list's columns for its kind of result.
 */
using Torvoza.Galtenix.Classes;
using System.Runtime.InteropServices;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Tida
{
	/***********************
	 ***********************
	 *
	 * TdbAbstractChooseItemsDialog
	 *
	 ***********************
	 ***********************
	 */
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbAbstractChooseItemsDialog : global::ResizableDialog
	{
		/// <summary>
		/// These cursor ids are set around the queries in Search and ShowSuggestions: a busy cursor
		/// before the query and the arrow after it.
		/// </summary>
		protected const int POINTER_HOURGLASS = 5;
		protected const int POINTER_ARROW = 6;
		/// <summary>
		/// PB_OK is the id of the OK button and PB_DEFAULT the id of the Search button;
		/// DialogWindow_ChangeDefaultPB moves the default button between them.
		/// </summary>
		protected const uint PB_OK = 1u;
		protected const uint PB_DEFAULT = 100u;

		protected Project oProject;
		protected global::DBRecordListWindow2 oListWin;
		protected Vulcan.VO.PushButton oSearchPB;
		/// <summary>
		/// Assigned only in Ok, so SelectedItems is unassigned when the dialog ends through Cancel
		/// before Ok ever ran.
		/// </summary>
		protected Vulcan.__Array aSelected;
		protected bool lUseCheckboxes;
		protected bool lUseMultipleSelect;
		/// <summary>
		/// Set to true only when Ok ends the dialog with at least one item.
		/// </summary>
		protected bool lOkSuccess = false;

		/// <summary>
		/// (oOwner, oProject): a resizable dialog with OK (PB_OK) and Cancel at the bottom; the
		/// subclass puts its list window (oListWin) and search controls above them.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oOwner", "oProject" })]
		public TdbAbstractChooseItemsDialog(params Vulcan.__Usual[] a) : base(new Vulcan.__Usual[] { a != null && a.Length > 0 ? a[0] : Vulcan.__Usual._NIL })
		{
			// Missing arguments are tolerated here: oProject stays null when there are fewer than
			// two arguments or the second one is not a Project.
			oProject = a != null && a.Length > 1 ? Vulcan.__Usual.ToObject(a[1]) as Project : null;
			this.Form.ClientSize = new System.Drawing.Size(640, 420);
			Vulcan.VO.PushButton oOK = new Vulcan.VO.PushButton(new Vulcan.__Usual[] { this, (int)PB_OK, new Vulcan.VO.Point(new Vulcan.__Usual[] { 460, 8 }), new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 80, 24 }), Language.Language.GetLang("LANG_OK") });
			oOK.HyperLabel = new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] { new Vulcan.__Symbol("Ok"), Language.Language.GetLang("LANG_OK") });
			Vulcan.VO.PushButton oCancel = new Vulcan.VO.PushButton(new Vulcan.__Usual[] { this, 2, new Vulcan.VO.Point(new Vulcan.__Usual[] { 550, 8 }), new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 80, 24 }), Language.Language.GetLang("LANG_CANCEL") });
			oCancel.HyperLabel = new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] { new Vulcan.__Symbol("Cancel"), Language.Language.GetLang("LANG_CANCEL") });
		}

		/// <summary>Puts the list window into the dialog between the search rows (nTop) and the buttons.</summary>
		protected virtual void _PlaceListWindow(global::DBRecordListWindow2 oWin, int nTop)
		{
			oListWin = oWin;
			System.Windows.Forms.Form oForm = oWin.Form;
			// The list window's form becomes a borderless, non-top-level child so it can sit
			// inside this dialog; WinForms refuses to add a top-level form to a Controls
			// collection.
			oForm.MdiParent = null;
			oForm.Owner = null;
			oForm.TopLevel = false;
			oForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Form.Controls.Add(oForm);
			// Example with the 640x420 client and nTop 110: x 8, y 110, width 640-16=624, height
			// 420-110-44=266, which leaves 44 pixels for the button row.
			oForm.SetBounds(8, nTop, this.Form.ClientSize.Width - 16, this.Form.ClientSize.Height - nTop - 44);
			// Anchoring to all four sides makes the list grow and shrink with the resizable
			// dialog.
			oForm.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			oForm.Show();
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual void Cancel(params Vulcan.__Usual[] args)
		{
			// Callers read 1 as OK and 0 as abort (see TdbDialogs).
			this.EndDialog(new Vulcan.__Usual[] { (Vulcan.__Usual)0 });	//0 = abort
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual void Search(params Vulcan.__Usual[] args)
		{
			this.Pointer = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Pointer(new Vulcan.__Usual[] { (Vulcan.__Usual)POINTER_HOURGLASS }));
			Vulcan.__Array aItems;
			aItems = DoSearch(new Vulcan.__Usual[0]);
			oListWin.Items = aItems;
			// Focus and the default button move to OK only when there are hits; otherwise they
			// stay where they were.
			if (Functions.ALen(aItems) > 0)
			{
				oListWin.SetFocus(new Vulcan.__Usual[0]);
				global::Library.Functions.DialogWindow_ChangeDefaultPB(this, PB_OK);
			}
			this.Pointer = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Pointer(new Vulcan.__Usual[] { (Vulcan.__Usual)POINTER_ARROW }));
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual Vulcan.__Array DoSearch(params Vulcan.__Usual[] args)
		{
			Vulcan.__Array aReturn;
			// The base version returns an empty array, so Search on this class alone shows an
			// empty list.
			global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { (Vulcan.__Usual)"ERROR: Must be overwritten" });
			aReturn = new Vulcan.__Array(new Vulcan.__Usual[0]);
			return aReturn;
		}

		/// <summary>
		/// There is no getter. Setting false only stores the flag; it does not call anything to
		/// turn off checkboxes that are already enabled.
		/// </summary>
		public virtual bool UseCheckBoxes
		{
			set
			{
				lUseCheckboxes = value;
				if (value)
				{
					oListWin.EnableCheckBoxes(new Vulcan.__Usual[0]);
				}
			}
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual void Ok(params Vulcan.__Usual[] args)
		{
			// Reset first, so a click that finds nothing selected leaves the flag false.
			lOkSuccess = false;
			// When both flags are set, the checked items win over the multiple selection.
			if (lUseCheckboxes)
			{
				aSelected = oListWin.ItemsChecked;
			}
			else if (lUseMultipleSelect)
			{
				aSelected = oListWin.GetSelectedDBRecords(new Vulcan.__Usual[0]);
			}
			else
			{
				// so single select
				DBRecord oRecord;
				oRecord = oListWin.GetSelectedDBRecord(new Vulcan.__Usual[0]);
				// An empty selection becomes an empty array rather than null, so the ALen test
				// below still works.
				aSelected = Functions.Empty(Vulcan.__Usual.op_Implicit((object)oRecord))
					? new Vulcan.__Array(new Vulcan.__Usual[0])
					: new Vulcan.__Array(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit((object)oRecord) });
			}
			// When nothing is selected the user is asked whether to abort: yes ends with 0, no
			// leaves the dialog open with aSelected empty.
			if (Functions.ALen(aSelected) > 0)
			{
				lOkSuccess = true;
				this.EndDialog(new Vulcan.__Usual[] { (Vulcan.__Usual)1 });	//1 = ok
			}
			else if (global::Library.Functions.YesNoBox(Language.Language.GetLang("LANG_CONFIRM_CONTINUE"),
						Language.Language.GetLang("LANG_NO_ITEMS_SELECTED_DO_YOU_WANT_TO_ABORT"),
						this))
			{
				this.EndDialog(new Vulcan.__Usual[] { (Vulcan.__Usual)0 });	//0 = abort
			}
		}

		/// <summary>
		/// Reflects the last Ok call: the checked or selected records, or an empty array if the
		/// user aborted from Ok.
		/// </summary>
		public virtual Vulcan.__Array SelectedItems
		{
			get
			{
				return aSelected;
			}
		}

		public virtual bool UseMultipleSelect
		{
			set
			{
				lUseMultipleSelect = value;
				// The flag and the list window's own mode are set together, so Ok reads the
				// selection the list actually allows.
				oListWin.MultipleSelect = value;
			}
		}
	}

	/***********************
	 ***********************
	 *
	 * TdbAbstractChooseTypeAndStandardCompDialog
	 *
	 ***********************
	 ***********************
	 */
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbAbstractChooseTypeAndStandardCompDialog : TdbAbstractChooseItemsDialog
	{
		protected Vulcan.VO.FixedText oTopHeader;
		protected Vulcan.VO.FixedText oSubHeader;
		protected Vulcan.VO.FixedText oListDesc;
		protected Vulcan.VO.SingleLineEdit oSearchSLE;
		protected Vulcan.VO.PushButton oSuggestionPB;
		protected TdbSystem oSystem;
		/// <summary>
		/// Read by _GetStandardComponentsForComponentType; when it is empty, that method returns an
		/// empty array without querying.
		/// </summary>
		protected string cComponentType;

		/// <summary>
		/// (oOwner, oProject, oSystem): headers, a search line with Search (the default button,
		/// PB_DEFAULT) and Suggestions, the hit line and the type / standard component list; it opens
		/// with the suggestions of the system.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oOwner", "oProject", "oSystem" })]
		public TdbAbstractChooseTypeAndStandardCompDialog(params Vulcan.__Usual[] a) : base(a)
		{
			// oSystem stays null when there is no third argument or it is not a TdbSystem;
			// _GetSuggestionsFromSystem then returns no suggestions.
			oSystem = a != null && a.Length > 2 ? Vulcan.__Usual.ToObject(a[2]) as TdbSystem : null;
			this.Caption = Language.Language.GetLang("LANG_COMPONENT_TYPE");
			oTopHeader = new Vulcan.VO.FixedText(new Vulcan.__Usual[] { this, 10, new Vulcan.VO.Point(new Vulcan.__Usual[] { 8, 392 }), new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 624, 20 }), Language.Language.GetLang("LANG_COMPONENT_TYPE") });
			oSubHeader = new Vulcan.VO.FixedText(new Vulcan.__Usual[] { this, 11, new Vulcan.VO.Point(new Vulcan.__Usual[] { 8, 370 }), new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 624, 20 }), Language.Language.GetLang("LANG_COMPONENT_TYPE_TABLE_HELP_TEXT") });
			oSearchSLE = new Vulcan.VO.SingleLineEdit(new Vulcan.__Usual[] { this, 12, new Vulcan.VO.Point(new Vulcan.__Usual[] { 8, 340 }), new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 420, 22 }) });
			oSearchPB = new Vulcan.VO.PushButton(new Vulcan.__Usual[] { this, (int)PB_DEFAULT, new Vulcan.VO.Point(new Vulcan.__Usual[] { 436, 339 }), new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 90, 24 }), Language.Language.GetLang("LANG_SEARCH") });
			oSearchPB.HyperLabel = new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] { new Vulcan.__Symbol("Search"), Language.Language.GetLang("LANG_SEARCH") });
			oSuggestionPB = new Vulcan.VO.PushButton(new Vulcan.__Usual[] { this, 13, new Vulcan.VO.Point(new Vulcan.__Usual[] { 532, 339 }), new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 100, 24 }), Language.Language.GetLang("LANG_COMPONENT_SUGGESTION") });
			oSuggestionPB.HyperLabel = new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] { new Vulcan.__Symbol("ShowSuggestions"), Language.Language.GetLang("LANG_COMPONENT_SUGGESTION") });
			oListDesc = new Vulcan.VO.FixedText(new Vulcan.__Usual[] { this, 14, new Vulcan.VO.Point(new Vulcan.__Usual[] { 8, 314 }), new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 624, 20 }), "" });
			// The list starts 110 pixels down, below the header and search rows.
			_PlaceListWindow(new TdbChooseTypeAndStandardCompListWindow(new Vulcan.__Usual[] { this, Vulcan.__Usual.op_Implicit((object)oProject) }), 110);
			// Search is made the default first; ShowSuggestions then moves the default to OK only
			// if there are suggestions.
			global::Library.Functions.DialogWindow_ChangeDefaultPB(this, PB_DEFAULT);
			// This virtual call runs a subclass's DoShowSuggestions override before that
			// subclass's constructor body has run, so the override cannot rely on fields the
			// subclass sets there.
			this.ShowSuggestions(new Vulcan.__Usual[0]);
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual Vulcan.__Array _GetStandardComponentsForComponentType(params Vulcan.__Usual[] args)
		{
			Vulcan.__Array aReturn;
			TdbStandardComponent oStdComp;
			global::SQLQuery oSQL;
			TdbChooseTypeAndStandardCompListWindow oTypeListWin;
			string cSql = "";
			oTypeListWin = (TdbChooseTypeAndStandardCompListWindow)(object)oListWin;
			// The columns are switched to the standard-component layout before any early return,
			// so even an empty result shows those columns.
			oTypeListWin.BuildStdCompListView(new Vulcan.__Usual[0]);

			if (Functions.Empty((Vulcan.__Usual)cComponentType))
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { (Vulcan.__Usual)"ERORR: Empty component type - not searching" });
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			else
			{
				// Supplier and manufacturer are both joined from the supplier table with LEFT
				// JOIN, so a component with either one missing is still returned with null names.
				// The classification link filters components on the bound type.
				cSql = " SELECT c.*, sup.name AS supplier_name, m.name AS manufacturer_name, sup.organization_no AS supplier_org_no, m.organization_no AS manufacturer_org_no " +
						" FROM tdb_standard_component c LEFT JOIN supplier sup ON sup.supplier_id=c.supplier " +
						"LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
						", tdb_standard_component_classification std_class " +
						"WHERE TRUE " +
						" AND c.id = std_class.standard_component " +
						"AND std_class.classification = ? " +
						" ORDER BY c.name";

				oSQL = new global::SQLQuery(oProject.Connection, cSql, new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)cComponentType }), (Vulcan.__Usual)false);
				if (!oSQL.Success)
				{
					oSQL.Close();
					return new Vulcan.__Array(new Vulcan.__Usual[0]);
				}
				else
				{
					aReturn = new Vulcan.__Array(new Vulcan.__Usual[0]);
					while (!oSQL.EOF)
					{
						oStdComp = new TdbStandardComponent((int)oSQL.FieldGetByName("id"), oProject);
						// On a row that fails to load, an error box is shown and the components
						// loaded so far are returned.
						if (!oStdComp.Load(oSQL))
						{
							new Vulcan.VO.ErrorBox(new Vulcan.__Usual[] { Vulcan.__Usual._NIL, (Vulcan.__Usual)"ERROR: Unable to load component. " }).Show(new Vulcan.__Usual[0]);
							oSQL.Close();
							return aReturn;
						}
						Functions.AAdd(aReturn, Vulcan.__Usual.op_Implicit((object)oStdComp));
						oSQL.Skip(1);
					}
					oSQL.Close();
					return aReturn;
				}
			}
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual Vulcan.__Array _GetSuggestionsFromSystem(params Vulcan.__Usual[] args)
		{
			Vulcan.__Array aReturn;
			global::SQLQuery oSQL;
			TdbChooseTypeAndStandardCompListWindow oTypeListWin;
			TdbSystemComponentClassificationSuggestion oSugg;

			oTypeListWin = (TdbChooseTypeAndStandardCompListWindow)(object)oListWin;
			oTypeListWin.BuildTypeSuggestionListView(new Vulcan.__Usual[0]);

			aReturn = new Vulcan.__Array(new Vulcan.__Usual[0]);
			// With no system there is nothing to match, so the query is not run.
			if (Functions.Empty(Vulcan.__Usual.op_Implicit((object)oSystem)))
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { (Vulcan.__Usual)"WARNING: Empty system: Not showing suggestions" });
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			else
			{
				// Suggestions for the system's classification are joined to the component
				// classifications to pick up names, examples and synonyms.
				oSQL = new global::SQLQuery(oProject.Connection, "SELECT system_classification, classification, examples, synonyms, name, component_name " +
																"FROM tdb_system_component_classification_suggestion " +
																"JOIN tdb_component_classification ON (component_classification = classification) " +
																"WHERE system_classification=?",
																new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oSystem.ClassificationId }),
																(Vulcan.__Usual)false);

				if (oSQL.Success)
				{
					while (!oSQL.EOF)
					{
						oSugg = new TdbSystemComponentClassificationSuggestion((int)oSQL.FieldGetByName("system_classification"), oProject);
						// The result of Load is not checked, so every row is added.
						oSugg.Load(oSQL);
						Functions.AAdd(aReturn, Vulcan.__Usual.op_Implicit((object)oSugg));
						oSQL.Skip(1);
					}
				}
				// The query is closed whether or not it succeeded; on failure the array is empty.
				oSQL.Close();
				return aReturn;
			}
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual Vulcan.__Array _SearchComponentTypes(params Vulcan.__Usual[] args)
		{
			Vulcan.__Array aReturn;
			global::SQLQuery oSql;
			string cSqlStat = "", cSeek = "";
			TdbChooseTypeAndStandardCompListWindow oTypeListWin;
			TdbComponentClassificationRecord oComponentClassificationRecord;

			oTypeListWin = (TdbChooseTypeAndStandardCompListWindow)(object)oListWin;
			oTypeListWin.BuildTypeSearchListView(new Vulcan.__Usual[0]);

			// Wraps the text in % and turns * into %, for example "pump*" becomes "%pump%%"; an
			// empty search line gives "%%", which matches every non-null value.
			cSeek = string.Concat("%", Functions.StrTran(new Vulcan.__Usual[] { oSearchSLE.TextValue, (Vulcan.__Usual)"*", (Vulcan.__Usual)"%" }), "%");
			// ILIKE is PostgreSQL's case-insensitive LIKE, and the same pattern is tested against
			// four columns.
			cSqlStat = "SELECT * FROM " + "tdb_component_classification " +
					   "WHERE " +
							"(classification ILIKE ? " +
							"OR name ILIKE ? " +
							"OR synonyms ILIKE ? " +
							"OR examples ILIKE ?) " +
						"ORDER BY classification, name";

			oSql = new global::SQLQuery(oProject.Connection, cSqlStat,
				new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)cSeek, (Vulcan.__Usual)cSeek, (Vulcan.__Usual)cSeek, (Vulcan.__Usual)cSeek }),
				(Vulcan.__Usual)false);
			aReturn = new Vulcan.__Array(new Vulcan.__Usual[0]);
			if (oSql.Success)
			{
				// The hit line is updated only on success, and it uses RowCount, so rows that fail
				// to load below are still counted.
				oListDesc.TextValue = global::Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_SEARCH_HITS_RESULTS"),
					new Vulcan.__Array(new Vulcan.__Usual[] { oSearchSLE.TextValue, (Vulcan.__Usual)oSql.RowCount }));
				while (!oSql.EOF)
				{
					// Rows whose Load fails are skipped without notice.
					oComponentClassificationRecord = new TdbComponentClassificationRecord(1, oProject);
					if (oComponentClassificationRecord.Load(oSql))
					{
						Functions.AAdd(aReturn, Vulcan.__Usual.op_Implicit((object)oComponentClassificationRecord));
					}
					oSql.Skip(1);
				}
			}

			oSql.Close();
			return aReturn;
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual void ShowSuggestions(params Vulcan.__Usual[] args)
		{
			this.Pointer = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Pointer(new Vulcan.__Usual[] { (Vulcan.__Usual)POINTER_HOURGLASS }));
			Vulcan.__Array aItems;
			aItems = DoShowSuggestions(new Vulcan.__Usual[0]);
			// The caption tells the user whether suggestions were found.
			if (Functions.ALen(aItems) > 0)
			{
				oListDesc.TextValue = Language.Language.GetLang("LANG_TDB_COMPONENT_SUGGESTIONS");
			}
			else
			{
				oListDesc.TextValue = Language.Language.GetLang("LANG_NO_TDB_COMPONENT_SUGGESTIONS");
			}

			oListWin.Items = aItems;

			// With suggestions, focus goes to the list and OK becomes the default; without them,
			// focus goes to the search line and Search stays the default, so Enter starts a
			// search.
			if (!Functions.Empty((Vulcan.__Usual)aItems))
			{
				oListWin.SetFocus(new Vulcan.__Usual[0]);
				global::Library.Functions.DialogWindow_ChangeDefaultPB(this, PB_OK);
			}
			else
			{
				oSearchSLE.SetFocus(new Vulcan.__Usual[0]);
				global::Library.Functions.DialogWindow_ChangeDefaultPB(this, PB_DEFAULT);
			}

			this.Pointer = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Pointer(new Vulcan.__Usual[] { (Vulcan.__Usual)POINTER_ARROW }));
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual Vulcan.__Array _SearchStandardComponents(params Vulcan.__Usual[] args)
		{
			global::TdbManager oTdbManager;
			Vulcan.__Array aReturn;
			TdbChooseTypeAndStandardCompListWindow oTypeListWin;

			// The search itself is handed to the project's TdbManager with the raw text of the
			// search line.
			oTdbManager = (global::TdbManager)(object)oProject.TdbManager;
			oTypeListWin = (TdbChooseTypeAndStandardCompListWindow)(object)oListWin;
			oTypeListWin.BuildStdCompListView(new Vulcan.__Usual[0]);

			aReturn = oTdbManager.SearchStandardComponents((string)oSearchSLE.TextValue, 0u);
			// Here the hit count is the number of components returned.
			oListDesc.TextValue = global::Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_SEARCH_HITS_RESULTS"),
				new Vulcan.__Array(new Vulcan.__Usual[] { oSearchSLE.TextValue, (Vulcan.__Usual)Functions.ALen(aReturn) }));

			return aReturn;
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public virtual Vulcan.__Array DoShowSuggestions(params Vulcan.__Usual[] args)
		{
			Vulcan.__Array aReturn;
			// The base version returns nothing, so the dialog opens with the no-suggestions
			// caption and focus on the search line.
			global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { (Vulcan.__Usual)"WARNING: Should be overwritten" });
			aReturn = new Vulcan.__Array(new Vulcan.__Usual[0]);
			return aReturn;
		}
	}
}
