/*
 * Imports a cell as the room's zone for the zone column named cName, checked against the allowed
 * options in aZoneOptions.
 */
using System.Runtime.InteropServices;
using Library;
using Vulcan;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomZoneImportAttribute : AbstractRoomZoneImportAttribute {
		public RoomZoneImportAttribute(string cName, Project oProject, __Array aZoneOptions)
			: base(cName, oProject, aZoneOptions) {
		}

		/// <summary>
		/// An empty value skips the option check and is accepted. A value missing from
		/// aZoneOptions, where AScan returns 0, is logged with the quoted value and the allowed
		/// options, and the method returns true without changing the item.
		/// </summary>
		protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null,
		                                     string cUPrefix = null) {
			bool result;
			string newValue = "";
			bool isOk = true;
			Room oRoom = (Room) oItem;
			newValue = global::Library.Functions.FromExcelToString(uValue);
			if (Functions.AScan(this.aZoneOptions, newValue) == 0 && !Functions.Empty(newValue)) {
				this.oLogger.LogErrCol(this,
				                       global::Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_IS_NOT_VALID_OPTION"),
				                                                          new __Array(new __Usual[] {
					                                                          "'" + newValue + "'",
					                                                          this._OptionsAsString(this.aZoneOptions)
				                                                          })));
				result = true;
				return result;
			}
			// An import room always takes the value, without comparing it or marking the row. A
			// stored room is set only when its zone differs, and the row is marked affected if
			// SetZone succeeds.
			if (Functions.IsInstanceOf(oItem, "IMPORTROOM")) {
				ImportRoom importoItem = (ImportRoom) oItem;
				importoItem.SetZone(this.cName, newValue);
			} else if (!global::Library.Functions.StrEquals(oRoom.GetZone(this.cName), newValue)) {
				isOk = oRoom.SetZone(this.cName, newValue);
				if (isOk) {
					this.oLogger.CurrentRowAffected = true;
				}
			}
			result = isOk;
			return result;
		}
	}
}
