/*
 * Keeps a single count of affected rows and reports it at the end of a run; any constructor
 * arguments are ignored.
 */
using System;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{
    public class MsgLogger : MsgLoggerShowsMessagesBase
    {
        protected Int32 nAffectedRows;

        public MsgLogger(params __Usual[] args) : base()
        {
            nAffectedRows = 0;
        }

        public override Int32 AffectedRows
        {
            get { return nAffectedRows; }
        }

        public override void IncreaseAffectedRows(int nVal)
        {
            nAffectedRows += nVal;
        }

        public override void ShowMessages(Window oOwner, String cCaption, String cGeneralMessage)
        {
            // Info messages alone are enough to switch to the warning dialog, so only a run with
            // no errors, warnings or info messages gets the plain info box.
            if ((NoErrors > 0) || (NoWarnings > 0) || !Functions.Empty(cInfoMsgs))
                ShowWarningDialog(oOwner, cCaption, cGeneralMessage);
            else
                new InfoBox(oOwner, cCaption, cGeneralMessage).Show();
        }
    }
}
