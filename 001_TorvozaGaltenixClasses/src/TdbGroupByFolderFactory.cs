/*
 * Base factory for group-by folder levels. It holds the generated query text, the item whose
 * children it builds, the factory for the level below, and the documented-only flag. Assigning
 * CreateItemsForLevelItem runs BuildQueryAndParams at once, so LimitToOnlyDocumentedFolders and
 * NextLevelFactory must be set before it for the query and the new items to use them. Subclasses
 * write cQuery and aExtraParams in BuildQueryAndParams, and they call PostCreate on each folder
 * they create.
 */
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using VO = Vulcan;

using Torvoza.Galtenix;

using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbGroupByFolderFactory : LevelItemFactory
	{
		protected Serial oSerial;
		protected TdbGroupByFolder oCreateItemsForLI;
		protected TdbGroupByFolderFactory oNextLevelFactory;

		public override string Query
		{
			get
			{
				string cQuery = this.cQuery;
				return cQuery;
			}
		}

		protected string cQuery;

		protected bool lLimitToOnlyDocumentedFolders;

		public virtual void BuildQueryAndParams(params __Usual[] aParametersAsUsual)
		{
			// The base version only resets the parameters and leaves cQuery as it was.
			aExtraParams = new __Array(new __Usual[] { });
		}

		public virtual void PostCreate(TdbGroupByFolder oLevelItem)
		{
			// Link to factory to get deeper levels and to link back to parent
			oLevelItem.Factory = oNextLevelFactory;
			// Setting the parent is what lets the new folder's limit getters inherit values from
			// the item this factory builds for.
			oLevelItem.Parent = oCreateItemsForLI;
		}

		public virtual TdbGroupByFolderFactory NextLevelFactory
		{
			set
			{
				oNextLevelFactory = value;
			}
		}

		public virtual TdbGroupByFolder CreateItemsForLevelItem
		{
			set
			{
				oCreateItemsForLI = value;
				// Assigning an empty item skips query building, so any earlier cQuery and
				// aExtraParams remain in place.
				if (!Empty(oCreateItemsForLI))
				{
					BuildQueryAndParams();
				}
			}
		}

		public virtual bool LimitToOnlyDocumentedFolders
		{
			set
			{
				lLimitToOnlyDocumentedFolders = value;
			}
		}
	}
}
