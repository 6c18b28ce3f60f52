/*
 * A record list window that switches between three column layouts (standard components, type
 * search results and type suggestions) and reports selection counts to one subscribed window. Each
 * Build…ListView method sets exactly one of three layout flags, rebuilds the columns and calls
 * BuildListView. It returns early when its layout is already active, so repeated calls keep the
 * current columns. Each layout saves its columns under its own key, so user column settings are
 * kept per layout. After the base selection handling, ListViewSelectionChanged sends the selected
 * count to the subscriber through its Notify method.
 */
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows;
namespace Torvoza.Galtenix.Tida
{
	[StructLayout(LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
	public class TdbChooseTypeAndStandardCompListWindow : global::DBRecordListWindow2
	{
		[ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
		public TdbChooseTypeAndStandardCompListWindow(params Vulcan.__Usual[] a) : base(a)
		{
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void BuildStdCompListView(params Vulcan.__Usual[] a)
		{
			// This call does nothing when the layout is already shown; the other two Build methods
			// clear this flag, so switching back later rebuilds it.
			if (this.lStdCompListView)
			{
				return;
			}
			this.lStdCompListView = true;
			this.lTypeSearchListView = false;
			this.lTypeSuggestionListView = false;
			// Both the list view columns and the window's column definitions are cleared, so no
			// column from the previous layout remains.
			this.DeleteAllColumns();
			this.ClearColumns(new __Usual[] { });
			// The key is the class name followed by "_StdComp", which keeps these saved column
			// settings apart from the "_type" and "_suggestion" layouts.
			oProperties.cUniqueSavedListColumnsKey = string.Concat(VulcanRTFuncs.Functions.AsString((__Usual) VulcanRTFuncs.Functions.ClassName(this)), "_StdComp");
			this.AddSimpleColumnCON(Language.Language.GetLang("LANG_PRODUCT_NAME"), new __Symbol("PRODUCTNAME"), 13);
			this.AddSimpleColumnCON(Language.Language.GetLang("LANG_NAME"), new __Symbol("NAME"), 15);
			this.AddSimpleColumnCON(Language.Language.GetLang("LANG_DESCRIPTION"), new __Symbol("DESCRIPTION"), 15);
			this.AddSimpleColumnCON(Language.Language.GetLang("LANG_ALTERNATIVE_TRADE_NO"), new __Symbol("ALTERNATIVENO"), 13);
			this.AddSimpleColumnCON(Language.Language.GetLang("LANG_MANUFACTURER"), new __Symbol("MANUFACTURERNAME"), 15);
			this.AddSimpleColumnCON(Language.Language.GetLang("LANG_SUPPLIER"), new __Symbol("SUPPLIERNAME"), 15);
			// The list view is built only after every column for this layout has been added.
			this.BuildListView(new __Usual[] { });
		}
		/// <summary>
		/// This layout has type, function, profession/application and examples columns. The
		/// suggestion layout adds a name-suggestion column and gives the last two columns 25 each
		/// instead of 35 and 30.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void BuildTypeSearchListView(params Vulcan.__Usual[] a)
		{
			if (this.lTypeSearchListView)
			{
				return;
			}
			this.lStdCompListView = false;
			this.lTypeSearchListView = true;
			this.lTypeSuggestionListView = false;
			this.DeleteAllColumns();
			this.ClearColumns(new __Usual[] { });
			// The "_type" suffix keeps the type-search column settings separate from the other two
			// layouts.
			oProperties.cUniqueSavedListColumnsKey = string.Concat(VulcanRTFuncs.Functions.AsString((__Usual) VulcanRTFuncs.Functions.ClassName(this)), "_type");
			this.AddSimpleColumnCON(Language.Language.GetLang("LANG_TYPE"), new __Symbol("CLASSIFICATION"), 5);
			this.AddSimpleColumnCON(Language.Language.GetLang("LANG_TFM_FUNCTION"), new __Symbol("CLASSIFICATIONNAME"), 15);
			this.AddSimpleColumnCON(Language.Language.GetLang("LANG_PROFESSION_APPLICATION"), new __Symbol("EXAMPLE"), 35);
			this.AddSimpleColumnCON(Language.Language.GetLang("LANG_EXAMPLES"), new __Symbol("SYNONYMS"), 30);
			this.BuildListView(new __Usual[] { });
		}
		[ClipperCallingConvention(new string[] { })]
		public virtual void BuildTypeSuggestionListView(params Vulcan.__Usual[] a)
		{
			if (this.lTypeSuggestionListView)
			{
				return;
			}
			this.lStdCompListView = false;
			this.lTypeSearchListView = false;
			this.lTypeSuggestionListView = true;
			this.DeleteAllColumns();
			this.ClearColumns(new __Usual[] { });
			// The "_suggestion" suffix gives this layout its own saved column settings.
			oProperties.cUniqueSavedListColumnsKey = string.Concat(VulcanRTFuncs.Functions.AsString((__Usual) VulcanRTFuncs.Functions.ClassName(this)), "_suggestion");
			this.AddSimpleColumnCON(Language.Language.GetLang("LANG_TYPE"), new __Symbol("CLASSIFICATION"), 5);
			this.AddSimpleColumnCON(Language.Language.GetLang("LANG_NAME_SUGGESTION"), new __Symbol("NAMESUGGESTION"), 15);
			this.AddSimpleColumnCON(Language.Language.GetLang("LANG_TFM_FUNCTION"), new __Symbol("CLASSIFICATIONNAME"), 15);
			this.AddSimpleColumnCON(Language.Language.GetLang("LANG_PROFESSION_APPLICATION"), new __Symbol("EXAMPLE"), 25);
			this.AddSimpleColumnCON(Language.Language.GetLang("LANG_EXAMPLES"), new __Symbol("SYNONYMS"), 25);
			this.BuildListView(new __Usual[] { });
		}
		[ClipperCallingConvention(new string[] { })]
		public override global::Vulcan.__Usual ListViewSelectionChanged(params Vulcan.__Usual[] a)
		{
			// The base selection handling always runs first, even when no subscriber is set.
			base.ListViewSelectionChanged(new __Usual[] { });
			if (VulcanRTFuncs.Functions.Empty(oSubscriberWin))
			{
				return Vulcan.__Usual._NIL;
			}
			// The count is sent whatever its value, so a cleared selection reports 0.
			int nWinSelectedRecordsNo = (int) ((Vulcan.VO.ListView) this.oListView).SelectedCount;
			// A subscriber without Notify only produces a debug message and is not notified.
			if (!VulcanRTFuncs.Functions.IsMethod(this.oSubscriberWin, "NOTIFY"))
			{
				global::Library.Functions.DebugOutput(new __Usual[] { "ERROR: Subscriber window does not have implemented Notify()" });
				return Vulcan.__Usual._NIL;
			}
			// This calls Notify(#NO_ITEMS_SELECTED, count) on the subscriber; with three rows
			// selected, it receives 3.
			VulcanRTFuncs.Functions.Send(new __Usual[] { this.oSubscriberWin, new __Symbol("NOTIFY"), new __Symbol("NO_ITEMS_SELECTED"), nWinSelectedRecordsNo });
			return Vulcan.__Usual._NIL;
		}
		/// <summary>
		/// Only one subscriber is kept, and a later call replaces it. Passing null stops
		/// notifications, because the Empty check in ListViewSelectionChanged then returns early.
		/// </summary>
		public virtual void SubscribeToSelectionNotifications(Vulcan.VO.Window oSubscriberWin)
		{
			this.oSubscriberWin = oSubscriberWin;
		}
		protected int nListSelectionState;
		protected Vulcan.VO.Window oSubscriberWin;
		/// <summary>
		/// After any Build call exactly one of these three flags is true; all false means no layout
		/// has been built yet.
		/// </summary>
		protected bool lStdCompListView;
		protected bool lTypeSearchListView;
		protected bool lTypeSuggestionListView;
	}
}
