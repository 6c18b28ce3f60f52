namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcElementType

	public abstract class IfcSpatialStructureElementType : IfcElementType
	{
	}
}
