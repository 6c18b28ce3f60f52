namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcSpatialStructureElement

	public class IfcSite : IfcSpatialStructureElement
	{
	}
}
