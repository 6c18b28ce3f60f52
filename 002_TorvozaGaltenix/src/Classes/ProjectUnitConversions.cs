/*
 * Chooses, once at construction, the factors that scale Revit lengths, areas and volumes into
 * Galtenix values, based on the current project's area-unit preference. It applies the area factor
 * in either direction.
 */
namespace Torvoza.Galtenix.Classes
{
	public class ProjectUnitConversions
	{
		public ProjectUnitConversions()
		{
			string areaUnit = CSProject.CurrentInstance.CsAppData.GetPreferenceValue("area-unit");
			// A missing preference or any value other than SF takes the metric branch, where the
			// area factor is 0.3048 squared. SF keeps every factor at 1, so values pass through
			// unchanged.
			if (areaUnit != null && areaUnit == "SF")
			{
				RevitToGaltenixLengthFactor = 1M; 
				RevitToGaltenixAreaFactor = 1M;
				RevitToGaltenixVolumeFactor = 1M;
			}
			else
			{
				RevitToGaltenixLengthFactor = 0.3048M; // 30.48 cm => 0.3048 m
				RevitToGaltenixAreaFactor = 0.09290304M;
				RevitToGaltenixVolumeFactor = 0.028316846592M; // (30.48*30.48*30.48) 10^-6
			}
		}

		public decimal RevitToGaltenixLengthFactor { get; private set; }
		public decimal RevitToGaltenixAreaFactor { get; private set; }
		public decimal RevitToGaltenixVolumeFactor { get; private set; }

		public decimal GaltenixToRevitArea(decimal value)
		{
			// Inverse of RevitToGaltenixArea; 1 m² gives about 10.764 ft².
			return value / RevitToGaltenixAreaFactor;
		}

		public decimal RevitToGaltenixArea(decimal value)
		{
			return value * RevitToGaltenixAreaFactor;
		}

		public double RevitToGaltenixArea(double value)
		{
			// The decimal factor is converted to double before multiplying, so results can differ
			// slightly from the decimal overload.
			return value * (double)RevitToGaltenixAreaFactor;
		}
	}
}
