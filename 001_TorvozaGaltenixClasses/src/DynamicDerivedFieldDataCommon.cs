/*
 * Holds the standard value and the inheritance flags shared by derived field data, and uses them
 * when loading and saving. Load runs after the base load and reads the row's tablename, read_only,
 * has_std_data and std_* columns. It sets a red or blue mark and the tooltip, and stores the
 * standard value according to the field type. GetSaveUpdate becomes an insert while the value
 * still comes from the standard, and a delete when the value matches the standard and deletion on
 * equality is on. A successful insert clears the from-standard flag, so later saves take the
 * update path.
 */
using System;
using Vulcan;

using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public abstract class DynamicDerivedFieldDataCommon : DynamicFieldData
    {
        /// <summary>
        /// Standard value used for comparison: a float for type N, a logic value for type l, and
        /// text for every other type; for type P, StdValue turns that text into a date.
        /// </summary>
        protected __Usual uStdVal;
        protected bool lIsDerived = false;
        protected bool lOverwritten = false;
        protected bool lDataIsFromStandard = false;
        protected bool lDataFromStandardExists = false;
        protected bool lDoDeleteIfDataEqualsStdData = true;


        public DynamicDerivedFieldDataCommon(SQLQuery oQuery, Project oProject, DBItem oItem, WindowCache oWindowCache)
            : base(oQuery, oProject, oItem, oWindowCache)
        {}
        public DynamicDerivedFieldDataCommon(FieldCache oFC, Project oProject, DBItem oItem)
            : base(oFC, oProject, oItem)
        {}

        public virtual bool DataFromStandardExists
        {
            get
			{
				return lDataFromStandardExists;
			}
        }

		protected override QueryInfo GetSaveUpdate(params __Usual[] a)
		{
			if (lDataIsFromStandard)
			{
				return GetSaveInsert();
			}
			// Deletes only derived fields. For example, value 0 against standard 0, or both empty,
			// deletes when lDoDeleteIfDataEqualsStdData is true; with that flag false, this path
			// always ends in an update.
			if ((lIsDerived && (VulcanRTFuncs.Functions.Empty(this.uVal) && VulcanRTFuncs.Functions.Empty(this.uStdVal) || (this.uVal == this.uStdVal)) && this.lDoDeleteIfDataEqualsStdData))
			{
				return base.GetSaveDelete();
			}
			return base.GetSaveUpdate();
		}

		public override void OnSaveSuccess(QueryInfo oQueryInfo)
		{
            base.OnSaveSuccess(oQueryInfo);
			if (oQueryInfo.Type == QueryInfo.INSERT)
			{
				lDataIsFromStandard = false;
			}
		}

		public virtual bool DataIsFromStandard
		{
			get
			{
				return lDataIsFromStandard;
			}
		}

		public virtual bool Overwritten
		{
			get
			{
				return lOverwritten;
			}
			set
			{
				lOverwritten = value;
			}
		}

        public override bool Load(SQLQuery oQuery)
        {
			string cTableName = "";
			if (!base.Load(oQuery))
			{
				return false;
			}
			
			cTableName = (string)oQuery.FieldGetByName("tablename");
			if (lIsDerived)
			{
				// A derived row from the field's own table that is not read-only is marked red,
				// with an empty original value in the tooltip; a row from another table is flagged
				// as taken from the standard.
				if (cTableName == cDataTable)
				{
					if (!global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("read_only")))
					{
						nMarkType = MarkType.RED;
						cToolTipText = Language.Language.GetLang("LANG_ORIGINAL_VALUE") + ": ''";
					}
				}
				else
				{
					lDataIsFromStandard = true;
				}
			}

			// A tablename of "changed" gives a blue mark whether or not the field is derived.
			if (cTableName == "changed")
			{
				nMarkType = MarkType.BLUE;
			}

			// When standard data exists, its tooltip text replaces whatever was set above.
			lDataFromStandardExists = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("has_std_data"));
			if (lDataFromStandardExists)
			{
				if (cType == "N")
				{
					uStdVal = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("std_numeric_data"));
					cToolTipText = String.Format("{0}: '{1}'", Language.Language.GetLang("LANG_ORIGINAL_VALUE"), VulcanRTFuncs.Functions.AsString(uStdVal));
				}
				else if (cType == "l")
				{
					uStdVal = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("std_logical_data"));
					cToolTipText = String.Format("{0}: '{1}'", Language.Language.GetLang("LANG_ORIGINAL_VALUE"), !(bool)uStdVal ? Language.Language.GetLang("LANG_ANSWER_NO") : Language.Language.GetLang("LANG_YES"));
				}
				else
				{
					uStdVal = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("std_text_data"));
					cToolTipText = String.Format("{0}: '{1}'", Language.Language.GetLang("LANG_ORIGINAL_VALUE"), VulcanRTFuncs.Functions.AsString(uStdVal));
				}
			}
			else if (lDataIsFromStandard)
			{
				// With no separate standard row, a value taken from the standard serves as its own
				// standard, so comparing against it finds no difference.
				uStdVal = uVal;
			}
			
			return true;
        }

        public virtual bool IsDerived
        {
            get
            {
                return lIsDerived;
            }
        }

		public virtual __Usual StdValue
		{
			get
			{
				if (cType == "P")
				{
					return (__Usual)VulcanRTFuncs.Functions.SToD((string)this.uStdVal);
				}
				return this.uStdVal;
			}
		}
	}
}
