/*
 * LoadValues reads no columns and does not call the base version.
 */
namespace Torvoza.Edm.IfcClasses
{
	// supertypes: EdmInstance

	public class IfcUnitAssignment : EdmInstance
	{
		protected override void LoadValues(global::System.Data.DataRow row)
		{
		}
	}
}
