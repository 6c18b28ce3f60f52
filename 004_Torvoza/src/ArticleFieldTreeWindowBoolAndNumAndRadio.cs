// Օգտագործվող փաթեթները
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using global::Torvoza.Galtenix.Classes;
using global::Vulcan;
using global::Vulcan.Internal;
using global::Vulcan.VO;
using static global::VulcanRTFuncs.Functions;

// Կլասս ծառի պատուհանի՝ դաշտը ըստ կատալոգի նախագծի ընտրելու համար 
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class ArticleFieldTreeWindowBoolAndNumAndRadio : FieldTreeWindow
{
	// Ծրագրի օբյեկտների հայտարարում
	protected DataWindow oOwner;
	// Օբյեկտի կառուցողի կլասսը
	public ArticleFieldTreeWindowBoolAndNumAndRadio(DataWindow oOwner, Project oProject, Point oPoint, Dimension oDimension) : base(oOwner, oProject, oPoint, oDimension, oProject.ArticleTypeWindowCache)
	{
		// The owner is kept so double-click can notify the owner by name.
		this.oOwner = oOwner;
		this.oProject = oProject;
		// The tree is built only after the owner and project are set, because IncludeThisField
		// runs during the build.
		this.BuildTreeView();
	}

	// Վերանայում է, թե ընտրված դաշտը կներգրավվի ծառի պատուհանի մեջ թե ոչ
	public override bool IncludeThisField(FieldCache oFiC)
	{
		bool result;
		// GUI-only fields carry no stored value and cannot be compared in a rule.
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
		// The owner reads the selection back itself, so no value is passed with the message.
		Send(this.oOwner, (__Usual)new __Symbol("ARTICLEFIELDCHOOSEN"));
		RetVal = __Usual._NIL;
		return RetVal;
	}
}
