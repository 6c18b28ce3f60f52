/*
 * Gathers import messages as text grouped by severity, with running counts of errors and warnings,
 * and tags row-bound entries with the current row number. Callers move the row forward with
 * NextRow or set it through RowNo. LogErr and LogWarning add a row prefix, the NoRow variants do
 * not, and LogErrCol adds the attribute's column and name. GetWarningMessage builds the final
 * report, and subclasses supply AffectedRows.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    public abstract class MsgLoggerBase
    {
        protected string cFatalMsgs;
        protected string cErrMsgs;
        protected string cWarnMsgs;
        protected string cInfoMsgs;

        /// <summary>
        /// Raised by the LogErr and LogWarning methods; info and debug messages are not counted.
        /// </summary>
        protected int nNoErrors;
        protected int nNoWarnings;

        /// <summary>
        /// Starts at 0, so messages logged before the first NextRow show row 0.
        /// </summary>
        protected int nRowNo;
        protected bool lCurrentRowAffected;

        public MsgLoggerBase()
        {
            cFatalMsgs = "";
            cErrMsgs = "";
            cWarnMsgs = "";
            cInfoMsgs = "";

            cErrMsgs = "";
            cWarnMsgs = "";
            cInfoMsgs = "";
            nRowNo = 0;
        }

        public virtual bool CurrentRowAffected
        {
            get { return lCurrentRowAffected; }
            set { lCurrentRowAffected = value; }
        }

        /// <summary>
        /// Increments first and returns the new value, so the first call returns 1.
        /// </summary>
        public virtual int NextRow(params __Usual[] uParam)
        {
            nRowNo += 1;

            int nRowNoRet = nRowNo;

            return nRowNoRet;
        }

        public virtual void LogErr(string cMsg)
        {
            cErrMsgs += "[" + Language.Language.GetLang("LANG_ROW") + " " + VulcanRTFuncs.Functions.AsString((__Usual)nRowNo) + "] " + cMsg + "\r\n";
            nNoErrors += 1;
        }

        /// <summary>
        /// The message holds the localised column label, DataCol, the attribute's Name in
        /// parentheses and then the text, and LogErr adds the row prefix in front.
        /// </summary>
        public virtual void LogErrCol(ImportAttribute oIA, string cMsg)
        {
            LogErr(Language.Language.GetLang("LANG_COL") + ": " + oIA.DataCol + " (" + oIA.Name + "): " + cMsg);
        }

        public virtual void LogWarningNoRow(string cMsg)
        {
            cWarnMsgs += cMsg + "\r\n";
            nNoWarnings += 1;
        }

        public abstract int AffectedRows { get; }

        /// <summary>
        /// Does nothing by default; subclasses override it to count rows.
        /// </summary>
        public virtual void IncreaseAffectedRows(int nVal)
        {
        }

        public virtual void LogDebug(string cMsg)
        {
            global::Library.Functions.DebugOutput((__Usual)("[MSG funcNo: row: " + VulcanRTFuncs.Functions.AsString((__Usual)nRowNo) + "] " + cMsg));
        }

        public virtual void LogInfo(string cMsg)
        {
            cInfoMsgs += cMsg + "\r\n";
        }

        public virtual void LogErrNoRow(string cMsg)
        {
            cErrMsgs += cMsg + "\r\n";
            nNoErrors += 1;
        }

        public virtual void LogWarning(string cMsg)
        {
            cWarnMsgs += "[" + Language.Language.GetLang("LANG_ROW") + " " + VulcanRTFuncs.Functions.AsString((__Usual)nRowNo) + "] " + cMsg + "\r\n";
            nNoWarnings += 1;
        }

        public virtual int NoErrors
        {
            get { return nNoErrors; }
        }

        public virtual int NoWarnings
        {
            get { return nNoWarnings; }
        }

        public virtual int RowNo
        {
            set { nRowNo = value; }
        }

        /// <summary>
        /// Starts with the general message, adds the error section only when errors exist and the
        /// warning section only when warnings exist, and always appends the info text, even when it
        /// is empty.
        /// </summary>
        public virtual string GetWarningMessage(string cGeneralMessage)
        {
            string cRet;
            cRet = "";
            cRet = cGeneralMessage;
            if (nNoErrors > 0)
            {
                cRet += "\r\n" + "\r\n" + VulcanRTFuncs.Functions.AsString((__Usual)NoErrors) + " " + Language.Language.GetLang("LANG_ERRORS_FOUND") + ":" + "\r\n" + cErrMsgs;
            }

            if (nNoWarnings > 0)
            {
                cRet += "\r\n" + "\r\n" + global::Library.Functions.StringMerge(Language.Language.GetLang("LANG_NUMBER_OF_WARNINGS_FOUND"), (__Usual)VulcanRTFuncs.Functions.AsString((__Usual)NoWarnings)) + ":" + "\r\n" + cWarnMsgs;
            }
            cRet += "\r\n" + "\r\n" + cInfoMsgs;
            return cRet;
        }
    }
}
