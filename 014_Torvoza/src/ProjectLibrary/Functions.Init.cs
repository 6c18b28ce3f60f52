namespace ProjectLibrary
{
	public static partial class Functions
	{
		/// <summary>
		/// The library's init routine, which the executable's start calls once before using it.
		/// ProjectLibrary declares no INIT procedures and no globals, so there is nothing to set up.
		/// </summary>
		public static void __n9f7b49565799606c48825301()
		{
		}
	}
}
