/*
 * Imports a numeric cell into the room field named by symAssign, reading and writing it by name
 * through IVarGet and IVarPut.
 */
using System.Runtime.InteropServices;
using Library;
using Torvoza.Galtenix.Language;
using Vulcan;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomAreaImportAttribute : ImportAttribute {
		protected __Symbol symAssign;

		public RoomAreaImportAttribute(string cName, __Symbol symAssign, Project oProject)
			: base(cName, oProject) {
			this.symAssign = symAssign;
		}

		/// <summary>
		/// NIL is taken as 0. A negative number is logged and returns false, while a non-numeric
		/// value is logged but still returns true. The field is written, and the row marked
		/// affected, only when the value differs from the current one; e.g. a current 12.5 and a
		/// cell of 12.5 leave the item untouched.
		/// </summary>
		protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null,
		                                     string cUPrefix = null) {
			bool result;
			__Usual uNumber = uValue;
			if (uNumber == __Usual._NIL) {
				uNumber = 0;
			}
			if (Functions.IsNumeric(uNumber)) {
				__VOFloat newValue = (__VOFloat) Functions.IVarGet(oItem, (string) this.symAssign);
				__VOFloat newValue2 = (__VOFloat) uNumber;
				if (newValue2 < new __VOFloat(0d, 0, 0)) {
					this.oLogger.LogErrCol(this,
					                       Language.Language.GetLang("LANG_FIELD_MUST_BE_POSITIVE") + ": " +
					                       Functions.AsString((__Usual) newValue2));
					result = false;
					return result;
				}
				if (newValue != newValue2) {
					Functions.IVarPut(oItem, (string) this.symAssign, (__Usual) newValue2);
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
