/*
 * Shows an offered article's lifetime costs as a list with one row per year, one column per cost
 * type and a sum column, and edits a row in a dialog bound to the same cost types. Load stores the
 * article, then BuildListView rebuilds the columns, the edit layout and the context menu before
 * the list is refreshed. The menu offers generation when no costs exist, otherwise editing and
 * deleting. Generation and deletion change the database, then reload the list and call Notify,
 * which recalculates the article's prices and forwards the event to the owner if it has a NOTIFY
 * method.
 */
using Vulcan;
using Vulcan.VO;
using System.Diagnostics.CodeAnalysis;
using static VulcanRTFuncs.Functions;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;

using System.Runtime.InteropServices;

#pragma warning disable 0626

#pragma warning disable 1591

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class LifeTimeCostListWindow : DBRecordListWindow
{
	/// <summary>
	/// Set only by Load; Notify calls UpdatePrices on it without a check, so events sent before
	/// Load would fail.
	/// </summary>
	protected OfferedArticle oOfferedArticle;
	/// <summary>
	/// The edit dialog's layout and its binding container are recreated on every BuildListView, so
	/// Properties always uses the current cost types.
	/// </summary>
	protected DynamicGUIDrawer oDialogDrawer;
	protected GUIElementDBItemContainer oContainer;

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public LifeTimeCostListWindow(params __Usual[] a) : base(a)
	{
		// Set only after base(a) returns, so a BuildListView call from inside the base constructor
		// returns at once.
		lConstructed = true;
	}

	// The base constructor builds the list before any offered article is given (Load builds it then, without the error box).
	private bool lConstructed;

	public override void BuildListView(params __Usual[] args)
	{
		__Array c;
		LifetimeCostYear e;
		uint i;
		uint l;
		ContextMenu n;

		if (!lConstructed)
			return;
		oDialogDrawer = new DynamicGUIDrawer();
		oContainer = new GUIElementDBItemContainer();

		// The drawer and container are already new and empty at this point, and the previous
		// columns stay as they were.
		if (Empty(new __Usual(oOfferedArticle)))
		{
			new ErrorBox(__Usual._NIL, "LifetimeCostListWindow:BuildListView - empty offered article. Aborting filling.").Show();
			return;
		}

		aItems = oOfferedArticle.GetLifetimeCosts();

		n = new ContextMenu(new __Array(new __Usual[0]), new __Usual(oProject), 4, 1);

		// With no costs yet, the columns come from the project's cost types; otherwise they come
		// from the first year's.
		if (Empty(aItems))
		{
			c = oProject.AppData.LifetimeCostTypes;
			n.AddItem(Language.GetLang("LANG_GENERATE_LIFETIME_COSTS"), new __Symbol("GENERATELIFETIMECOSTS"), 1, true);
		}
		else
		{
			// Only year one is read, so every row is shown under year one's cost types.
			e = (LifetimeCostYear)__Usual.ToObject(aItems.__GetElement(0));
			c = e.CostTypes;
			n.AddItem(Language.GetLang("LANG_EDIT_LIFETIME_COST"), new __Symbol("MENUCOMMANDPROPERTIES"), 1, true);
			n.AddItem(Language.GetLang("LANG_DELETE"), new __Symbol("DELETEALL"), 1, true);
		}

		oListView.ContextMenu = n;

		aListViewColumFields = new __Array(new __Usual[] { "Year" });
		aListViewColumNames = new __Array(new __Usual[] { Language.GetLang("LANG_YEAR") });

		oDialogDrawer.Add(Language.GetLang("LANG_YEAR"), oContainer.bindOnlyRead(new __Usual(new GUIElementNumeric(3, 0, __Usual._NIL, new __Usual(new Dimension(90, 20)))), new __Symbol("VALUE"), new __Symbol("YEAR")));

		l = ALen(c);
		for (i = 1; i <= l; i++)
		{
			// Each cost cell is described by an array holding GETCOSTFORTYPE and the cost type as
			// its argument, rather than a plain field name.
			AAdd(aListViewColumFields, new __Array(new __Usual[] { 1, new __Symbol("GETCOSTFORTYPE"), c.__GetElement((int)i - 1) }));
			AAdd(aListViewColumNames, c.__GetElement((int)i - 1));

			// Each edit field calls CostForType with the same cost type, using a price format.
			oDialogDrawer.Add(c.__GetElement((int)i - 1), oContainer.bindMethod(new __Usual(new GUIElementNumeric(__Usual._NIL, __Usual._NIL, new __Usual(new priceFieldSpec()), new __Usual(new Dimension(90, 20)))), new __Symbol("VALUE"), "CostForType", c.__GetElement((int)i - 1)));
		}

		AAdd(aListViewColumFields, "SumCost");
		AAdd(aListViewColumNames, Language.GetLang("LANG_SUM"));

		// The extra 2 covers Year and SumCost; with 3 cost types there are 5 columns. All are
		// typed Price with width 8, then Year is set to "N".
		aListViewColumType = ArrayCreate(l + 2);
		aListViewColumWidth = ArrayCreate(l + 2);
		AFill(aListViewColumType, "Price");
		AFill(aListViewColumWidth, 8);
		aListViewColumType.__SetElement("N", 0);

		// BuildListView runs on every Load, so the old columns are dropped before the base class
		// builds them again from the arrays above.
		this.DeleteAllColumns();

		base.BuildListView();
	}

	public override void Delete(params __Usual[] args)
	{
		// Delete removes every year, not just the selected row.
		this.DeleteAll();
	}

	public override void DoOpen(DBRecord oItem)
	{
		// Opening a row uses the same edit dialog as the context menu.
		this.Properties(oItem);
	}

	public override void DeleteAll(params __Usual[] args)
	{
		if (!Empty(aItems))
		{
			if (Library.Functions.YesNoBox("", Language.GetLang("LANG_CONFIRM_DELETE_LIFETIME_COST"), this))
			{
				//tietokanta
				oOfferedArticle.DeleteLifetimeCosts();
				// The list and menu are rebuilt from the new state, then prices are recalculated
				// and the owner is told.
				this.Load(oOfferedArticle);
				this.Notify(new __Symbol("UPDATE"));
			}
		}
	}

	public virtual void GenerateLifetimeCosts(params __Usual[] args)
	{
		__Array aValues;
		__Array c;
		uint i;
		uint l;
		int nYears;
		DynamicGUIDialog n;
		DynamicGUIDrawer oDD;
		GUIElement oYear;
		SQLQuery oStmnt;

		// Existing costs have to be deleted before new ones can be generated.
		if (!Empty(aItems))
		{
			Library.Functions.ErrorMsgBox("", Language.GetLang("LANG_DELETE_LIFETIME_COSTS_FIRST"), this);
			return;
		}

		oDD = new DynamicGUIDrawer();
		oYear = new GUIElementNumeric(3, 0, __Usual._NIL, new __Usual(new Dimension(90, 20)));
		// The year count starts at the tender article's Lifetime.
		oYear.DefaultVal = (__Usual)oOfferedArticle.TenderArticle.Lifetime;
		oDD.Add(Language.GetLang("LANG_YEAR"), new __Usual(oYear));

		c = oProject.AppData.LifetimeCostTypes;
		l = ALen(c);
		for (i = 1; i <= l; i++)
		{
			// These fields follow the order of c, so in the dialog values element 0 is the year
			// count and element i is cost type i.
			oDD.Add((__Usual)(Language.GetLang("LANG_DEFAULT_VALUE") + " - ") + c.__GetElement((int)i - 1), new __Usual(new GUIElementNumeric(__Usual._NIL, __Usual._NIL, new __Usual(new priceFieldSpec()), new __Usual(new Dimension(90, 20)))));
		}

		n = new DynamicGUIDialog(new __Usual(this), 1, Language.GetLang("LANG_GENERATE_LIFETIME_COSTS"), new __Usual(oDD));
		n.Show();
		if (((DialogWindow)n).Result == (__Usual)1)
		{
			aValues = n.Values;
			nYears = (int)aValues.__GetElement(0);

			// A count of zero or less shows a message and reopens the dialog through a nested
			// call, so each retry adds one level.
			if (nYears <= 0)
			{
				Library.Functions.InformationBox("", Language.GetLang("LANG_LIFETIME_COST_YEARS_MUST_BE_AT_LEAST_ONE_YEAR"), this);
				this.GenerateLifetimeCosts();
			}
			else
			{
				// A database function creates the rows for this article and year count. If it
				// fails, the statement is closed and nothing is reloaded.
				oStmnt = new SQLQuery(oProject.Connection, "SELECT generate_lifetimecost(?,?)", new __Array(new __Usual[] { ((DBRecord)oOfferedArticle).ID, nYears }), false);
				if (!oStmnt.Success)
				{
					((cSQLSelect)oStmnt).Close();
					return;
				}
				else
				{
					((cSQLSelect)oStmnt).Close();
				}

				// aValues element i pairs with c element i-1. For types A and B with values {10,
				// 500, empty}, only A is updated, to 500; B keeps whatever the generator wrote.
				for (i = 1; i <= l; i++)
				{
					if (!Empty(aValues.__GetElement((int)i)))
					{
						oStmnt = new SQLQuery(oProject.Connection, "UPDATE article_lifetime_cost SET price=? WHERE offered_article_id=? AND type=?", new __Array(new __Usual[] { aValues.__GetElement((int)i), ((DBRecord)oOfferedArticle).ID, c.__GetElement((int)i - 1) }), false);
						// A failed update returns at once, keeping the generated rows and any
						// earlier updates, without reloading the list.
						if (!oStmnt.Success)
						{
							((cSQLSelect)oStmnt).Close();
							return;
						}
						else
						{
							((cSQLSelect)oStmnt).Close();
						}
					}
				}

				this.Load(oOfferedArticle);
				this.Notify(new __Symbol("UPDATE"));
			}
		}
	}

	/// <summary>
	/// Always returns true.
	/// </summary>
	public virtual bool Load(OfferedArticle oItem)
	{
		bool lSuccess;

		//lets create the menus first:
		this.oOfferedArticle = oItem;

		this.BuildListView();

		this.RefreshListView();
		lSuccess = true;

		return lSuccess;
	}

	/// <summary>
	/// Always returns NIL. The owner gets the event symbol and this window.
	/// </summary>
	public override __Usual Notify(params __Usual[] args)
	{
		__Usual sEvent = __Usual._NIL;
		__Usual res = __Usual._NIL;

		if (args != null && args.Length > 0)
		{
			sEvent = args[0];
		}

		this.oOfferedArticle.UpdatePrices();

		if (IsMethod(__Usual.ToObject(this.Owner), "NOTIFY"))
		{
			Send(this.Owner, new __Symbol("NOTIFY"), sEvent, new __Usual(this));
		}

		return res;
	}

	public virtual DBRecord MenuCommandProperties(params __Usual[] args)
	{
		DBRecord oItem;

		// Passing null makes Properties fall back to the selected row.
		oItem = this.Properties((DBRecord)null);

		return oItem;
	}

	public override DBRecord Properties(DBRecord oItem)
	{
		DynamicDrawerDBRecordDialog oDialog;

		if (Empty(new __Usual(oItem)))
		{
			oItem = this.GetSelectedDBRecord();
		}

		if (!Empty(new __Usual(oItem)))
		{
			oDialog = new DynamicDrawerDBRecordDialog(new __Usual(this), new __Usual(oDialogDrawer), new __Usual(oContainer), new __Usual(oItem), Language.GetLang("LANG_LIFETIME_COST"));
			oDialog.Show();

			// Only on result 1 is the owner told and the list row updated.
			if (((DialogWindow)oDialog).Result == (__Usual)1)
			{
				this.Notify(new __Symbol("UPDATE"), new __Usual(oItem));
				((DBRecordListWindowCommon)this)._UpdateItem(oItem, new __Symbol("UPDATE"));
			}
		}

		return oItem;
	}
}
