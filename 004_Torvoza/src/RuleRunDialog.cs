/// <summary>
/// Asks whether to run a rule normally or reversed; lReverse carries the choice back to the caller
/// once the dialog ends.
/// </summary>
public class RuleRunDialog : Vulcan.VO.DialogWindow {
	#pragma warning disable 169
	public bool lReverse;

	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
	public override unsafe Vulcan.__Usual Dispatch(params Vulcan.__Usual[] _p) {
		Vulcan.__Usual oEvent = default(Vulcan.__Usual);
		if (_p != null && _p.Length > 0) {
			oEvent = _p[0];
		}
		// A command message whose wParam is 2 closes the window through the close message and
		// reports it as handled, so base handling never sees it.
		if (VulcanRTFuncs.Functions.IVarGet( Vulcan.__Usual.ToObject(oEvent),"Message")== (Vulcan.__Usual)(uint) 0x111 && VulcanRTFuncs.Functions.IVarGet( Vulcan.__Usual.ToObject(oEvent),"wParam")== (Vulcan.__Usual)2 )  {
			VulcanVOWin32APILibrary.Functions.SendMessage(hWnd,16u,0u,0) ;
			return (Vulcan.__Usual)1;
		}
		return base.Dispatch(oEvent);
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual void RunOver(params Vulcan.__Usual[] _p) {
		// Both run buttons end with result 1; only this one sets lReverse, which otherwise keeps
		// its default of false.
		lReverse = true;
		EndDialog((Vulcan.__Usual)1);
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual void RunUnder(params Vulcan.__Usual[] _p) {
		EndDialog((Vulcan.__Usual)1);
	}
	#pragma warning restore 169
}
