namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRepresentationContext

	public class IfcGeometricRepresentationContext : IfcRepresentationContext
	{
	}
}
