namespace Torvoza.Edm.IfcClasses
{
	/// <summary>
	/// IFC2x3 enumeration; members are named as the server returns the enum text.
	/// </summary>
	public enum IfcCableCarrierSegmentTypeEnum
	{
		CABLELADDERSEGMENT,
		CABLETRAYSEGMENT,
		CABLETRUNKINGSEGMENT,
		CONDUITSEGMENT,
		USERDEFINED,
		NOTDEFINED
	}
}
