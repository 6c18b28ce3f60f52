namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcDistributionFlowElement

	public class IfcFlowTreatmentDevice : IfcDistributionFlowElement
	{
	}
}
