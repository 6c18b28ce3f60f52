namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcDistributionElement

	public class IfcDistributionFlowElement : IfcDistributionElement
	{
	}
}
