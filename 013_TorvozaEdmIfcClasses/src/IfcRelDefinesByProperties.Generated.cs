namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelDefines

	public class IfcRelDefinesByProperties : IfcRelDefines
	{
	}
}
