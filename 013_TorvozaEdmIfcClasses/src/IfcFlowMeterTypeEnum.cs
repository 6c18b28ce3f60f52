namespace Torvoza.Edm.IfcClasses
{
	/// <summary>
	/// IFC2x3 enumeration; members are named as the server returns the enum text.
	/// </summary>
	public enum IfcFlowMeterTypeEnum
	{
		ELECTRICMETER,
		ENERGYMETER,
		FLOWMETER,
		GASMETER,
		OILMETER,
		WATERMETER,
		USERDEFINED,
		NOTDEFINED
	}
}
