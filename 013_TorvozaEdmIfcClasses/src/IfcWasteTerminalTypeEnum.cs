namespace Torvoza.Edm.IfcClasses
{
	/// <summary>
	/// IFC2x3 enumeration; members are named as the server returns the enum text.
	/// </summary>
	public enum IfcWasteTerminalTypeEnum
	{
		FLOORTRAP,
		FLOORWASTE,
		GULLYSUMP,
		GULLYTRAP,
		GREASEINTERCEPTOR,
		OILINTERCEPTOR,
		PETROLINTERCEPTOR,
		ROOFDRAIN,
		WASTEDISPOSALUNIT,
		WASTETRAP,
		USERDEFINED,
		NOTDEFINED
	}
}
