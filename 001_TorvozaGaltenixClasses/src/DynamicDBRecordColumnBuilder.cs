/*
 * Makes one list column for each non-GUI field of a window cache by walking its flags, groups,
 * group elements and fields in order. The method symbol picks the column class: an empty symbol
 * gives DynamicDBRecordColumn, any other gives DynamicDBRecordColumnByMethod.
 */
using System;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	public class DynamicDBRecordColumnBuilder
	{
		public static __Array Build(WindowCache oCache, string cJoin)
		{
			// Uses an empty method symbol and the prefix "f", so every column is a
			// DynamicDBRecordColumn with aliases starting with "f".
			return Build(oCache, cJoin, new __Symbol((string)null), "f");
		}

		public static __Array Build(WindowCache oCache, string cJoin, __Symbol sMethodName, string cPrefix)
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
							// Comparing with an empty symbol decides the column class; cJoin is
							// passed on unchanged, and each column fills "{0}" with its own alias.
							if (sMethodName == new __Symbol((string)null))
							{
								VulcanRTFuncs.Functions.AAdd(aColumns, new __Usual(new DynamicDBRecordColumn(oField, cPrefix, cJoin)));
							}
							else
							{
								VulcanRTFuncs.Functions.AAdd(aColumns, new __Usual(new DynamicDBRecordColumnByMethod(oField, cPrefix, cJoin, sMethodName)));
							}
						}
					}
				}
			}

			return aColumns;
		}
	}
}
