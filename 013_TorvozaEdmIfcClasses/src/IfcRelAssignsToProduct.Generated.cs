namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelAssigns

	public class IfcRelAssignsToProduct : IfcRelAssigns
	{
	}
}
