namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcSpatialStructureElement

	public class IfcSpace : IfcSpatialStructureElement
	{
	}
}
