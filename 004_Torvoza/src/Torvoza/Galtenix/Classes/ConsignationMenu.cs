/*
 * Builds the consignment context menu and records which status each added status item stands for.
 * AddStatusMenus fills a HashMap, which StatusMenuIdMap hands out, so it must be called before
 * that property is read.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vulcan.Windows.Forms;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Library;
using Functions = VulcanRTFuncs.Functions;
        
namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ConsignationMenu : ContextMenu
	{
		protected HashMap oHM;

		/// <summary>(aItems, oProject, nPermissionGroup, nPermission) as a ContextMenu; AddStatusMenus adds the status items.</summary>
		[ClipperCallingConvention(new string[] { "aItems", "oProject", "nPermissionGroup", "nPermission" })]
		public ConsignationMenu(params __Usual[] a) : base(a)
		{
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void AddStatusMenus(params __Usual[] a)
		{
			// Users with ConsignationRights above 1 get an empty map and no status items.
			if (this.oProject.User.ConsignationRights > 1)
			{
				this.oHM = new HashMap(1);
			}
			else
			{
				ConsignationManager oCM = (ConsignationManager) this.oProject.ConsignationManager;
				__Array aStatusOptions = (__Array) oCM.ConsignationEquipmentStatusOptions;
				uint uLen = (uint) Functions.ALen((__Usual) aStatusOptions);
				// Two entries per option: the new item's id and the option's 1-based number both
				// map to the status text. Example: three options give a capacity of 6, with keys
				// for three item ids plus 1, 2 and 3, which are shown as Ctrl + 1 to Ctrl + 3.
				this.oHM = new HashMap(checked(uLen * 2u));
				if (uLen != 0u)
				{
					this.oMenu.AppendItem(-1);
					uint i = 1u;
					while (i <= uLen)
					{
						this.oHM.Put((uint) this.AddItem((string) ((__Usual) (Language.Language.GetLang("LANG_SET_STATUS_TO") + ": ") + aStatusOptions.__GetElement(checked((int) i - 1)) + (__Usual) "\t" + (__Usual) " (Ctrl + " + (__Usual) Functions.AsString((__Usual) i) + (__Usual) ")"), new __Symbol("NOTANEXISTINGMETHODTHISMUSTBECOUGHTINMENUCOMMAND"), 1, true), aStatusOptions.__GetElement(checked((int) i - 1)));
						this.oHM.Put((uint) ((uint) i), aStatusOptions.__GetElement(checked((int) i - 1)));
						i = checked(i + 1u);
					}
					
				}
			}
		}
		
		public virtual HashMap StatusMenuIdMap
		{
			get
			{
				HashMap result = this.oHM;
				return result;
			}
		}
		
	}
	
}
