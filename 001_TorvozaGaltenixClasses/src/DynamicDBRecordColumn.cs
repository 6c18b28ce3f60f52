using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// A list column tied to one cached field, exposing its attribute id and table prefix.
	/// </summary>
	public class DynamicDBRecordColumn : DBRecordListColumnExtra
	{
		private FieldCache oField; // Contains all VO Field Cache infos
		private string cAttributeID;
		private string cTablePrefix;

		public virtual string AttributeID
		{
			get
			{
				return cAttributeID;
			}
		}

		public virtual string TablePrefix
		{
			get
			{
				return cTablePrefix;
			}
		}

		public virtual FieldCache FieldCache
		{
			get
			{
				return oField;
			}
		}
	}
}
