/*
 * Hosts a component in a tabbed window: a details page, a specification page, dynamic pages and a
 * maintenance page. The heading shows the component's number and name. Reload requests go only to
 * the tab that is currently selected, and view-type changes are passed on to the `SPEC` page.
 */
using Vulcan;
using Vulcan.VO;
	using Torvoza.Galtenix;
	using Torvoza.Galtenix.Classes;
	using Torvoza.Galtenix.Language;
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class TdbComponentTabWindow : TdbTabWindow
{
	/// <summary>
	/// Stays true until the first `Show`. This means `DETAIL` is selected only on the first show,
	/// and later shows keep the tab the user was on.
	/// </summary>
	protected bool lFirstShow;

	/// <summary>(oOwner, oProject): the component's details (DETAIL), its specification (SPEC), its dynamic pages and its maintenance routines; the first show opens DETAIL.</summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public TdbComponentTabWindow(params Vulcan.__Usual[] a) : base(a)
	{
		lFirstShow=true;
		oTabControl.AppendTab((Vulcan.__Usual)new Vulcan.__Symbol("DETAIL"), Language.GetLang("LANG_DETAILS"), Vulcan.__Usual.op_Implicit((object)new TdbComponentDetailWindow(this, Vulcan.__Usual.op_Implicit((object)oProject))), 0);
		oTabControl.AppendTab((Vulcan.__Usual)new Vulcan.__Symbol("SPEC"), Language.GetLang("LANG_SPESIFICATION"), Vulcan.__Usual.op_Implicit((object)new TdbComponentDataWindow(this, Vulcan.__Usual.op_Implicit((object)oProject))), 0);
		AppendDynamicTabs("component", 2);
		AppendDynamicTabs("comp_and_sys", 2);
		AppendMaintenanceTab();
	}
	
	
	public override void LoadHeading(DBItem oItem) 
	{

		if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oItem)))
		{
			oHeading.TextValue="";
		}
		else
		{
			TdbComponent oUnit=(TdbComponent)(object)oItem;
			// For example, a component with `Number` "K-101" and `Name` "Pump" gets the heading
			// "<LANG_COMPONENT text>: K-101 - Pump".
			oHeading.TextValue=string.Concat((object)Language.GetLang("LANG_COMPONENT"), (object)": ", (object)oUnit.Number, (object)" - ", (object)oUnit.Name);
		}
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override Vulcan.__Usual Show(params Vulcan.__Usual[] a) 
	{

		if (lFirstShow)
		{
			oTabControl.SelectTab((Vulcan.__Usual)new Vulcan.__Symbol("DETAIL"));
			lFirstShow=false;
		}
		base.Show();
		return Vulcan.__Usual._NIL;
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void ReloadSpesification(params Vulcan.__Usual[] a) 
	{

		// Reloads only when `SPEC` is selected or the selected tab's symbol name starts with
		// "DynTab_", compared in upper case; for example, `DYNTAB_4` matches. The load is forced
		// because the item has not changed.
		if (oTabControl.SelectedTab == (Vulcan.__Usual)new Vulcan.__Symbol("SPEC") || VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.Left(VulcanRTFuncs.Functions.Symbol2String((Vulcan.__Symbol)oTabControl.SelectedTab), 7u)) == VulcanRTFuncs.Functions.Upper("DynTab_"))
		{
			Load(Vulcan.__Usual.op_Implicit((object)oItem), (Vulcan.__Usual)true);
		}
	}
	
	public virtual void UserViewTypeChanged(string cToType) 
	{
		
		if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oTabControl)))
		{
			
		}
		else
		{
			// The cast relies on the constructor having added a `TdbComponentDataWindow` as the
			// `SPEC` page. Nothing is passed on while the tab control is empty.
			TdbComponentDataWindow fw=(TdbComponentDataWindow)Vulcan.__Usual.ToObject(oTabControl.GetTabPage((Vulcan.__Usual)new Vulcan.__Symbol("SPEC")));
			fw.UserViewTypeChanged(cToType);
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void ReloadStandardComponentData(params Vulcan.__Usual[] a) 
	{

		// Acts only while `DETAIL` is selected. The page is checked for the method before the
		// message is sent, so a page without it is skipped.
		if (oTabControl.SelectedTab == (Vulcan.__Usual)new Vulcan.__Symbol("DETAIL"))
		{
			Window detailWindow=(Window)Vulcan.__Usual.ToObject(oTabControl.SelectedTabPage);
			if (VulcanRTFuncs.Functions.IsMethod((object)detailWindow, "RELOADSTANDARDCOMPONENTDATA"))
			{
				VulcanRTFuncs.Functions.Send(Vulcan.__Usual.op_Implicit((object)detailWindow), (Vulcan.__Usual)new Vulcan.__Symbol("RELOADSTANDARDCOMPONENTDATA"));
			}
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override bool SaveAll() 
	{
		bool result;
		// Returns the base result unchanged; nothing component-specific is saved here.
		result=base.SaveAll();
		return result;
	}
}
