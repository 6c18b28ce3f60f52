/*
 * Walks a window cache's flags, then their groups, each group's elements and each element's
 * fields, in that nesting order. It makes one export attribute per field, all with the same table
 * prefix, and leaves out fields flagged IsGui.
 */
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Classes 
{
	
	public class DynamicExportAttributeBuilder
	{
		
		public static __Array Build(WindowCache oCache, string cTablePrefix)
		{
			__Array RETVAL;
			__Array aExportAttributes;
			int nI, nJ, nK, nL;
			aExportAttributes = new __Array(new __Usual[0]);
			int nFlagCount = (int) Functions.ALen(oCache.Flags);
			for (nI = 1; nI <= nFlagCount; nI++)
			{
				// __GetElement is zero-based while the loops count from 1, hence the minus one.
				var aFlag = (FlagCache) __Usual.ToObject(oCache.Flags.__GetElement(nI - 1));
				int nGroupCount = (int) Functions.ALen(aFlag.Groups);
				for (nJ = 1; nJ <= nGroupCount; nJ++)
				{
					var aGroup = (GroupCache) __Usual.ToObject(aFlag.Groups.__GetElement(nJ - 1));
					int nElementCount = (int) Functions.ALen(aGroup.Elements);
					for (nK = 1; nK <= nElementCount; nK++)
					{
						var aElement = (GroupElementCache) __Usual.ToObject(aGroup.Elements.__GetElement(nK - 1));
						int nFieldCount = (int) Functions.ALen(aElement.Fields);
						for (nL = 1; nL <= nFieldCount; nL++)
						{
							FieldCache oField;
							oField = (FieldCache) __Usual.ToObject(aElement.Fields.__GetElement(nL - 1));
							if (oField.IsGui)
							{
								continue;
							}
							Functions.AAdd(aExportAttributes, new DynamicExportAttribute(oField, cTablePrefix));
						}
					}
				}
			}
			// With no flags or no non-GUI fields, the result is an empty array.
			RETVAL = aExportAttributes;
			
			return RETVAL;
		}
	}
}
