/*
 * Extends the accumulated tender occurrence with a list of TenderOccurrenceForPurchase entries and
 * moves the included ones in one batched query. Setting Include copies the flag to every entry
 * added through AddRoomOccurrence. SaveForPurchase does nothing unless this item is included;
 * otherwise it builds one move_to_tender call per included entry, sends them together, and reports
 * the query's success.
 */
namespace Torvoza.Galtenix.Classes
{
	public partial class TenderOccurrenceForPurchaseAccumulated : TenderOccurrenceAccumulated
	{
        public TenderOccurrenceForPurchaseAccumulated(DBItem oItem, DBItem oOccursIn, Project oProject) : base(oItem, oOccursIn, oProject)
        {
            // Starts empty so Include and SaveForPurchase can read its length before any entry is
            // added.
            aRoomOccurrences = new Vulcan.__Array(new Vulcan.__Usual[0]);
        }

		protected Vulcan.__Array aRoomOccurrences;

		protected bool lInclude;

		public virtual void AddRoomOccurrence(TenderOccurrenceForPurchase oTAR)
		{
			VulcanRTFuncs.Functions.AAdd(aRoomOccurrences, oTAR);
		}

		public virtual bool Include
		{
			get
			{
				return lInclude;
			}

			set
			{
				lInclude = value;

				uint nLen = VulcanRTFuncs.Functions.ALen(aRoomOccurrences);

				// The counter runs from 1, so nCounter - 1 is the zero-based index for
				// __GetElement.
				for (uint nCounter = 1; nCounter <= nLen; nCounter++)
				{
					((TenderOccurrenceForPurchase) Vulcan.__Usual.ToObject(aRoomOccurrences.__GetElement((int) nCounter - 1))).Include = lInclude;
				}
			}
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual bool SaveForPurchase(params Vulcan.__Usual[] args)
		{
			// An excluded aggregate returns true without writing, even if some entries are
			// included.
			if (!lInclude)
			{
				return true;
			}

			string cSQL = "";

			Vulcan.__Array aParam = new Vulcan.__Array(new Vulcan.__Usual[0]), aParam_name = new Vulcan.__Array(new Vulcan.__Usual[0]);

			uint nLen = VulcanRTFuncs.Functions.ALen(aRoomOccurrences);

			for (uint nCounter = 1; nCounter <= nLen; nCounter++)
			{
				TenderOccurrenceForPurchase oTAR = (TenderOccurrenceForPurchase) Vulcan.__Usual.ToObject(aRoomOccurrences.__GetElement((int) nCounter - 1));

				if (oTAR.Include)
				{
					// Each call takes seven parameters: the entry's quantity ID, its OccursIn ID,
					// this item's ID, quantity, option quantity, this OccursIn ID and owner;
					// aParam_name gets one matching flag each, true only for owner.
					cSQL += "SELECT move_to_tender(?,?,?,?,?,?,?);";

					VulcanRTFuncs.Functions.AAdd(aParam, ((PurchaseOccurrence) oTAR).QuantityId);
					VulcanRTFuncs.Functions.AAdd(aParam, oTAR.OccursIn.ID);

					VulcanRTFuncs.Functions.AAdd(aParam, Item.ID);
					VulcanRTFuncs.Functions.AAdd(aParam, oTAR.Quantity);
					VulcanRTFuncs.Functions.AAdd(aParam, oTAR.QuantityOption);
					VulcanRTFuncs.Functions.AAdd(aParam, OccursIn.ID);
					VulcanRTFuncs.Functions.AAdd(aParam, oTAR.Owner);

					VulcanRTFuncs.Functions.AAdd(aParam_name, false);
					VulcanRTFuncs.Functions.AAdd(aParam_name, false);
					VulcanRTFuncs.Functions.AAdd(aParam_name, false);
					VulcanRTFuncs.Functions.AAdd(aParam_name, false);
					VulcanRTFuncs.Functions.AAdd(aParam_name, false);
					VulcanRTFuncs.Functions.AAdd(aParam_name, false);
					VulcanRTFuncs.Functions.AAdd(aParam_name, true);
				}
			}

			// With no included entries the SQL stays empty, no query runs and the result is true.
			if (VulcanRTFuncs.Functions.ALen(aParam) != 0)
			{
				SQLQuery oQuery = new SQLQuery(oProject.Connection
				,	cSQL
				,	aParam
				,	aParam_name
				);

				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}

				oQuery.Close();
			}

			return true;
		}

		public virtual Vulcan.__Array RoomOccurrences
		{
			get
			{
				return aRoomOccurrences;
			}
		}
	}
}
