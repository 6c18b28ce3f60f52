/*
 * Builds the quantity dialog for standard room article occurrences. `_DrawControls` stacks
 * quantity, priority, owner and comment controls, each bound through the VALUE symbol to a record
 * field, then places a header from the drawn layout's bounding box. `Load` fills the dialog from
 * the record and, for occurrences marked `ToTender`, shows the header text and locks priority and
 * owner. `Load` reads `oHeader`, `oPriority` and `oOwner`, so `_DrawControls` must have run first.
 */
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using static Torvoza.Galtenix.Language.Language;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.GUIDrawerClasses
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class NewStandardRoomArticleQuantityDialog : NewArticleQuantityDialog
	{
		public NewStandardRoomArticleQuantityDialog(Window oOwner, Project oProject) : base(new __Usual(oOwner), new __Usual(oProject)) { }
		/// <summary>
		/// Kept in fields so `Load` can make them read-only after drawing.
		/// </summary>
		protected GUIElement oPriority;
		protected GUIElement oOwner;
		protected FixedText oHeader;

		[ClipperCallingConvention(new string[] {})]
		public override void _DrawControls(params __Usual[] a)
		{
			var c = new DynamicGUIDrawer();
			oContainer = new GUIElementDBItemContainer();
			_AddControl(c, GetLang("LANG_QUANTITY"), new GUIElementNumeric(6, 0), new __Symbol("VALUE"), new __Symbol("QUANTITY"));
			GUIElementComboBox oPriorityBox;
			_AddControl(c, GetLang("LANG_PRIORITY"), oPriorityBox = new GUIElementComboBox(oProject.ArticlePriorities, __Usual._NIL, new Dimension(170, 20), __Usual._NIL, false), new __Symbol("VALUE"), new __Symbol("PRIORITY"));
			oPriority = oPriorityBox;
			GUIElementComboBox oOwnerBox;
			_AddControl(c, GetLang("LANG_OWNER"), oOwnerBox = new GUIElementComboBox(oProject.ArticleOwner, 5, new Dimension(170, 20)), new __Symbol("VALUE"), new __Symbol("OWNER"));
			oOwner = oOwnerBox;
			_AddControl(c, GetLang("LANG_COMMENT"), new GUIElementMultiLine(new __Array(170, 4), 2), new __Symbol("VALUE"), new __Symbol("COMMENT"));
			oPriority.DefaultEnableVal = oProject.GetDefaultPriority();
			// Drawing starts 10 from the left and 10 below the canvas height. The returned box
			// gives the width and bottom edge used to place the header.
			var l = (BoundingBox)__Usual.ToObject(Draw(new __Usual(c), new Point(10, Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height") - 10)));
			// The 40-high header sits at `Bottom - 45`, so with a bottom of 100 it spans 55 to 95,
			// leaving a 5-unit gap.
			oHeader = new FixedText(this, -1, new Point(10, l.Bottom - 45, __Usual._NIL), new Dimension(l.Width, 40));
			oHeader.TextColor = new Color(4);
			oHeader.Show();
			_PostDrawControls(c.GUIElements);
		}

		public override bool Load(DBRecord oItem, bool lForceReload)
		{
			if (oItem == null)
			{
				return false;
			}

			// The base load runs before the cast below, so any other record type fails only after
			// the base has loaded it.
			var lResult = base.Load(oItem, lForceReload);
			var oOccurrence = (StandardRoomArticleOccurrence)oItem;
			Caption = string.Concat(oOccurrence.Article.ArticleNumber, " - ", oOccurrence.Article.Name);
			if (oOccurrence.ToTender)
			{
				oHeader.TextValue = GetLang("LANG_OCCURRENCE_IN_TENDER_TEXT2");
				oHeader.Show();
				oPriority.SetReadOnly(true);
				oOwner.SetReadOnly(true);
			}

			return lResult;
		}
	}
}
