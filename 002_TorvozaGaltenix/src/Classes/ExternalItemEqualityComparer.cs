/*
 * Compares external items by the values of a chosen set of attributes, and optionally by label, so
 * they can serve as keys in hashed collections. Null attribute definitions are dropped when the
 * comparer is built.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Classes
{
	public class ExternalItemEqualityComparer<TExternalItem> : IEqualityComparer<TExternalItem> where TExternalItem : IReadOnlyExternalItem
	{
		private readonly IList<IExternalAttributeDefinition> relevantAttributes;
		private readonly bool takeLabelIntoAccount;

		public ExternalItemEqualityComparer(IEnumerable<IExternalAttributeDefinition> attributes, bool takeLabelIntoAccount = false)
		{
			this.relevantAttributes = attributes.IgnoreNulls().ToList();
			this.takeLabelIntoAccount = takeLabelIntoAccount;
		}

		public IEnumerable<IExternalAttributeDefinition> RelevantAttributes => relevantAttributes;

		public bool Equals(TExternalItem x, TExternalItem y)
		{
			// Two distinct non-null items are equal only when every relevant attribute compares
			// equal and, if requested, the labels match; with no attributes and no label check,
			// any two non-null items count as equal.
			return ReferenceEquals(x, y) || (x != null && y != null && relevantAttributes.All(a => Equals(x.GetElementValue(a), y.GetElementValue(a))) && (!takeLabelIntoAccount || x.Label.Equals(y.Label)));
        }

		public int GetHashCode(TExternalItem obj)
		{
			if (takeLabelIntoAccount)
			{
				return obj.Label.GetHashCode();
			}

			// With no attributes, every item hashes to -1, consistent with Equals treating all
			// such items alike.
			if (!relevantAttributes.Any())
			{
				return -1;
			}

			// Null values hash as 0. Distinct drops repeated hashes before the XOR so equal values
			// don't cancel out: hashes 5, 5, 3 give 5 ^ 3 = 6, not 3.
			return relevantAttributes.Select(x => (obj.GetElementValue(x) ?? 0).GetHashCode()).Distinct().Aggregate((accumulator, iterator) => accumulator ^ iterator);
		}
	}
}
