/*
 * Maps one spreadsheet column onto an item during an import: it holds a column letter id, checks
 * it through ExcelWrapperBase, turns it into a position in a data row and hands the cell value to
 * the subclass's DoImportData. ImportData takes a whole row, keeps it as CurrentDataRow and picks
 * out the cell at DataColInRow, while ImportDataValue passes a single value straight through.
 * ValidateData converts and checks a value by a type code, and every failure goes through the
 * logger, which must be set before an import or both import methods return false. The error state
 * is mirrored to an optional GUI element through a late-bound _MarkElement call, and Load and Save
 * both return false.
 */
using System;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    //Baseclass Attributes in import class
    public abstract class ImportAttribute : DBRecord
    {
        /// <summary>
        /// Read through IsMandatory; when set, it forces IncludeInImport to true whatever
        /// lIncludeInImport holds.
        /// </summary>
        protected bool lMandatory;
        /// <summary>
        /// Column letter id as entered; CheckIfDataColumnIsValid trims and uppercases it in place.
        /// </summary>
        protected string cDataCol = "";
        protected bool lIncludeInImport = false;
        /// <summary>
        /// Subtracted from the spreadsheet column number when the data row does not begin at the
        /// first column.
        /// </summary>
        protected int nColOffset = 0;
        /// <summary>
        /// Required: ImportData and ImportDataValue return false without it, and ValidateData
        /// writes every rejection through it.
        /// </summary>
        protected MsgLoggerBase oLogger;
        /// <summary>
        /// Set only by CheckIfDataColumnIsValid; until that check passes, ExcelColAsInt returns 0,
        /// so the check must run before any import.
        /// </summary>
        private bool lDataColIsValid = false;

        /// <summary>
        /// Any object that answers a late-bound _MarkElement message; when empty, errors are only
        /// flagged and not shown.
        /// </summary>
        protected object oDataColGUIElement;

        protected bool lError = false;

        /// <summary>
        /// Set by ImportData before its own checks, so it holds the latest row even when that row
        /// is then refused.
        /// </summary>
        private __Array aCurrentDataRow;

        public ImportAttribute(string cName, Project oProject) : base(0, oProject)
        {
            this.cName = cName;
        }

        /// <summary>
        /// Empty by default; subclasses override it to supply their own id.
        /// </summary>
        public virtual string AttributeStringId
        {
            get { return ""; }
        }

        public int ColOffset
        {
            get { return nColOffset; }
            set { nColOffset = value; }
        }

        /// <summary>
        /// The setter does not revalidate, so after a change CheckIfDataColumnIsValid must run
        /// again before ExcelColAsInt uses the new text.
        /// </summary>
        public virtual string DataCol
        {
            get { return cDataCol; }
            set { cDataCol = value; }
        }

        public virtual object ColGuiElement
        {
            set { oDataColGUIElement = value; }
        }

        /// <summary>
        /// Normalises first, so " ab " is checked as "AB"; a failed check calls MarkError, but a
        /// passing check does not clear an earlier error (ClearError does that).
        /// </summary>
        public virtual bool CheckIfDataColumnIsValid()
        {
            cDataCol = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.Upper(cDataCol));
            lDataColIsValid = false;

            if (Library.ExcelWrapperBase.IsValidColumnId(cDataCol))
            {
                lDataColIsValid = true;
            }

            if (!lDataColIsValid)
            {
                MarkError();
            }

            return lDataColIsValid;
        }

        /// <summary>
        /// Position of the cell inside the data row, counted from 1: with ExcelColAsInt 3 and
        /// ColOffset 1 the result is 2, and ImportData subtracts one more for the zero-based
        /// element index 1.
        /// </summary>
        public virtual int DataColInRow
        {
            get { return ExcelColAsInt - nColOffset; }
        }

        public virtual int ExcelColAsInt
        {
            get
            {
                if (!lDataColIsValid)
                {
                    return 0;
                }
                return Library.ExcelWrapperBase.ColumnNumberFromAddress(cDataCol);
            }
        }

        /// <summary>
        /// Any arguments are ignored; the flag is reset and the GUI element, if present, gets
        /// MarkType.CLEAR_ERROR.
        /// </summary>
        public virtual void ClearError(params __Usual[] uParam)
        {
            lError = false;
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oDataColGUIElement)))
            {
                VulcanRTFuncs.Functions.__InternalSend(__Usual.op_Implicit(oDataColGUIElement), "_MarkElement", new __Usual[] { __Usual.op_Implicit((object)MarkType.CLEAR_ERROR) });
            }
        }

        /// <summary>
        /// A mandatory attribute always reports true; the setter still stores the flag and raises
        /// the change notice even when IsMandatory hides it.
        /// </summary>
        public virtual bool IncludeInImport
        {
            get { return IsMandatory ? true : lIncludeInImport; }
            set
            {
                lIncludeInImport = value;
                OnPropertyChanged("IncludeInImport", false);
            }
        }

        public virtual bool IsMandatory
        {
            get { return lMandatory; }
            set { lMandatory = value; }
        }

        public virtual bool IsError
        {
            get { return lError; }
        }

        public virtual string Label
        {
            get { return Name; }
        }

        /// <summary>
        /// Ignores the query and reports false; an attribute's settings come from its setters.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            return false;
        }

        public virtual MsgLoggerBase Logger
        {
            set { oLogger = value; }
        }

        //OVERRIDE the method DoImportData
        protected abstract bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null, string cUPrefix = null);

        /// <summary>
        /// Lets DoImportData read other cells of the row being imported; ImportDataValue does not
        /// change it, so there it still holds the row from the last ImportData call.
        /// </summary>
        protected virtual __Array CurrentDataRow
        {
            get { return aCurrentDataRow; }
        }

        //Converts aOptions into string ('A', '1', 'B', '2')..
        protected virtual string _OptionsAsString(__Array aOptions)
        {
            string cRet;
            // ALen counts from 1 while __GetElement is zero-based, hence nIdx = i - 1 below.
            uint nLen = VulcanRTFuncs.Functions.ALen(aOptions);

            cRet = "(";
            for (uint i = 1; i <= nLen; i++)
            {
                int nIdx = (int)i - 1;
                if (VulcanRTFuncs.Functions.IsArray(aOptions.__GetElement(nIdx)))
                {
                    // A nested option adds both of its elements: {{"A","1"},"B"} gives "('A', '1',
                    // 'B')", and an empty array gives "()".
                    cRet = (string)((__Usual)cRet + ((__Usual)((i == 1 ? "" : ", ") + "'") + aOptions.__GetElement(new int[] { nIdx, 0 }) + (__Usual)"', '" + aOptions.__GetElement(new int[] { nIdx, 1 }) + (__Usual)"'"));
                }
                else
                {
                    cRet = (string)((__Usual)cRet + ((__Usual)((i == 1 ? "" : ", ") + "'") + aOptions.__GetElement(nIdx) + (__Usual)"'"));
                }
            }
            cRet += ")";
            return cRet;
        }

        /*
         * Validates the uVal by conversion
         * Input: uVal type depends on cDataType
         *        - is C (can be a string or number - will be converted to string)
         *        - is N (can be a string or number - will be converted to a number)
         * Output: uVal
         */
        protected virtual bool ValidateData(ref __Usual uVal, string cDataType, __Array aOptionsForSelect)
        {
            string cVal = "";

            //String
            if (cDataType == "C" || cDataType == "CP")
            {
                // Types "C" and "CP" never fail; the value is only converted to text.
                uVal = (__Usual)global::Library.Functions.FromExcelToString(uVal);
            }
            else if (cDataType == "N" || cDataType == "P")
            {
                //Number
                if (uVal == __Usual._NIL)
                {
                    // A missing value becomes "" so the string path below turns it into "0".
                    uVal = (__Usual)"";
                }

                //In Postgres decimals are stored als string
                //convert string to a number
                if (VulcanRTFuncs.Functions.IsString(uVal))
                {
                    // The scan accepts digits plus at most one comma or dot; any other character,
                    // a second separator or a minus sign leaves the value as a string, which then
                    // fails IsNumeric.
                    bool lOnlyNumbers = true;
                    string cDBStrVal = (string)uVal;
                    uint nAsciiCode = 0;
                    bool lComaOrDotFound = false;

                    //Remove spaces
                    cDBStrVal = VulcanRTFuncs.Functions.StrTran(cDBStrVal, " ", ""); // replace spaces dues to grouping like 100 000
                    if (VulcanRTFuncs.Functions.Empty((__Usual)cDBStrVal))
                    {
                        // A blank cell therefore imports as 0 for types "N" and "P".
                        cDBStrVal = "0";
                    }
                    uint nLen = (uint)cDBStrVal.Length;
                    for (uint nI = 1; nI <= nLen; nI++)
                    {
                        nAsciiCode = VulcanRTFuncs.Functions.Asc(VulcanRTFuncs.Functions.SubStr(cDBStrVal, nI, 1));
                        if (nAsciiCode == 44 || nAsciiCode == 46) //, or . is found
                        {
                            if (lComaOrDotFound)
                            {
                                lOnlyNumbers = false;
                                break;
                            }
                            lComaOrDotFound = true;
                        }
                        else if (nAsciiCode >= 48 && nAsciiCode <= 57) //value is between 0-9
                        {
                            continue;
                        }
                        else
                        {
                            lOnlyNumbers = false;
                            break;
                        }
                    }

                    if (lOnlyNumbers)
                    {
                        uVal = (__Usual)global::Library.Functions.FromDBToFloat((__Usual)cDBStrVal);
                    }
                }
                // Values that arrive as numbers skip the string scan and are checked only here.
                if (!VulcanRTFuncs.Functions.IsNumeric(uVal))
                {
                    oLogger.LogErrCol(this, Language.Language.GetLang("LANG_ISNOTNUMERIC") + ": " + VulcanRTFuncs.Functions.AsString(uVal));
                    return false;
                }
                // "P" rejects negatives only, so 0 is accepted; a numeric -5 passes for "N" but
                // fails here.
                if (cDataType == "P" && uVal < (__Usual)0)
                {
                    oLogger.LogErrCol(this, Language.Language.GetLang("LANG_POSITIVE_PRICE") + ": " + VulcanRTFuncs.Functions.AsString(uVal));
                    return false;
                }
            }
            else if (cDataType == "I" || cDataType == "IP")
            {
                //Integer
                if (uVal == __Usual._NIL)
                {
                    // Unlike "N", a missing or blank integer is an error (see the check below).
                    uVal = (__Usual)"";
                }

                //In Postgres decimals are stored als string
                //convert string to a number
                if (VulcanRTFuncs.Functions.IsString(uVal))
                {
                    string cDBStrVal = (string)uVal;

                    //Remove spaces
                    cDBStrVal = VulcanRTFuncs.Functions.StrTran(cDBStrVal, " ", ""); // replace spaces dues to grouping like 100 000
                    if (VulcanRTFuncs.Functions.Empty((__Usual)cDBStrVal))
                    {
                        oLogger.LogErrCol(this, Language.Language.GetLang("LANG_NUMBER_NOT_PROVIDED"));
                        return false;
                    }
                    // Only plain digits pass, so strings such as "12.0" or "-3" are rejected,
                    // while a numeric cell value of 12.0 passes the floor check below.
                    if (System.Text.RegularExpressions.Regex.IsMatch(cDBStrVal, "^[0-9]+$"))
                    {
                        uVal = (__Usual)global::Library.Functions.FromDBToInt((__Usual)cDBStrVal);
                    }
                    else
                    {
                        oLogger.LogErrCol(this, Language.Language.GetLang("LANG_ISNOTNUMERIC") + ": " + VulcanRTFuncs.Functions.AsString(uVal));
                        return false;
                    }
                }
                if (VulcanRTFuncs.Functions.IsNumeric(uVal))
                {
                    // A numeric 2.5 floors to 2, which differs, so it fails; 3.0 passes.
                    if (__Usual.__InexactNotEquals(VulcanRTFuncs.Functions.Floor(uVal), uVal))
                    {
                        oLogger.LogErrCol(this, Language.Language.GetLang("LANG_NUMBER_NOT_INTEGER"));
                        return false;
                    }
                    // The result stays a float holding a whole number, not an integer type.
                    uVal = (__Usual)(__VOFloat)VulcanRTFuncs.Functions.Floor(uVal);
                }
                else
                {
                    oLogger.LogErrCol(this, Language.Language.GetLang("LANG_ISNOTNUMERIC") + ": " + VulcanRTFuncs.Functions.AsString(uVal));
                    return false;
                }
                // Only numeric negatives can reach this check, because strings with a minus sign
                // were rejected above.
                if (cDataType == "IP" && uVal < (__Usual)0)
                {
                    oLogger.LogErrCol(this, Language.Language.GetLang("LANG_NUMBER_MUST_BE_POSITIVE"));
                    return false;
                }
            }
            else if (cDataType == "D")
            {
                //Date
                bool lErrDate = false;

                // A missing value or an empty string becomes an empty date and is accepted, so a
                // blank date cell is not an error.
                if (uVal == __Usual._NIL)
                {
                    uVal = (__Usual)new __VODate(0L);
                }
                else if (VulcanRTFuncs.Functions.IsString(uVal))
                {
                    cVal = (string)uVal;
                    if (VulcanRTFuncs.Functions.Empty((__Usual)cVal))
                    {
                        uVal = (__Usual)new __VODate(0L);
                    }
                    else
                    {
                        DateTime cValDate;
                        // DateTime.TryParse without a format provider parses with the current
                        // culture's date rules.
                        if (DateTime.TryParse(cVal, out cValDate))
                        {
                            uVal = (__Usual)(__VODate)cValDate;
                        }
                        else
                        {
                            lErrDate = true;
                        }
                    }
                }
                else if (!VulcanRTFuncs.Functions.IsDate(uVal))
                {
                    lErrDate = true;
                }
                if (lErrDate)
                {
                    oLogger.LogErrCol(this, Language.Language.GetLang("LANG_NOTDATE") + ": " + VulcanRTFuncs.Functions.AsString(uVal));
                    return false;
                }
            }
            else if (cDataType == "S" || cDataType == "SO")
            {
                //String Select
                bool lFound = false;
                // The cell text is compared with each option; for a pair, a match on either
                // element stores the second one, so with {{"Yes","Y"}} the text "Yes" is imported
                // as "Y".
                cVal = global::Library.Functions.FromExcelToString(uVal);
                uint nOptions = VulcanRTFuncs.Functions.ALen(aOptionsForSelect);
                for (uint nI = 1; nI <= nOptions; nI++)
                {
                    if (lFound)
                    {
                        break;
                    }

                    int nIdx = (int)nI - 1;
                    if (VulcanRTFuncs.Functions.IsArray(aOptionsForSelect.__GetElement(nIdx)))
                    {
                        if (aOptionsForSelect.__GetElement(new int[] { nIdx, 0 }) == (__Usual)cVal
                            || aOptionsForSelect.__GetElement(new int[] { nIdx, 1 }) == (__Usual)cVal)
                        {
                            uVal = aOptionsForSelect.__GetElement(new int[] { nIdx, 1 });
                            lFound = true;
                            break;
                        }
                    }
                    else
                    {
                        if (aOptionsForSelect.__GetElement(nIdx) == (__Usual)cVal)
                        {
                            uVal = aOptionsForSelect.__GetElement(nIdx);
                            lFound = true;
                            break;
                        }
                    }
                }

                // "S" accepts a blank cell and leaves uVal as the raw cell value, while "SO"
                // requires a match.
                if (cDataType == "S" && VulcanRTFuncs.Functions.Empty((__Usual)cVal))
                {
                    lFound = true;
                }

                if (!lFound)
                {
                    // The message quotes the rejected text and lists every allowed option through
                    // _OptionsAsString.
                    oLogger.LogErrCol(this, global::Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_IS_NOT_VALID_OPTION"),
                        new __Array(new __Usual[] { (__Usual)("'" + cVal + "'"), (__Usual)_OptionsAsString(aOptionsForSelect) })));
                    return false;
                }
            }
            else if (cDataType == "L")
            {
                //Logic
                bool lVal = false;
                // A value that is already logical is taken as it is.
                if (VulcanRTFuncs.Functions.IsLogic(uVal))
                {
                    lVal = (bool)uVal;
                }
                else
                {
                    __Array aJa;
                    __Array aNein;
                    // Accepted words for true and false, each list ending with the localised yes
                    // or no; a blank cell counts as false.
                    aJa = new __Array(new __Usual[] { (__Usual)"1", (__Usual)"TRUE", (__Usual)"X", (__Usual)Language.Language.GetLang("LANG_YES") });
                    aNein = new __Array(new __Usual[] { (__Usual)"0", (__Usual)"FALSE", (__Usual)"", (__Usual)Language.Language.GetLang("LANG_ANSWER_NO") });

                    // The first letters are added as short forms only when they differ, so one
                    // letter cannot stand for both answers.
                    if (VulcanRTFuncs.Functions.Left(Language.Language.GetLang("LANG_YES"), 1u) != VulcanRTFuncs.Functions.Left(Language.Language.GetLang("LANG_ANSWER_NO"), 1u))
                    {
                        VulcanRTFuncs.Functions.AAdd(aJa, (__Usual)VulcanRTFuncs.Functions.Left(Language.Language.GetLang("LANG_YES"), 1u));
                        VulcanRTFuncs.Functions.AAdd(aNein, (__Usual)VulcanRTFuncs.Functions.Left(Language.Language.GetLang("LANG_ANSWER_NO"), 1u));
                    }
                    cVal = global::Library.Functions.FromExcelToString(uVal);

                    // AScanExact returns the position of the first element for which the block is
                    // true, so a value above 0 means a match, and the test ignores case.
                    if (VulcanRTFuncs.Functions.AScanExact((__Usual)aJa, (__Usual)(Codeblock)new UpperEqualsBlock(cVal)) > 0)
                    {
                        lVal = true;
                    }
                    else if (VulcanRTFuncs.Functions.AScanExact((__Usual)aNein, (__Usual)(Codeblock)new UpperEqualsBlock(cVal)) > 0)
                    {
                        lVal = false;
                    }
                    else
                    {
                        oLogger.LogErrCol(this, global::Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_IS_NOT_VALID_OPTION"),
                            new __Array(new __Usual[] { (__Usual)("'" + cVal + "'"),
                                (__Usual)(_OptionsAsString(aJa) + " " + Language.Language.GetLang("LANG_OR") + " " + _OptionsAsString(aNein)) })));
                        return false;
                    }
                }
                // On success uVal always holds a logical value.
                uVal = (__Usual)lVal;
            }
            return true;
        }

        /// <summary>
        /// Attributes are never saved; Save always reports false.
        /// </summary>
        public override bool Save()
        {
            return false;
        }

        /// <summary>
        /// Stores the row, refuses an empty row, a missing item or a missing logger, then returns
        /// DoImportData's result for the cell at the zero-based index DataColInRow - 1.
        /// </summary>
        public bool ImportData(DBItem oItem, __Array aDataRow)
        {
            aCurrentDataRow = aDataRow;

            if (VulcanRTFuncs.Functions.Empty((__Usual)aDataRow))
            {
                return false;
            }
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oItem)) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oLogger)))
            {
                return false;
            }
            return DoImportData(oItem, aDataRow.__GetElement(DataColInRow - 1));
        }

        //uValue is a FromExcel* value
        // FromExcelToString()
        // FromExcelToDate()
        public bool ImportDataValue(DBItem oItem, object oValue, string cUType = null, string cUName = null, string cUPrefix = null)
        {
            // Same item and logger checks as ImportData, but with no row lookup; the value and the
            // optional type, name and prefix go to DoImportData as given, while ImportData leaves
            // them null.
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oItem)) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oLogger)))
            {
                return false;
            }
            return DoImportData(oItem, __Usual.op_Implicit(oValue), cUType, cUName, cUPrefix);
        }

        /// <summary>
        /// Any arguments are ignored; the flag is set and the GUI element, if present, gets
        /// MarkType.ERROR.
        /// </summary>
        public virtual void MarkError(params __Usual[] uParam)
        {
            lError = true;
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oDataColGUIElement)))
            {
                VulcanRTFuncs.Functions.__InternalSend(__Usual.op_Implicit(oDataColGUIElement), "_MarkElement", new __Usual[] { __Usual.op_Implicit((object)MarkType.ERROR) });
            }
        }

        /// <summary>
        /// Case-insensitive equality test used with AScanExact; each element is cast to string,
        /// which holds because aJa and aNein contain only strings.
        /// </summary>
        private sealed class UpperEqualsBlock : Codeblock
        {
            private readonly string cCompareVal;

            internal UpperEqualsBlock(string cCompareVal) : base(1)
            {
                this.cCompareVal = cCompareVal;
            }

            public override __Usual Eval(params __Usual[] aArgs)
            {
                __Usual x = Codeblock._BlockArg(aArgs, 0);
                return (__Usual)(VulcanRTFuncs.Functions.Upper((string)x) == VulcanRTFuncs.Functions.Upper(cCompareVal));
            }
        }
    }
}
