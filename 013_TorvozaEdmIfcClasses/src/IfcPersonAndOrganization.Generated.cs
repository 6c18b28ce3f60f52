/*
 * Its LoadValues override reads no row columns and does not call the supertype loader.
 */
namespace Torvoza.Edm.IfcClasses
{
	// supertypes: EdmInstance

	public class IfcPersonAndOrganization : EdmInstance
	{
		protected override void LoadValues(global::System.Data.DataRow row)
		{
		}
	}
}
