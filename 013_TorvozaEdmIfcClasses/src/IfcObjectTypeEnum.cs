namespace Torvoza.Edm.IfcClasses
{
	/// <summary>
	/// IFC2x3 enumeration; members are named as the server returns the enum text.
	/// </summary>
	public enum IfcObjectTypeEnum
	{
		PRODUCT,
		PROCESS,
		CONTROL,
		RESOURCE,
		ACTOR,
		GROUP,
		PROJECT,
		NOTDEFINED
	}
}
