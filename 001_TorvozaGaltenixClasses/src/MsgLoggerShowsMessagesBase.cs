namespace Torvoza.Galtenix.Classes
{
    using global::Vulcan.VO;
    using global::System.Runtime.InteropServices;
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class MsgLoggerShowsMessagesBase : MsgLoggerBase
    {
        public MsgLoggerShowsMessagesBase() : 
                base()
        {
        }
        /// <summary>
        /// Subclasses display the collected messages under the given owner, caption and general
        /// text.
        /// </summary>
        public abstract void ShowMessages(Window oOwner, string cCaption, string cGeneralMessage);

        /// <summary>Shows the general text with the errors, warnings and infos in a warning box.</summary>
        protected virtual void ShowWarningDialog(Window oOwner, string cCaption, string cGeneralMessage)
        {
            new WarningBox(oOwner, cCaption, GetWarningMessage(cGeneralMessage)).Show();
        }
    }
}
