namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcDistributionFlowElement

	public class IfcFlowFitting : IfcDistributionFlowElement
	{
	}
}
