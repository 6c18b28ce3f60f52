/*
 * Edits one component record in a detail form. Most choose and clear actions hand the current
 * `oItem` to `oChooseManager`. `Load` fills the contract combo box, runs the base load, and then
 * sets which of four fields can be edited, based on `IsUnique` and `lIsReadOnly`. Choosing or
 * clearing a standard component sends `NOTIFY`/`SAVE` with the item to `Owner`, then locks or
 * unlocks those same four fields. Steps that only refresh controls save and restore `lHasChanged`,
 * so a refresh alone does not mark the form as changed.
 */
using Vulcan;
using Vulcan.VO;
	using Torvoza.Galtenix.Classes;
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public partial class TdbComponentDetailWindow : TdbItemDetailWindow
{
	protected GUIElementLogical oGETypeUnique;
	
	protected GUIElementText oGEProductName;
	
	protected GUIElementText oGEAlternativeNumber;
	
	protected GUIElementButton oGESupplier;
	
	protected GUIElementButton oGEManufacturer;
	
	protected GUIElementButton oGERoom;
	
	protected GUIElementComboBox oGEContract;
	
	/// <summary>
	/// Becomes true once the combo box holds the project manager's full contract list. A
	/// non-editable component sets it back to false, so the next editable load fills the list
	/// again.
	/// </summary>
	protected bool lUserContractsLoaded;
	
	protected GUIElementCollection oElemCollection;
	
	protected TdbComponentChooseManager oChooseManager;
	
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]
	public override Vulcan.__Usual ButtonClick(params Vulcan.__Usual[] a) 
	{
		Vulcan.__Usual result;
		Vulcan.__Usual oE=default(Vulcan.__Usual);
		
		if (a!=null && a.Length>0) 
		{
			oE=(a[0]);
		}
		if (VulcanRTFuncs.Functions.Empty(oE))
		{
			
		}
		else
		{
			// If the click came from the control of `oGETypeUnique`, that element also gets
			// `Click(null)`. The base handler runs in every case, even when `oE` is empty.
			if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oGETypeUnique)) && VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oE), "Control") == Vulcan.__Usual.op_Implicit((object)oGETypeUnique.Control))
			{
				oGETypeUnique.Click(null);
			}
		}
		result=base.ButtonClick(oE);
		return result;
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void ClearChooseRoom(params Vulcan.__Usual[] a) 
	{
		oChooseManager.ClearChooseRoom(oItem, oGERoom);
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void ChooseManufacturer(params Vulcan.__Usual[] a) 
	{
		oChooseManager.ChooseManufacturer(oItem);
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void ChooseRoom(params Vulcan.__Usual[] a) 
	{
		oChooseManager.ChooseRoom(oItem, oGERoom);
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void ChooseSupplier(params Vulcan.__Usual[] a) 
	{
		oChooseManager.ChooseSupplier(oItem);
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void ClearChooseManufacturer(params Vulcan.__Usual[] a) 
	{
		oChooseManager.ClearChooseManufacturer(oItem);
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void ChooseStandardComponent(params Vulcan.__Usual[] a) 
	{

		// A non-empty result means a standard component was chosen. The owner is then told to save
		// the item, and the four fields are locked, just as `Load` locks them for a component that
		// is not unique.
		if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oChooseManager.ChooseStandardComponent(oItem))))
		{
			
		}
		else
		{
			VulcanRTFuncs.Functions.Send(Owner, (Vulcan.__Usual)new Vulcan.__Symbol("NOTIFY"), (Vulcan.__Usual)new Vulcan.__Symbol("SAVE"), Vulcan.__Usual.op_Implicit((object)oItem));
			oGEAlternativeNumber.SetReadOnly(true);
			oGEProductName.SetReadOnly(true);
			oGESupplier.SetReadOnly(true);
			oGEManufacturer.SetReadOnly(true);
		}
	}
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override bool Save(params Vulcan.__Usual[] a) 
	{
		bool result;
		if (base.Save())
		{
			// The reload is forced because `oItem` is the same record. Without the force flag, the
			// contract refill would be skipped.
			Load(oItem, true);
			result=true;
		}
		else
		{
			result=false;
		}
		return result;
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void ChooseType(params Vulcan.__Usual[] a) 
	{
		oChooseManager.ChooseType(oItem, true);
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void ClearChooseStandardComponent(params Vulcan.__Usual[] a) 
	{
		oChooseManager.ClearChooseStandardComponent(oItem);
		// The four fields are unlocked here without checking `lIsReadOnly`, unlike in `Load`.
		VulcanRTFuncs.Functions.Send(Owner, (Vulcan.__Usual)new Vulcan.__Symbol("NOTIFY"), (Vulcan.__Usual)new Vulcan.__Symbol("SAVE"), Vulcan.__Usual.op_Implicit((object)oItem));
		oGEAlternativeNumber.SetReadOnly(false);
		oGEProductName.SetReadOnly(false);
		oGESupplier.SetReadOnly(false);
		oGEManufacturer.SetReadOnly(false);
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void ClearChooseSupplier(params Vulcan.__Usual[] a) 
	{
		oChooseManager.ClearChooseSupplier(oItem);
	}
	
	public override bool Load(DBRecord oItem, bool lForceReload) 
	{
		// The contract list is refilled only when the contract element and its control both exist,
		// the record is a `TDBCOMPONENT`, and the record differs from the current one or
		// `lForceReload` is set. The `|` evaluates both sides of that last test.
		if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oGEContract)) && !VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oGEContract.Control)) && VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oItem), "TDBCOMPONENT") && ((object)this.oItem == (object)oItem) == false | lForceReload)
		{
			TdbComponent oUnit=(TdbComponent)(object)oItem;
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oGEContract.Control), "COMBOBOX"))
			{
				ComboBox oCom=(ComboBox)(object)oGEContract.Control;
				if (!oUnit.Editable) 
				{
					// A non-editable component gets a one-row list holding its own contract text
					// and number. Clearing the flag makes a later editable component refill the
					// full list.
					lUserContractsLoaded=false;
					oCom.FillUsing((Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oUnit.ContractText, (Vulcan.__Usual)oUnit.ContractNo }) }));
				}
				else if (! lUserContractsLoaded)
				{
					// For an editable component, the project's `TdbManager.Contracts` list is
					// loaded only once. Later editable loads keep whatever the combo box already
					// holds.
					TdbManager oManager=(TdbManager)(object)oProject.TdbManager;
					oCom.FillUsing((Vulcan.__Usual)oManager.Contracts);
					lUserContractsLoaded=true;
				}
			}
		}
		bool result;
		if (base.Load(oItem, lForceReload))
		{
			bool lCurrent=false;
			if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oGETypeUnique)))
			{
				
			}
			else
			{
				// `lHasChanged` is saved before enabling or disabling the child controls and
				// restored afterwards, so a plain load does not leave the form marked as changed.
				lCurrent=lHasChanged;
				oGETypeUnique.EnableDisableChildren();
				lHasChanged=lCurrent;
			}
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oItem), "TDBCOMPONENT"))
			{
				TdbComponent comp=(TdbComponent)(object)oItem;
				if (comp.IsUnique)
				{
					// A unique component is unlocked only when the window is not read-only.
					// Otherwise the fields keep the locked state that `SetReadOnly` gave them. A
					// component that is not unique is always locked.
					if (!(lIsReadOnly))
					{
						oGEAlternativeNumber.SetReadOnly(false);
						oGEProductName.SetReadOnly(false);
						oGESupplier.SetReadOnly(false);
						oGEManufacturer.SetReadOnly(false);
					}
				}
				else
				{
					oGEAlternativeNumber.SetReadOnly(true);
					oGEProductName.SetReadOnly(true);
					oGESupplier.SetReadOnly(true);
					oGEManufacturer.SetReadOnly(true);
				}
				// The room button's tooltip shows the room function number and architect number
				// from the component.
				oGERoom.Control.ToolTipText=comp.RoomFuncNoAndArchitectNo;
				
			}
			result=true;
		}
		else
		{
			result=false;
		}
		return result;
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void ReloadStandardComponentData(params Vulcan.__Usual[] a) 
	{

		// The standard-component name, product name, alternative number, manufacturer and supplier
		// are re-read from the record. The change flag is restored afterwards, so the refresh does
		// not count as an edit.
		bool lHasChange=lHasChanged;
		oContainer.ReLoadProperty(new __Symbol("STANDARDCOMPONENTNAME"));
		oContainer.ReLoadProperty(new __Symbol("PRODUCTNAME"));
		oContainer.ReLoadProperty(new __Symbol("ALTERNATIVENO"));
		oContainer.ReLoadProperty(new __Symbol("MANUFACTURERNAME"));
		oContainer.ReLoadProperty(new __Symbol("SUPPLIERNAME"));
		lHasChanged=lHasChange;
	}
	
	public override void SetReadOnly(bool lValue) 
	{

		// The setting is applied to the whole element collection at once. The change flag is
		// cleared, and `lIsReadOnly` is stored because `Load` checks it before unlocking fields.
		oElemCollection.SetReadOnly(lValue);
		lHasChanged=false;
		lIsReadOnly=lValue;
	}
}
