/*
 * Root folder of a group-by tree. It behaves like TdbGroupByFolder but adds a second context-menu
 * entry. With no group-by folder above it, its limit getters return only its own values, or "" and
 * 0 when those are unset.
 */
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using VO = Vulcan;

using Torvoza.Galtenix;
using Torvoza.Galtenix.Language;

using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbGroupByTopFolder : TdbGroupByFolder
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
		public TdbGroupByTopFolder(params Vulcan.__Usual[] a) : base(a) {
		}

		public override __Array ContextMenuAIDs
		{
			get
			{
				__Array aContextMenuAIDs;

				// The second entry, 1305, has NIL as its label instead of a text from the language
				// table.
				aContextMenuAIDs = new __Array(new __Usual[] { new __Array(new __Usual[] { 1271, Torvoza.Galtenix.Language.Language.GetLang("LANG_REFRESH") + " F5", true }), new __Array(new __Usual[] { 1305, __Usual._NIL, true }) });

				return aContextMenuAIDs;
			}
		}
	}
}
