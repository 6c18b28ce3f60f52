/*
 * Provides columns for an article's own data fields shown beside an occurrence. Build walks a
 * window cache's flags, groups, group elements and fields and makes one OccurrenceSpecColumn per
 * non-GUI field, using the fixed prefix "os" and the article_data join.
 */
using System;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	public partial class OccurrenceSpecColumn : AbstractDynamicDBRecordColumnByMethod
	{
		/// <summary>
		/// A column of the article's own (type) data field oField beside an occurrence: joined on
		/// the occurrence's article (ps.article_id) and read with GETDYNDATA.
		/// </summary>
		public OccurrenceSpecColumn(FieldCache oField)
			: base(oField, "os", "article_data {0} ON (ps.article_id={0}.article_id AND {0}.flag_no=? AND {0}.group_no=? AND {0}.group_element_no=? AND {0}.field_no=?)", new __Symbol("GETDYNDATA")) {
		}

		/// <summary>
		/// Columns come in cache order, flag by flag, then group, element and field. Each column
		/// builds its alias from "os" and its field's numbers, so every column joins article_data
		/// under its own alias. An empty cache yields an empty array.
		/// </summary>
		public static __Array Build(WindowCache oCache)
		{
			__Array aColumns;
			FlagCache oFlag;
			GroupCache oGroup;
			GroupElementCache oElement;
			FieldCache oField;
			aColumns = new __Array(new __Usual[0]);
			for (int nF = 1, nFlags = checked((int)VulcanRTFuncs.Functions.ALen(oCache.Flags)); nF <= nFlags; nF++)
			{
				oFlag = (FlagCache)__Usual.ToObject(oCache.Flags.__GetElement(nF - 1));
				for (int nG = 1, nGroups = checked((int)VulcanRTFuncs.Functions.ALen(oFlag.Groups)); nG <= nGroups; nG++)
				{
					oGroup = (GroupCache)__Usual.ToObject(oFlag.Groups.__GetElement(nG - 1));
					for (int nE = 1, nElements = checked((int)VulcanRTFuncs.Functions.ALen(oGroup.Elements)); nE <= nElements; nE++)
					{
						oElement = (GroupElementCache)__Usual.ToObject(oGroup.Elements.__GetElement(nE - 1));
						for (int nA = 1, nFields = checked((int)VulcanRTFuncs.Functions.ALen(oElement.Fields)); nA <= nFields; nA++)
						{
							oField = (FieldCache)__Usual.ToObject(oElement.Fields.__GetElement(nA - 1));
							if (oField.IsGui)
							{
								continue; // do not include gui fields
							}
							VulcanRTFuncs.Functions.AAdd(aColumns, new __Usual(new OccurrenceSpecColumn(oField)));
						}
					}
				}
			}

			return aColumns;
		}
	}
}
