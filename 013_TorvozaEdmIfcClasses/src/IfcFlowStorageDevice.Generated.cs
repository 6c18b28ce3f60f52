namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcDistributionFlowElement

	public class IfcFlowStorageDevice : IfcDistributionFlowElement
	{
	}
}
