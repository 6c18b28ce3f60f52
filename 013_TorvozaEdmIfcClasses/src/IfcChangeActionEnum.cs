namespace Torvoza.Edm.IfcClasses
{
	/// <summary>
	/// IFC2x3 enumeration; members are named as the server returns the enum text.
	/// </summary>
	public enum IfcChangeActionEnum
	{
		NOCHANGE,
		MODIFIED,
		ADDED,
		DELETED,
		MODIFIEDADDED,
		MODIFIEDDELETED
	}
}
