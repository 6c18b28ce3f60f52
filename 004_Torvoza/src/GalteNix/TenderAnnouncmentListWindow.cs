/*
 * Lists a tender's announcements and opens their property dialog for adding and editing. Load
 * binds the list to a tender and its Announcements array, and Add needs that tender to build a new
 * announcement.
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
	public partial class TenderAnnouncmentListWindow : DBRecordListWindow
	{
		protected Tender oTender;
		public override void Add(DBRecord oItem)
		{
			TenderAnnouncement oAnnouncment;

			// A new announcement gets ID 0 and the bound tender; if Properties gives back an empty
			// result, nothing is added.
			oAnnouncment = (TenderAnnouncement)Properties(new TenderAnnouncement(0, oTender.ID, oProject, oTender));
			if (!Empty(oAnnouncment))
			{
				base.Add(oAnnouncment);
			}
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void AddMenuCommand(params Vulcan.__Usual[] m)
		{
			Add(null);
		}

		public override void DoOpen(Torvoza.Galtenix.Classes.DBRecord oItem)
		{
			// Only users whose TenderRights equals 1 can open an item; for others opening does
			// nothing.
			if (oProject.User.TenderRights == 1)
			{
				Properties(oItem);
			}
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void PropertiesMenuCommand(params Vulcan.__Usual[] m)
		{
			Properties(null);
		}

		public virtual bool Load(Tender oItem, bool lForceReload)
		{
			// The same tender without lForceReload skips the reload. An empty oItem keeps the
			// previous tender and items but still refreshes the view.
			if (!Empty(oTender) && ((object)oTender == (object)oItem && !lForceReload))
			{
				return true;
			}
			if (!Empty(oItem))
			{
				oTender = oItem;
				aItems = oTender.Announcements;
			}
			RefreshListView();
			return true;
		}
	}
}
