/*
 * Describes one column of a record list: which variable of an item it shows, its type code, width
 * and include option, plus a parameter that can be any value. NameSym builds a symbol from the
 * variable, its extra part and the parameter. FormatTextValue turns a cell value into display text
 * by the column's type code. The include option drives IsIncluded, CanBeEdited and ShowCol. The
 * width and include option given at construction are kept apart, so RestoreDefaultSettings can
 * undo later changes made through Width, IncludeOption or ShowCol.
 */
using System;
using System.Runtime.InteropServices;
using Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class DBRecordListColumn : AbstractAttributeClass {
		protected string cVar;

		protected int nVarType;

		/// <summary>
		/// Empty string when the constructor gets NIL, so NameSym adds no underscore for it.
		/// </summary>
		protected string cVarExtra;

		public __Usual uParam;

		protected int nWidth;

		protected int nPosition;

		protected string cType;

		protected int nIncludeOption;

		protected int nPermissionGroup;

		/// <summary>
		/// Width passed to the constructor, which RestoreDefaultSettings copies back into nWidth.
		/// </summary>
		protected int nWidthOrg;

		protected int nIncludeOptionOrg;

		/// <summary>
		/// A column headed cName showing the item's variable uVar (a name or symbol) of type
		/// nVarType, with the extra part uVarExtra and parameter uParam; the width and include
		/// option given are kept as the defaults RestoreDefaultSettings goes back to.
		/// </summary>
		public DBRecordListColumn(string cName, __Usual uVar, int nVarType, __Usual uVarExtra, __Usual uParam, int nWidth,
		                          string cType, int nIncludeOption, int nPermissionGroup) : base(cName) {
			this.cVar = Functions.AsString(uVar);
			this.nVarType = nVarType;
			this.cVarExtra = uVarExtra.IsNil ? "" : Functions.AsString(uVarExtra);
			this.uParam = uParam;
			this.nWidth = nWidth;
			this.nWidthOrg = nWidth;
			this.cType = cType;
			this.nIncludeOption = nIncludeOption;
			this.nIncludeOptionOrg = nIncludeOption;
			this.nPermissionGroup = nPermissionGroup;
		}

		/// <summary>
		/// With a positive nVarType the symbol joins cVar, cVarExtra and uParam with underscores,
		/// skipping empty parts; e.g. cVar "Area", cVarExtra "Net" and uParam 2 give Area_Net_2. An
		/// object parameter contributes its class name instead of its value. With nVarType zero or
		/// below only cVar is used, made with String2Atom rather than String2Symbol.
		/// </summary>
		public virtual __Symbol NameSym {
			get {
				__Symbol result;
				string cName = "";
				if (this.nVarType > 0) {
					cName += this.cVar + (Functions.Empty(this.cVarExtra) ? "" : "_") + this.cVarExtra;
					if (!Functions.Empty(this.uParam)) {
						cName += "_";
						if (Functions.IsObject(this.uParam)) {
							cName = cName + Functions.AsString((__Usual) Functions.ClassName(__Usual.ToObject(this.uParam)));
						} else {
							cName += Functions.AsString(this.uParam);
						}
					}
					result = Functions.String2Symbol(cName);
					return result;
				}
				result = Functions.String2Atom(this.cVar);
				return result;
			}
		}

		/// <summary>
		/// True for include options 1 and 3; the ShowCol getter makes the same test.
		/// </summary>
		public bool IsIncluded {
			get { return this.nIncludeOption == 1 || this.nIncludeOption == 3; }
		}

		public virtual int LVC_ALIGN {
			get {
				int result;
				if (this.cType == "N" || this.cType == "Price" || this.cType == "R" || this.cType == "I" || this.cType == "IP") {
					result = 1;
				} else {
					result = 0;
				}
				return result;
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual DBRecordListColumn Clone(params __Usual[] args) {
			if (!Functions.IsInstanceOfUsual(new __Usual(this), "DBRECORDLISTCOLUMN")) {
				global::Library.Functions.DebugOutput("ERROR - must be overwritten by all subclasses");
			}
			// The copy is built from the current fields, so its current width and include option
			// also become its defaults for RestoreDefaultSettings.
			return new DBRecordListColumn(this.cName, this.cVar, this.nVarType, this.cVarExtra, this.uParam, this.nWidth,
			                              this.cType, this.nIncludeOption, this.nPermissionGroup);
		}

		public virtual string Type {
			get {
				string result = this.cType;
				return result;
			}
		}

		/// <summary>
		/// True for include options 3 and 4, the two values the ShowCol setter switches between.
		/// </summary>
		public virtual bool CanBeEdited {
			get { return this.nIncludeOption == 4 || this.nIncludeOption == 3; }
		}

		public virtual int IncludeOption {
			get {
				int result = this.nIncludeOption;
				return result;
			}
			set { this.nIncludeOption = value; }
		}

		public virtual int VarType {
			get {
				int result = this.nVarType;
				return result;
			}
		}

		public virtual int PermissionGroup {
			get {
				int result = this.nPermissionGroup;
				return result;
			}
		}

		public virtual bool ShowCol {
			get { return this.nIncludeOption == 1 || this.nIncludeOption == 3; }
			// Only a column whose option is 3 or 4 can be toggled: true sets 3 and false sets 4,
			// so the column stays editable either way. Any other option is left as is, and a
			// warning with the current value goes to debug output.
			set {
				if (this.nIncludeOption == 4 || this.nIncludeOption == 3) {
					if (value) {
						this.nIncludeOption = 3;
					} else {
						this.nIncludeOption = 4;
					}
				} else {
					global::Library.Functions.DebugOutput("WARNING - unable to change status - org type: ", this.nIncludeOption);
				}
			}
		}

		public virtual __Symbol Var {
			get {
				__Symbol result = Functions.String2Atom(this.cVar);
				return result;
			}
			set { this.cVar = Functions.Symbol2String(value); }
		}

		public virtual __Symbol VarExtra {
			get {
				__Symbol result = Functions.String2Symbol(this.cVarExtra);
				return result;
			}
		}

		public virtual int Width {
			get {
				int result = this.nWidth;
				return result;
			}
			set { this.nWidth = value; }
		}

		/// <summary>
		/// Returns an empty string for NIL or a null object, and otherwise text chosen by the Type
		/// code. A value that formats to nothing comes back as a single space, so only a missing
		/// value yields an empty string.
		/// </summary>
		public virtual string FormatTextValue(__Usual uVal) {
			string result;
			string cData = "";
			if (uVal == __Usual._NIL || __Usual.ToObject(uVal) == null) {
				result = string.Empty;
				return result;
			}
			if (this.Type == "I") {
				cData = global::Library.Functions.FormatIntegerString(uVal);
			} else if (this.Type == "N") {
				cData = global::Library.Functions.FormatNumberString(uVal);
			} else if (this.Type == "Price") {
				cData = global::Library.Functions.FormatPriceString(uVal);
			} else if (this.Type == "D") {
				// A date column may already hold text, which is shown unchanged.
				if (Functions.__InternalSend(uVal, "GetType") == typeof (string)) {
					cData = Functions.AsString(uVal);
				} else {
					cData = global::Library.Functions.FormatDateString(uVal);
				}
			} else if ((this.Type == "DT") || Functions.__InternalSend(uVal, "GetType") == typeof (DateTime)) {
				if (Functions.__InternalSend(uVal, "GetType") == typeof (string)) {
					cData = Functions.AsString(uVal);
				} else {
					cData = global::Library.Functions.FormatDateTimeString((DateTime) __Usual.ToObject(uVal), true);
				}
			} else if (Functions.IsLogic(uVal)) {
				string option;
				if ((bool) uVal) {
					option = Language.Language.GetLang("LANG_YES");
				} else {
					option = Language.Language.GetLang("LANG_ANSWER_NO");
				}
				cData = option;
			} else {
				// Multi-line text is flattened onto one line: "a", CR LF, "b" becomes "a;b".
				cData = Functions.StrTran(Functions.AsString(uVal), "\r\n", ";");
			}
			if (Functions.Empty(cData)) {
				cData = " ";
			}
			result = cData;
			return result;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void RestoreDefaultSettings(params __Usual[] args) {
			this.nWidth = this.nWidthOrg;
			this.nIncludeOption = this.nIncludeOptionOrg;
		}
	}
}
