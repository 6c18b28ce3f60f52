/*
 * Represents a tender as a node in a tree of level items, backed by the tender table and its
 * related purchase, agreement, order, file and priority tables. Load reads the stored fields and
 * clears the cached totals. Save then inserts, deletes or updates the row according to the lNew,
 * lDeleted and lHasChanged flags, checked in that order. LoadValues computes the money totals once
 * and caches them behind lValuesLoaded; most money getters call it first. The occurrence lists are
 * rebuilt from SQL on every read, narrowed by the public SubGroupFilter and RoomFilter fields and
 * by RestrictToOwner. The Priorities setter writes its changes to the database at once instead of
 * waiting for Save.
 */
using System;
using System.Linq;
using System.ServiceModel;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
public class Tender : LevelItem
{
	/// <summary>A tender nId named cName under the tender structure level nParentID, with the number cNo.</summary>
	public Tender(Vulcan.__Usual nId, Vulcan.__Usual cName, Vulcan.__Usual nParentID, Project oProject, Vulcan.__Usual cNo) : base(nId, cName, oProject)
	{
		// The parent id is the tender structure level; Save passes it to create_tender_no and
		// stores it in tender_structure_id.
		this.nParentID = global::Library.Functions.FromDBToInt(nParentID);
		// A NIL number becomes an empty string so Label and Save never see NIL; a new tender gets
		// its real number from Save.
		this.cNo = cNo.IsNil ? "" : global::Library.Functions.FromDBToString(cNo);
	}

	/// <summary>
	/// Positional constructor: any argument not supplied becomes NIL, and the project becomes null
	/// when fewer than four arguments are given.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cName", "nParentID", "oProject", "cNo" })]
	public Tender(params Vulcan.__Usual[] a) : this(a.Length > 0 ? a[0] : Vulcan.__Usual._NIL, a.Length > 1 ? a[1] : Vulcan.__Usual._NIL, a.Length > 2 ? a[2] : Vulcan.__Usual._NIL,
		a.Length > 3 ? (Project)Vulcan.__Usual.ToObject(a[3]) : null, a.Length > 4 ? a[4] : Vulcan.__Usual._NIL)
	{
	}

	/// <summary>
	/// Cache for Priorities, filled by its getter as rows of [priority, type] and kept in step by
	/// its setter; an empty value makes the getter query again.
	/// </summary>
	protected __Array aPriorities;
	protected string cNo;
	protected bool lLocked;
	protected string cProgressComment;
	protected string cConclusion;
	protected string cNote;
	/// <summary>
	/// The budget prices are read by Load, changed through their setters and written by the UPDATE
	/// in Save.
	/// </summary>
	protected __VOFloat nBudgetPrice;
	protected __VOFloat nBudgetPriceOption;
	/// <summary>
	/// This and the value fields below it are filled only by LoadValues and are never saved.
	/// </summary>
	protected __VOFloat nValue;
	protected __VOFloat nValueOption;
	protected __VOFloat nAgreementValue;
	protected __VOFloat nAgreementValueOption;
	protected __VOFloat nAgreementValueBudget;
	protected __VOFloat nAgreementValueOptionBudget;
	protected __VOFloat nSumAgreementCostValue;
	protected __VOFloat nSumAgreementCostValueOption;
	protected __VOFloat nOrderValue;
	protected __VOFloat nOrderValueBudget;
	protected __VOFloat nAdditionOrderValue;
	/// <summary>
	/// True once LoadValues has run. Load resets it and the ValuesLoaded setter can clear it, so
	/// the next money getter queries again.
	/// </summary>
	protected bool lValuesLoaded;
	/// <summary>
	/// Owner filter for OccurrencesToPurchase only. Empty means no filter, and the localized
	/// LANG_NOT_SET text selects rows whose owner is NULL.
	/// </summary>
	protected string cRestrictToOwner;
	/// <summary>
	/// When set, its from and where parts and their parameters narrow the room-level query of
	/// OccurrencesToPurchase.
	/// </summary>
	public SearchViewWindowResult RoomFilter;
	/// <summary>
	/// When set, the occurrence lists keep only articles whose tender_id is this group's ID, and
	/// Label and StateImageIndex show that the filter is on.
	/// </summary>
	public TenderGroup SubGroupFilter;
	public virtual __VOFloat AdditionOrderValue
	{
		get
		{
			// Loads the cached totals on first use; the later getters that call LoadValues(false)
			// use the same cache.
			LoadValues(false);
			return nAdditionOrderValue;
		}
	}
	public virtual __VOFloat AgreementValueOptionBalance
	{
		get
		{
			LoadValues(false);
			// For example, an option agreement budget of 500 against agreed option value 420 gives
			// 80.
			return nAgreementValueOptionBudget - nAgreementValueOption;
		}
	}
	public virtual __VOFloat AgreementCostAgreementBudgetBalance
	{
		get
		{
			// Does not call LoadValues, so it reflects whatever totals an earlier LoadValues call
			// left in the fields.
			return nBudgetPrice - nSumAgreementCostValue;
		}
	}
	public virtual __VOFloat TenderAgreementBudgetBalanceOption
	{
		get
		{
			// Also reads the fields without loading them, so it relies on an earlier LoadValues
			// call.
			return nBudgetPriceOption - nValueOption;
		}
	}
	public virtual __VOFloat AgreementValueRestAgreementBudgetBalance
	{
		get
		{
			// Adds the actual agreement value to the tender value not yet covered by agreements,
			// priced at budget. Example: budget 1000, agreement 600, value 800, agreement budget
			// 500 gives 1000 - (600 + 300) = 100.
			return (nBudgetPrice - (nAgreementValue + (nValue - nAgreementValueBudget)));
		}
	}
	public virtual __VOFloat BudgetPriceOption
	{
		get
		{
			// MakeValid runs before the read so the budget reflects loaded data.
			this.MakeValid();
			return nBudgetPriceOption;
		}
		set
		{
			// Flags a change only when the value actually differs, so Save skips the UPDATE when
			// nothing changed.
			if (value != nBudgetPriceOption)
			{
				nBudgetPriceOption = value;
				lHasChanged = true;
			}
		}
	}
	public virtual __VOFloat Value
	{
		get
		{
			LoadValues(false);
			return nValue;
		}
	}
	public override __Array Occurrences
	{
		get
		{
			__Array aReturn;
			SQLQuery oQuery;
			TenderOccurrenceAccumulated oOccurrence;
			TenderArticle oArticle;
			__Array aList = new __Array();
			string cQuery = "";
			// Aggregates purchase_occurrence per article for this tender and project, counting
			// offers, orders, agreements and receipts, joined with the tender's own article price
			// and texts.
			cQuery = "SELECT a.article_id, a.article_func_no, a.bim_id, sum(tender_quantity) AS quantity, sum(tender_quantity_option) AS quantity_option,  ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , count(oa.article_id) AS oa_count, count(addition_order_quantity) as aoocc_count, count(ordered_quantity) as oocc_count, count(agreement_quantity) as aoc_count, count(tender_quantity) as toc_count " +
" , sum(ps.order_count) as order_count, sum(ps.consignation_count) as consignation_count, count(received_quantity) as received_quantity FROM purchase_occurrence('tender',?,?) ps " +
" LEFT JOIN (SELECT DISTINCT article_id, tender_id FROM offered_article) as oa ON (ps.article_id=oa.article_id AND oa.tender_id=ps.tender_id) " +
" , article a, tender_article ta " +
" WHERE a.article_id=ps.article_id AND ps.article_id = ta.article_id AND ps.tender_id = ta.tender_id ";
			// The parameters must follow the order of the placeholders: tender id and project
			// number for purchase_occurrence, then the optional subgroup id.
			__Array aParams = new __Array(nID, oProject.Number);
			if (!(Empty(SubGroupFilter)))
			{
				// The subgroup clause is appended after the fixed WHERE, and its parameter is
				// appended last to match.
				cQuery +=(" AND a.article_id IN (SELECT article_id FROM article WHERE tender_id=?) ");AAdd(aParams, SubGroupFilter.ID);
			}
			oQuery = new SQLQuery(oProject.Connection,cQuery + " GROUP BY a.article_id, a.article_func_no, a.bim_id, " +
" ta.price, ta.name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion " +
" ORDER BY a.article_func_no",aParams);
			// A failed query yields an empty array, not null.
			if (!(oQuery.Success))
			{
				oQuery.Close();
				aReturn=(aList);
				return aReturn;
			}
			while (!(oQuery.EOF))
			{
				// Each row builds a TenderArticle and an accumulated occurrence from the same row,
				// first loading the article part and then the occurrence part.
				oArticle=(new TenderArticle(oProject,oQuery,this,false));
				oArticle.LoadPartly(oQuery);
				oOccurrence=(new TenderOccurrenceAccumulated(oArticle,this,oProject));
				oOccurrence.Project=(oProject);
				oOccurrence.Load(oQuery);
				AAdd(aList, oOccurrence);
				oQuery.Skip(1);
			}
			oQuery.Close();
			aReturn=(aList);
			return aReturn;
		}
	}
	public virtual __VOFloat AgreementCostAgreementBudgetBalanceOption
	{
		get
		{
			return nBudgetPriceOption - nSumAgreementCostValueOption;
		}
	}
	public virtual __VOFloat SumValue
	{
		get
		{
			LoadValues(false);
			// Main plus option tender value, e.g. 800 + 200 = 1000.
			return nValue + nValueOption;
		}
	}
	public virtual __VOFloat AgreementValueBalance
	{
		get
		{
			LoadValues(false);
			return nAgreementValueBudget - nAgreementValue;
		}
	}
	public virtual __VOFloat AgreementCostAgreementBudgetBalanceSum
	{
		get
		{
			return (nBudgetPrice + nBudgetPriceOption) - (nSumAgreementCostValue + nSumAgreementCostValueOption);
		}
	}
	public virtual __VOFloat AgreementValue
	{
		get
		{
			LoadValues(false);
			return nAgreementValue;
		}
	}
	public override LevelItemFactory Factory
	{
		get
		{
			LevelItemFactory oFactory;
			// Returns a new factory on every call.
			oFactory=(new TenderLevelItemFactory());			return oFactory;
		}
	}
	public virtual __VOFloat SumAgreementValue
	{
		get
		{
			LoadValues(false);
			// Main plus option actual agreement value.
			return nAgreementValue + nAgreementValueOption;
		}
	}
	public virtual __VOFloat AgreementValueBudget
	{
		get
		{
			LoadValues(false);
			return nAgreementValueBudget;
		}
	}
	public virtual __VOFloat BudgetPrice
	{
		set
		{
			if (value != nBudgetPrice)
			{
				nBudgetPrice = value;
				lHasChanged = true;
			}
		}
		get
		{
			this.MakeValid();
			return nBudgetPrice;
		}
	}
	public virtual __VOFloat AgreementValueOption
	{
		get
		{
			LoadValues(false);
			return nAgreementValueOption;
		}
	}
	public virtual __VOFloat AgreementValueOptionBudget
	{
		get
		{
			LoadValues(false);
			return nAgreementValueOptionBudget;
		}
	}
	public virtual __Array OccurrencesToPurchase
	{
		get
		{
			__Array aReturn;
			SQLQuery oQuery, oOccQuery;
			TenderOccurrenceForPurchaseAccumulated occ;
			TenderOccurrenceForPurchase roomocc;
			Room room;
			Article oArticle;
			String sq = "";
			__Array aList = new __Array();
			__Array aParams;
			int nCount = 0;
			// First of two queries: one row per article with summed quantities from
			// get_occurrences_to_purchase. The merge loop below needs it to be ordered by
			// article_func_no.
			sq="SELECT a.article_id, a.article_func_no, a.name, a.bim_id, a.budget_group, " +
			   "a.responsibility, a.price, sum(toc.quantity) AS quantity, " +
               "sum(toc.quantity_option) AS quantity_option " +
               " FROM get_occurrences_to_purchase(?) toc, article a " +
               " WHERE a.article_id=toc.article_id ";
			aParams = new __Array(nID);
            // The owner clause adds a parameter only for a concrete owner; the NULL test needs
            // none.
            if (!(Empty(cRestrictToOwner)))
            {
                if (cRestrictToOwner == Language.Language.GetLang("LANG_NOT_SET"))
                {
                    sq += " AND toc.owner IS NULL ";
                }
                else
                {
                    sq += " AND toc.owner = ? ";
                    AAdd(aParams, cRestrictToOwner);
                }
            }
			if (!(Empty(SubGroupFilter)))
			{
				sq += " AND a.article_id IN (SELECT article_id FROM article WHERE tender_id=?) ";
				AAdd(aParams, SubGroupFilter.ID);
			}

			// Groups every selected article column so there is one row per article, ordered like
			// the room query so both cursors can be walked together.
			sq += " GROUP BY a.article_id, a.article_func_no, " +
			      "a.name, a.price, a.bim_id, a.budget_group, a.responsibility " +
				  "ORDER BY a.article_func_no ";


			oQuery = new SQLQuery(oProject.Connection,sq,aParams);
			// Unlike Occurrences, this property returns null when a query fails, so callers must
			// check for null.
			if (!(oQuery.Success))
			{
				oQuery.Close();
				aReturn=(null);
				return aReturn;
			}
			// Second query: one row per room occurrence, with parameters rebuilt from the tender
			// id alone.
			sq = "SELECT r.id, r.room_func_no, r.arcitect_no, r.name, t.quantity, " +
			     "t.quantity_option, t.quantity_id, t.article_id, t.room_id, 0 as occurrence_id, owner " +
                 "FROM get_occurrences_to_purchase(?) t JOIN room r ON t.room_id = r.id " +
			     "JOIN article a USING (article_id) ";
			aParams = new __Array(nID);
			if (!(Empty(RoomFilter)))
			{
				// The filter's join fragments go before any WHERE, and their parameters are merged
				// into the list in that same order.
				sq += RoomFilter.FromPart+RoomFilter.LeftFromPart;
				aParams = global::Library.Functions.ArrayMerge(aParams,global::Library.Functions.ArrayMerge(RoomFilter.FromParams,RoomFilter.LeftFromParams));
			}
            if (!(Empty(cRestrictToOwner)))
            {
                if (cRestrictToOwner == Language.Language.GetLang("LANG_NOT_SET"))
                {
                    sq += " WHERE t.owner IS NULL ";
                }
                else
                {
                    sq += " WHERE t.owner = ? ";
                    AAdd(aParams, cRestrictToOwner);
                }
            }
            // The room filter starts the WHERE clause unless an owner clause has already opened
            // it; then it is joined with AND.
            if (!(Empty(RoomFilter)))
			{
                if (Empty(cRestrictToOwner))
                {
                    sq += " WHERE " + RoomFilter.WherePart;
                }
                else
                {
                    sq += " AND " + RoomFilter.WherePart;
                }
                aParams = global::Library.Functions.ArrayMerge(aParams,RoomFilter.WhereParams);
			}
			// Same rule as above: the subgroup clause starts the WHERE only when neither of the
			// earlier clauses has opened it.
			if (!(Empty(SubGroupFilter)))
			{
                if (Empty(cRestrictToOwner) && Empty(RoomFilter))
				{
					sq += " WHERE a.article_id IN (SELECT article_id FROM article WHERE tender_id=?) ";
				}
				else
				{
					sq += " AND a.article_id IN (SELECT article_id FROM article WHERE tender_id=?) ";
				}
				AAdd(aParams, SubGroupFilter.ID);
			}

			sq += " ORDER BY a.article_func_no, r.room_func_no";

			oOccQuery = new SQLQuery(oProject.Connection,sq,aParams,false);
			if (!oOccQuery.Success)
			{
				oOccQuery.Close();
				aReturn=(null);
				return aReturn;
			}
			// Merge walk over both cursors: each article row collects the following room rows that
			// have the same article_id. Example: articles A and B with room rows A1, A2 and B1
			// give A two rooms and B one.
			while (!oQuery.EOF && !oOccQuery.EOF)
			{
				// The article is built from the article-level row's fields, not loaded separately.
				oArticle = new Article((int)oOccQuery.FieldGetByName("article_id"), oProject, oQuery, false);
                oArticle.ArticleNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_func_no"));
                oArticle.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
                oArticle._BimID = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("bim_id"));
                oArticle.BudgetGroup = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("budget_group"));
                oArticle.Responsibility = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("responsibility"));
                oArticle.Price = (double)global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("price"));
				occ=(new TenderOccurrenceForPurchaseAccumulated(oArticle,this,oProject));
				// The totals start at zero and grow by each room row's quantities in the inner
				// loop.
				occ.Quantity = 0;
				occ.QuantityOption = 0;
				occ.StatusIndex = 1;
				nCount = 0;
				// The inner loop stops at the first room row of another article, leaving that row
				// for the next outer iteration.
				while (!oOccQuery.EOF && oOccQuery.FieldGetByName("article_id")==oQuery.FieldGetByName("article_id"))
				{
					nCount++;
                    room = new Room((int)oOccQuery.FieldGetByName("id"), oProject, oOccQuery, false);
                    room.Name = global::Library.Functions.FromDBToString(oOccQuery.FieldGetByName("name"));
                    room.RoomFunctionNumber = global::Library.Functions.FromDBToString(oOccQuery.FieldGetByName("room_func_no"));
                    room.ArcitectNumber = global::Library.Functions.FromDBToString(oOccQuery.FieldGetByName("arcitect_no"));
					roomocc=(new TenderOccurrenceForPurchase(occ,room,oProject, oOccQuery));
                    roomocc.Quantity = global::Library.Functions.FromDBToInt(oOccQuery.FieldGetByName("quantity"));
                    roomocc.QuantityOption = global::Library.Functions.FromDBToInt(oOccQuery.FieldGetByName("quantity_option"));
					// Adds the room quantities to the accumulated article, so the article totals
					// follow the owner and room filters even though the article query ignores the
					// room filter.
					occ.Quantity = (int)(occ.Quantity + global::Library.Functions.FromDBToInt(oOccQuery.FieldGetByName("quantity")));
					occ.QuantityOption = (int)(occ.QuantityOption + global::Library.Functions.FromDBToInt(oOccQuery.FieldGetByName("quantity_option")));
                    roomocc.Owner = global::Library.Functions.FromDBToString(oOccQuery.FieldGetByName("owner"));
					roomocc.StatusIndex = 1;
					occ.AddRoomOccurrence(roomocc);
					oOccQuery.Skip(1);
				}
				// Articles without a matching room row, for example ones removed by the room
				// filter, are left out.
				if (nCount > 0)
					AAdd(aList, occ);
				oQuery.Skip(1);
			}
			oQuery.Close();
			oOccQuery.Close();
			aReturn=(aList);
			return aReturn;
		}
	}
	public virtual __VOFloat AgreementValueRestAgreementBudgetBalanceOption
	{
		get
		{
			// Option counterpart of AgreementValueRestAgreementBudgetBalance, also read without
			// loading.
			return nBudgetPriceOption - (nAgreementValueOption + (nValueOption - nAgreementValueOptionBudget));
		}
	}
	public virtual __VOFloat AgreementValueRestAgreementBudgetBalanceSum
	{
		get
		{
			// These two go through the getters but do not call LoadValues, so they read whatever
			// totals are already cached.
			return AgreementValueRestAgreementBudgetBalance + AgreementValueRestAgreementBudgetBalanceOption;
		}
	}
	public override __Array ContextMenuAIDs
	{
		get
		{
			__Array aReturn;
			// Each entry is [id, label, flag]. Two entries carry localized labels, and the other
			// two pass default as their label.
			aReturn=(new __Array(new __Array(1158,Language.Language.GetLang("LANG_ADD_OFFER"),true),
                new __Array(1142,Language.Language.GetLang("LANG_LOG"),true),new __Array(1140,default,true),new __Array(1159,default,true) ));
			return aReturn;
		}
	}
	public virtual __VOFloat TenderAgreementBudgetBalance
	{
		get
		{
			// Budget minus main tender value, e.g. 1000 - 800 = 200; reads the fields without
			// loading them.
			return nBudgetPrice - nValue;
		}
	}
	public virtual __Array Announcements
	{
		get
		{
			__Array aReturn;
			SQLQuery oQuery;
			__Array aList = new __Array();
			// Returns announcements oldest first and an empty array when the query fails.
			oQuery = new SQLQuery(oProject.Connection,"SELECT * FROM tender_announcement WHERE tender_id=? ORDER BY announcement_date",new __Array(nID));
			if (!oQuery.Success)
			{
				oQuery.Close();
				aReturn=(aList);
				return aReturn;
			}
			while (!oQuery.EOF)
			{
				TenderAnnouncement oAnnouncement = new TenderAnnouncement(oQuery.FieldGetByName("announcement_id"),
                    oQuery.FieldGetByName("tender_id"),oProject);
                oAnnouncement.Announcer = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("announcer"));
                oAnnouncement.Reference = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("reference"));
                oAnnouncement.AnnouncementDate = global::Library.Functions.FromDBToDate(oQuery.FieldGetByName("announcement_date"));
				AAdd(aList, oAnnouncement);
				oQuery.Skip(1);
			}
			oQuery.Close();
			aReturn=(aList);
			return aReturn;
		}
	}
	public override LevelItem AppendChild(LevelItem oItem)
	{
		LevelItem aReturn;
		// The base append runs first, so the offer lookup also scans the newly added item.
		base.AppendChild(oItem);
		if (IsInstanceOf(oItem,"AGREEMENT"))
		{
			Agreement oA = (Agreement)oItem;
			Offer oOffer;
			// AScan returns a 1-based position, or 0 when no child matches, which is why j-1
			// indexes the child array.
			uint j = AScan(aChildren,(Codeblock)new OfferMatchBlock(oA));
			if (j != 0)
			{
				oOffer = (Offer)__Usual.ToObject(aChildren[ (int)((int)j-1) ]);
                oA.Offer = oOffer;
			}
			else
				new ErrorBox( default, "Tender:AppendChild() Unable to locate offer for agreement.").Show();
		}
		aReturn=(oItem);
		return aReturn;
	}
    public virtual Vulcan.__VOFloat OrderValueBalance
    {
        get
        {
            LoadValues(false);
            // Order budget minus ordered value, e.g. 700 - 650 = 50.
            return this.nOrderValueBudget - this.nOrderValue;
        }
    }
    public virtual Vulcan.__VOFloat OrderValueBudget
    {
        get
        {
            LoadValues(false);
            return this.nOrderValueBudget;
        }
    }
    public override string ChildType
    {
        get
        {
            return Language.Language.GetLang("LANG_OFFER");
        }
    }
	public override bool Save()
	{
		bool aReturn;
		SQLQuery oQuery;
		// Insert takes priority over delete and delete over update, so a new item flagged as
		// deleted is inserted.
		if (lNew)
		{
			// One round trip returns the next sequence id and a tender number generated from the
			// parent level.
			oQuery = new SQLQuery(oProject.Connection,"SELECT nextval(?), create_tender_no(?)",new __Array( "tender_tender_id_seq",nParentID) );
			if (!(oQuery.Success))
			{
				oQuery.Close();
				aReturn=(false);
				return aReturn;
			}
			nID = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
			cNo = global::Library.Functions.FromDBToString(oQuery.FieldGet(2));
			oQuery.Close();

			// The insert writes only id, name, parent, number and project; budget, texts and lock
			// state are written only by the update branch.
			oQuery = new SQLQuery(oProject.Connection,"INSERT INTO tender (tender_id, name, tender_structure_id, tender_no, project_id)" +
				" VALUES (?,?,?,?,?)",new __Array(nID,cName,nParentID,cNo,oProject.Number) );
			if (!(oQuery.Success))
			{
				oQuery.Close();
				aReturn=(false);
				return aReturn;
			}
			lNew=(false);
			oQuery.Close();
			aReturn=(true);
			return aReturn;
		}
		else if (lDeleted)
		{
			// Deletes only the tender row and then clears lDeleted.
			oQuery = new SQLQuery(oProject.Connection,"DELETE FROM tender WHERE tender_id=?",new __Array(nID) );
			if (!(oQuery.Success))
			{
				oQuery.Close();
				aReturn=(false);
				return aReturn;
			}
			oQuery.Close();
			lDeleted=(false);
			aReturn=(true);
			return aReturn;
		}
		else if (lHasChanged)
		{
			// The UPDATE also stamps last_changed and last_changed_by on the server; the second
			// array gives one flag per parameter in the same order.
			oQuery = new SQLQuery(oProject.Connection,"UPDATE tender SET " +
				"tender_no=?, name = ?, conclusion = ?, note = ?, progress_comment = ?, " +
				"last_changed = now(), last_changed_by = _current_user(), locked = ?, " +
				"budget_price = ?, budget_price_option = ? WHERE tender_id = ?",
				new __Array(cNo,cName,cConclusion,cNote,cProgressComment,lLocked,nBudgetPrice,nBudgetPriceOption,nID),
				new __Array(true,true,true,true,true,false,true,true,false) );
			if (!(oQuery.Success))
			{
				oQuery.Close();
				aReturn=(false);
				return aReturn;
			}
			oQuery.Close();
			lHasChanged=(false);
		}
		// Returns true also when there was nothing to save.
		aReturn=(true);
		return aReturn;
	}
	public virtual string Conclusion
	{
		get
		{
			this.MakeValid();
			return cConclusion;
		}
		set
		{
			// StrEquals does the comparison so that setting an equal text does not flag a change.
			if (!(global::Library.Functions.StrEquals(value,cConclusion)))
			{
				cConclusion = value;
				lHasChanged=(true);
			}
		}
	}
	public virtual __VOFloat SumAgreementCostValueOption
	{
		get
		{
			LoadValues(false);
			return nSumAgreementCostValueOption;
		}
	}
	[ClipperCallingConvention(new string[] { })] public override __Array GetFiles(params __Usual[] _)
	{
		__Array aReturn;
		SQLQuery oQuery;
		__Array aFiles;
		TenderFile oFile;
		FileServiceManager oManager;
		oManager=(oProject.FileServiceManager);
		aFiles = new __Array();
		// Each file row is joined with its map entry and its uploader's user row, sorted by
		// document name. A failed query returns null.
		oQuery = new SQLQuery(oProject.Connection,"SELECT * FROM tender_file JOIN tender_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE tender_id = ? ORDER BY document_name",new __Array(nID),false);
		if (!oQuery.Success)
		{
			oQuery.Close();
			aReturn=(null);
			return aReturn;
		}
		while (!oQuery.EOF)
		{
			oFile=(new TenderFile(oQuery.FieldGetByName("fileid"),this,oProject));
			oFile.Load(oQuery);
			// Each file gets the project's FileServiceManager.
			oFile.FileServiceManager = (oManager);
			AAdd(aFiles, oFile);
			oQuery.Skip(1);
		}
		oQuery.Close();
		aReturn=(aFiles);
		return aReturn;
	}
	[ClipperCallingConvention(new string[] { })] public virtual __Array GetSubgroups(params __Usual[] _)
	{
		__Array aReturn;
		__Array aGroups = new __Array();
		if (!(Empty(oParent)))
		{
			__Array aChildren = oParent.Children;
			int nMax = (int)ALen(aChildren);
			for (int i=1; i <= nMax ; i++)
			{
				if (IsInstanceOfUsual(aChildren[ i-1 ],"TENDERGROUP"))
				{
					TenderGroup oGroup = (TenderGroup)__Usual.ToObject(aChildren[ i-1 ]);
					if (oGroup.Type == 4)
						AAdd(aGroups, oGroup);
				}
			}
		}
		aReturn=(aGroups);
		return aReturn;
	}
	public override string Label
	{
		get
		{
			if (!(Empty(SubGroupFilter)))
			{
				// With a subgroup filter the label adds the localized filter and subgroup words
				// and the group's No; without one it is just number and name, e.g. "T-01 - Paint".
				return cNo + " - " + cName + " (" + Language.Language.GetLang("LANG_FILTER") + ": " + Language.Language.GetLang("LANG_SUBGROUP") + " " +
					SubGroupFilter.No + ")";
			}
			else
			{
				return cNo + " - " + cName;
			}
		}
	}
	public override bool Load(SQLQuery oQuery)
	{
		bool aReturn;

		// The query passed in is replaced: the tender is always read again by its own id.
		oQuery = new SQLQuery(oProject.Connection,"SELECT * FROM tender WHERE tender_id = ?",new __Array(nID) );
		// A missing row counts as failure, and the fields keep their old values.
		if (!oQuery.Success || oQuery.EOF)
		{
			oQuery.Close();
			aReturn=(false);
			return aReturn;
		}
		// Clears the totals cache so the next money getter runs LoadValues against the fresh data.
		lValuesLoaded=(false);
		cConclusion = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("conclusion"));
		cNote = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("note"));
		cProgressComment = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("progress_comment"));
		nBudgetPrice = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("budget_price"));
		nBudgetPriceOption = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("budget_price_option"));
		lLocked = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("locked"));
		cCreated = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created"));
		cCreatedBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created_by"));
		cChanged = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("last_changed"));
		cChangedBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("last_changed_by"));
		cNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("tender_no"));
		oQuery.Close();
		// After a successful load the item is no longer empty and has no unsaved changes.
		lIsEmpty=(false);
		lHasChanged=(false);
		aReturn=(true);
		return aReturn;

	}
	[ClipperCallingConvention(new string[] { })] public override FileRecord NewFile(params __Usual[] _)
	{
		FileRecord aReturn;
		TenderFile oF;
		FileServiceManager oManager;
		oManager=(oProject.FileServiceManager);
		// The new file has id 0 and is only bound to this tender and the project's file service.
		oF=(new TenderFile(0,this,oProject));
		oF.FileServiceManager = (oManager);
		aReturn=(oF);
		return aReturn;
	}
	public virtual bool LoadValues(bool lForceReload)
	{
		bool aReturn;
		string cQuery = "";
		SQLQuery oQuery;
		// Sums tender value at tender price, actual agreement, order and addition-order values
		// converted to base currency, and agreement and order values at tender budget price, over
		// all purchase occurrences of this tender's articles.
		cQuery = "SELECT sum(ta.price*oc.quantity) AS cost_tender, " +
" 	sum(ta.price*oc.quantity_option) AS cost_option,  " +
" 	sum(value_to_base_currency(oa.price, oa.currency)*ao.quantity) AS sum_quantity_agreement, " +
" 	sum(value_to_base_currency(oa.price, oa.currency)*ao.quantity_option) AS sum_option_agreement, " +
" 	sum(oata.price * ao.quantity) AS sum_quantity_agreement_budget, " +
" 	sum(oata.price * ao.quantity_option) AS sum_option_agreement_budget, " +
" 	sum(value_to_base_currency(oa.price, oa.currency)*oo.quantity) AS sum_quantity_order, " +
" 	sum(oata.price * oo.quantity) AS sum_quantity_order_budget, " +
" 	sum(value_to_base_currency(oa2.price, oa2.currency)*aoo.quantity) AS sum_quantity_addition_order " +
" FROM " +
" 	purchase_occurrence po " +
" 	LEFT JOIN tender_occurrence oc ON (oc.tender_id = po.article_tender_id AND oc.occurrence_id=po.occurrence_id) " +
" 	LEFT JOIN tender_article ta ON (po.article_tender_id = ta.tender_id AND po.article_id = ta.article_id) " +
" 	LEFT JOIN tender t ON (t.tender_id = ta.tender_id)  " +
" 	LEFT JOIN agreement_occurrence ao ON (po.occurrence_id=ao.occurrence_id) " +
" 	LEFT JOIN offered_article oa ON (ao.offered_article_id=oa.offered_article_id AND ao.tender_id=oa.tender_id) " +
" 	LEFT JOIN tender_article oata ON (oa.article_id=oata.article_id AND oa.tender_id=oata.tender_id) " +
" 	LEFT JOIN order_occurrence oo ON (ao.occurrence_id=oo.occurrence_id) " +
" 	LEFT JOIN addition_order_occurrence aoo ON (po.occurrence_id=aoo.occurrence_id)  " +
" 	LEFT JOIN offered_article oa2 ON (aoo.offered_article_id=oa2.offered_article_id AND aoo.tender_id=oa2.tender_id) " +
" WHERE po.article_tender_id = ? ";
		// With the cache set, only lForceReload = true queries again.
		if ((lValuesLoaded))
		{
			if (!(lForceReload))
			{
				aReturn=(true);
				return aReturn;
			}
		}
		// The flag is set before querying, so a failed query is not retried until a forced reload,
		// Load or the ValuesLoaded setter.
		lValuesLoaded=(true);
		oQuery = new SQLQuery(oProject.Connection,cQuery,new __Array(nID) );
		if (!(oQuery.Success))
		{
			oQuery.Close();
			aReturn=(false);
			return aReturn;
		}
		nValue =  global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("cost_tender"));
		nValueOption =  global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("cost_option"));
		nAgreementValue =  global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_quantity_agreement"));
		nAgreementValueOption =   global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_option_agreement"));
		nAgreementValueBudget =   global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_quantity_agreement_budget"));
		nAgreementValueOptionBudget =   global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_option_agreement_budget"));
		nOrderValue =   global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_quantity_order"));
		nOrderValueBudget =   global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_quantity_order_budget"));
		nAdditionOrderValue =   global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_quantity_addition_order"));
		oQuery.Close();

		// Agreement cost totals come from the agreement rows themselves, not from the occurrence
		// joins.
		oQuery = new SQLQuery(oProject.Connection,"SELECT sum(sum_purchase) as sum_purchase, sum(sum_option) as sum_option FROM agreement WHERE tender_id=?",new __Array(nID) );
		if (!(oQuery.Success))
		{
			oQuery.Close();
			aReturn=(false);
			return aReturn;
		}
		nSumAgreementCostValue =   global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_purchase"));
		nSumAgreementCostValueOption =   global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_option"));
		oQuery.Close();
		aReturn=(true);
		return aReturn;
	}
	public virtual bool Locked
	{
		get
		{
			this.MakeValid();
			return lLocked;
		}
		set
		{
			// Flags a change only on a real toggle; Save writes the lock state in its UPDATE.
			if ((value!=lLocked))
			{
				lLocked = value;
				lHasChanged=(true);
			}
		}
	}
	public virtual string RestrictToOwner
	{
		get
		{
            return cRestrictToOwner;
		}
		set
		{
			// Only a view filter: it sets no change flag and is not saved.
			cRestrictToOwner=(value);
		}
	}
	public virtual string Note
	{
		set
		{
			if (!(global::Library.Functions.StrEquals(value,cNote)))
			{
				cNote = value;
				lHasChanged=(true);
			}
		}
		get
		{
			// MakeValid runs before the read, as for the other stored texts.
			this.MakeValid();
			return cNote;
		}
	}
	public override int StateImageIndex
	{
		get
		{
			int aReturn;
			// State image 1 shows that a subgroup filter is active; otherwise 0.
			if (!(Empty(SubGroupFilter)))
			{
				aReturn=(1);
				return aReturn;
			}
			else
			{
				aReturn=(0);
				return aReturn;
			}
		}
	}
	public virtual string No
	{
		get
		{
			// The number is returned as it is, without MakeValid; Save fills it for a new tender.
			return cNo;
		}
		set
		{
			if (!(global::Library.Functions.StrEquals(value,cNo)))
			{
				cNo = value;
				lHasChanged=(true);
			}
		}
	}
	public virtual __VOFloat SumAgreementCostValues
	{
		get
		{
			// These getters load the totals first, unlike the balance properties that read the
			// fields directly.
			return SumAgreementCostValue + SumAgreementCostValueOption;
		}
	}
	public virtual __VOFloat SumOrderValue
	{
		get
		{
			// Order value plus addition-order value, both taken from the loaded totals.
			return OrderValue + AdditionOrderValue;
		}
	}
	public virtual __VOFloat OrderValue
	{
		get
		{
			LoadValues(false);
			return nOrderValue;
		}
	}
	public override string ParentStrId
	{
		get
		{
			// For example, parent 7 gives "TenderGroup7".
			return "TenderGroup" + AsString(nParentID);
		}
	}
	public virtual string PercentBought
	{
		get
		{
			// Uses MakeValid rather than LoadValues, so the percentage uses whichever totals are
			// already cached.
			this.MakeValid();
			// A zero tender value gives "-" instead of dividing by zero. Otherwise, for example,
			// 500 / 800 * 100 gives "62.5 %" in AsString formatting.
			if (nValue==0)
				return "-";
			else
				return (AsString((nAgreementValueBudget/nValue*100)) + " %");
		}
	}
	public virtual string PercentBoughtOption
	{
		get
		{
			this.MakeValid();
			if (nValueOption==0)
				return "-";
			else
				return (AsString((nAgreementValueOptionBudget/nValueOption*100)) + " %");
		}
	}
	public virtual string PercentBoughtSum
	{
		get
		{
			this.MakeValid();
			// Example: (500 + 100) / (800 + 200) * 100 = 60 %.
			if (nValueOption + nValue == 0)
				return "-";
			else
				return (AsString(((nAgreementValueBudget + nAgreementValueOptionBudget)/(nValue + nValueOption)*100)) + " %");
		}
	}
	public virtual __Array Priorities
	{
		get
		{
			__Array aReturn;
			// Queries only while the cache is empty; a failed query returns null and leaves the
			// cache empty so the next read tries again.
			if (Empty(aPriorities))
			{
				SQLQuery oQuery;

				// The right join lists every known priority, with this tender's type where one is
				// set and a null type otherwise.
				oQuery = new SQLQuery(oProject.Connection,
						"SELECT a.priority, t.type FROM (SELECT priority, type FROM tender_priority WHERE tender_id=?) t " +
						" RIGHT JOIN article_room_priority a ON (t.priority=a.priority) ORDER BY priority",new __Array(nID),false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					aReturn=(null);
					return aReturn;
				}
				aPriorities = new __Array();
				while (!oQuery.EOF)
				{
					// Each row is [trimmed priority, type].
					AAdd(aPriorities, new __Array(Trim(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("priority"))),global::Library.Functions.FromDBToString(oQuery.FieldGetByName("type"))));
					oQuery.Skip(1);
				}
				oQuery.Close();
			}
			aReturn=(aPriorities);
			return aReturn;
		}
		// Compares the new rows with the cache by position, so value must follow the cache's order
		// and length, as when it comes from the getter. Each changed row is written at once.
		set
		{
			SQLQuery oQuery = null;
			for (uint i=1; i <= ALen(value) ; i++)
			{
				// A row counts only when its type differs from the cached one or becomes empty.
				if (!global::Library.Functions.StrEquals((string)aPriorities[ (int)((int)i-1), 1 ],(string)value[ (int)((int)i-1), 1 ]) ||
					(Empty(value[ (int)((int)i-1), 1 ]) && !Empty(aPriorities[ (int)((int)i-1), 1 ])))
				{
					// Clearing a type deletes the row, setting a type where none existed inserts
					// one, and changing a type updates it. For example, "" to "A" gives an INSERT.
					if (Empty(value[ (int)((int)i-1), 1 ]) && !Empty(aPriorities[ (int)((int)i-1), 1 ]))
					{
						// Delete
						oQuery = new SQLQuery(oProject.Connection,"DELETE FROM tender_priority WHERE tender_id=? AND priority=?",new __Array(nID,value[ (int)((int)i-1), 0 ]));
					}
					else if (!Empty(value[ (int)((int)i-1), 1 ]) && Empty(aPriorities[ (int)((int)i-1), 1 ]))
					{
						// Insert
						oQuery = new SQLQuery(oProject.Connection,"INSERT INTO tender_priority (tender_id, priority, type) VALUES (?,?,?)",
							new __Array(nID,value[ (int)((int)i-1), 0 ],value[ (int)((int)i-1), 1 ]));
					}
					else if (!Empty(value[ (int)((int)i-1), 1 ]) && !Empty(aPriorities[ (int)((int)i-1), 1 ]))
					{
						// Update
						oQuery = new SQLQuery(oProject.Connection,"UPDATE tender_priority SET type=? WHERE tender_id=? AND priority=?",
							new __Array(value[ (int)((int)i-1), 1 ],nID,value[ (int)((int)i-1), 0 ]));
					}
					// Keeps the cache matching the database so a later set compares against the
					// new types.
					aPriorities[ (int)((int)i-1), 1 ] = 
						value[ (int)((int)i-1), 1 ];

					if (!(Empty(oQuery)))
					{
						oQuery.Close();
					}
				}
				
			}
		}
	}
	public virtual string ProgressComment
	{
		get
		{
			this.MakeValid();
			return cProgressComment;
		}
		set
		{
			if (!(global::Library.Functions.StrEquals(value,cProgressComment)))
			{
				cProgressComment = value;
				lHasChanged=(true);
			}
		}
	}
	public override string StrId
	{
		get
		{
			// For example, id 42 gives "Tender42".
			return "Tender" + AsString(nID);
		}
	}
	public virtual __VOFloat SumAgreementCostValue
	{
		get
		{
			LoadValues(false);
			return nSumAgreementCostValue;
		}
	}
	public virtual __VOFloat SumAgreementValueBalance
	{
		get
		{
			LoadValues(false);
			// Main balance plus option balance, e.g. 100 + 80 = 180.
			return AgreementValueBalance + AgreementValueOptionBalance;
		}
	}
	public virtual __VOFloat SumAgreementValueBudget
	{
		get
		{
			LoadValues(false);
			// Main plus option agreement value at budget price.
			return nAgreementValueBudget + (nAgreementValueOptionBudget);
		}
	}
	public virtual __VOFloat TenderAgreementBudgetBalanceSum
	{
		get
		{
			// Total budget minus total tender value, e.g. 1500 - 1000 = 500; it reads the fields
			// without loading them.
			return (nBudgetPrice + nBudgetPriceOption) - (nValue + nValueOption);
		}
	}
	public override int TreeImageIndex
	{
		get
		{
			int aReturn;
			aReturn=(4);
			return aReturn;
		}
	}
	public override string TypeText
	{
		get
		{
			return Language.Language.GetLang("LANG_TENDER");
		}
	}
	public virtual __VOFloat ValueOption
	{
		get
		{
			LoadValues(false);
			return nValueOption;
		}
	}

	public virtual bool ValuesLoaded
	{
		// Setting it to false makes the next money getter run LoadValues again without forcing it.
		set
		{
			lValuesLoaded=(value);
		}
	}

	/// <summary>
	/// Codeblock used by AppendChild's AScan. It returns true for a child that is an OFFER with the
	/// same TenderId and SupplierId as the agreement.
	/// </summary>
	private sealed class OfferMatchBlock : Codeblock
	{
		private Agreement oAgreement;

		internal OfferMatchBlock(Agreement oA) : base(1)
		{
			oAgreement = oA;
		}

		public override __Usual Eval(params __Usual[] aArgs)
		{
			// Argument 0 is the child element AScan is currently testing.
			object oI = __Usual.ToObject(Codeblock._BlockArg(aArgs, 0));
			return (__Usual)(IsInstanceOf(oI,"OFFER") && IVarGet(oI,"TenderId") == (__Usual)oAgreement.TenderId && IVarGet(oI,"SupplierId") == (__Usual)oAgreement.SupplierId);
		}
	}
}
}

#pragma warning restore 1591
