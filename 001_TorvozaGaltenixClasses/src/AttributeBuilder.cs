/*
 * Turns the attribute descriptions a subclass builds into import attributes, search attributes,
 * export attributes or list columns. Each public method calls _BuildAttribs afresh, converts every
 * AllAttribInfo with the matching As... method, passing the project or a prefix from the subclass,
 * and keeps only results that Empty does not report as empty. The column methods also drop columns
 * by symbol.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	public abstract class AttributeBuilder
	{
		/// <summary>
		/// Set once by the constructor and passed to the import and search conversions.
		/// </summary>
		protected Project oProject;

		/// <summary>
		/// Supplies the AllAttribInfo objects that every public method here converts; it is called
		/// again on each call to those methods.
		/// </summary>
		internal abstract __Array _BuildAttribs();

		/// <summary>
		/// Handed to each AllAttribInfo when it is converted to a search attribute.
		/// </summary>
		internal abstract string SearchPrefix { get; }
		/// <summary>
		/// Handed to each AllAttribInfo when it is converted to a list column by both column
		/// methods.
		/// </summary>
		internal abstract string ColumnPrefix { get; }
		/// <summary>Alias of the item's table in export queries; builders whose exporters may change it keep it settable.</summary>
		public virtual string ExportPrefix { internal get; set; }

		/// <summary>
		/// Result order follows _BuildAttribs; an attribute whose import conversion is empty is
		/// left out, so the result may be shorter.
		/// </summary>
		public virtual __Array ImportAttribs()
		{
			__Array aAttributes;
			__Array aBuiltAttributes;
			AllAttribInfo oAttr;
			ImportAttribute oImport;

			aAttributes = new __Array(new __Usual[0]);
			aBuiltAttributes = _BuildAttribs();
			// Runtime arrays are counted from 1, so element n is read at the zero-based index n -
			// 1.
			for (int n = 1, nCount = checked((int)VulcanRTFuncs.Functions.ALen(aBuiltAttributes)); n <= nCount; n++)
			{
				oAttr = (AllAttribInfo)__Usual.ToObject(aBuiltAttributes.__GetElement(n - 1));
				oImport = oAttr.AsImportAttribute(oProject);
				if (!VulcanRTFuncs.Functions.Empty(new __Usual(oImport)))
				{
					VulcanRTFuncs.Functions.AAdd(aAttributes, new __Usual(oImport));
				}
			}
			return aAttributes;
		}

		public AttributeBuilder(Project oProject)
		{
			this.oProject = oProject;
		}

		/// <summary>
		/// Same pattern as ImportAttribs, with SearchPrefix passed to each conversion.
		/// </summary>
		public virtual __Array SearchAttribs()
		{
			__Array aAttributes;
			__Array aBuiltAttributes;
			AllAttribInfo oAttr;
			AbstractSimpleSearchAttribute oSearch;
			aAttributes = new __Array(new __Usual[0]);
			aBuiltAttributes = _BuildAttribs();

			for (uint n = 1, nCount = VulcanRTFuncs.Functions.ALen(aBuiltAttributes); n <= nCount; n++)
			{
				oAttr = (AllAttribInfo)__Usual.ToObject(aBuiltAttributes.__GetElement(checked((int)n - 1)));
				oSearch = oAttr.AsAbstractSimpleSearchAttribute(oProject, SearchPrefix);
				if (!VulcanRTFuncs.Functions.Empty(new __Usual(oSearch)))
				{
					VulcanRTFuncs.Functions.AAdd(aAttributes, new __Usual(oSearch));
				}
			}
			return aAttributes;
		}

		/// <summary>
		/// Each attribute is converted with the current ExportPrefix, so a prefix set before the
		/// call applies to every export attribute.
		/// </summary>
		public virtual __Array ExportAttributes()
		{
			__Array aAttributes;
			__Array aBuiltAttributes;
			AllAttribInfo oAttr;
			ExportAttribute oExport;
			aAttributes = new __Array(new __Usual[0]);
			aBuiltAttributes = _BuildAttribs();
			for (uint n = 1, nCount = VulcanRTFuncs.Functions.ALen(aBuiltAttributes); n <= nCount; n++)
			{
				oAttr = (AllAttribInfo)__Usual.ToObject(aBuiltAttributes.__GetElement(checked((int)n - 1)));
				oExport = oAttr.AsExportAttribute(ExportPrefix);
				if (!VulcanRTFuncs.Functions.Empty(new __Usual(oExport)))
				{
					VulcanRTFuncs.Functions.AAdd(aAttributes, new __Usual(oExport));
				}
			}
			return aAttributes;
		}

		/// <summary>
		/// Returns one column per built attribute, except empty conversions and columns whose
		/// NameSym appears in aDontIncludeSyms.
		/// </summary>
		public virtual __Array DbRecordColumns(__Array aDontIncludeSyms)
		{
			__Array aColumns;
			__Array aBuiltAttributes;
			AllAttribInfo oAttr;
			DBRecordListColumn oRecordColumn;
			aColumns = new __Array(new __Usual[0]);
			aBuiltAttributes = _BuildAttribs();
			for (uint n = 1, nCount = VulcanRTFuncs.Functions.ALen(aBuiltAttributes); n <= nCount; n++)
			{
				oAttr = (AllAttribInfo)__Usual.ToObject(aBuiltAttributes.__GetElement(checked((int)n - 1)));
				oRecordColumn = oAttr.AsDBRecordListColumn(ColumnPrefix);
				// AScan returns 0 when the symbol is not in the array, so only columns not listed
				// are added.
				if (!VulcanRTFuncs.Functions.Empty(new __Usual(oRecordColumn)) && VulcanRTFuncs.Functions.AScan(aDontIncludeSyms, oRecordColumn.NameSym) == 0)
				{
					VulcanRTFuncs.Functions.AAdd(aColumns, new __Usual(oRecordColumn));
				}
			}
			return aColumns;
		}

		/// <summary>
		/// Like DbRecordColumns, but keeps only attributes with nSymVarType 0 and sets each kept
		/// column's IncludeOption from aDefaultOnSyms.
		/// </summary>
		public virtual __Array DbRecordColumnsVAR(__Array aDontIncludeSyms, __Array aDefaultOnSyms)
		{
			__Array aColumns;
			__Array aBuiltAttributes;
			AllAttribInfo oAttr;
			DBRecordListColumn oRecordColumn;
			aColumns = new __Array(new __Usual[0]);
			aBuiltAttributes = _BuildAttribs();
			for (uint n = 1, nCount = VulcanRTFuncs.Functions.ALen(aBuiltAttributes); n <= nCount; n++)
			{
				oAttr = (AllAttribInfo)__Usual.ToObject(aBuiltAttributes.__GetElement(checked((int)n - 1)));
				oRecordColumn = oAttr.AsDBRecordListColumn(ColumnPrefix);
				if (!VulcanRTFuncs.Functions.Empty(new __Usual(oRecordColumn)) && oAttr.nSymVarType == 0)
				{
					if (VulcanRTFuncs.Functions.AScan(aDontIncludeSyms, oRecordColumn.NameSym) == 0)
					{
						// For example, with aDontIncludeSyms {#A} and aDefaultOnSyms {#B}: column
						// #A is skipped, #B gets IncludeOption 3 and any other column #C gets 4.
						if (VulcanRTFuncs.Functions.AScan(aDefaultOnSyms, oRecordColumn.NameSym) != 0)
						{
							oRecordColumn.IncludeOption = 3;
						}
						else
						{
							oRecordColumn.IncludeOption = 4;
						}
						VulcanRTFuncs.Functions.AAdd(aColumns, new __Usual(oRecordColumn));
					}
				}
			}
			return aColumns;
		}
	}
}
