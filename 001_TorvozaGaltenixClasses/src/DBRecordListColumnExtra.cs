/*
 * Describes a record-list column whose data come from a joined table. It keeps a join fragment,
 * that fragment's parameters and a left-join flag. Exactly one of the two clause methods returns
 * the fragment, chosen by that flag, so a query builder that calls both gets the fragment once.
 */
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Classes 
{
	
	public class DBRecordListColumnExtra : DBRecordListColumn
	{
		
		protected uint nDataColIndex;

		public string cSelectDataAttribute = "";
		public string cGetDataAttribute = "";
		protected string cTableAndJoin = "";
		protected bool lLeftJoin = false;
		/// <summary>
		/// Empty by default, so the clause methods append nothing unless parameters were passed to
		/// the constructor.
		/// </summary>
		protected __Array aJoinParams = new __Array(new __Usual[0]);
		
		public  DBRecordListColumnExtra( string cName, __Symbol sUniqueNameSym, int nWidth, string cType, int nIncludeOption, int nPermissionGroup, string cSelectDataAttribute, string cGetDataAttribute, string cTableAndJoin, bool lLeftJoin, __Array aJoinParams) :
			base(cName, sUniqueNameSym, 3, __Usual._NIL, __Usual._NIL, nWidth, cType, nIncludeOption, nPermissionGroup)
		{
			this.cSelectDataAttribute = cSelectDataAttribute;
			this.cGetDataAttribute = cGetDataAttribute;
			this.cTableAndJoin = cTableAndJoin;
			this.lLeftJoin = lLeftJoin;
			this.aJoinParams = aJoinParams;
		}

		public virtual uint DataColIndex
		{
			get
			{
				var RETVAL = nDataColIndex;
				return RETVAL;
			}
			set
			{
				nDataColIndex = value;
			}
		}

		public virtual string GetFromJoinClause(__Array aParams)
		{
			string cRETVAL;
			// A left-join column answers empty here and leaves aParams untouched.
			if (lLeftJoin)
			{
				cRETVAL = "";
			}
			else
			{
				if (!Functions.Empty(aJoinParams))
				{
					// AAppend grows the caller's array in place, so parameters collect in the
					// order the clause methods are called.
					global::Library.Functions.AAppend(aParams, aJoinParams);
				}

				cRETVAL = cTableAndJoin;
			}
			return cRETVAL;
		}


		[ClipperCallingConvention(new string[] { })]
		public override DBRecordListColumn Clone(params __Usual[] aArgs)
		{
			if (!Functions.IsInstanceOfUsual(new __Usual(this), "DBRECORDLISTCOLUMNEXTRA"))
			{
				global::Library.Functions.DebugOutput("ERROR - must be overwritten by all subclasses");
			}

			// The clone shares this column's aJoinParams array rather than a copy of it.
			DBRecordListColumn oClone = new DBRecordListColumnExtra(cName, (__Symbol) cVar, nWidth, cType, nIncludeOption, nPermissionGroup, cSelectDataAttribute, cGetDataAttribute, cTableAndJoin, lLeftJoin, aJoinParams);

			return oClone;
		}

		public virtual string GetFromLeftJoinClause(__Array aParams)
		{
			string cRETVAL;
			// Mirror of GetFromJoinClause: only a left-join column returns its fragment and adds
			// its parameters.
			if (!lLeftJoin)
			{
				cRETVAL = "";
			}
			else
			{
				if (!Functions.Empty(aJoinParams))
				{
					global::Library.Functions.AAppend(aParams, aJoinParams);
				}

				cRETVAL = cTableAndJoin;
			}
			return cRETVAL;
		}
	}
}
