namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcDistributionFlowElement

	public class IfcFlowMovingDevice : IfcDistributionFlowElement
	{
	}
}
