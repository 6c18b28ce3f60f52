// Օգտագործվող փաթեթները
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using global::Torvoza.Galtenix.Classes;
using global::Vulcan;
using global::Vulcan.Internal;
using global::Vulcan.VO;
using static global::VulcanRTFuncs.Functions;

// Կլասս ծառի պատուհանի՝ RFP դաշտը ընտրելու համար 
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class RFPFieldTreeWindowBoolAndNumAndRadio : FieldTreeWindow
{
	// Ծրագրի օբյեկտների հայտարարում
	protected DataWindow oOwner;
	// Օբյեկտի կառուցողի կլասսը
	public RFPFieldTreeWindowBoolAndNumAndRadio(DataWindow oOwner, Project oProject, Point oPoint, Dimension oDimension) : base(oOwner, oProject, oPoint, oDimension, oProject.AppData.RFPWindowCache)
	{
		// The owner is kept so double-click can notify the owner by name.
		this.oOwner = oOwner;
		this.oProject = oProject;
		// The tree is built after the fields are set, because IncludeThisField is called while it
		// is filled.
		this.BuildTreeView();
	}

	// Վերանայում է, թե ընտրված դաշտը կներգրավվի ծառի պատուհանի մեջ թե ոչ
	public override bool IncludeThisField(FieldCache oFiC)
	{
		bool result;
		// GUI-only fields hold no data to compare, so they are left out of the tree.
		if (oFiC.IsGui)
		{
			result = false;
		}
		else if ((oFiC.Type != "l" && oFiC.Type != "N") && oFiC.Type != "R")
		{
			result = false;
		}
		else
		{
			result = true;
		};
		return result;
	}

	// Մկնիկի կրկնակի սեղմումով տեղեկացնում է տիրոջը դաշտի ընտրության մասին
	[ClipperCallingConvention(new string[] { })]
	public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] a)
	{
		__Usual RetVal;
		// The owner fetches the selected node from this window itself; the message carries no
		// value.
		Send(this.oOwner, (__Usual)new __Symbol("RFPFIELDCHOOSEN"));
		RetVal = __Usual._NIL;
		return RetVal;
	}
}
