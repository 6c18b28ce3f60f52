namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcGroup

	public class IfcZone : IfcGroup
	{
	}
}
