/*
 * Imports a cell as the room description of type cType, writing it only when it differs from the
 * stored text.
 */
using System.Runtime.InteropServices;
using Library;
using Torvoza.Galtenix.Language;
using Vulcan;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomDescriptionImportAttribute : ImportAttribute {
		/// <summary>Imports the room description of the type cType into the column named cName.</summary>
		public RoomDescriptionImportAttribute(string cName, string cType, Project oProject) : base(cName, oProject) {
			this.cType = cType;
		}

		/// <summary>
		/// This form takes its arguments as an array in the order cName, cType, oProject and
		/// forwards them to the typed constructor.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "cName", "cType", "oProject" })]
		public RoomDescriptionImportAttribute(params __Usual[] a)
			: this(Functions.AsString(a[0]), Functions.AsString(a[1]), (Project)__Usual.ToObject(a[2])) {
		}

		protected string cType;

		protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null,
		                                     string cUPrefix = null) {
			bool result;
			string cOrg = "";
			string cNew = "";
			bool isOk;
			AbstractRoom oRoom = (AbstractRoom) oItem;
			cOrg = oRoom.GetRoomDescription(this.cType);
			// No type check is made here; the cell is converted by FromExcelToString before the
			// comparison.
			cNew = global::Library.Functions.FromExcelToString(uValue);
			isOk = true;
			if (!global::Library.Functions.StrEquals(cOrg, cNew)) {
				isOk = oRoom.SetRoomDescription(this.cType, cNew);
				// The result of SetRoomDescription becomes the return value; an unchanged
				// description returns true without that call.
				if (isOk) {
					this.oLogger.CurrentRowAffected = true;
				}
			}
			result = isOk;
			return result;
		}
	}
}
