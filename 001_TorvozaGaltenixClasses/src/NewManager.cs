/*
 * Manager that passes every attribute and column request to the AttributeBuilder given at
 * construction and adds no logic of its own. The builder is also exposed through the
 * AttributeBuilder property, so callers work with the same instance the manager uses.
 */
using Vulcan;


namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// The NewManager class.
	/// </summary>

	public class NewManager : Manager
	{
		protected AttributeBuilder oAttributeBuilder;

		public NewManager(Project oProject, AttributeBuilder oAttributeBuilder)
			: base(oProject)
		{
			// Every override below calls this builder, so it must be non-null before any attribute
			// method is used.
			this.oAttributeBuilder = oAttributeBuilder;
		}

		public override Vulcan.__Array SearchAttribs()
		{
			return oAttributeBuilder.SearchAttribs();
		}

		public AttributeBuilder AttributeBuilder
		{
			get
			{
				return oAttributeBuilder;
			}
		}

		public override Vulcan.__Array ImportAttribs()
		{
			return oAttributeBuilder.ImportAttribs();
		}

		public override Vulcan.__Array DbRecordColumns(Vulcan.__Array aDontIncludeSyms)
		{
			return oAttributeBuilder.DbRecordColumns(aDontIncludeSyms);
		}

		public override Vulcan.__Array DbRecordColumnsVAR(Vulcan.__Array aDontIncludeSyms, Vulcan.__Array aDefaultOnSyms)
		{
			return oAttributeBuilder.DbRecordColumnsVAR(aDontIncludeSyms, aDefaultOnSyms);
		}


		public override Vulcan.__Array ExportAttributes()
		{
			return oAttributeBuilder.ExportAttributes();
		}
	}
}
