/*
 * Limits the aggregated individual view to agreements. Generating or removing individuals is
 * refused with an information box while the window's agreement is locked, and is otherwise passed
 * on to the base window. The constructor fills the column setup before it calls BuildListView.
 * Rows are given one of two images, depending on whether their individuals are all present.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

public class AgreementAggregatedIndividualWindow : AggregatedIndividualWindow
{
	[ClipperCallingConvention(new string[0])]
	public override void GenerateIndividuals(params __Usual[] a)
	{
		// The window's item must be an Agreement here; any other type makes this cast throw.
		Agreement agreement = (Agreement)(object)oItem;
		if (agreement.Locked)
		{
			Library.Functions.InformationBox(Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
		}
		else
		{
			base.GenerateIndividuals();
		}
	}

	public override int GetImageIndex(DBRecord oItem)
	{
		int result;
		AgreementOccurrenceAccumulated agreementOccurrenceAccumulated = (AgreementOccurrenceAccumulated)oItem;
		// Returns 8 when Quantity plus QuantityOption equals IndividualCount, and 7 otherwise. For
		// example, quantity 3 and option 1 give 4, so a count of 4 yields 8 and a count of 2
		// yields 7. The checked sum throws OverflowException if it overflows.
		result = ((checked(agreementOccurrenceAccumulated.Quantity + agreementOccurrenceAccumulated.QuantityOption) != agreementOccurrenceAccumulated.IndividualCount) ? 7 : 8);
		return result;
	}

	public AgreementAggregatedIndividualWindow(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
		: base(oOwner, oProject, oListType)
	{
		// The first nine entries are three-part arrays that read a named property through the
		// OFFEREDARTICLE symbol. The last three entries are plain field names on the row record.
		aListViewColumFields = new __Array(new __Usual[12]
		{
			new __Array(new __Usual[]
			{
				2,
				new __Symbol("OFFEREDARTICLE"),
				"TenderArticleNumber"
			}),
			new __Array(new __Usual[]
			{
				2,
				new __Symbol("OFFEREDARTICLE"),
				"TenderArticleName"
			}),
			new __Array(new __Usual[]
			{
				2,
				new __Symbol("OFFEREDARTICLE"),
				"TenderArticleBimId"
			}),
			new __Array(new __Usual[]
			{
				2,
				new __Symbol("OFFEREDARTICLE"),
				"ModelNo"
			}),
			new __Array(new __Usual[]
			{
				2,
				new __Symbol("OFFEREDARTICLE"),
				"Fabricate"
			}),
			new __Array(new __Usual[]
			{
				2,
				new __Symbol("OFFEREDARTICLE"),
				"ModelName"
			}),
			new __Array(new __Usual[]
			{
				2,
				new __Symbol("OFFEREDARTICLE"),
				"Name"
			}),
			new __Array(new __Usual[]
			{
				2,
				new __Symbol("OFFEREDARTICLE"),
				"BudgetGroup"
			}),
			new __Array(new __Usual[]
			{
				2,
				new __Symbol("OFFEREDARTICLE"),
				"Responsibility"
			}),
			"Quantity",
			"QuantityOption",
			"IndividualCount"
		});
		// Headers line up by position with aListViewColumFields, so both arrays must be changed
		// together.
		aListViewColumNames = new __Array(new __Usual[12]
		{
			Language.GetLang("LANG_ARTICLE_NO") + ":",
			Language.GetLang("LANG_NAME") + ":",
			Language.GetLang("LANG_BIM_ID") + ":",
			Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":",
			Language.GetLang("LANG_MANUFACTURE") + ":",
			Language.GetLang("LANG_MODEL") + ":",
			Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":",
			Language.GetLang("LANG_BUDGETGROUP") + ":",
			Language.GetLang("LANG_RESPONSIBILITY") + ":",
			Language.GetLang("LANG_QUANTITY") + ":",
			Language.GetLang("LANG_OPTION") + ":",
			Language.GetLang("LANG_INDIVIDUALS") + ":"
		});
		aListViewColumWidth = new __Array(new __Usual[13]
		{
			8,
			20,
			12,
			8,
			8,
			8,
			10,
			12,
			8,
			8,
			8,
			8,
			8
		});
		// Only the last three columns, which are the quantity and count columns, get the type "I".
		// The others have an empty type.
		aListViewColumType = new __Array(new __Usual[12]
		{
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"I",
			"I",
			"I"
		});
		// BuildListView comes last because it needs all of the column arrays above to be set.
		BuildListView();
	}

	[ClipperCallingConvention(new string[0])]
	public override void RemoveIndividuals(params __Usual[] a)
	{
		Agreement agreement = (Agreement)(object)oItem;
		if (agreement.Locked)
		{
			Library.Functions.InformationBox(Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
		}
		else
		{
			base.RemoveIndividuals();
		}
	}
}
