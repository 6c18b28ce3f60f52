/*
 * Top-level folder item for the tree. It offers two context-menu entries, reports a fixed string
 * id, builds its children through a file-folder factory tied to its project, and hands back its
 * own children array as its file list.
 */
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using VO = Vulcan;

using Torvoza.Galtenix;
using Torvoza.Galtenix.Language;

using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbFolderTopItem : TdbFolder
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
		public TdbFolderTopItem(params Vulcan.__Usual[] a) : base(a) {
		}

		public override __Array ContextMenuAIDs
		{
			get
			{
				__Array aContextMenuAIDs;

				// Each menu entry is a three-element array: a numeric action id, a label from the
				// language table, and the value true.
				aContextMenuAIDs = new __Array(new __Usual[] { new __Array(new __Usual[] { 1280, Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW"), true }), new __Array(new __Usual[] { 1344, Torvoza.Galtenix.Language.Language.GetLang("LANG_TIDA_DOWNLOAD_ALL_FILES"), true }) });

				return aContextMenuAIDs;
			}
		}

		public override string StrId
		{
			get
			{
				string cStrId;
				// Every instance reports the same id, unlike TdbGroupByFolder, which appends its
				// numeric id.
				cStrId = "TopItem";

				return cStrId;
			}
		}

		public override LevelItemFactory Factory
		{
			get
			{
				LevelItemFactory oFactory;
				// A new factory is created on each read of this property, so nothing is cached
				// between calls.
				oFactory = new TdbFileFolderFactory(oProject);

				return oFactory;
			}
		}

		public override __Array GetFiles(params __Usual[] aParametersAsUsual)
		{
			// Returns the same array object that is held in aChildren, so a caller that changes
			// the result also changes this item's children.
			return aChildren;
		}
	}
}
