/*
 * Lists accumulated order occurrences with columns taken from their offered article, plus quantity
 * and individual count. GetImageIndex chooses the row icon by comparing the quantity with the
 * number of individuals recorded. The constructor replaces the inherited column arrays before it
 * builds the list view.
 */
using Vulcan.VO;

using Vulcan;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

public class OrderAggregatedIndividualWindow : AggregatedIndividualWindow 
{
	#region "Methods"
	/// <summary>
	/// Overrride of GetImageIndex method: Returns different index for icon depending on if all are individuals
	/// </summary>
	public override int GetImageIndex(DBRecord oItem)
	{
		OrderOccurrenceAccumulated oOrderOccurrence;
		
		// Every row is cast to OrderOccurrenceAccumulated, so a record of another type causes an
		// InvalidCastException.
		oOrderOccurrence = (OrderOccurrenceAccumulated)oItem;
		
		// Only exact equality counts as done: with a quantity of 5, an individual count of 5 gives
		// icon 8, while a count of 3 gives 7.
		if (((PurchaseOccurrenceAccumulated)oOrderOccurrence).Quantity == oOrderOccurrence.IndividualCount)
		{
			// Individual done
			return 8;
		}
		else
		{
			// Individual not done
			return 7;
		}

	}
	#endregion
	
	/// <inheritdoc />
	public OrderAggregatedIndividualWindow(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
		: base(oOwner, oProject, oListType)
	{
		// Seven columns are array entries naming the OFFEREDARTICLE symbol and one of its
		// properties; the last two, Quantity and IndividualCount, are plain field names.
		aListViewColumFields = new __Array(new __Usual[] {
						new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticleNumber" }),
						new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticleName" }),
						new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticleBimId" }),
						new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "ModelNo" }),
						new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "Name" }),
						new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "BudgetGroup" }),
						new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "Responsibility" }),
						"Quantity",
						"IndividualCount" });
		
		aListViewColumNames = new __Array(new __Usual[] { Language.GetLang("LANG_ARTICLE_NO") + ":", Language.GetLang("LANG_NAME") + ":", Language.GetLang("LANG_BIM_ID") + ":", Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":", Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":", Language.GetLang("LANG_BUDGETGROUP") + ":", Language.GetLang("LANG_RESPONSIBILITY") + ":", Language.GetLang("LANG_QUANTITY") + ":", Language.GetLang("LANG_INDIVIDUALS") + ":" });
		
		aListViewColumWidth = new __Array(new __Usual[] { 8, 20, 12, 8, 10, 12, 8, 8, 8, 9 });
		
		// Only the two count columns get type "I"; all the others have an empty type.
		aListViewColumType = new __Array(new __Usual[] { "", "", "", "", "", "", "", "I", "I" });
		
		
		
		// The list view is built only after all column arrays are set, so it uses these values and
		// not the inherited ones.
		this.BuildListView();
	}
}
