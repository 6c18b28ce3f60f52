/*
 * Report entry for a built-in export, filled from one query row by Load, which also sets lBuiltIn
 * and keeps the row's type in the public cType field.
 */
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;
using Library;
using static Library.Functions;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class _Export : Report, IReportInfo
	{

		public string cType = "";

		public _Export(int nId, string cName, Project oProject)
		 : base(nId, cName, oProject)
		{
		}

		public override bool Load(SQLQuery oQuery)
		{
			bool result;
			cFlagNo = FromDBToString(oQuery.FieldGetByName("flag_no"));
			cStaticChoices = FromDBToString(oQuery.FieldGetByName("uri"));
			cModule = FromDBToString(oQuery.FieldGetByName("module"));
			cDescription = FromDBToString(oQuery.FieldGetByName("description"));
			lBuiltIn = true;
			cType = FromDBToString(oQuery.FieldGetByName("type"));
			result = true;
			return result;
		}
		
		/// <summary>
		/// Always returns false and writes nothing, so changes to an export are not stored by this
		/// class.
		/// </summary>
		public override bool Save()
		{
			bool result;
			result = false;
			return result;
		}
	}
}
