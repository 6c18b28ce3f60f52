namespace Torvoza.Edm.IfcClasses
{
	/// <summary>
	/// IFC2x3 enumeration; members are named as the server returns the enum text.
	/// </summary>
	public enum IfcRoofTypeEnum
	{
		FLAT_ROOF,
		SHED_ROOF,
		GABLE_ROOF,
		HIP_ROOF,
		HIPPED_GABLE_ROOF,
		GAMBREL_ROOF,
		MANSARD_ROOF,
		BARREL_ROOF,
		RAINBOW_ROOF,
		BUTTERFLY_ROOF,
		PAVILION_ROOF,
		DOME_ROOF,
		FREEFORM,
		NOTDEFINED
	}
}
