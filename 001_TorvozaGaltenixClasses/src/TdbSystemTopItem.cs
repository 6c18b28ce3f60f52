/*
 * The root node of the system tree, whose children come from the classification factory. Its menu
 * offers adding a classification, always enabled, and IFC sync, enabled only when the project's
 * EDM is present with a connection type other than NONE.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbSystemTopItem : TdbLevelItem
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
		public TdbSystemTopItem(params Vulcan.__Usual[] a) : base(a) {
		}

		public override __Array ContextMenuAIDs { get{
			return new __Array(new __Usual[] {
			(__Usual)new __Array(new __Usual[] { (__Usual)1217, (__Usual)Language.Language.GetLang( "LANG_ADD_NEW_SYSTEM_CLASSIFICATION"), (__Usual)true }),
			(__Usual)new __Array(new __Usual[] { (__Usual)1372, (__Usual)Language.Language.GetLang( "LANG_IFC_SYNC"), (__Usual)(!VulcanRTFuncs.Functions.Empty(new __Usual((object)oProject.EDM)) &&
				oProject.EDM.ConnectionType != EDMConnectionType.NONE) })
			}) ;
		}}

		public override LevelItemFactory Factory { get{
			return (new TdbSystemClassificationLevelItemFactory()) ;
		}}

		/// <summary>
		/// Save writes nothing and always returns false.
		/// </summary>
		public override bool Save( ) {
			bool flag ;
			flag = false ;
			return flag ;
		}
	}
}
