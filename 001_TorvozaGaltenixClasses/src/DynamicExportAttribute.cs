using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Classes 
{
	
	public partial class DynamicExportAttribute : ExportAttribute
	{
		
		private FieldCache oField;
		private string cAttributeID;
		private string cTablePrefix;
		
		public virtual string AttributeID
		{
			get
			{
				var RETVAL = cAttributeID;
				return RETVAL;
			}
		}
		
		/// <summary>
		/// The table prefix passed to the builder, kept so the export column can be qualified
		/// against the right table.
		/// </summary>
		public virtual string TablePrefix
		{
			get
			{
				var RETVAL = cTablePrefix;
				return RETVAL;
			}
		}
		
		public virtual FieldCache FieldCache
		{
			get
			{
				var RETVAL = oField;
				return RETVAL;
			}
		}
	}
}
