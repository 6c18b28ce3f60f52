/*
 * Extends a log record with the item number and action columns, which are read only after the base
 * load succeeds.
 */
using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;
using Vulcan;
using global::Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordSimple : LogRecordNew
	{
		protected string cItemNo = "";

		protected string cAction = "";

		public virtual string Action
		{
			get
			{
				string result = cAction;
				return result;
			}
		}

		public override bool Load(SQLQuery oQuery)
		{
			// If the base load fails, false is returned and cItemNo and cAction keep their
			// previous values.
			if (base.Load(oQuery))
			{
				cItemNo = Functions.FromDBToString(oQuery.FieldGetByName("item_no"));
				cAction = Functions.FromDBToString(oQuery.FieldGetByName("action"));

				return true;
			}
			return false;
		}

		public LogRecordSimple(int nID, Project oProject, string cTableName, string cLogName, bool lUseChangeList) : base(nID, oProject, cTableName, cLogName)
		{
			// Set after the base constructor, which takes no change-list flag.
			this.lUseChangeList = lUseChangeList;
		}

		public virtual string ItemNo
		{
			get
			{
				string result = cItemNo;
				return result;
			}
		}
	}
}
