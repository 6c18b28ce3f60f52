namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcDistributionFlowElement

	public class IfcFlowController : IfcDistributionFlowElement
	{
	}
}
