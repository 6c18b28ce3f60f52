namespace Torvoza.Edm.IfcClasses
{
	/// <summary>
	/// IFC2x3 enumeration; members are named as the server returns the enum text.
	/// </summary>
	public enum IfcSanitaryTerminalTypeEnum
	{
		BATH,
		BIDET,
		CISTERN,
		SHOWER,
		SINK,
		SANITARYFOUNTAIN,
		TOILETPAN,
		URINAL,
		WASHHANDBASIN,
		WCSEAT,
		USERDEFINED,
		NOTDEFINED
	}
}
