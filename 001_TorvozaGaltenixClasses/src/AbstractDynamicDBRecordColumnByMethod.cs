using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// Base for columns that fetch their value through an extra select expression and a LEFT JOIN
	/// added to the query.
	/// </summary>
	public abstract class AbstractDynamicDBRecordColumnByMethod : DBRecordListColumn
	{
		protected FieldCache oField; // Contains all VO Field Cache infos
		protected string cAttributeID;
		protected string cGetDataAttribute;
		protected string cSelectDataAttribute;
		protected string cTablePrefix;
		protected string cTableAndJoin;
		protected __Array aJoinParams;

		/// <summary>
		/// A column of the dynamic data field oField whose value the list gets by calling
		/// sMethodName with the field on each row's item. The query part that reads the value is
		/// the LEFT JOIN cJoin, in which "{0}" is the column's table alias (cTablePrefix followed by
		/// the field's id) and four "?" take the field's flag, group, element and field numbers.
		/// </summary>
		public AbstractDynamicDBRecordColumnByMethod(FieldCache oField, string cTablePrefix, string cJoin, __Symbol sMethodName)
			: base(oField.FieldGroupName, sMethodName, 2, __Usual._NIL, new __Usual((object)oField), DynamicDataColumnParts.Width(oField),
			       DynamicDataColumnParts.Type(oField), 4, 0) {
			this.oField = oField;
			this.cTablePrefix = cTablePrefix;
			this.cAttributeID = oField.FlagNo + oField.GroupNo + oField.GroupElementNo + oField.FieldNo;
			string cAlias = cTablePrefix + this.cAttributeID;
			this.cSelectDataAttribute = DynamicDataColumnParts.DataColumn(oField, cAlias);
			this.cGetDataAttribute = cAlias + "data";
			this.cTableAndJoin = string.Format(cJoin ?? "", cAlias);
			this.aJoinParams = new __Array(new __Usual[] { oField.FlagNo, oField.GroupNo, oField.GroupElementNo, oField.FieldNo });
		}

		/// <summary>
		/// Collects the select and join parts of every included by-method column; other columns and
		/// excluded ones add nothing.
		/// </summary>
		public static FieldQueryParts CreateDynDataQueryParts(__Array aColumns)
		{
			FieldQueryParts oDynDataQueryParts;
			AbstractDynamicDBRecordColumnByMethod oQueryParts;
			DBRecordListColumn oColumn;
			string cDataAttributeSelect = "";
			string cDataAttributeSelectLeftJoin = "";
			oDynDataQueryParts = new FieldQueryParts(new __Usual[0]);

			for (int n = 1, nCount = checked((int)VulcanRTFuncs.Functions.ALen(aColumns)); n <= nCount; n++)
			{
				oColumn = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement(n - 1));

				if (oColumn is AbstractDynamicDBRecordColumnByMethod && oColumn.IsIncluded)
				{
					oQueryParts = (AbstractDynamicDBRecordColumnByMethod)oColumn;
					// Each part starts with ", " so it can be appended straight after an existing
					// select list.
					cDataAttributeSelect = ", " + oQueryParts.SelectDataAttribute + " AS " + oQueryParts.GetDataAttribute;
					// Adds this column's join parameters to the shared JoinParams before its
					// clause is recorded, keeping parameters in the same order as the joins.
					cDataAttributeSelectLeftJoin = "LEFT JOIN " + oQueryParts.GetFromJoinClause(oDynDataQueryParts.JoinParams);
					oDynDataQueryParts.AddQueryPart(oQueryParts.FieldCache, cDataAttributeSelect, oQueryParts.GetDataAttribute, cDataAttributeSelectLeftJoin);
				}
			}
			return oDynDataQueryParts;
		}

		public virtual string GetDataAttribute
		{
			get { return cGetDataAttribute; }
		}

		public virtual FieldCache FieldCache
		{
			get { return oField; }
		}

		public virtual string SelectDataAttribute
		{
			get { return cSelectDataAttribute; }
		}

		/// <summary>
		/// Appends this column's join parameters to aParams, which is changed in place, and returns
		/// the join text without the LEFT JOIN keyword.
		/// </summary>
		public virtual string GetFromJoinClause(__Array aParams)
		{
			if (!VulcanRTFuncs.Functions.Empty(aJoinParams))
			{
				global::Library.Functions.AAppend(aParams, aJoinParams);
			}
			return cTableAndJoin;
		}
	}
}
