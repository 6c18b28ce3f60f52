/*
 * Holds a FieldCache together with an old and a new string value. The fields are private and have
 * no setters, so all three stay fixed once the object is built.
 */
namespace Torvoza.Galtenix.Classes
{
	public class DependantObject
	{
		private FieldCache oFieldCache;
		private string cOldValue = "";
		private string cNewValue = "";

		public DependantObject(FieldCache oFieldCache, string cOldValue, string cNewValue)
		{
			this.oFieldCache = oFieldCache;
			this.cOldValue   = cOldValue;
			this.cNewValue   = cNewValue;
		}

		virtual public FieldCache FieldCache { get { return oFieldCache; }}
		virtual public string NewValue       { get { return cNewValue;   }}
		virtual public string OldValue       { get { return cOldValue;   }}
	}
}
