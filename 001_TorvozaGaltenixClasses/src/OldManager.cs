/*
 * Manager whose subclasses describe their fields once, as AllAttribInfo items returned by
 * _BuildAttribs; this class turns that list into search, export, import and record-column
 * attributes. Each conversion walks the list in order, asks each item for the wanted form using
 * the matching prefix, and keeps only non-empty results. Every accessor calls _BuildAttribs again,
 * so each one sees the list as it stands at that moment.
 */
using System.Linq;
using Vulcan;
using System.Collections;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// The OldManager class.
	/// </summary>
	
	public class OldManager : Manager
	{

		/// <summary>
		/// Prefixes passed to AsDBRecordListColumn, AsAbstractSimpleSearchAttribute and
		/// AsExportAttribute; all three start empty.
		/// </summary>
		protected string cColumnPrefix = "";
		protected string cSearchPrefix = "";
		protected string cExportPrefix = "";

		public OldManager(Project oProject)
			: base(oProject)
		{
		}

		public override __Array SearchAttribs()
		{
			__Array aReturn = new __Array();

			__Array aAttribs = _BuildAttribs();
			AllAttribInfo oAttrib;
			AbstractSimpleSearchAttribute oSearchAttrib;
			uint ii;
			// The index is 1-based to match ALen, while __GetElement is 0-based, hence the -1.
			for (ii = 1; ii <= VulcanRTFuncs.Functions.ALen(aAttribs); ii += 1)
			{
				oAttrib = (Classes.AllAttribInfo)((AllAttribInfo)__Usual.ToObject(aAttribs.__GetElement(unchecked((int)ii) - 1)));

				oSearchAttrib = oAttrib.AsAbstractSimpleSearchAttribute(oProject, cSearchPrefix);

				// Items that have no search form yield an empty result and are left out.
				if (!VulcanRTFuncs.Functions.Empty(oSearchAttrib))
				{
					VulcanRTFuncs.Functions.AAdd(aReturn, oSearchAttrib);
				}



			}


			return aReturn;
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual Vulcan.__Array _BuildAttribs(params __Usual[] args)
		{
			// Base version only logs and returns null; subclasses override it to supply their
			// attribute list.
			global::Library.Functions.DebugOutput("ERROR - must be overwritten");

			return null;
		}


		public override Vulcan.__Array DbRecordColumnsVAR(Vulcan.__Array aDontIncludeSyms, Vulcan.__Array aDefaultOnSyms)
		{
			__Array aReturn = new __Array();

			__Array aAttribs = _BuildAttribs();
			AllAttribInfo oAttrib;
			DBRecordListColumn oAttribListColumn;
			uint ii;
			for (ii = 1; ii <= VulcanRTFuncs.Functions.ALen(aAttribs); ii += 1)
			{
				oAttrib = (Classes.AllAttribInfo)((AllAttribInfo)__Usual.ToObject(aAttribs.__GetElement(unchecked((int)ii) - 1)));

				oAttribListColumn = oAttrib.AsDBRecordListColumn(cColumnPrefix);

				// Only columns whose nSymVarType is 0 are considered, whereas DbRecordColumns
				// takes every non-empty column.
				if (!VulcanRTFuncs.Functions.Empty(oAttribListColumn) && oAttrib.nSymVarType == 0)
				{

					// Columns named in aDontIncludeSyms are dropped, and of the rest, those in
					// aDefaultOnSyms get IncludeOption 3 and all others 4; a column named in both
					// lists is dropped because the exclusion check runs first.
					if (VulcanRTFuncs.Functions.AScan(aDontIncludeSyms, oAttribListColumn.NameSym) == 0)
					{
						if (VulcanRTFuncs.Functions.AScan(aDefaultOnSyms, oAttribListColumn.NameSym) != 0)
						{
							oAttribListColumn.IncludeOption = 3;
						}
						else
						{
							oAttribListColumn.IncludeOption = 4;
						}

						VulcanRTFuncs.Functions.AAdd(aReturn, oAttribListColumn);
					}
				}



			}


			return aReturn;
		}



		public override Vulcan.__Array ImportAttribs()
		{
			// Builds the list through ImportAttributesList and converts it to a Vulcan array.
			return global::Library.Functions.ToVoArray(ImportAttributesList.ToArray());
		}
		/// <summary>
		/// Import forms are built from the project rather than a prefix, and each read returns a
		/// new ArrayList.
		/// </summary>
		public virtual System.Collections.ArrayList ImportAttributesList
		{
			get
			{
				ArrayList aReturn = new ArrayList();

				__Array aAttribs = _BuildAttribs();
				AllAttribInfo oAttrib;
				ImportAttribute oAttribListColumn;
				uint ii;
				for (ii = 1; ii <= VulcanRTFuncs.Functions.ALen(aAttribs); ii += 1)
				{
					oAttrib = (Classes.AllAttribInfo)((AllAttribInfo)__Usual.ToObject(aAttribs.__GetElement(unchecked((int)ii) - 1)));

					oAttribListColumn = oAttrib.AsImportAttribute(oProject);

					if (!VulcanRTFuncs.Functions.Empty(oAttribListColumn))
					{
						aReturn.Add(oAttribListColumn);
					}



				}


				return aReturn;
			}
		}

		public override Vulcan.__Array DbRecordColumns(Vulcan.__Array aDontIncludeSyms)
		{
			__Array aReturn = new __Array();

			__Array aAttribs = _BuildAttribs();
			AllAttribInfo oAttrib;
			DBRecordListColumn oAttribListColumn;
			uint ii;
			for (ii = 1; ii <= VulcanRTFuncs.Functions.ALen(aAttribs); ii += 1)
			{
				oAttrib = (Classes.AllAttribInfo)((AllAttribInfo)__Usual.ToObject(aAttribs.__GetElement(unchecked((int)ii) - 1)));

				oAttribListColumn = oAttrib.AsDBRecordListColumn(cColumnPrefix);

				// Keeps every non-empty column not named in aDontIncludeSyms; IncludeOption is not
				// changed here.
				if (!VulcanRTFuncs.Functions.Empty(oAttribListColumn) && VulcanRTFuncs.Functions.AScan(aDontIncludeSyms, oAttribListColumn.NameSym) == 0)
				{
					VulcanRTFuncs.Functions.AAdd(aReturn, oAttribListColumn);
				}



			}


			return aReturn;
		}

		public override Vulcan.__Array ExportAttributes()
		{
			__Array aRet = new __Array();

			__Array aAttribs = _BuildAttribs();

			AllAttribInfo oAttrib;
			ExportAttribute oExport;

			uint ii;
			for (ii = 1; ii <= VulcanRTFuncs.Functions.ALen(aAttribs); ii += 1)
			{
				oAttrib = (Classes.AllAttribInfo)((AllAttribInfo)__Usual.ToObject(aAttribs.__GetElement(unchecked((int)ii) - 1)));

				// Uses cExportPrefix, and empty results are left out.
				oExport = oAttrib.AsExportAttribute(cExportPrefix);

				if (!VulcanRTFuncs.Functions.Empty(oExport))
				{
					VulcanRTFuncs.Functions.AAdd(aRet, oExport);
				}
			}

			return aRet;

		}
	}
}
