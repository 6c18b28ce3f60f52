namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcDistributionFlowElement

	public class IfcFlowTerminal : IfcDistributionFlowElement
	{
	}
}
