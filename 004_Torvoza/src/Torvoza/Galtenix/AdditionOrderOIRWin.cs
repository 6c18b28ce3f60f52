/*
 * Adds an occurrence to the addition order held in oOrder, for the offered article held in oItem,
 * through NewAdditionOrderOccurrenceDialog. A locked order stops with an information box. After
 * the dialog returns 1, the list refreshes and the owner is asked to reload. The constructor sets
 * a context menu with 1246 as its default item. MenuInit enables item 1206 on top of the base
 * settings. ValidataData accepts anything.
 */
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Library;
using Vulcan.VO;
using IFWindow = Vulcan.VO.Window;

namespace Torvoza.Galtenix
{
	public class AdditionOrderOIRWin : OrderOIRWin { 

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })] public virtual void AddOccurrence( params __Usual[] a)
		{ 
			OfferedArticle oOA;
			NewAdditionOrderOccurrenceDialog oD;
			if ( oOrder.Locked )
			{
				global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_ORDER_IS_LOCKED"), Language.Language.GetLang("LANG_ORDER_IS_LOCKED_DESC"), this);
				return;
			}
			// oItem is cast to OfferedArticle, which the dialog receives as the preselected
			// article.
			oOA = (OfferedArticle)oItem;
			oD = new NewAdditionOrderOccurrenceDialog(this, oProject, oOrder, oOA);
			oD.Show(3);
			if ( oD.Result == 1 )
			{
				Refresh();
				// RELOAD is sent only when the owner has that method, so other owners are left
				// untouched.
				if ( VulcanRTFuncs.Functions.IsMethod( __Usual.ToObject(Owner), "RELOAD") )
				{
					VulcanRTFuncs.Functions.Send(Owner, new __Symbol("RELOAD"));
				}
			}
		}

		public AdditionOrderOIRWin( __Usual oOwner,  __Usual oProject,  EquipmentListType oListType) : base(oOwner, oProject, oListType)
		{ 
			ContextMenu oCM;
			oCM = new ContextMenu(new __Array(new __Usual[] { 1246, 1151, 1203, 1206, 1238, 1142 }), this.oProject, 4, 1);
			// 1246 becomes the context menu's default item.
			oCM.SetDefault(1246u);
			oListView.ContextMenu = oCM;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oMenuInitEvent" })] public override __Usual MenuInit( params __Usual[] a)
		{ 
			__Usual result = default;
			__Usual oE = default;
			if ( (a != null) && (a.Length >= 1) )
			{
				oE = a[0];
			}
			// The base runs first, so enabling 1206 below is applied after whatever the base set
			// for it.
			base.MenuInit(oE);
			if ( !VulcanRTFuncs.Functions.Empty(oE) )
			{
				// The menu is read by name from the event, and an empty event or menu leaves
				// everything as the base set it.
				_Menu oM = (_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oE), "Menu"));
				if ( !VulcanRTFuncs.Functions.Empty(oM) )
				{
					oM.EnableItem(1206);
				}
			}
			result = __Usual._NIL;
			return result;
		}

		public override bool ValidataData( __Array aRes)
		{ 
			// Returns true whatever aRes holds, so validation in this window never refuses data.
			bool result = true;
			return result;
		}
	}
}
