namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcDistributionFlowElement

	public class IfcEnergyConversionDevice : IfcDistributionFlowElement
	{
	}
}
