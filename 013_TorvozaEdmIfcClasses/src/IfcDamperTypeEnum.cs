namespace Torvoza.Edm.IfcClasses
{
	/// <summary>
	/// IFC2x3 enumeration; members are named as the server returns the enum text.
	/// </summary>
	public enum IfcDamperTypeEnum
	{
		CONTROLDAMPER,
		FIREDAMPER,
		SMOKEDAMPER,
		FIRESMOKEDAMPER,
		BACKDRAFTDAMPER,
		RELIEFDAMPER,
		BLASTDAMPER,
		GRAVITYDAMPER,
		GRAVITYRELIEFDAMPER,
		BALANCINGDAMPER,
		FUMEHOODEXHAUST,
		USERDEFINED,
		NOTDEFINED
	}
}
