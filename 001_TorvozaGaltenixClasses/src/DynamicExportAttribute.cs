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
		
		/// <summary>
		/// The field's column in the flat data table: prefix + flag, group, element and field
		/// number; offered in the column list, not ticked.
		/// </summary>
		public DynamicExportAttribute(FieldCache oField, string cTablePrefix)
			: base(cTablePrefix + oField.FlagNo + oField.GroupNo + oField.GroupElementNo + oField.FieldNo, "", oField.Label, 2, 1, oField.Type)
		{
			this.oField = oField;
			this.cTablePrefix = cTablePrefix;
			this.cAttributeID = oField.FlagNo + oField.GroupNo + oField.GroupElementNo + oField.FieldNo;
		}
		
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
