using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// A list column tied to one cached field, exposing its attribute id and table prefix.
	/// </summary>
	public class DynamicDBRecordColumn : DBRecordListColumnExtra
	{
		private FieldCache oField; // Contains all VO Field Cache infos
		private string cAttributeID;
		private string cTablePrefix;

		/// <summary>
		/// A column of the dynamic data field oField read by the list's query: cJoin is the LEFT JOIN
		/// with "{0}" for the column's table alias (cTablePrefix and the field's id) and four "?"
		/// for the field's flag, group, element and field numbers.
		/// </summary>
		public DynamicDBRecordColumn(FieldCache oField, string cTablePrefix, string cJoin)
			: base(oField.FieldGroupName, VulcanRTFuncs.Functions.String2Symbol(cTablePrefix + oField.FlagNo + oField.GroupNo + oField.GroupElementNo + oField.FieldNo),
			       DynamicDataColumnParts.Width(oField), DynamicDataColumnParts.Type(oField), 4, 0,
			       DynamicDataColumnParts.DataColumn(oField, cTablePrefix + oField.FlagNo + oField.GroupNo + oField.GroupElementNo + oField.FieldNo)
			       + " AS " + cTablePrefix + oField.FlagNo + oField.GroupNo + oField.GroupElementNo + oField.FieldNo + "data",
			       cTablePrefix + oField.FlagNo + oField.GroupNo + oField.GroupElementNo + oField.FieldNo + "data",
			       string.Format(cJoin ?? "", cTablePrefix + oField.FlagNo + oField.GroupNo + oField.GroupElementNo + oField.FieldNo), true,
			       new __Array(new __Usual[] { oField.FlagNo, oField.GroupNo, oField.GroupElementNo, oField.FieldNo }))
		{
			this.oField = oField;
			this.cTablePrefix = cTablePrefix;
			this.cAttributeID = oField.FlagNo + oField.GroupNo + oField.GroupElementNo + oField.FieldNo;
		}

		public virtual string AttributeID
		{
			get
			{
				return cAttributeID;
			}
		}

		public virtual string TablePrefix
		{
			get
			{
				return cTablePrefix;
			}
		}

		public virtual FieldCache FieldCache
		{
			get
			{
				return oField;
			}
		}
	}
}
