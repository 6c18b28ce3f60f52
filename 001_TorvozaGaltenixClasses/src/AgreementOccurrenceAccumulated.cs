/*
 * Combines all occurrences of one offered article within one agreement into a single summary with
 * quantities, counts and a status. Load uses the caller's query row, or else runs its own
 * aggregate over purchase_occurrence('agreement', agreement id, project number) for this offered
 * article. It then copies the summed quantities and derives StatusIndex and SubStatusIndex from
 * the counts. Save writes only when the object is deleted, and then it removes every
 * agreement_occurrence row for the article, tender and agreement. oItem is used as an
 * OfferedArticle and oOccursIn as an Agreement.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class AgreementOccurrenceAccumulated : PurchaseOccurrenceAccumulated
    {
        /// <summary>
        /// Sum of quantity_option over the agreement's occurrences of the article.
        /// </summary>
        protected int nQuantityOption;
        protected int nIndividualCount;
        /// <summary>
        /// Sum of ordered_quantity, read from the oocc_sum column.
        /// </summary>
        protected int nQuantityOrder;

        public virtual int IndividualCount
        {
            get
            {
                int Return = (int)0;
                
                Return = (int)this.nIndividualCount;
                
                return Return;
            }
            set
            {
                this.nIndividualCount = (int)value;
            }
        }

        public virtual int QuantityOption
        {
            get
            {
                int Return = (int)0;
                
                Return = (int)this.nQuantityOption;
                
                return Return;
            }
            set
            {
                this.nQuantityOption = (int)value;
            }
        }

        /// <summary>
        /// A row supplied by the caller must carry the same column names as the query below. Only a
        /// query opened here is closed here; the caller's query stays open.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            bool lOwnQuery = false;
            
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oQuery)))
            {
                Agreement oAgreement = (Agreement)(object)this.oOccursIn;
                
                // Parameters in order: agreement id, project number, offered article id. Grouping
                // on the article, tender article and offer columns gives one row for the offered
                // article. Each count(column) counts only the non-null values, so oocc_count is
                // the number of occurrences that have an ordered quantity.
                oQuery = new SQLQuery(this.oProject.Connection, "SELECT a.article_func_no, a.bim_id, sum(p.agreement_quantity) AS quantity, sum(p.agreement_quantity_option) AS quantity_option, sum(ordered_quantity) as oocc_sum,  ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value , count(addition_order_quantity) as aoocc_count, count(ordered_quantity) as oocc_count, count(agreement_quantity) as aoc_count, sum(p.individual_count) AS individual_count, sum(p.order_count) AS order_count, sum(p.consignation_count) AS consignation_count, count(received_quantity) AS received_quantity FROM purchase_occurrence('agreement',?,?) p  LEFT JOIN article a ON a.article_id=p.article_id LEFT JOIN tender_article ta ON p.article_id = ta.article_id AND p.tender_id = ta.tender_id , offered_article oa LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id)  WHERE oa.offered_article_id=p.offered_article_id  AND oa.offered_article_id =?  GROUP BY a.article_func_no, a.bim_id,  ta.price, ta.name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no, offered_article_price_correction(oa.offered_article_id), value_to_base_currency(oa.price, oa.currency), present_value(oa.offered_article_id), oa_part_of.alternative_no ORDER BY COALESCE(a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'')||COALESCE(a.article_func_no, oa.article_no, ''),a.article_func_no)", new Vulcan.__Array(new Vulcan.__Usual[] {
                                    ((DBRecord)oAgreement).ID, 
                                    this.oProject.Number, 
                                    ((DBRecord)this.OfferedArticle).ID}), false);
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return false;
                }
                // Records that this method owns the query, so it is closed before returning.
                lOwnQuery = true;
            }
            nQuantity = (int)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity"));
            nQuantityOption = (int)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity_option"));
            nIndividualCount = (int)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("individual_count"));

            // Status starts at 4, and the later rules are tried in order, with the first match
            // winning. With order_count 2, consignation_count 2 and received_quantity 1 the status
            // is 10. With order_count 3, consignation_count 2 and received_quantity 1 it is 11.
            // With no received rows, oocc_count 2 and aoc_count 3 it is 5 with sub-status 1.
            this.StatusIndex = (int)4;
            nQuantityOrder = (int)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oocc_sum"));
            // Equal order and consignation counts also match when both are 0, as long as
            // received_quantity is above 0.
            if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) == global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count"))
                    && global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0)
            {
                this.StatusIndex = (int)10;
            }
            else
            {
                if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count")) > 0
                        && global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0)
                {
                    this.StatusIndex = (int)11;
                }
                else
                {
                    if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count")) > 0)
                    {
                        this.StatusIndex = (int)5;
                        // SubStatusIndex is set only here and is never reset, so any earlier value
                        // stays in every other case.
                        if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("aoc_count")) > global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count")))
                        {
                            this.SubStatusIndex = (int)1;
                        }
                    }
                }
            }
            if (lOwnQuery)
            {
                oQuery.Close();
            }
            // Success once the values are read, whether the query came from the caller or was
            // opened here.
            return true;
        }

        public virtual OfferedArticle OfferedArticle
        {
            get
            {
                OfferedArticle Return = default(OfferedArticle);
                
                Return = (OfferedArticle)(object)this.oItem;
                
                return Return;
            }
        }

        /// <summary>
        /// The base receives null in its third argument, and the values are filled in only by Load.
        /// </summary>
        public AgreementOccurrenceAccumulated(DBItem oItem, DBItem oOccursIn, Project oProject) : 
                base(oItem, oOccursIn, null, oProject)
        {
        }

        public virtual int QuantityOrder
        {
            get
            {
                int Return = (int)0;
                
                Return = (int)this.nQuantityOrder;
                
                return Return;
            }
            set
            {
                this.nQuantityOrder = (int)value;
            }
        }

        /// <summary>
        /// Only deletion writes anything. One DELETE removes all rows for the offered article
        /// within this agreement and tender, which covers every room occurrence of the article.
        /// Otherwise Save returns true without writing the summed values.
        /// </summary>
        public override bool Save()
        {
            bool Return = default(bool);
            if (IsDeleted)
            {
                SQLQuery oQuery;
                
                bool lReturn;
                
                OfferedArticle offeredArticle = (OfferedArticle)(object)this.oItem;
                Agreement oAgreement = (Agreement)(object)this.oOccursIn;
                oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM agreement_occurrence WHERE offered_article_id=? AND tender_id=? AND agreement_id=?", new Vulcan.__Array(new Vulcan.__Usual[] {
                                    ((DBRecord)offeredArticle).ID, 
                                    oAgreement.TenderId, 
                                    ((DBRecord)oAgreement).ID}));
                lReturn = oQuery.Success;
                oQuery.Close();
                Return = lReturn;
            }
            else
            {
                Return = true;
            }
            return Return;
        }

    }
}
