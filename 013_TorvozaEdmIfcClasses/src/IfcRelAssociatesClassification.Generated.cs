namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelAssociates

	public class IfcRelAssociatesClassification : IfcRelAssociates
	{
	}
}
