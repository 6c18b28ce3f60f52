/*
 * Loads a sectioned spine: a spine curve, a collection of cross-section profiles and a collection
 * of 3D placements for them. The curve is stored as an EdmUnknown id and resolved on each read.
 * The two collections are fetched at load time and resolved again through ObjectStore when read.
 * Any DBNull column makes its getter return null.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcSectionedSpine : IfcGeometricRepresentationItem
	{
		private EdmUnknown refSpineCurve;
		public IfcCompositeCurve SpineCurve
		{
			get
			{
				var ins = refSpineCurve;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<IfcCompositeCurve>(ins);
			}
		}
		private EdmAggregate<IfcProfileDef> aggCrossSections;
		public EdmAggregate<IfcProfileDef> CrossSections
		{
			get
			{
				var ins = aggCrossSections;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<EdmAggregate<IfcProfileDef>>(ins);
			}
		}
		private EdmAggregate<IfcAxis2Placement3D> aggCrossSectionPositions;
		public EdmAggregate<IfcAxis2Placement3D> CrossSectionPositions
		{
			get
			{
				var ins = aggCrossSectionPositions;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<EdmAggregate<IfcAxis2Placement3D>>(ins);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			if (row["SpineCurve"] != DBNull.Value)
			{
				refSpineCurve = new EdmUnknown((int)row["SpineCurve"]);
			}
			if (row["CrossSections"] != DBNull.Value)
			{
				aggCrossSections = ObjectStore.Get<EdmAggregate<IfcProfileDef>>((int)row["CrossSections"], false);
			}
			if (row["CrossSectionPositions"] != DBNull.Value)
			{
				aggCrossSectionPositions = ObjectStore.Get<EdmAggregate<IfcAxis2Placement3D>>((int)row["CrossSectionPositions"], false);
			}
		}
	}
}
