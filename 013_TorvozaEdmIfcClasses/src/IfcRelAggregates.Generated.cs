namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelDecomposes

	public class IfcRelAggregates : IfcRelDecomposes
	{
	}
}
