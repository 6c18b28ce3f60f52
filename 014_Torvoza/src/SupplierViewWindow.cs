/*
 * Hosts the supplier module in two panes: pane 1 holds the supplier list and pane 2 holds the
 * supplier's detail tabs, with a quick-search line above them. Adding and selecting suppliers go
 * through Load, which saves the current detail item before loading the next one. SupplierChanged
 * feeds the saved supplier back to the list, adding it when new and updating it otherwise. Search
 * refreshes the list and, when there are no hits, loads null into the detail pane. Closing clears
 * the owner's SupplierViewIsActive flag.
 */
using Torvoza.Galtenix.Classes;
using System.Runtime.InteropServices;
using VulcanRTFuncs;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SupplierViewWindow : FixedSplitWindow
{
	protected SupplierListWindow oListWindow;
	protected SupplierDetailTabWindow oDetailWindow;
	public OneBandSearchSLE oSLE;
	protected Project oProject;

	/// <summary>
	/// The supplier module (ProjectWindow.OpenSupplierViewWindow): the quick search on top, the
	/// supplier list on the left and the chosen supplier's pages on the right. (oOwner, oProject)
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oOwner", "oProject" })]
	public SupplierViewWindow(params Vulcan.__Usual[] a) : base(a)
	{
		// The second constructor argument must be the project, because a[1] is read without a
		// length check.
		oProject = (Project)Vulcan.__Usual.ToObject(a[1]);
		this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER");
		this.Layout = new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 2, 1 });
		// Gives pane 1, the list, a width of 320.
		this.SetPaneSize(new Vulcan.__Usual[] { new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 320, 0 }), 1 });
		oSLE = new OneBandSearchSLE(this);
		oListWindow = new SupplierListWindow(this, new Vulcan.__Usual(oProject));
		oDetailWindow = new SupplierDetailTabWindow(this, new Vulcan.__Usual(oProject));
		this.SetPaneClient(oListWindow, 1);
		this.SetPaneClient(oDetailWindow, 2);
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
	public virtual void Add(params Vulcan.__Usual[] args)
	{
		// The new supplier belongs to the window's project and stays out of the list until
		// SupplierChanged sees it as new.
		Supplier oSup = new Supplier(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit((object)oProject) });

		// The DETAIL tab is selected before loading, so the blank record opens on that page and
		// the later SetFocus lands on it.
		if (oDetailWindow.TabControl.SelectedTab != (Vulcan.__Usual)new Vulcan.__Symbol("DETAIL"))
		{
			oDetailWindow.TabControl.SelectTab(new Vulcan.__Symbol("DETAIL"));
		}

		this.Load(oSup);
		Functions.__InternalSend(oDetailWindow.TabControl.CurrentPage, "SetFocus", new Vulcan.__Usual[0]);
	}

	public virtual void AddSupplier(Supplier oS)
	{
		oListWindow.Add(oS);
	}

	public virtual bool Load(DBItem oItem)
	{
		// save detail item
		if (!Functions.Empty(Vulcan.__Usual.op_Implicit((object)oDetailWindow)))
		{
			// The result of Save is not checked, so the new item is loaded whether or not the save
			// succeeded.
			oDetailWindow.Save(new Vulcan.__Usual[0]);
			return oDetailWindow.Load(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit((object)oItem), (Vulcan.__Usual)false });
		}

		// Returns false only when no detail window exists.
		return false;
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
	public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] args)
	{
		// QueryClose always returns true, so closing is never refused; it only tells the owner the
		// view is gone.
		if (!Functions.Empty(this.Owner))
		{
			Functions.IVarPut((object)Vulcan.__Usual.ToObject(this.Owner), "SupplierViewIsActive", (Vulcan.__Usual)false);
		}
		return (Vulcan.__Usual)true;
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
	public virtual void Remove(params Vulcan.__Usual[] args)
	{
		oListWindow.Delete(new Vulcan.__Usual[0]);
	}

	public virtual void SupplierChanged(Supplier oSupplier)
	{
		if (oSupplier.IsNew)
		{
			AddSupplier(oSupplier);
		}
		else
		{
			oListWindow._UpdateItem(oSupplier, new Vulcan.__Symbol("UPDATE"));
		}
	}

	public virtual void Search(string cSearch)
	{
		oListWindow.RefreshListView(new Vulcan.__Usual[0]);
		// With hits, focus moves to the list; with none, the detail pane is loaded with null and
		// true instead.
		if (oListWindow.ListView.ItemCount > (Vulcan.__Usual)0)
		{
			oListWindow.SetFocus(new Vulcan.__Usual[0]);
		}
		else
		{
			oDetailWindow.Load(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit((object)null), (Vulcan.__Usual)true });
		}
	}
}
