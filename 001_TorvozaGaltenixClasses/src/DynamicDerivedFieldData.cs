/*
 * Chooses the statement used to delete a derived field value. Non-derived fields keep the base
 * behaviour, and a value still taken from the standard is inserted instead. Otherwise a value
 * equal to the standard, or one where both are empty, is deleted only if deletion on equality is
 * on or the standard is empty; anything else becomes an update. Subclasses must supply Revert.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    public abstract class DynamicDerivedFieldData : DynamicDerivedFieldDataCommon
    {
		protected override QueryInfo GetSaveDelete(params __Usual[] a)
		{
			if (!lIsDerived)
			{
				return base.GetSaveDelete();
			}
			if (lDataIsFromStandard)
			{
				return GetSaveInsert();
			}
			if (     (
						this.uVal == this.uStdVal || (VulcanRTFuncs.Functions.Empty(this.uVal) && VulcanRTFuncs.Functions.Empty(this.uStdVal)))
						&& (lDoDeleteIfDataEqualsStdData || VulcanRTFuncs.Functions.Empty(this.uStdVal)
					)
			)
			{
				return base.GetSaveDelete();
			}
			else
			{
				return GetSaveUpdate();
			}
		}

		public DynamicDerivedFieldData(SQLQuery oQuery, Project oProject, DBItem oItem, WindowCache oWindowCache)
			: base(oQuery, oProject, oItem, oWindowCache)
		{ }

        public DynamicDerivedFieldData(FieldCache oFC, Project oProject, DBItem oItem)
            : base(oFC, oProject, oItem)
        { }

        public abstract void Revert();
    }
}
