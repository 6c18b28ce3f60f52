/*
 * Accumulates the JOIN and LEFT JOIN fragments of a query, each with its own parameter array, on a
 * record type whose Load and Save return false without doing anything. Each Add*FromPart call
 * records the relation text in a list used for duplicate checks, appends its params in order and
 * extends the matching SQL string, so the list, the string and the params stay in step. The copy
 * constructor clones every array, so a derived query can add joins without changing the original.
 */
using System;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes
{
	public class QueryPartsResult:DBRecord
	{
		protected String cSelectPart = "";
		protected String cFromPart = "";
		protected __Array aFromParams;
		protected String cLeftFromPart = "";
		protected __Array aLeftFromParams;
		protected __Usual aFromParts;
		protected __Usual aLeftFromParts ;

		public override bool Load(SQLQuery oQuery)
		{
			Boolean lA = false ;
			return lA;
		}
		
		
		public override bool Save()
		{
			Boolean lA = false ;
			return lA;
		}
		
		public virtual void AddFromPart(String cRelation, __Array aJoinParams)
		{
			if (cRelation.Length != 0)
			{
				// AScan returns 0 when no equal entry exists, so a relation that was already added
				// is skipped together with its params; an empty relation is ignored.
				if (AScan(aFromParts, cRelation) == 0)
				{
					AAdd((__Array) aFromParts, cRelation);
					global::Library.Functions.AAppend(aFromParams, aJoinParams);
					// For example, "room r ON r.id = x.room" makes cFromPart " JOIN room r ON r.id
					// = x.room".
					cFromPart += " JOIN " + cRelation;
				}
			}
		}
		

		public virtual __Array FromParams
		{
			get
			{
				
				__Array aA = aFromParams;
				return aA;
			}
		}
		
		public virtual void AddLeftFromPart(String cRelation, __Array aJoinParams)
		{
			if (cRelation.Length != 0)
			{
				if (AScan(aLeftFromParts, cRelation) == 0)
				{
					AAdd((__Array) aLeftFromParts, cRelation);
					global::Library.Functions.AAppend(aLeftFromParams, aJoinParams);
					cLeftFromPart += " LEFT JOIN " + cRelation;
				}
			}
		}
		
		public virtual Boolean _ContainsQueryPart(String cQueryPart, String cQueryParts, __Array aQueryParts)
		{
			Boolean lA;
			// With an empty list it falls back to a substring search on the text, which is the
			// only source when the text was set without going through the Add methods.
			if (Empty(cQueryParts))
			{
				lA = false;
			}
			else if (!Empty(aQueryParts))
			{
				lA = AScan(aQueryParts, cQueryPart) != 0;
			}
			else
			{
				lA = cQueryParts.Contains(cQueryPart);
			}
			return lA;
			
		}
		
		public virtual Boolean ContainsLeftFromPart(String cQueryPart)
		{
			Boolean lA;
			
			lA = _ContainsQueryPart(cQueryPart, cLeftFromPart, (__Array) aLeftFromParts);
			return lA;
			
		}
		
		public virtual Boolean ContainsFromPart(String cQueryPart)
		{
			Boolean lA;
			
			lA = _ContainsQueryPart(cQueryPart, cFromPart, (__Array) aFromParts);
			return lA;
			
		}
		
		public virtual String FromPart
		{
			get
			{
				
				String cA = cFromPart;
				return cA;
			}
		}
		
		public QueryPartsResult(Int32 nId, Project oProject) : base(nId, oProject)
		{
			this.aFromParams = new __Array(new __Usual[0]);
			this.aFromParts = new __Array(new __Usual[0]) ;
			this.aLeftFromParams = new __Array(new __Usual[0]) ;
			this.aLeftFromParts = new __Array(new __Usual[0]) ;
		}
		
		public QueryPartsResult(QueryPartsResult oBasedOn) : base(-1, oBasedOn.Project)
		{
			cName = oBasedOn.cName;
			aFromParams = AClone(oBasedOn.aFromParams);
			aFromParts = AClone((__Array) oBasedOn.aFromParts) ;
			aLeftFromParams = AClone(oBasedOn.aLeftFromParams);
			aLeftFromParts = AClone((__Array) oBasedOn.aLeftFromParts) ;
			cSelectPart = oBasedOn.cSelectPart;
			cFromPart = oBasedOn.cFromPart;
			cLeftFromPart = oBasedOn.cLeftFromPart;
		}
		
		public virtual __Array LeftFromParams
		{
			get
			{
				
				__Array aA = aLeftFromParams;
				return aA;
			}
		}
		
		public virtual String LeftFromPart
		{
			get
			{
				
				String cA = cLeftFromPart;
				return cA;
			}
		}
		
		public virtual String SelectPart
		{
			get
			{
				
				String cA = cSelectPart;
				return cA;
			}
			set
			{
				cSelectPart = value;
			}
		}
		
	}
	
}
