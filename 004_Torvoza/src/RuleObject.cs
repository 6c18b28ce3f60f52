/// <summary>
/// Holds one rule that links an RFP field to an article field, with an operator, a severity and a
/// count-down flag. It turns the rule into readable text or into a new table row. The constructor
/// works in two modes. With no RFP field in its third argument, it loads the row with the given id
/// from rfp_article_constraint and resolves both fields through the project's two field caches.
/// Otherwise it takes every value from its arguments and touches no database. Evaluate and
/// EvaluateRevert describe the rule and its reverse from the two fields' types, and Save writes the
/// current values as a new row.
/// </summary>
public class RuleObject {
	#pragma warning disable 169
	protected Torvoza.Galtenix.Classes.FieldCache oRFPField;
	protected Torvoza.Galtenix.Classes.FieldCache oArticleField;
	/// <summary>
	/// Empty string unless a loaded row or the fifth argument sets it; it is printed into the text
	/// of numeric and R-type rules.
	/// </summary>
	protected string cOperator;
	protected int nSeverity;
	/// <summary>
	/// Set only when the rule is loaded by id; a rule built from values keeps the default 0.
	/// </summary>
	protected int nID;
	protected bool lCountDown;
	protected bool lsIsNew;
	protected Torvoza.Galtenix.Classes.Project oProject;

	public virtual Torvoza.Galtenix.Classes.FieldCache ArticleField { get {
		return oArticleField;
	}
	}
	/// <summary>
	/// Arguments in order: id, project, RFP field, article field, operator, severity, count-down;
	/// missing ones stay default usuals. Whether the third is empty picks the mode, so an id-only
	/// call such as (5, oProject) loads rule 5 from the database.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "nID", "oProject", "oRFPField", "oArticleField", "cOperator", "nSeverity", "lCountDown" })]
	public RuleObject(params Vulcan.__Usual[] _p) {
		Vulcan.__Usual uID = default(Vulcan.__Usual), uProject = default(Vulcan.__Usual), uRFPField = default(Vulcan.__Usual), uArticleField = default(Vulcan.__Usual), uOperator = default(Vulcan.__Usual), uSeverity = default(Vulcan.__Usual), uCountDown = default(Vulcan.__Usual);
		if (_p != null) {
			if (_p.Length > 0) uID = _p[0];
			if (_p.Length > 1) uProject = _p[1];
			if (_p.Length > 2) uRFPField = _p[2];
			if (_p.Length > 3) uArticleField = _p[3];
			if (_p.Length > 4) uOperator = _p[4];
			if (_p.Length > 5) uSeverity = _p[5];
			if (_p.Length > 6) uCountDown = _p[6];
		}
		cOperator = "";
		oProject = (Torvoza.Galtenix.Classes.Project)Vulcan.__Usual.ToObject(uProject);
		if (VulcanRTFuncs.Functions.Empty( uRFPField ))  {
			nID = (int)uID;
			SQLQuery oQuery ;
			// The %1 and %2 placeholders get the translated yes and no texts with their quotes
			// doubled, while the id goes in through the ? parameter. The joins on rfp_field and
			// article_field add their type columns to the row.
			oQuery = new SQLQuery(oProject.Connection, Library.Functions.StringMergeArray( "SELECT get_rfp_field_name(rfp_flag_no, rfp_group_no, rfp_group_element_no, rfp_field_no) as rfp_field, get_article_field_name(article_flag_no, article_group_no, article_group_element_no, article_field_no) as article_field, (CASE WHEN count_down=TRUE THEN '%1' ELSE '%2' END) AS lang_count_down, c.*, r.type as rfp_field_type, a.type as article_type FROM rfp_article_constraint c, rfp_field r, article_field a WHERE r.flag_no=rfp_flag_no AND r.group_no=rfp_group_no AND r.group_element_no=rfp_group_element_no AND r.field_no=rfp_field_no AND r.flag_no=rfp_flag_no AND r.group_no=rfp_group_no AND r.group_element_no=rfp_group_element_no AND r.field_no=rfp_field_no AND a.flag_no=article_flag_no AND a.group_no=article_group_no AND a.group_element_no=article_group_element_no AND a.field_no=article_field_no AND id=?", 
				new Vulcan.__Array(new Vulcan.__Usual[] {
				(Vulcan.__Usual)(Torvoza.Galtenix.Language.Language.GetLang( "LANG_YES") ?? "").Replace("'", "''"),
				(Vulcan.__Usual)(Torvoza.Galtenix.Language.Language.GetLang( "LANG_ANSWER_NO") ?? "").Replace("'", "''") })) , new Vulcan.__Array(new Vulcan.__Usual[] { uID }), (Vulcan.__Usual)false) ;
			if (! oQuery.Success) {
				oQuery.Close();
				// A failed query aborts construction, so a caller such as Properties in the list
				// window gets an exception instead of a half-filled rule.
				throw new System.  ApplicationException( "Error in query - unable to start rule object" ) ;
			}
			// Each cache is asked for a field by its four key parts (flag, group, group element
			// and field number), each read from the row as a string.
			oRFPField = oProject.AppData.RFPWindowCache.GetField(  (string)oQuery.FieldGetByName("rfp_flag_no") , (string)oQuery.FieldGetByName("rfp_group_no") , (string)oQuery.FieldGetByName("rfp_group_element_no") , (string)oQuery.FieldGetByName("rfp_field_no"));
			oArticleField = oProject.AppData.ArticleTypeWindowCache.GetField(  (string)oQuery.FieldGetByName("article_flag_no") , (string)oQuery.FieldGetByName("article_group_no") , (string)oQuery.FieldGetByName("article_group_element_no") , (string)oQuery.FieldGetByName("article_field_no"));
			cOperator = Library.Functions.FromDBToString(oQuery.FieldGetByName("operator"));
			nSeverity = (int)oQuery.FieldGetByName("severity");
			lCountDown = Library.Functions.FromDBToLogic(oQuery.FieldGetByName("count_down"));
			lsIsNew = false;
			this.oProject = (Torvoza.Galtenix.Classes.Project)Vulcan.__Usual.ToObject(uProject);
			oQuery.Close();
		}
		else {
			// In value mode the arguments are stored as given. The casts expect a FieldCache in
			// positions 3 and 4, then a string, an integer and a logical in positions 5 to 7.
			oArticleField = (Torvoza.Galtenix.Classes.FieldCache)Vulcan.__Usual.ToObject(uArticleField);
			oRFPField = (Torvoza.Galtenix.Classes.FieldCache)Vulcan.__Usual.ToObject(uRFPField);
			cOperator = (string)uOperator;
			nSeverity = (int)uSeverity;
			lCountDown = (bool)uCountDown;
			this.oProject = (Torvoza.Galtenix.Classes.Project)Vulcan.__Usual.ToObject(uProject);
		}
	}
	/// <summary>
	/// Builds a CRLF-separated description, chosen first by the article field's type and then by
	/// the RFP field's type, for the pairs N/N, N/l, l/N, l/l and R/R. For l/N a text exists only
	/// when count-down is set. Every other pair, and a rule missing either field, gives an empty
	/// string. Example: N/N without count-down and with operator &gt;= yields EVALUATE3, the
	/// article name, EVALUATE6 followed by a space and &gt;=, and then the RFP name, one per line.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual string Evaluate(params Vulcan.__Usual[] _p) {
		string cReturn = "";
		if (VulcanRTFuncs.Functions.Empty( (object)oRFPField ) || VulcanRTFuncs.Functions.Empty( (object)oArticleField ))  {
			return "";
		}
		if (VulcanRTFuncs.Functions.__StringEquals(oArticleField.Type,"N") )  {
			if (VulcanRTFuncs.Functions.__StringEquals(oRFPField.Type,"N") )  {
				if (lCountDown)  {
					cReturn = Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE1")+"\r\n"+oArticleField.FieldGroupName+"\r\n"+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE4")+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE2")+"\r\n"+oRFPField.FieldGroupName;
				} else {
					cReturn = Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE3")+"\r\n"+oArticleField.FieldGroupName+"\r\n"+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE6")+" "+cOperator+"\r\n"+oRFPField.FieldGroupName;
				}
			} else if (VulcanRTFuncs.Functions.__StringEquals(oRFPField.Type,"l") )  {
				// For an N article field against an l RFP field, the text ends with the RFP name
				// followed by the translated yes.
				cReturn = Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE5")+"\r\n"+oArticleField.FieldGroupName+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE10")+"\r\n"+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE9")+"\r\n"+oRFPField.FieldGroupName+": "+Torvoza.Galtenix.Language.Language.GetLang( "LANG_YES");
			}
		} else if (VulcanRTFuncs.Functions.__StringEquals(oArticleField.Type,"l") )  {
			if (VulcanRTFuncs.Functions.__StringEquals(oRFPField.Type,"N") )  {
				if (lCountDown)  {
					cReturn = Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE1")+"\r\n"+oArticleField.FieldGroupName+":"+Torvoza.Galtenix.Language.Language.GetLang( "LANG_YES")+"\r\n"+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE2")+"\r\n"+oRFPField.FieldGroupName;
				}
			} else if (VulcanRTFuncs.Functions.__StringEquals(oRFPField.Type,"l") )  {
				cReturn = Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE5")+"\r\n"+oArticleField.FieldGroupName+":"+Torvoza.Galtenix.Language.Language.GetLang( "LANG_YES")+"\r\n"+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE9")+"\r\n"+oRFPField.FieldGroupName+": "+Torvoza.Galtenix.Language.Language.GetLang( "LANG_YES");
			}
		} else if (VulcanRTFuncs.Functions.__StringEquals(oArticleField.Type,"R") )  {
			if (VulcanRTFuncs.Functions.__StringEquals(oRFPField.Type,"R") )  {
				cReturn = Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE3")+"\r\n"+oArticleField.FieldGroupName+"\r\n"+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE6")+" "+cOperator+"\r\n"+oRFPField.FieldGroupName;
			}
		}
		return  cReturn;
	}
	/// <summary>
	/// Follows the same branches and type pairs as Evaluate to produce the reverse reading. Keys
	/// 21, 22 and 23 take the place of 2, 6 and 5, and the cases with an l-type RFP field end with
	/// the translated no instead of yes.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual string EvaluateRevert(params Vulcan.__Usual[] _p) {
		string cReturn = "";
		if (VulcanRTFuncs.Functions.Empty( (object)oRFPField ) || VulcanRTFuncs.Functions.Empty( (object)oArticleField ))  {
			return "";
		}
		if (VulcanRTFuncs.Functions.__StringEquals(oArticleField.Type,"N") )  {
			if (VulcanRTFuncs.Functions.__StringEquals(oRFPField.Type,"N") )  {
				if (lCountDown)  {
					cReturn = Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE1")+"\r\n"+oArticleField.FieldGroupName+"\r\n"+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE4")+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE21")+"\r\n"+oRFPField.FieldGroupName;
				} else {
					cReturn = Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE3")+"\r\n"+oArticleField.FieldGroupName+"\r\n"+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE22")+" "+cOperator+"\r\n"+oRFPField.FieldGroupName;
				}
			} else if (VulcanRTFuncs.Functions.__StringEquals(oRFPField.Type,"l") )  {
				cReturn = Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE23")+"\r\n"+oArticleField.FieldGroupName+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE10")+"\r\n"+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE9")+"\r\n"+oRFPField.FieldGroupName+": "+Torvoza.Galtenix.Language.Language.GetLang( "LANG_ANSWER_NO");
			}
		} else if (VulcanRTFuncs.Functions.__StringEquals(oArticleField.Type,"l") )  {
			if (VulcanRTFuncs.Functions.__StringEquals(oRFPField.Type,"N") )  {
				if (lCountDown)  {
					cReturn = Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE1")+"\r\n"+oArticleField.FieldGroupName+Torvoza.Galtenix.Language.Language.GetLang( "LANG_YES")+"\r\n"+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE21")+"\r\n"+oRFPField.FieldGroupName;
				}
			} else if (VulcanRTFuncs.Functions.__StringEquals(oRFPField.Type,"l") )  {
				cReturn = Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE23")+"\r\n"+oArticleField.FieldGroupName+Torvoza.Galtenix.Language.Language.GetLang( "LANG_YES")+"\r\n"+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE9")+"\r\n"+oRFPField.FieldGroupName+": "+Torvoza.Galtenix.Language.Language.GetLang( "LANG_ANSWER_NO");
			}
		} else if (VulcanRTFuncs.Functions.__StringEquals(oArticleField.Type,"R") )  {
			if (VulcanRTFuncs.Functions.__StringEquals(oRFPField.Type,"R") )  {
				cReturn = Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE3")+"\r\n"+oArticleField.FieldGroupName+"\r\n"+Torvoza.Galtenix.Language.Language.GetLang( "LANG_RULE_EVALUATE22")+" "+cOperator+"\r\n"+oRFPField.FieldGroupName;
			}
		}
		return  cReturn;
	}
	public virtual Torvoza.Galtenix.Classes.FieldCache RFPField { get {
		return oRFPField;
	}
	}
	/// <summary>
	/// Inserts a new row from the current values; there is no update path. Each field's four key
	/// parts are reached through GroupElement.Group.Flag, so both fields must be set. The second
	/// array holds one flag per bound value in the same order, and only the tenth, for cOperator,
	/// is true.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual void Save(params Vulcan.__Usual[] _p) {
		SQLQuery oQuery ;
		oQuery = new SQLQuery(oProject.Connection, "INSERT INTO rfp_article_constraint (rfp_flag_no, rfp_group_no, rfp_group_element_no, rfp_field_no, article_flag_no, article_group_no, article_group_element_no, article_field_no, count_down, operator, severity) VALUES (?,?,?,?,?,?,?,?,?,?,?) ", 
			new Vulcan.__Array(new Vulcan.__Usual[] {
			(Vulcan.__Usual)oRFPField.GroupElement.Group.Flag.FlagNo,
			(Vulcan.__Usual)oRFPField.GroupElement.Group.GroupNo,
			(Vulcan.__Usual)oRFPField.GroupElement.GroupElementNo,
			(Vulcan.__Usual)oRFPField.FieldNo,
			(Vulcan.__Usual)oArticleField.GroupElement.Group.Flag.FlagNo,
			(Vulcan.__Usual)oArticleField.GroupElement.Group.GroupNo,
			(Vulcan.__Usual)oArticleField.GroupElement.GroupElementNo,
			(Vulcan.__Usual)oArticleField.FieldNo,
			(Vulcan.__Usual)lCountDown,
			(Vulcan.__Usual)cOperator,
			(Vulcan.__Usual)nSeverity }),
			(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
			(Vulcan.__Usual)false, (Vulcan.__Usual)false, (Vulcan.__Usual)false, (Vulcan.__Usual)false,
			(Vulcan.__Usual)false, (Vulcan.__Usual)false, (Vulcan.__Usual)false, (Vulcan.__Usual)false,
			(Vulcan.__Usual)false, (Vulcan.__Usual)true, (Vulcan.__Usual)false })) ;
		// The query's Success is not read; Close runs in every case.
		oQuery.Close();
	}
	#pragma warning restore 169
}
