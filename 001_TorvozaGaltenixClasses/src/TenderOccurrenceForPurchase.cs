namespace Torvoza.Galtenix.Classes
{
	public partial class TenderOccurrenceForPurchase : TenderOccurrence
	{
		protected bool lInclude;

		/// <summary>
		/// The setter ignores the given value and copies the occurrence id instead.
		/// </summary>
		public virtual int QuantityId { set { nQuantityId = nID; } }
		public virtual bool Include { get { return lInclude; } set { lInclude = value; } }
	}
}
