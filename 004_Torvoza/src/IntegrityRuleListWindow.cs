/// <summary>
/// Lists the rows of rfp_article_constraint for one project and lets the user add, delete and run
/// them. The constructor takes the project from its second argument, attaches a New/Delete context
/// menu and loads the list. RefreshListView is the one place that queries and refills the list, and
/// Remove and RuleChanged both end by calling it. Remove and Properties find a row through the text
/// of its ID column, which comes from the table's own id in the SELECT *. Properties builds a
/// RuleObject for that id, asks RuleRunDialog which way to run it, and passes the id and direction
/// to a new RuleRunWindow.
/// </summary>
public class IntegrityRuleListWindow : ListWindow {
	#pragma warning disable 169
	/// <summary>
	/// Null when the constructor got fewer than two arguments or the second is not a Project. Every
	/// query in this class reads its Connection, so the list cannot work without a project.
	/// </summary>
	protected Torvoza.Galtenix.Classes.Project oProject;

	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oOwner", "oProject" })]
	public IntegrityRuleListWindow(params Vulcan.__Usual[] _p) : base(_p) {
		oProject = _p != null && _p.Length > 1 ? Vulcan.__Usual.ToObject(_p[1]) as Torvoza.Galtenix.Classes.Project : null;
		// The list's menu (a right click): New (#ADD) and Delete (#REMOVE), as ChangeEvaluationMatrixDialog offers them.
		_Menu oMenu = new _Menu(new Vulcan.__Usual(oProject));
		oMenu.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW"), new Vulcan.__Symbol("ADD"), Vulcan.__Usual._NIL, true, Vulcan.__Usual._NIL);
		oMenu.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), new Vulcan.__Symbol("REMOVE"), Vulcan.__Usual._NIL, true, Vulcan.__Usual._NIL);
		this.ListView.ContextMenu = oMenu;
		RefreshListView( ) ;
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public override void Add(params Vulcan.__Usual[] _p) {
		this.Pointer = new Vulcan.VO.Pointer(new Vulcan.__Usual[] { (Vulcan.__Usual)5 });
		// Opens the edit window without refreshing the list; RuleChanged is the method that
		// re-queries it.
		new IntegretyRuleEditWindow(new Vulcan.__Usual[] { this.Owner, new Vulcan.__Usual(oProject) }).Show();
		this.Pointer = new Vulcan.VO.Pointer(new Vulcan.__Usual[] { (Vulcan.__Usual)6 });
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public override void RefreshListView(params Vulcan.__Usual[] _p) {
		this.Pointer = new Vulcan.VO.Pointer(new Vulcan.__Usual[] { (Vulcan.__Usual)5 });
		SQLQuery oQuery ;
		// StringMergeArray fills the %1 and %2 placeholders in the CASE with the translated yes
		// and no texts, so the count-down column arrives already translated. Quotes are doubled
		// because the texts land inside SQL string literals, so a text it's becomes 'it''s'. A
		// missing translation becomes an empty string.
		oQuery = new SQLQuery(oProject.Connection, Library.Functions.StringMergeArray( "SELECT get_rfp_field_name(rfp_flag_no, rfp_group_no, rfp_group_element_no, rfp_field_no) as rfp_field, get_article_field_name(article_flag_no, article_group_no, article_group_element_no, article_field_no) as article_field, (CASE WHEN count_down=TRUE THEN '%1' ELSE '%2' END) AS lang_count_down, * FROM rfp_article_constraint ORDER BY id", 
			new Vulcan.__Array(new Vulcan.__Usual[] {
			(Vulcan.__Usual)(Torvoza.Galtenix.Language.Language.GetLang( "LANG_YES") ?? "").Replace("'", "''"),
			(Vulcan.__Usual)(Torvoza.Galtenix.Language.Language.GetLang( "LANG_ANSWER_NO") ?? "").Replace("'", "''") })), (Vulcan.__Array)null, (Vulcan.__Usual)false) ;
		if (! oQuery.Success)  {
			oQuery.Close();
		}
		else {
			this.Pointer = new Vulcan.VO.Pointer(new Vulcan.__Usual[] { (Vulcan.__Usual)6 });
			// FillListView reads from the open query, so Close must come after it.
			FillListView( new Vulcan.__Usual[] { new Vulcan.__Usual(oQuery) } ) ;
			oQuery.Close();
		}
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public override Vulcan.__Usual ListViewMouseButtonDoubleClick(params Vulcan.__Usual[] _p) {
		Properties( ) ;
		return Vulcan.__Usual._NIL;
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public override Vulcan.__Usual OnReturnKeyDown(params Vulcan.__Usual[] _p) {
		Properties( ) ;
		return Vulcan.__Usual._NIL;
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual void Properties(params Vulcan.__Usual[] _p) {
		Vulcan.VO.ListViewItem oItem ;
		oItem = GetSelectedItem( ) ;
		if (VulcanRTFuncs.Functions.Empty( (object)oItem ))  {
		}
		else {
			int nID ;
			RuleObject oRuleObject ;
			RuleRunDialog oDlg ;
			RuleRunWindow oWindow ;
			nID = (int)VulcanRTFuncs.Functions.Val( (string)oItem.GetText((Vulcan.__Usual)new Vulcan.__Symbol("ID"))) ;
			oRuleObject = new RuleObject(new Vulcan.__Usual[] { (Vulcan.__Usual)nID, new Vulcan.__Usual(oProject) }) ;
			// RuleRunDialog shows itself modally inside its constructor, so Result and lReverse
			// are already set when the next line reads them. Result is 1 after either run button.
			oDlg = new RuleRunDialog(new Vulcan.__Usual[] { new Vulcan.__Usual(this), new Vulcan.__Usual(oRuleObject) }) ;
			if (oDlg.Result == (Vulcan.__Usual)1)  {
				oWindow = new RuleRunWindow(new Vulcan.__Usual[] { this.Owner, new Vulcan.__Usual(oProject) }) ;
				oWindow.CheckProject(nID, oDlg.lReverse) ;
			}
		}
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public override bool Remove(params Vulcan.__Usual[] _p) {
		Vulcan.VO.ListViewItem oItem ;
		int nID ;
		SQLQuery oQuery ;
		this.Pointer = new Vulcan.VO.Pointer(new Vulcan.__Usual[] { (Vulcan.__Usual)5 });
		oItem = GetSelectedItem( ) ;
		if (VulcanRTFuncs.Functions.Empty( (object)oItem ))  {
		}
		else {
			nID = (int)VulcanRTFuncs.Functions.Val( (string)oItem.GetText((Vulcan.__Usual)new Vulcan.__Symbol("ID"))) ;
			oQuery = new SQLQuery(oProject.Connection, "DELETE FROM rfp_article_constraint WHERE id=?", new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)nID }), (Vulcan.__Usual)false) ;
			oQuery.Close();
			RefreshListView( ) ;
			this.Pointer = new Vulcan.VO.Pointer(new Vulcan.__Usual[] { (Vulcan.__Usual)6 });
		}
		// True is returned whether or not a row was selected.
		return true;
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual void RuleChanged(params Vulcan.__Usual[] _p) {
		RefreshListView( ) ;
	}
	#pragma warning restore 169
}
