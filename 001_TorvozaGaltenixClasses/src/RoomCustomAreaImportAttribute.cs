/*
 * Imports a numeric cell as the room's area of the kind cType, going through the room's GetSqm and
 * SetSqm rather than a field.
 */
using System.Runtime.InteropServices;
using Library;
using Torvoza.Galtenix.Language;
using Vulcan;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomCustomAreaImportAttribute : ImportAttribute {
		protected string cType = "";

		public RoomCustomAreaImportAttribute(string cName, string cType, Project oProject)
			: base(cName, oProject) {
			this.cType = cType;
		}

		/// <summary>
		/// Follows the same rules as the plain area import: NIL counts as 0, a negative value is
		/// logged and fails, and a non-numeric one is logged and passes. The item must be a Room or
		/// the cast throws.
		/// </summary>
		protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null,
		                                     string cUPrefix = null) {
			bool result;
			Room oRoom = (Room) oItem;
			__Usual uNumber = uValue;
			if (uNumber == __Usual._NIL) {
				uNumber = 0;
			}
			if (Functions.IsNumeric(uNumber)) {
				__VOFloat newValue = oRoom.GetSqm(this.cType);
				__VOFloat newValue2 = (__VOFloat) uNumber;
				if (newValue2 < new __VOFloat(0d, 0, 0)) {
					this.oLogger.LogErrCol(this,
					                       Language.Language.GetLang("LANG_FIELD_MUST_BE_POSITIVE") + ": " +
					                       Functions.AsString((__Usual) newValue2));
					result = false;
					return result;
				}
				if (newValue != newValue2) {
					// When SetSqm reports failure, the method returns false and the row is not
					// marked affected.
					if (!oRoom.SetSqm(this.cType, (__VOFloat) uNumber)) {
						result = false;
						return result;
					}
					this.oLogger.CurrentRowAffected = true;
				}
			} else {
				this.oLogger.LogErrCol(this,
				                       Language.Language.GetLang("LANG_ISNOTNUMERIC") + ": " + Functions.AsString(uNumber));
			}
			result = true;
			return result;
		}
	}
}
