namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcDistributionElement

	public class IfcDistributionControlElement : IfcDistributionElement
	{
	}
}
