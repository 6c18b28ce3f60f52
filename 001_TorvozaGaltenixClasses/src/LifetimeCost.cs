/*
 * Holds one lifetime cost amount of a given type and year for an offered article, loaded from an
 * article_lifetime_cost row. Only the price can change. Save sends an UPDATE keyed by the record
 * id as offered_article_id together with type and year, and never inserts.
 */
using Torvoza.Galtenix.Library;
using System;
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LifetimeCost : DBRecord
	{
		protected int nYear;
		protected __VOFloat nPrice;
		protected string cType = "";

		public virtual __VOFloat Price
		{
			get
			{
				return this.nPrice;
			}
			set
			{
				if (value != this.nPrice)
				{
					this.lHasChanged = true;
					this.nPrice = value;
				}
			}
		}

		public override bool Load(SQLQuery oQuery)
		{
            // The type is trimmed so it can be compared directly with LifetimeCostYear's type
            // lookups.
            this.cType = (String)Functions.AllTrim((String)oQuery.FieldGetByName("type"));
            this.nPrice = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("price"));
            this.nYear = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("year"));
			return true;
		}

		public LifetimeCost(int nId, Project oProject) : base(nId, oProject) { }

		public override bool Save()
		{
			// Unchanged records skip the database; a failed update returns false.
			if ((this.lHasChanged))
			{
				var oQuery = ((new SQLQuery(this.oProject.Connection, "UPDATE article_lifetime_cost SET price=? WHERE offered_article_id=? AND type=? AND year=?", new __Array(new __Usual[]
							{
                                this.nPrice,
                                this.nID,
								this.cType,
								this.nYear
							}), false)));
				if (!(oQuery.Success))
				{
					oQuery.Close();
					return false;
				}
				oQuery.Close();
			}
			return true;
		}

		public virtual string Type
		{
			get
			{
				return this.cType;
			}
		}
	}
}
