/*
 * Builds tender field data objects for the current item from either a query row or a field cache,
 * registering each through _Append, and fetches the tender field rows for a flag number through
 * _Get with the item's ID bound to tender_id.
 */
using Torvoza.Galtenix;
using Torvoza.Galtenix.Library ;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// The TenderFieldDataManager class.
	/// </summary>
	public class TenderFieldDataManager : FieldDataManager
	{
		public TenderFieldDataManager(Project oProject) : base(oProject)
		{
		}

		public override DynamicFieldData Create(SQLQuery oQuery)
		{
			DynamicFieldData oDataField;
			oDataField = _Append( new TenderFieldData(oQuery, oProject, oItem) );

			return oDataField;
		}

		public override DynamicFieldData Create(FieldCache oFieldCache)
		{
			DynamicFieldData oDataField;
			oDataField = _Append( new TenderFieldData(oFieldCache, oProject, oItem) );

			return oDataField;
		}

		public override Vulcan.__Array Get(string cFlagNo)
		{
			// Joining purchase_field adds each field's type, and rows come ordered by flag, group,
			// group element and field number.
			return _Get( cFlagNo,
				"SELECT d.*, f.type FROM tender_data d NATURAL JOIN purchase_field f WHERE tender_id=? ORDER BY flag_no, group_no, group_element_no, field_no",
				new Vulcan.__Array(new Vulcan.__Usual[] { oItem.ID })
			);
		}
	}
}
