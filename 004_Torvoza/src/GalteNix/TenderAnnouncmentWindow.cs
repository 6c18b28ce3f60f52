/*
 * Split window that loads its announcement list and its sent-to list for one tender, each only if
 * it exists, and reports success only when every existing list loaded; Save does no work and
 * returns true.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using static VulcanRTFuncs.Functions;
using static Vulcan.__Usual;

namespace galteNix
{
	public partial class TenderAnnouncmentWindow : ExportSplitWindow
	{
		protected TenderAnnouncmentListWindow oAnnouncments;
		protected TenderSendtListWindow oSentTo;

		public override bool Load(Torvoza.Galtenix.Classes.Tender oItem, bool lForceReload)
		{
			bool lResult;
			bool lSuccess=true;

			if (!Empty(oAnnouncments))
			{
				lSuccess = oAnnouncments.Load(oItem, false);
			}
			if (!Empty(oSentTo))
			{
				// The && skips loading oSentTo once the announcement list has failed.
				lSuccess = lSuccess && oSentTo.Load((Tender)oItem, false);
			}

			lResult = lSuccess;
			return lResult;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override bool Save(params Vulcan.__Usual[] m)
		{
			bool lSucceded=true;
			return lSucceded;
		}
	}
}
