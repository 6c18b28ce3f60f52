namespace Torvoza.Edm.IfcClasses
{
	/// <summary>
	/// IFC2x3 enumeration; members are named as the server returns the enum text.
	/// </summary>
	public enum IfcPlateTypeEnum
	{
		CURTAIN_PANEL,
		SHEET,
		USERDEFINED,
		NOTDEFINED
	}
}
