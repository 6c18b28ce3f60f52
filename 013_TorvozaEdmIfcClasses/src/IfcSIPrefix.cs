namespace Torvoza.Edm.IfcClasses
{
	/// <summary>
	/// IFC2x3 enumeration; members are named as the server returns the enum text.
	/// </summary>
	public enum IfcSIPrefix
	{
		EXA,
		PETA,
		TERA,
		GIGA,
		MEGA,
		KILO,
		HECTO,
		DECA,
		DECI,
		CENTI,
		MILLI,
		MICRO,
		NANO,
		PICO,
		FEMTO,
		ATTO
	}
}
