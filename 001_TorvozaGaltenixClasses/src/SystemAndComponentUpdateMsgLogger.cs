/*
 * Counts updated systems and components during an update and, after it, shows either the warning
 * dialog or an info box with both counts. The counts are only raised through the two Increase
 * methods.
 */
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
	public class SystemAndComponentUpdateMsgLogger : MsgLoggerShowsMessagesBase
	{
		protected int nUpdatedComponents;

		protected int nUpdatedSystems;

		/// <summary>
		/// Format text for the info box: {0} is replaced by the system count and {1} by the
		/// component count.
		/// </summary>
		protected string cShowMessage = "";

		public SystemAndComponentUpdateMsgLogger()
		{
			nUpdatedComponents = 0;
			nUpdatedSystems = 0;
		}

		public SystemAndComponentUpdateMsgLogger(string cShowMessage)
		{
			this.cShowMessage = cShowMessage;
			nUpdatedComponents = 0;
			nUpdatedSystems = 0;
		}

		public override int AffectedRows
		{
			get
			{
				// Checked arithmetic makes an overflowing sum throw instead of wrapping to a
				// negative count.
				return checked(nUpdatedComponents + nUpdatedSystems);
			}
		}

		public virtual void IncreaseUpdatedSystems(int nValue)
		{
			nUpdatedSystems = checked(nUpdatedSystems + nValue);
		}

		public virtual void IncreaseUpdatedComponents(int nValue)
		{
			nUpdatedComponents = checked(nUpdatedComponents + nValue);
		}

		public override void ShowMessages(Window oOwner, string cCaption, string cGeneralMessage)
		{
			// Any error or warning shows the warning dialog, and the counts are not shown then.
			if (NoErrors > 0 || NoWarnings > 0)
			{
				ShowWarningDialog(oOwner, cCaption, cGeneralMessage);
			}
			else
			{
				new InfoBox(new __Usual(oOwner), cCaption, string.Format(cShowMessage, nUpdatedSystems, nUpdatedComponents)).Show();
			}
		}
	}
}
