/*
 * Imports a numeric cell as the room measurement of type nType. It either hands the value to an
 * import room or updates and saves the room's stored measurement.
 */
using System.Runtime.InteropServices;
using Library;
using Torvoza.Galtenix.Language;
using Vulcan;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomMeasurementImportAttribute : ImportAttribute {
		/// <summary>Imports the room measurement of the type nType into the column named cName.</summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "cName", "nType", "oProject" })]
		public RoomMeasurementImportAttribute(params __Usual[] a)
			: base(Functions.AsString(a[0]), (Project)__Usual.ToObject(a[2])) {
			// The array holds cName, nType and oProject in that order; the type must convert to an
			// int.
			this.nType = (int)a[1];
		}

		protected int nType;

		protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null,
		                                     string cUPrefix = null) {
			bool result;
			Roommeasurement oMeasurement;
			__Usual newValue;
			bool isOk;
			// The cast runs before the IMPORTROOM check, so every item passed in has to be a Room.
			Room oRoom = (Room) oItem;
			isOk = true;
			newValue = uValue;
			// NIL becomes 0; a non-numeric value is logged and returns true, leaving the item
			// untouched.
			if (newValue == __Usual._NIL) {
				newValue = 0;
			}
			if (!Functions.IsNumeric(newValue)) {
				this.oLogger.LogErrCol(this,
				                       Language.Language.GetLang("LANG_ISNOTNUMERIC") + ": " + Functions.AsString(newValue));
				result = true;
				return result;
			}
			// An import room takes the value through SetMeasurment, with no save and without
			// marking the row affected.
			if (Functions.IsInstanceOf(oItem, "IMPORTROOM")) {
				ImportRoom importoItem = (ImportRoom) oItem;
				importoItem.SetMeasurment(this.nType, (__VOFloat) newValue);
			} else {
				oMeasurement = oRoom.GetMeasurement(this.nType);
				global::Library.Functions.DebugOutput(new __Usual(oMeasurement));
				if (Functions.Empty(oMeasurement)) {
					global::Library.Functions.DebugOutput("ERROR: unable to get measurement for type: ", this.nType);
					result = false;
					return result;
				}
				oMeasurement.Value = (__VOFloat) newValue;
				// Save runs only when assigning Value changed the measurement; the row is then
				// marked affected and Save's result is returned.
				if (oMeasurement.HasChanged) {
					isOk = oMeasurement.Save();
					this.oLogger.CurrentRowAffected = true;
				}
			}
			result = isOk;
			return result;
		}
	}
}
