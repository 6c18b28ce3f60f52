// Օգտագործվող փաթեթներ
using System;
using System.Runtime.InteropServices;
using global::Library;
using global::Torvoza.Galtenix.Classes;
using global::Torvoza.Galtenix.Language;
using global::Vulcan;
using global::Vulcan.Internal;
using global::Vulcan.VO;
using static global::VulcanRTFuncs.Functions;

// Դայալոգային պատուհան ամբողջականության կանոնի խմբագրման համար
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class IntegretyRuleEditWindow : DataWindow
{
	// Ձևի կառուցվածքը՝ օգտագործողի միջերսակի
	protected global::Vulcan.VO.GroupBox oDCGB_RFP;
	protected global::Vulcan.VO.GroupBox oDCGB_ARTICLE;
	protected global::Vulcan.VO.SingleLineEdit oDCF_rfp_field;
	protected global::Vulcan.VO.SingleLineEdit oDCF_article_field;
	protected global::Vulcan.VO.CheckBox oDCCB_countdown;
	protected global::Vulcan.VO.FixedText oDCL_operator;
	protected global::Vulcan.VO.FixedText oDCL_rfp_field;
	protected global::Vulcan.VO.FixedText oDCL_article_field;
	protected global::Vulcan.VO.MultiLineEdit oDCML_text;
	protected global::Vulcan.VO.PushButton oCCPB_CLEAR;
	protected global::Vulcan.VO.PushButton oCCPB_CANCEL;
	protected global::Vulcan.VO.PushButton oCCPB_OK;
	protected global::Vulcan.VO.FixedText oDCL_text;
	protected global::Vulcan.VO.FixedText oDCL_severity;
	protected global::Vulcan.VO.ComboBoxEx oDCCB_severity;
	protected global::Vulcan.VO.ComboBox oDCF_operator;
	protected global::Vulcan.VO.MultiLineEdit oDCML_text_revert;
	protected global::Vulcan.VO.FixedText oDCL_text_reverse;
	/// <summary>
	/// Each picker holds this window as its owner and, on a double click, sends it a symbol that
	/// invokes RFPFieldChoosen or ArticleFieldChoosen by name.
	/// </summary>
	protected TreeWindow oRFPTreeWindow;
	protected TreeWindow oAritcleTreeWindow;
	protected global::Torvoza.Galtenix.Classes.Project oProject;
	/// <summary>
	/// Both chosen fields stay null until picked and become null again in PB_Clear;
	/// BothFieldChoosen runs only once both are set.
	/// </summary>
	protected global::Torvoza.Galtenix.Classes.FieldCache oRFPField;
	protected global::Torvoza.Galtenix.Classes.FieldCache oArticleField;
	/// <summary>
	/// The rule built for the preview by BothFieldChoosen, ButtonClick or ListBoxSelect. PB_Ok
	/// replaces it with a rule built from the current control values before saving.
	/// </summary>
	protected RuleObject oRule;

	[ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public IntegretyRuleEditWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
	{
		// The second argument must be a project, because both tree window constructors below read
		// a field cache from it and would fail on null.
		this.oProject = a != null && a.Length > 1 ? (global::Torvoza.Galtenix.Classes.Project)__Usual.ToObject(a[1]) : null;
		this.Caption = Language.GetLang("LANG_RULE");
		this.Form.ClientSize = new global::System.Drawing.Size(760, 600);
		// Two field trees on top (room requirement left, equipment right), the chosen pair and the rule below.
		this.oDCGB_RFP = new GroupBox(new __Usual[] { this, -1, new Point(8, 300), new Dimension(364, 292), "" });
		this.oDCGB_ARTICLE = new GroupBox(new __Usual[] { this, -1, new Point(388, 300), new Dimension(364, 292), "" });
		// The field pickers (a double click on a field sends RFPFIELDCHOOSEN / ARTICLEFIELDCHOOSEN here).
		this.oRFPTreeWindow = new RFPFieldTreeWindowBoolAndNumAndRadio(this, this.oProject, new Point(16, 308), new Dimension(348, 264));
		this.oAritcleTreeWindow = new ArticleFieldTreeWindowBoolAndNumAndRadio(this, this.oProject, new Point(396, 308), new Dimension(348, 264));
		this.oDCL_rfp_field = new FixedText(new __Usual[] { this, -1, new Point(8, 270), new Dimension(120, 20), "" });
		this.oDCF_rfp_field = new SingleLineEdit(new __Usual[] { this, -1, new Point(132, 270), new Dimension(240, 20) });
		// The HyperLabel name symbols are the keys used by the FIELDGET/FIELDPUT properties at the
		// end and by the NameSym checks in ButtonClick and ListBoxSelect.
		this.oDCF_rfp_field.HyperLabel = new HyperLabel((__Usual)new __Symbol("F_RFP_FIELD"), "", "", "");
		// These lines are filled only by the field-chosen handlers and cleared by PB_Clear.
		this.oDCF_rfp_field.ReadOnly = true;
		this.oDCL_article_field = new FixedText(new __Usual[] { this, -1, new Point(388, 270), new Dimension(120, 20), "" });
		this.oDCF_article_field = new SingleLineEdit(new __Usual[] { this, -1, new Point(512, 270), new Dimension(240, 20) });
		this.oDCF_article_field.HyperLabel = new HyperLabel((__Usual)new __Symbol("F_ARTICLE_FIELD"), "", "", "");
		this.oDCF_article_field.ReadOnly = true;
		this.oDCCB_countdown = new global::Vulcan.VO.CheckBox(new __Usual[] { this, -1, new Point(8, 240), new Dimension(200, 20), "" });
		this.oDCL_operator = new FixedText(new __Usual[] { this, -1, new Point(220, 240), new Dimension(80, 20), "" });
		this.oDCF_operator = new global::Vulcan.VO.ComboBox(new __Usual[] { this, -1, new Point(304, 240), new Dimension(68, 20) });
		this.oDCF_operator.HyperLabel = new HyperLabel((__Usual)new __Symbol("F_OPERATOR"), "", "", "");
		// The comparisons the rule check knows (_rule_ok: required against present).
		this.oDCF_operator.FillUsing(new __Array(new __Usual[] { ">=", ">", "=", "<=", "<" }));
		this.oDCL_severity = new FixedText(new __Usual[] { this, -1, new Point(388, 240), new Dimension(120, 20), "" });
		this.oDCCB_severity = new ComboBoxEx(new __Usual[] { this, -1, new Point(512, 240), new Dimension(68, 20) });
		this.oDCCB_severity.HyperLabel = new HyperLabel((__Usual)new __Symbol("CB_SEVERITY"), "", "", "");
		// Severity choices are strings. PB_Ok turns the selected text into a number with Val, so
		// "2" becomes 2.
		this.oDCCB_severity.FillUsing(new __Array(new __Usual[] { "1", "2", "3" }));
		this.oDCL_text = new FixedText(new __Usual[] { this, -1, new Point(8, 210), new Dimension(364, 20), "" });
		this.oDCML_text = new MultiLineEdit(new __Usual[] { this, -1, new Point(8, 50), new Dimension(364, 156) });
		this.oDCML_text.HyperLabel = new HyperLabel((__Usual)new __Symbol("ML_TEXT"), "", "", "");
		this.oDCL_text_reverse = new FixedText(new __Usual[] { this, -1, new Point(388, 210), new Dimension(364, 20), "" });
		this.oDCML_text_revert = new MultiLineEdit(new __Usual[] { this, -1, new Point(388, 50), new Dimension(364, 156) });
		this.oCCPB_OK = new PushButton(new __Usual[] { this, -1, new Point(488, 12), new Dimension(80, 24), "" });
		this.oCCPB_OK.HyperLabel = new HyperLabel((__Usual)new __Symbol("PB_OK"), "", "", "");
		this.oCCPB_CANCEL = new PushButton(new __Usual[] { this, -1, new Point(576, 12), new Dimension(80, 24), "" });
		this.oCCPB_CANCEL.HyperLabel = new HyperLabel((__Usual)new __Symbol("PB_CANCEL"), "", "", "");
		this.oCCPB_CLEAR = new PushButton(new __Usual[] { this, -1, new Point(664, 12), new Dimension(80, 24), "" });
		this.oCCPB_CLEAR.HyperLabel = new HyperLabel((__Usual)new __Symbol("PB_CLEAR"), "", "", "");
		// PostInit must come last, because it sets captions on the controls created above and then
		// disables them.
		this.PostInit();
	}
	[ClipperCallingConvention(new string[] { })]
	public virtual void ArticleFieldChoosen(params __Usual[] a)
	{
		__Usual oSelected;
		oSelected = this.oAritcleTreeWindow.GetSelectedValue();
		// Stops at once when the tree returns nothing or a value that is not an object.
		if (!(Empty(oSelected) || !IsObject(oSelected)))
		{
			if (IsInstanceOf(__Usual.ToObject(oSelected), "FIELDCACHE"))
			{
				oArticleField = (FieldCache)__Usual.ToObject(oSelected);
			}
		}
		else
		{
			return;
		};
		// If the selection is an object but not a FieldCache, the previous article field is kept,
		// so this line can show an older choice; with none made yet the handler stops here.
		if (this.oArticleField == null)
		{
			return;
		};
		this.oDCF_article_field.TextValue = this.oArticleField.FieldGroupName;
		// The editor starts only when the RFP side is chosen too; otherwise RFPFieldChoosen makes
		// this call once the RFP field is picked.
		if (!Empty(new __Usual(this.oRFPField)))
		{
			this.BothFieldChoosen();
		};
	}

	/// <summary>
	/// Typed access to the window's field values, keyed by the HyperLabel symbols; the matching
	/// properties at the end follow the same pattern.
	/// </summary>
	public virtual __Usual F_article_field
	{
		get
		{
			__Usual result = this.FIELDGET((__Usual)new __Symbol("F_ARTICLE_FIELD"));
			return result;
		}
		set
		{
			this.FIELDPUT((__Usual)new __Symbol("F_ARTICLE_FIELD"), value);
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void PB_Ok(params __Usual[] a)
	{
		// The saved rule is built from what the controls show now, not taken from the preview.
		// Operator text, numeric severity and the countdown state fill the same argument slots
		// that the previews fill with "", 3 and true or false.
		this.oRule = new RuleObject
				(
					__Usual._NIL
					, new __Usual(this.oProject)
					, new __Usual(this.oRFPField)
					, new __Usual(this.oArticleField)
					, this.oDCF_operator.TextValue
					, Val((string)this.oDCCB_severity.TextValue)
					, this.oDCCB_countdown.Value
				);
		this.oRule.Save();
		// Owners without a NOTIFY method are skipped, so the window works under any owner.
		if (IsMethod(__Usual.ToObject(this.Owner), "NOTIFY"))
		{
			Send(this.Owner, (__Usual)new __Symbol("NOTIFY"), (__Usual)new __Symbol("RULECHANGED"));
		};
		this.EndWindow();
	}

	/// <summary>
	/// Resets every option, then enables only what fits the pair of field types. For pairs not
	/// listed, such as "R" against "N", everything stays disabled and OK can't be pressed.
	/// </summary>
	public virtual void BothFieldChoosen()
	{
		this.DisableControls();
		this.oDCML_text.TextValue = "";
		this.oDCML_text_revert.TextValue = "";
		if (__StringEquals(this.oArticleField.Type, "N"))
		{
			if (__StringEquals(this.oRFPField.Type, "N"))
			{
				this.oDCCB_countdown.Enable();
				this.oDCF_operator.Enable();
			}
			else if (__StringEquals(this.oRFPField.Type, "l"))
			{
				this.oDCCB_countdown.Enable();
				this.oDCCB_countdown.Checked = true;
				this.oRule = new RuleObject
				(
					__Usual._NIL
					, new __Usual(this.oProject)
					, new __Usual(this.oRFPField)
					, new __Usual(this.oArticleField)
					, ""
					, 3
					, true
				);
				this.oDCML_text.TextValue = this.oRule.Evaluate();
				this.oDCML_text_revert.TextValue = this.oRule.EvaluateRevert();
				this.oDCCB_severity.Enable();
			};
		}
		else if (__StringEquals(this.oArticleField.Type, "l"))
		{
			if (__StringEquals(this.oRFPField.Type, "N"))
			{
				// Logical against number is handled like the case above: countdown is preset and a
				// countdown preview is shown.
				this.oDCCB_countdown.Enable();
				this.oDCCB_countdown.Checked = true;
				this.oDCCB_severity.Enable();
				this.oRule = new RuleObject
				(
					__Usual._NIL
					, new __Usual(this.oProject)
					, new __Usual(this.oRFPField)
					, new __Usual(this.oArticleField)
					, ""
					, 3
					, true
				);
				this.oDCML_text.TextValue = this.oRule.Evaluate();
				this.oDCML_text_revert.TextValue = this.oRule.EvaluateRevert();
			}
			else if (__StringEquals(this.oRFPField.Type, "l"))
			{
				// Logical against logical builds a rule with no operator and countdown false; the
				// countdown box stays disabled.
				this.oRule = new RuleObject
				(
					__Usual._NIL
					, new __Usual(this.oProject)
					, new __Usual(this.oRFPField)
					, new __Usual(this.oArticleField)
					, ""
					, 3
					, false
				);
				this.oDCML_text.TextValue = this.oRule.Evaluate();
				this.oDCML_text_revert.TextValue = this.oRule.EvaluateRevert();
				this.oDCCB_severity.Enable();
			};
		}
		else if (__StringEquals(this.oArticleField.Type, "R"))
		{
			// Both "R" allow only an operator and a severity. ListBoxSelect builds the preview
			// once an operator is picked.
			if (__StringEquals(this.oRFPField.Type, "R"))
			{
				this.oDCF_operator.Enable();
				this.oDCCB_severity.Enable();
			};
		};
	}

	[ClipperCallingConvention(new string[] { "oWindow", "iCtlID", "oServer", "uExtra" })]
	public override __Usual PostInit(params __Usual[] a)
	{
		__Usual RetVal;
		this.Icon = new ICONROFUS();
		this.EnableBorder(2);
		this.oCCPB_OK.TextValue = Language.GetLang("LANG_OK");
		this.oCCPB_CANCEL.TextValue = Language.GetLang("LANG_CANCEL");
		this.oCCPB_CLEAR.TextValue = Language.GetLang("LANG_CLEAR");
		this.oDCCB_countdown.HyperLabel = new HyperLabel
			(
				(__Usual)new __Symbol("CB_COUNTDOWN")
				, Language.GetLang("LANG_COUNTDOWN")
				, ""
				, ""
			);
		this.oDCGB_ARTICLE.TextValue = Functions.EscapeAmpersand(Language.GetLang("LANG_ARTICLE_FIELD"));
		this.oDCGB_RFP.TextValue = Language.GetLang("LANG_RFP_FIELD");
		this.oDCL_article_field.TextValue = Functions.EscapeAmpersand(Language.GetLang("LANG_ARTICLE_FIELD"));
		this.oDCL_operator.TextValue = Language.GetLang("LANG_OPERATOR");
		this.oDCL_rfp_field.TextValue = Language.GetLang("LANG_RFP_FIELD");
		this.oDCL_severity.TextValue = Language.GetLang("LANG_SEVERITY");
		this.oDCL_text.TextValue = Language.GetLang("LANG_RULE") + " " + Lower(Language.GetLang("LANG_UNDERPROGRAMMED"));
		this.oDCL_text_reverse.TextValue = Language.GetLang("LANG_RULE") + " " + Lower(Language.GetLang("LANG_OVERPROGRAMMED"));
		// Everything starts disabled and empty until both fields are chosen.
		this.DisableControls();
		RetVal = this;
		return RetVal;
	}

	[ClipperCallingConvention(new string[] { "oCE" })]
	public override __Usual ButtonClick(params __Usual[] a)
	{
		__Usual RetVal;
		__Usual oCE = default(__Usual);
		if (a != null)
		{
			if (a.Length >= 1)
			{
				oCE = a[0];
			};
		};
		// Base handling runs first; after that, only the countdown box is handled here.
		base.ButtonClick(oCE);
		if (IVarGet(__Usual.ToObject(oCE), "NameSym") == (__Usual)new __Symbol("CB_COUNTDOWN"))
		{
			// When ticked, countdown takes the place of an operator, so the operator box is
			// disabled and a countdown preview is built.
			if (IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(oCE), "Control")), "Value") == (__Usual)true)
			{
				this.oDCF_operator.Disable();
				this.oRule = new RuleObject
						(
							__Usual._NIL
							, new __Usual(this.oProject)
							, new __Usual(this.oRFPField)
							, new __Usual(this.oArticleField)
							, ""
							, 3
							, true
						);
				this.oDCML_text.TextValue = this.oRule.Evaluate();
				this.oDCML_text_revert.TextValue = this.oRule.EvaluateRevert();
				this.oDCCB_severity.Enable();
			}
			else
			{
				// When unticked with a numeric article field, the rule needs an operator again.
				// Preview, severity and OK are cleared until ListBoxSelect sees an operator.
				if (__StringEquals(this.oArticleField.Type, "N"))
				{
					this.oDCF_operator.Enable();
					this.oDCML_text.TextValue = "";
					this.oDCML_text_revert.TextValue = "";
					this.oDCCB_severity.Disable();
					this.oDCCB_severity.Value = "";
					this.oCCPB_OK.Disable();
				}
				else
				{
					// The countdown box is enabled for a non-numeric article field only when a
					// logical article field meets a numeric RFP field, so this preview is for that
					// pair without countdown.
					this.oRule = new RuleObject
						(
							__Usual._NIL
							, new __Usual(this.oProject)
							, new __Usual(this.oRFPField)
							, new __Usual(this.oArticleField)
							, ""
							, 3
							, false
						);
					this.oDCML_text.TextValue = this.oRule.Evaluate();
					this.oDCML_text_revert.TextValue = this.oRule.EvaluateRevert();
					this.oDCCB_severity.Enable();
				};
			};
		};
		RetVal = __Usual._NIL;
		return RetVal;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void DisableControls(params __Usual[] a)
	{
		// Shared by PostInit, BothFieldChoosen and PB_Clear. It resets values as well as
		// disabling, so a fresh pair never inherits an earlier operator, severity or countdown.
		this.oDCCB_countdown.Disable();
		this.oDCCB_countdown.Value = false;
		this.oDCCB_severity.Disable();
		this.oDCCB_severity.Value = "";
		this.oDCF_operator.Disable();
		this.oDCF_operator.Value = "";
		this.oCCPB_OK.Disable();
		this.oDCML_text.TextValue = "";
		this.oDCML_text_revert.TextValue = "";
	}

	[ClipperCallingConvention(new string[] { "oCE" })]
	public override __Usual ListBoxSelect(params __Usual[] a)
	{
		__Usual RetVal;
		__Usual oCE = default(__Usual);
		if (a != null)
		{
			if (a.Length >= 1)
			{
				oCE = a[0];
			};
		};
		base.ListBoxSelect(oCE);
		// Picking an operator rules out countdown: the box is disabled and the preview is built
		// with that operator and countdown false.
		if (IVarGet(__Usual.ToObject(oCE), "NameSym") == (__Usual)new __Symbol("F_OPERATOR"))
		{
			this.oDCCB_countdown.Disable();
			this.oRule = new RuleObject
					(
						__Usual._NIL
						, new __Usual(this.oProject)
						, new __Usual(this.oRFPField)
						, new __Usual(this.oArticleField)
						, IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(oCE), "Control")), "Value")
						, 3
						, false
					);
			this.oDCML_text.TextValue = this.oRule.Evaluate();
			this.oDCML_text_revert.TextValue = this.oRule.EvaluateRevert();
			this.oDCCB_severity.Enable();
		};
		// This is the only place OK is enabled, once a severity has been picked.
		if (IVarGet(__Usual.ToObject(oCE), "NameSym") == (__Usual)new __Symbol("CB_SEVERITY"))
		{
			this.oCCPB_OK.Enable();
		};
		RetVal = __Usual._NIL;
		return RetVal;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void PB_Cancel(params __Usual[] a)
	{
		// Closes without saving and without notifying the owner.
		this.EndWindow();
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void PB_Clear(params __Usual[] a)
	{
		// Clears both choices so the next double click starts a new pair. Controls are disabled
		// first, so OK can't save with missing fields.
		this.DisableControls();
		this.oRFPField = null;
		this.oArticleField = null;
		this.oDCF_article_field.TextValue = "";
		this.oDCF_rfp_field.TextValue = "";
		this.oRule = null;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void RFPFieldChoosen(params __Usual[] a)
	{
		__Usual oSelected;
		oSelected = this.oRFPTreeWindow.GetSelectedValue();
		if (!(Empty(oSelected) || !IsObject(oSelected)))
		{
			if (IsInstanceOf(__Usual.ToObject(oSelected), "FIELDCACHE"))
			{
				oRFPField = (FieldCache)__Usual.ToObject(oSelected);
			}
		}
		else
		{
			return;
		};
		// Works like ArticleFieldChoosen: a selected object that is not a FieldCache keeps the
		// previous RFP field, and with none chosen yet the handler stops.
		if (this.oRFPField == null)
		{
			return;
		};
		this.oDCF_rfp_field.TextValue = this.oRFPField.FieldGroupName;
		// The editor starts only when an article field is also chosen.
		if (!Empty(new __Usual(this.oArticleField)))
		{
			this.BothFieldChoosen();
		};
	}

	/// <summary>
	/// Read and write the countdown value through its CB_COUNTDOWN symbol.
	/// </summary>
	public virtual __Usual CB_countdown
	{
		get
		{
			__Usual result = this.FIELDGET((__Usual)new __Symbol("CB_COUNTDOWN"));
			return result;
		}
		set
		{
			this.FIELDPUT((__Usual)new __Symbol("CB_COUNTDOWN"), value);
		}
	}

	public virtual __Usual F_operator
	{
		get
		{
			__Usual result = this.FIELDGET((__Usual)new __Symbol("F_OPERATOR"));
			return result;
		}
		set
		{
			this.FIELDPUT((__Usual)new __Symbol("F_OPERATOR"), value);
		}
	}

	public virtual __Usual F_rfp_field
	{
		get
		{
			__Usual result = this.FIELDGET((__Usual)new __Symbol("F_RFP_FIELD"));
			return result;
		}
		set
		{
			this.FIELDPUT((__Usual)new __Symbol("F_RFP_FIELD"), value);
		}
	}

	public virtual __Usual ML_text
	{
		get
		{
			__Usual result = this.FIELDGET((__Usual)new __Symbol("ML_TEXT"));
			return result;
		}
		set
		{
			this.FIELDPUT((__Usual)new __Symbol("ML_TEXT"), value);
		}
	}

	/// <summary>
	/// Uses the ML_TEXT_REVERT symbol in the same way as the other accessors.
	/// </summary>
	public virtual __Usual ML_text_revert
	{
		get
		{
			__Usual result = this.FIELDGET((__Usual)new __Symbol("ML_TEXT_REVERT"));
			return result;
		}
		set
		{
			this.FIELDPUT((__Usual)new __Symbol("ML_TEXT_REVERT"), value);
		}
	}
}
