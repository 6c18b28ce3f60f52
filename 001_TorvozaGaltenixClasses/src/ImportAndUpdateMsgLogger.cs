/*
 * Counts imported and updated rows separately during an import run and reports them when the run
 * ends. AffectedRows is their sum. ShowMessages shows a warning dialog when any error or warning
 * was logged; otherwise it shows an info box with cShowMessage formatted from both counts.
 */
using System;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
    public class ImportAndUpdateMsgLogger : MsgLoggerShowsMessagesBase
    {
        protected int nImportedRows = 0;
        protected int nUpdatedRows = 0;
        protected String cShowMessage = "";

        public ImportAndUpdateMsgLogger() : base()
        {
            nImportedRows = 0;
            nUpdatedRows = 0;
            
        }
        public ImportAndUpdateMsgLogger(String cShowMessage) : this()
        {
            this.cShowMessage = cShowMessage;
        }

        public override Int32 AffectedRows
        {
            get
            {
                Int32 val = nImportedRows + nUpdatedRows;
                return val;
            }
        }

        public virtual void IncreaseImportedRows(Int32 nVal)
        {
            nImportedRows = nImportedRows + nVal;
        }
        public virtual void IncreaseUpdatedRows(Int32 nVal)
        {
            nUpdatedRows = nUpdatedRows + nVal;
        }

        public override void ShowMessages(Window oOwner, String cCaption, String cGeneralMessage)
        {
            if ((NoErrors > 0) || (NoWarnings > 0))
                ShowWarningDialog(oOwner, cCaption, cGeneralMessage);
            else
                new InfoBox(oOwner, cCaption, String.Format(cShowMessage, nImportedRows, nUpdatedRows)).Show();
        }
    }
}
