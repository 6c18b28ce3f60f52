/// <summary>
/// Modal dialog that shows a rule's description and its reverse side by side and lets the user pick
/// which one to run. The constructor builds the controls and calls ShowModal itself, so creating
/// the dialog blocks until it closes. Both buttons end it with result 1; the over-programmed button
/// also sets lReverse, which the caller reads afterwards.
/// </summary>
public class RuleRunDialog : Vulcan.VO.DialogWindow {
	#pragma warning disable 169
	/// <summary>
	/// False unless the over-programmed button ended the dialog.
	/// </summary>
	public bool lReverse;

	// The rule (what is checked, and its reverse) above a run button for each; shown modally at once.
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oOwner", "oRuleObject" })]
	public RuleRunDialog(params Vulcan.__Usual[] _p) : base(new Vulcan.__Usual[] { _p != null && _p.Length > 0 ? _p[0] : Vulcan.__Usual._NIL })
	{
		RuleObject oRule = _p != null && _p.Length > 1 ? Vulcan.__Usual.ToObject(_p[1]) as RuleObject : null;
		this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE");
		// Two 268-wide columns at x 8 and x 284 leave an 8-pixel margin on each side of the 560
		// width (284 + 268 + 8 = 560). The buttons sit at y 12, and the text boxes run from y 48
		// to 252.
		this.Form.ClientSize = new System.Drawing.Size(560, 260);
		Vulcan.VO.MultiLineEdit oText = new Vulcan.VO.MultiLineEdit(new Vulcan.__Usual[] { this, -1, new Vulcan.VO.Point(8, 48), new Vulcan.VO.Dimension(268, 204) });
		oText.TextValue = oRule == null ? "" : oRule.Evaluate();
		oText.ReadOnly = true;
		Vulcan.VO.MultiLineEdit oTextReverse = new Vulcan.VO.MultiLineEdit(new Vulcan.__Usual[] { this, -1, new Vulcan.VO.Point(284, 48), new Vulcan.VO.Dimension(268, 204) });
		oTextReverse.TextValue = oRule == null ? "" : oRule.EvaluateRevert();
		oTextReverse.ReadOnly = true;
		Vulcan.VO.PushButton oUnder = new Vulcan.VO.PushButton(new Vulcan.__Usual[] { this, -1, new Vulcan.VO.Point(8, 12), new Vulcan.VO.Dimension(268, 24), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNDERPROGRAMMED") });
		// The HyperLabel symbol matches the RunUnder method name, just as RUNOVER matches RunOver.
		oUnder.HyperLabel = new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] { new Vulcan.__Symbol("RUNUNDER"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNDERPROGRAMMED") });
		Vulcan.VO.PushButton oOver = new Vulcan.VO.PushButton(new Vulcan.__Usual[] { this, -1, new Vulcan.VO.Point(284, 12), new Vulcan.VO.Dimension(268, 24), Torvoza.Galtenix.Language.Language.GetLang("LANG_OVERPROGRAMMED") });
		oOver.HyperLabel = new Vulcan.VO.HyperLabel(new Vulcan.__Usual[] { new Vulcan.__Symbol("RUNOVER"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OVERPROGRAMMED") });
		this.ShowModal();
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
	public override unsafe Vulcan.__Usual Dispatch(params Vulcan.__Usual[] _p) {
		Vulcan.__Usual oEvent = default(Vulcan.__Usual);
		if (_p != null && _p.Length > 0) {
			oEvent = _p[0];
		}
		// A message with number 0x111 and wParam 2 is answered by sending message 16 to the
		// dialog's own window and returning 1; every other event goes to the base Dispatch.
		if (VulcanRTFuncs.Functions.IVarGet( Vulcan.__Usual.ToObject(oEvent),"Message")== (Vulcan.__Usual)(uint) 0x111 && VulcanRTFuncs.Functions.IVarGet( Vulcan.__Usual.ToObject(oEvent),"wParam")== (Vulcan.__Usual)2 )  {
			VulcanVOWin32APILibrary.Functions.SendMessage(hWnd,16u,0u,0) ;
			return (Vulcan.__Usual)1;
		}
		return base.Dispatch(oEvent);
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual void RunOver(params Vulcan.__Usual[] _p) {
		lReverse = true;
		EndDialog((Vulcan.__Usual)1);
	}
	/// <summary>
	/// Ends the dialog the same way as RunOver but leaves lReverse false.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual void RunUnder(params Vulcan.__Usual[] _p) {
		EndDialog((Vulcan.__Usual)1);
	}
	#pragma warning restore 169
}
