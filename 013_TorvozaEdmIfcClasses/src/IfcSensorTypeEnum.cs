namespace Torvoza.Edm.IfcClasses
{
	/// <summary>
	/// IFC2x3 enumeration; members are named as the server returns the enum text.
	/// </summary>
	public enum IfcSensorTypeEnum
	{
		CO2SENSOR,
		FIRESENSOR,
		FLOWSENSOR,
		GASSENSOR,
		HEATSENSOR,
		HUMIDITYSENSOR,
		LIGHTSENSOR,
		MOISTURESENSOR,
		MOVEMENTSENSOR,
		PRESSURESENSOR,
		SMOKESENSOR,
		SOUNDSENSOR,
		TEMPERATURESENSOR,
		USERDEFINED,
		NOTDEFINED
	}
}
