namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcDistributionFlowElement

	public class IfcFlowSegment : IfcDistributionFlowElement
	{
	}
}
