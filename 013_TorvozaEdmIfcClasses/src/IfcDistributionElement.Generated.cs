namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcElement

	public class IfcDistributionElement : IfcElement
	{
	}
}
