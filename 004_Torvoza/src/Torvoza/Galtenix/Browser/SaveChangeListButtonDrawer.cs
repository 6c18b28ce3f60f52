using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Browser
{
	using Vulcan;
	using Vulcan.Internal;
	using Vulcan.VO;

	using static VulcanRTFuncs.Functions;
	using static VulcanVOWin32APILibrary.Functions;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class SaveChangeListButtonDrawer 
	{
		protected SaveChangeListSplitButtonController oSaveButtonController; 
		protected PushButton oCloseButton; 
		public SaveChangeListButtonDrawer(Window oOwner, Project oProject) 
		{
			// The close button sits 120 pixels left of the canvas's right edge and the save button
			// 240, so on an 800-wide canvas they start at x 680 and 560.
			__Usual[] args = new __Usual[]{oOwner, (__Usual)(-1), new Point(IVarGet(__Usual.ToObject(oOwner.CanvasArea), "Width") - 120, 9), new Dimension((__Usual)100, (__Usual)20)}; 
			this.oCloseButton = new PushButton(args); 
			((Control)this.oCloseButton).HyperLabel = new HyperLabel((__Usual)new __Symbol("ENDWINDOW"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CLOSE")); 
			((Control)this.oCloseButton).OwnerAlignment = (__Usual)0x5080; 
			((Control)this.oCloseButton).Show(); 
			bool lCanEditEquipment = false;
			// Without edit rights the default stays false and the preference is never read.
			bool lDefaultForLastSaveUsingChangeListArticleQuantity = lCanEditEquipment;
			if (oProject.User.EquipmentRights == Rights.EDIT) 
			{
				lCanEditEquipment = true;
				lDefaultForLastSaveUsingChangeListArticleQuantity = oProject.AppData.GetPreferenceValueAsLogic("force-log-to-change-list-equipment");
			}
			// The edit-rights flag is passed twice, so users without edit rights get both of these
			// options turned off.
			this.oSaveButtonController = new SaveChangeListSplitButtonController(new __Usual(oProject), "LastSaveUsingChangeListArticleQuantity", lDefaultForLastSaveUsingChangeListArticleQuantity, lCanEditEquipment, lCanEditEquipment); 
			oSaveButtonController.Draw(oOwner, new Point(IVarGet(__Usual.ToObject(oOwner.CanvasArea), "Width") - 240, 15), new Dimension((__Usual)100, (__Usual)20)); 
			((SplitButtonController)this.oSaveButtonController).OwnerAlignment = 0x4080;
		}

		public virtual SaveChangeListSplitButtonController SaveButtonController 
		{
			get
			{
				return this.oSaveButtonController; 
			}
		}

		public virtual void HideSaveButton() 
		{
			((SplitButtonController)this.oSaveButtonController).Hide(); 
		}

		public virtual void HideCloseButton() 
		{
			((Control)this.oCloseButton).Hide(); 
		}

		public virtual void ShowSaveButton() 
		{
			((SplitButtonController)this.oSaveButtonController).Show(); 
		}

	}
}
