/*
 * Loads reinforcement placement for a section: longitudinal start and end positions, a transverse
 * position, a bar role, the section definition and a collection of bar property entries.
 * SectionDefinition is not kept as an EdmUnknown id. It is fetched with ObjectStore.Get at load
 * time and passed through ObjectStore.Get again on each read.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcSectionReinforcementProperties : EdmInstance
	{
		public IfcLengthMeasure LongitudinalStartPosition { get; private set; }
		public IfcLengthMeasure LongitudinalEndPosition { get; private set; }
		public IfcLengthMeasure TransversePosition { get; private set; }
		public IfcReinforcingBarRoleEnum ReinforcementRole { get; private set; }
		private IfcSectionProperties refSectionDefinition;
		public IfcSectionProperties SectionDefinition
		{
			get
			{
				var ins = refSectionDefinition;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<IfcSectionProperties>(ins);
			}
		}
		private EdmAggregate<IfcReinforcementBarProperties> aggCrossSectionReinforcementDefinitions;
		public EdmAggregate<IfcReinforcementBarProperties> CrossSectionReinforcementDefinitions
		{
			get
			{
				var ins = aggCrossSectionReinforcementDefinitions;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<EdmAggregate<IfcReinforcementBarProperties>>(ins);
			}
		}
		/// <summary>
		/// Reads only its own columns and does not call base.LoadValues. ReinforcementRole stays at
		/// the enum default unless its text exactly names a defined member. A DBNull reference
		/// column leaves the matching getter returning null.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			LongitudinalStartPosition = (IfcLengthMeasure)row.Field<decimal?>("LongitudinalStartPosition");
			LongitudinalEndPosition = (IfcLengthMeasure)row.Field<decimal?>("LongitudinalEndPosition");
			TransversePosition = (IfcLengthMeasure)row.Field<decimal?>("TransversePosition");
			var tmpReinforcementRole = row.Field<string>("ReinforcementRole");
			if (!string.IsNullOrEmpty(tmpReinforcementRole) && Enum.IsDefined(typeof(IfcReinforcingBarRoleEnum), tmpReinforcementRole))
			{
				ReinforcementRole = (IfcReinforcingBarRoleEnum)Enum.Parse(typeof(IfcReinforcingBarRoleEnum), tmpReinforcementRole);
			}
			if (row["SectionDefinition"] != DBNull.Value)
			{
				refSectionDefinition = ObjectStore.Get<IfcSectionProperties>((int)row["SectionDefinition"], false);
			}
			if (row["CrossSectionReinforcementDefinitions"] != DBNull.Value)
			{
				aggCrossSectionReinforcementDefinitions = ObjectStore.Get<EdmAggregate<IfcReinforcementBarProperties>>((int)row["CrossSectionReinforcementDefinitions"], false);
			}
		}
	}
}
