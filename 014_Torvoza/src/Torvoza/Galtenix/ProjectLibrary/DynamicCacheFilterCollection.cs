/*
 * A composite filter that includes a cache object only if every added filter includes it, and it
 * stops at the first rejection. With no filters, every object is included. ViewType is always
 * empty.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Vulcan;

namespace Torvoza.Galtenix.ProjectLibrary
{
	/// <summary>
	/// Filter objekt som kan innehålla flera filters och avgöra om ett item ska inkluderas.
	/// </summary>
	public class DynamicCacheFilterCollection : IDynamicCacheFilter
	{
		private List<IDynamicCacheFilter> oFilters;

		public DynamicCacheFilterCollection(params __Usual[] args)
		{
			oFilters = new List<IDynamicCacheFilter>();
		}

		public virtual string ViewType
		{
			get { return string.Empty; }
		}

		public virtual void AddFilter(IDynamicCacheFilter oFilter)
		{
			// Null filters are skipped, so the list holds only real filters and Include can call
			// each one directly.
			if (oFilter == null)
			{
				return;
			}
			oFilters.Add(oFilter);
		}

		public virtual bool Include(WindowCacheObject oWC)
		{
			if (oFilters.Count == 0)
			{
				return true;
			}

			for (int c = 0; c <= oFilters.Count - 1; c++)
			{
				IDynamicCacheFilter oFilter = oFilters[c];
				if (!oFilter.Include(oWC))
				{
					return false;
				}
			}
			return true;
		}
	}
}
