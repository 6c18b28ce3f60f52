/*
 * Builds a parameterized SQL WHERE condition from typed filter values. Each Add* call appends one
 * placeholder fragment to aWhere and its values to aParams in the same order, so the n-th "?" in
 * the joined text matches the n-th element of aParams. Add tests one value against several columns
 * in a scratch DbFilter, ORs those fragments into one entry and merges it back. GetWhereCondition
 * then ANDs that entry with the others, and callers pair its text with GetParams.
 */
using System;
using Vulcan;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes
{
	public class DbFilter
	{
		protected __Array aWhere = new __Array(new __Usual[0]);
		protected __Array aParams = new __Array(new __Usual[0]);
		
		/// <summary>
		/// Example: attributes {"name","code"}, uVal1 "ab*" and lExact false give one entry "(name
		/// ILIKE ? OR code ILIKE ?)" with params "ab%","ab%". A value that is not a string, date or
		/// logic adds nothing.
		/// </summary>
		public virtual void Add(__Usual uVal1, __Usual uVal2, __Array aAttributes, Boolean lExact)
		{
			DbFilter oDbF  = new DbFilter () ;
			for (Int32 i = 1; i <= (Int32) ALen(aAttributes); i += 1)
			{
				if (IsString(uVal1))
				{
					if (lExact)
					{
						oDbF.AddExactStringFilter((String) aAttributes.__GetElement(i - 1), (String) uVal1) ;
					}
					else
					{
						oDbF.AddStringFilter((String) aAttributes.__GetElement(i - 1), (String) uVal1) ;
					}
				}
				else if (IsDate(uVal1))
				{
					// When both bounds are set, the interval filter is used; with one bound, only
					// that side is filtered, as "> ?" or "< ?".
					if (!Empty(uVal1) && !Empty(uVal2))
					{
						oDbF.AddDateIntervalFilter((String) aAttributes.__GetElement(i - 1), (__VODate) uVal1, (__VODate) uVal2) ;
					}
					else
					{
						if (!Empty(uVal1))
						{
							oDbF.AddDateFilter((String) aAttributes.__GetElement(i - 1), (__VODate) uVal1, ">") ;
						}
						if (!Empty(uVal2))
						{
							oDbF.AddDateFilter((String) aAttributes.__GetElement(i - 1), (__VODate) uVal2, "<") ;
						}
					}
				}
				else if (IsLogic(uVal1))
				{
					oDbF.AddLogicFilter((String) aAttributes.__GetElement(i - 1), (Boolean) uVal1) ;
				}
			}
			// Params are merged before the clause is appended, and both keep the scratch filter's
			// order, so the placeholders stay aligned.
			aParams = global::Library.Functions.ArrayMerge(aParams, oDbF.GetParams(  ));
			if (!Empty(oDbF.aWhere))
			{
				aWhere = global::Library.Functions.ArrayMerge(aWhere, new __Array(new __Usual[] { oDbF.GetWhereClauseOR(  ) }));
			}
		}
		
		public virtual void AddDateFilter(String cFieldName, __VODate cValue, String cOp)
		{
			if (!Empty(cValue))
			{
				AAdd(aWhere, cFieldName + " " + cOp + " ? ");
				AAdd(aParams, cValue);
			}
		}
		
		/// <summary>
		/// Only the lower bound is tested for emptiness, and both comparisons are strict, so rows
		/// equal to either bound are excluded.
		/// </summary>
		public virtual void AddDateIntervalFilter(String cFieldName, __VODate cValue, __VODate cValue2)
		{
			if (!Empty(cValue))
			{
				AAdd(aWhere, "(" + cFieldName + " > ? AND " + cFieldName + " < ? )");
				AAdd(aParams, cValue);
				AAdd(aParams, cValue2);
			}
		}
		
		public virtual void AddExactStringFilter(String cFieldName, String cValue)
		{
			AAdd(aWhere, cFieldName + " = ?");
			AAdd(aParams, AllTrim(cValue));
		}
		
		/// <summary>
		/// Joins the entries with OR inside one pair of parentheses; with no entries it returns
		/// "()".
		/// </summary>
		public virtual String GetWhereClauseOR(params __Usual[] args )
		{
			String cA;
			
			String cB = "";
			UInt32 u = ALen(aWhere);
			for (UInt32 i = 1; i <= u; i += 1)
			{
				cB = (String) ((__Usual)cB + aWhere.__GetElement((Int32) i - 1));
				if (i < u)
				{
					cB += " OR ";
				}
			}
			cA = "(" + cB + ")";
			return cA;
			
		}
		
		public virtual void AddIntFilter(String cFieldName, Int32 nValue)
		{
			// Empty treats 0 as empty, so a zero value adds no filter.
			if (!Empty(nValue))
			{
				AAdd(aWhere, cFieldName + "=?");
				AAdd(aParams, nValue);
			}
		}
		
		public virtual void AddLogicFilter(String cFieldName, Boolean lValue)
		{
			AAdd(aWhere, cFieldName + " = ?");
			AAdd(aParams, lValue);
		}
		
		public virtual __Array GetParams(params __Usual[] args )
		{
			__Array oA;
			
			oA = aParams;
			return oA;
			
		}
		
		public virtual void AddStringFilter(String cFieldName, String cValue)
		{
			if (!Empty(cValue))
			{
				// Wildcards * and ? become SQL % and _ and are matched case-insensitively with
				// ILIKE, so "ab?" becomes "ab_"; without wildcards the match is exact.
				if (InStr("*", cValue) || InStr("?", cValue))
				{
					cValue = StrTran(cValue, "*", "%");
					cValue = StrTran(cValue, "?", "_");
					AAdd(aWhere, cFieldName + " ILIKE ?");
				}
				else
				{
					AAdd(aWhere, cFieldName + " = ?");
				}
				AAdd(aParams, cValue);
			}
		}
		
		public virtual void AddStringFilterMultiple(__Array aFieldNames, String cValue)
		{
			for (UInt32 i = 1; i <= ALen(aFieldNames); i += 1)
			{
				AddStringFilter((String) aFieldNames.__GetElement((Int32) i - 1), cValue);
			}
		}
		
		public virtual String GetWhereClause(params __Usual[] args )
		{
			String cA;
			
			if (Empty(aWhere))
			{
				cA = "";
			}
			else
			{
				cA = " WHERE " + GetWhereCondition(  );
			}
			return cA;
			
		}
		
		public virtual String GetWhereCondition(params __Usual[] args )
		{
			String cA;
			
			// The leading space means GetWhereClause yields, for example, " WHERE  a = ? AND b =
			// ?".
			String cB = " ";
			if (Empty(aWhere))
			{
				cA = "";
			}
			else
			{
				UInt32 u = ALen(aWhere);
				for (UInt32 i = 1; i <= u; i += 1)
				{
					cB = (String) ((__Usual)cB + aWhere.__GetElement((Int32) i - 1));
					if (i < u)
					{
						cB += " AND ";
					}
				}
				cA = cB;
			}
			return cA;
			
		}
		
	}
}
