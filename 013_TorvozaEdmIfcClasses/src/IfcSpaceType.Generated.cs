namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcSpatialStructureElementType

	public class IfcSpaceType : IfcSpatialStructureElementType
	{
	}
}
