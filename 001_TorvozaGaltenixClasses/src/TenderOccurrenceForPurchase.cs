namespace Torvoza.Galtenix.Classes
{
	public partial class TenderOccurrenceForPurchase : TenderOccurrence
	{
        /// <summary>The occurrence of oItem in oOccursIn, read from the current row of oQuery when one is given.</summary>
        public TenderOccurrenceForPurchase(DBItem oItem, DBItem oOccursIn, Project oProject, SQLQuery oQuery)
            : base(new Vulcan.__Usual((object)oItem), new Vulcan.__Usual((object)oOccursIn), new Vulcan.__Usual((object)oProject), new Vulcan.__Usual((object)oQuery), null)
        {
        }

		protected bool lInclude;

		/// <summary>
		/// The setter ignores the given value and copies the occurrence id instead.
		/// </summary>
		public virtual int QuantityId { set { nQuantityId = nID; } }
		public virtual bool Include { get { return lInclude; } set { lInclude = value; } }
	}
}
