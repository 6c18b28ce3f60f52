/*
 * Models the order level of a project's purchase tree and writes its changes back to the database.
 * LevelItemFactory subclasses turn query rows into tree items: orders read from tender_order,
 * leaving out addition orders, and tender groups created through a dialog under the root
 * PurchaseItem. OrderFieldDataManager loads an order's dynamic field values from order_data, keyed
 * by tender, agreement and order id. Occurrence classes track quantities, rooms and status per
 * offered article, and Save deletes or updates order_occurrence rows.
 * OrderOccurrenceAccumulatedToInclude collects OrderOccurrenceToInclude children and copies the
 * selected agreement occurrences into the order in one multi-statement insert.
 */
using System;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// Dynamic field values of one order, stored in order_data and identified by tender, agreement
	/// and order id together.
	/// </summary>
	public class OrderFieldData : DynamicFieldData
	{
		/// <summary>
		/// Passes the project's TenderWindowCache to the base as the field cache.
		/// </summary>
		public OrderFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) :
            base(oQuery, oProject, oItem, oProject.TenderWindowCache)
        {
		}

        public OrderFieldData(FieldCache oFC, Project oProject, DBItem oItem) :
            base(oFC, oProject, oItem)
        {
        }

		public override void InitializeSettings(DBItem oItem) {
			// When the base check against the ORDER symbol fails, the id arrays and table name are
			// left unset.
			if (!base._CheckItem(oItem, new Vulcan.__Symbol("ORDER")))
				return;

			Order oOrder = (Order)oItem;

			// aIdParams and aIdValues are parallel arrays: the n-th column name pairs with the
			// n-th value, so reordering or extending one needs the same change in the other.
			aIdParams = new Vulcan.__Array(new Vulcan.__Usual[]{
				"tender_id",
				"agreement_id",
				"order_id"
			});

			aIdValues = new Vulcan.__Array(new Vulcan.__Usual[]{
				oOrder.TenderId,
				oOrder.AgreementId,
				oOrder.ID
			});

			cDataTable = "order_data";
		}
	}

	/// <summary>
	/// Creates and loads OrderFieldData for the order held in the inherited oItem.
	/// </summary>
	public class OrderFieldDataManager : FieldDataManager
	{
		public OrderFieldDataManager(Project oProject) :
            base(oProject)
		{
		}

		/// <summary>
		/// Both Create overloads build the field data for the current oItem and return whatever
		/// _Append returns for it.
		/// </summary>
		public override DynamicFieldData Create(SQLQuery oQuery) {
			return this._Append(new OrderFieldData(oQuery, oProject, oItem));
		}

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            return this._Append(new OrderFieldData(oFieldCache, oProject, oItem));
        }

		/// <summary>
		/// oItem must be an Order, otherwise the cast throws. The query drops fields whose flag
		/// placement starts with 'consignation', matched case-insensitively by ILIKE. Its three
		/// placeholders take tender, agreement and order id in that order, and rows are sorted by
		/// flag, group, group element and field number.
		/// </summary>
		public override Vulcan.__Array Get(string cFlagNo) {
			Order o = (Order)oItem;
			
			return this._Get( cFlagNo,
				@"SELECT d.*, f.type FROM order_data d NATURAL JOIN purchase_field f JOIN purchase_flag flag USING (flag_no)
				WHERE flag.placement NOT ILIKE 'consignation%' 
				AND tender_id=? AND agreement_id=? AND order_id=? ORDER BY flag_no, group_no, group_element_no, field_no",

				new Vulcan.__Array(new Vulcan.__Usual[]{
					o.TenderId,
					o.AgreementId,
					o.ID
				})
			);
		}
	}
		
	public class OrderLevelItemFactory : LevelItemFactory
	{
		public override LevelItem Create(SQLQuery oQuery, Project oProject) {

			// An empty query yields null instead of an Order.
			if (VulcanRTFuncs.Functions.Empty(oQuery))
				return null;
			else
				return new Order(
					oQuery.FieldGetByName("order_id"),
					global::Library.Functions.FromDBToString(oQuery.FieldGetByName("no")),
					global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")),
					oQuery.FieldGetByName("agreement_id"),
					oQuery.FieldGetByName("tender_id"),
                    oProject
				);
		}

		/// <summary>
		/// Has one placeholder, the project id. An order is left out when tender_addition_order
		/// holds a row with the same order, tender and agreement id. Results are sorted by order
		/// number, then name.
		/// </summary>
		public override string Query {
			get{
				return "SELECT o.order_id, o.agreement_id, o.tender_id, o.name, o.no FROM tender_order o JOIN tender USING (tender_id) WHERE project_id =? AND NOT EXISTS (SELECT * FROM tender_addition_order ao WHERE o.order_id=ao.order_id AND o.tender_id=ao.tender_id AND o.agreement_id=ao.agreement_id ) ORDER BY o.no, o.name";
			}
		}
	}
	
	/// <summary>
	/// One order occurrence row; it keeps its room id and persists room, quantity and owner changes
	/// through Save.
	/// </summary>
	public class OrderOccurrence : PurchaseOccurrence
	{
		protected int nAgreementId;
		protected int nOrderId;
		protected int nOfferedAricleID;
		protected int nQuantityInAgreement;
		protected int nQuantityInConsignation;
		protected int nRoomId;

        public OrderOccurrence(
            Vulcan.__Usual oItem,
            Vulcan.__Usual oOccursIn,
            Vulcan.__Usual oProject,
            Vulcan.__Usual oQuery,
            EquipmentListType oListType
        ) : base(
            (DBItem)Vulcan.__Usual.ToObject(oItem),
            (DBItem)Vulcan.__Usual.ToObject(oOccursIn),
            (Project)Vulcan.__Usual.ToObject(oProject),
            (SQLQuery)Vulcan.__Usual.ToObject(oQuery),
            oListType
        ) {
            // The room id is read from the ID of the object passed as oOccursIn.
            this.nRoomId = (int)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oOccursIn), "ID");

            // Without a query, nAgreementId and nOrderId stay 0.
            if (!VulcanRTFuncs.Functions.Empty(oQuery)) {
                SQLQuery o = (SQLQuery)Vulcan.__Usual.ToObject(oQuery);

                this.nAgreementId = (int)o.FieldGetByName("agreement_id");
                this.nOrderId = (int)o.FieldGetByName("order_id");
            }
		}

        public virtual OfferedArticle OfferedArticle {
			get
            {
				return (OfferedArticle)oItem;
			}
		}

        public virtual int QuantityInAgreement
        {
            get
            {
                return this.nQuantityInAgreement;
            }

            set
            {
                this.nQuantityInAgreement = value;
            }
        }

        /// <summary>
        /// Deletion is checked before changes, so a deleted occurrence is removed even if it also
        /// has unsaved edits. With neither flag set, Save does nothing and reports success.
        /// </summary>
        public override bool Save()
        {
            if (IsDeleted)
            {
                SQLQuery qDummy = new SQLQuery(
                    oProject.Connection,
                    "DELETE FROM order_occurrence WHERE occurrence_id=? ",
                    new Vulcan.__Array(new Vulcan.__Usual[]{
                        this.nID
                    })
                );

                bool lSuccess = qDummy.Success;

                qDummy.Close();

                return lSuccess;

            }
            else if (this.lHasChanged)
            {
                SQLQuery qDummy = new SQLQuery(
                    oProject.Connection,
                    "UPDATE order_occurrence SET room_id=?, quantity=?, owner=? WHERE occurrence_id=?",
                    new Vulcan.__Array(new Vulcan.__Usual[]{
						this.nRoomId,
						this.nQuantity,
                        this.cOwner,
                        this.nID
                    }),
                    new Vulcan.__Array(new Vulcan.__Usual[]{
                        false,false,true,false
                    })
                );

                // The change flag is cleared only when the update succeeded, so a failed update is
                // tried again on the next Save.
                if (qDummy.Success)
                    this.lHasChanged = false;

                bool lSuccess = qDummy.Success;

                qDummy.Close();

                return lSuccess;
            }

            return true;
        }

        /// <summary>
        /// Write-only. Only a real change of value marks the occurrence as changed, so setting the
        /// same room again causes no UPDATE.
        /// </summary>
        public virtual int RoomId
        {
            set
            {
				if (value != this.nRoomId) {

					this.lHasChanged = true;

					this.nRoomId = value;
				}
            }
        }

        public virtual int QuantityInConsignation
        {
            get
            {
                return this.nQuantityInConsignation;
            }

            set
            {
                this.nQuantityInConsignation = value;
            }
        }

        public override bool Load(SQLQuery oQuery)
        {
            bool lSuccess = false;

            return lSuccess;
        }
	}
	
	/// <summary>
	/// Totals for one offered article across an order, loaded from the purchase_occurrence('order',
	/// ...) function and turned into a status index.
	/// </summary>
	public class OrderOccurrenceAccumulated : PurchaseOccurrenceAccumulated
	{
		protected int	nIndividualCount;
		protected int	nEquipmentOrdered;
		protected int	nEquipmentConsignation;

        public OrderOccurrenceAccumulated(
            DBItem oItem,
            DBItem oOccursIn,
            Project oProject
        ) : base(oItem, oOccursIn, null, oProject)
        {
		}

        public virtual int IndividualCount
        {
            get
            {
                return this.nIndividualCount;
            }

            set
            {
                this.nIndividualCount = value;
            }
		}

        /// <summary>
        /// Uses the caller's query when it is not empty and leaves it open. Otherwise it opens its
        /// own query with order id, project number and offered article id, and closes only that one
        /// at the end.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            bool lLoadedQuery = false;

            if (VulcanRTFuncs.Functions.Empty(oQuery)) {
                // oOccursIn must be an Order and oItem an OfferedArticle, or the casts throw.
                Order oOrder = (Order)this.oOccursIn;

				oQuery = new SQLQuery(
					oProject.Connection,
					@"SELECT a.article_func_no, a.bim_id,
					ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , ta.article_id as ta_article_id,
					sum(p.net_quantity) AS quantity, oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate,
					oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum,
					offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, 
					value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, 
					present_value(oa.offered_article_id) AS present_value,
					sum(addition_order_quantity) as addition_order_quantity,
					sum(p.individual_count) AS individual_count,
					sum(p.order_count) AS order_count, sum(p.consignation_count) AS consignation_count,
					count(received_quantity) AS received_count, count(received_quantity) AS received_quantity

					FROM purchase_occurrence('order',?,?) p 
					JOIN offered_article oa USING (offered_article_id) 
					LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) 
					LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) 
					LEFT JOIN article a ON a.article_id=p.article_id 
					LEFT JOIN tender_article ta ON p.article_id = ta.article_id AND p.tender_id = ta.tender_id  
					WHERE oa.offered_article_id =? 

					GROUP BY a.article_func_no, a.bim_id, 
					ta.price, ta.name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , ta.article_id,
					oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate,
					oa.comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no,
					offered_article_price_correction(oa.offered_article_id),
					value_to_base_currency(oa.price, oa.currency),
					present_value(oa.offered_article_id),
					oa_part_of.alternative_no


					ORDER BY COALESCE(a_part_of.article_func_no||COALESCE(a.article_func_no, oa.article_no, '/'),a.article_func_no) 
				",
					new Vulcan.__Array(new Vulcan.__Usual[]{
						oOrder.ID,
						oProject.Number,
						this.OfferedArticle.ID
					})
				);

				// When the query fails, it is closed and no field is changed.
				if (!oQuery.Success) {

					oQuery.Close();

					return false;
				}

				lLoadedQuery = true;
			}

            this.nQuantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity"));
			this.nIndividualCount = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("individual_count"));
			this.nEquipmentOrdered = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_count"));
			this.nEquipmentConsignation = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count"));

            // Status 10 when ordered equals consignation count and something was received, 11 when
            // something was received and the consignation count is positive but differs, otherwise
            // 5. Example: ordered 4, consignation 4, received 2 gives 10; ordered 4, consignation
            // 2, received 1 gives 11; received 0 always gives 5.
            if (this.nEquipmentOrdered == this.nEquipmentConsignation && global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0)
                this.StatusIndex = 10;
            else if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0 && this.nEquipmentConsignation > 0)
                this.StatusIndex = 11;
            else
                this.StatusIndex = 5;

			if (lLoadedQuery)
				oQuery.Close();

			return true;
		}

        public virtual OfferedArticle OfferedArticle {
			get
            {
				return (OfferedArticle)oItem;
			}
		}

        /// <summary>
        /// Deleting removes every order_occurrence row of this order whose occurrence_id belongs to
        /// an agreement_occurrence of this offered article, tender and agreement. Any other state
        /// saves nothing and returns true.
        /// </summary>
        public override bool Save()
        {
            if (this.IsDeleted)
            {
                SQLQuery qDummy = new SQLQuery(
                    oProject.Connection,
                    "DELETE FROM order_occurrence WHERE occurrence_id IN (SELECT occurrence_id FROM agreement_occurrence WHERE offered_article_id=? AND tender_id=? AND agreement_id=?) AND order_id=?",
                    new Vulcan.__Array(new Vulcan.__Usual[]{
                        ((OfferedArticle)this.oItem).ID,
                        ((Order)this.oOccursIn).TenderId,
                        ((Order)this.oOccursIn).AgreementId,
                        ((Order)this.oOccursIn).ID
                    })
                );

                bool lSuccess = qDummy.Success;

                qDummy.Close();

                return lSuccess;

            }


            return true;
        }
	}

	/// <summary>
	/// An accumulated order row that can copy its agreement occurrences into the order. It owns the
	/// list of OrderOccurrenceToInclude children that Include and Save walk.
	/// </summary>
	public class OrderOccurrenceAccumulatedToInclude : OrderOccurrenceAccumulated
	{
        /// <summary>
        /// Expects at least three arguments, item, occurs-in and project; fewer throws an index
        /// error.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem", "oOccursIn", "oProject" })]
        public OrderOccurrenceAccumulatedToInclude(params Vulcan.__Usual[] a)
            : base((DBItem)Vulcan.__Usual.ToObject(a[0]), (DBItem)Vulcan.__Usual.ToObject(a[1]), (Project)Vulcan.__Usual.ToObject(a[2]))
        {
            // Starts empty; children are added only through AddOccurrence.
            aOccurrences = new Vulcan.__Array(new Vulcan.__Usual[0]);
        }

        protected Vulcan.__Array aOccurrences;
        protected bool lInclude;
        protected int nQuantityOption;

        public virtual void AddOccurrence(OrderOccurrenceToInclude o)
        {
            VulcanRTFuncs.Functions.AAdd(aOccurrences, o);
        }

        public virtual bool Include
        {
            get
            {
                return this.lInclude;
            }

            set
            {
                this.lInclude = value;

                // Vulcan arrays are counted from 1 here and read with a 0-based index. Setting
                // true skips children that have a quantity option or zero quantity, so they keep
                // their own flag; setting false clears every child. Example: children with
                // (quantity 3, option 0), (quantity 0) and (quantity 2, option 1) become included
                // only for the first.
                for (uint nCount = 1; nCount <= VulcanRTFuncs.Functions.ALen(aOccurrences); nCount++) {
					OrderOccurrenceToInclude o = (OrderOccurrenceToInclude)Vulcan.__Usual.ToObject(aOccurrences.__GetElement((int)nCount - 1));

					if (value && (o.QuantityOption > 0 || o.Quantity == 0))
						continue;

					o.Include = value;
				}
            }
        }

        public override Vulcan.__Array Occurrences
        {
            get
            {
                return this.aOccurrences;
            }
        }

        public virtual int QuantityOption
        {
            get
            {
                return this.nQuantityOption;
            }

            set
            {
                this.nQuantityOption = value;
            }
        }

        /// <summary>
        /// Nothing is written unless this row is included. Each included child adds one INSERT that
        /// copies its agreement_occurrence into the order with quantity plus quantity_option, and
        /// the parameters are added in pairs of order id and occurrence id to match the two
        /// placeholders. All statements are sent as one query.
        /// </summary>
        public override bool Save()
        {
            if (!this.lInclude)
                return true;
            
            string cSql = "";
			Vulcan.__Array aParams = new Vulcan.__Array(new Vulcan.__Usual[0]);

            for (uint nCount = 1; nCount <= VulcanRTFuncs.Functions.ALen(this.aOccurrences); nCount++) {
                OrderOccurrenceToInclude oOccurrence = (OrderOccurrenceToInclude)Vulcan.__Usual.ToObject(this.aOccurrences.__GetElement((int)nCount - 1));

                if (!oOccurrence.Include)
                    continue;

				cSql += "INSERT INTO order_occurrence (occurrence_id, order_id, agreement_id, tender_id, quantity, room_id, owner) SELECT occurrence_id,?,agreement_id, tender_id, quantity+quantity_option, room_id, owner FROM agreement_occurrence WHERE occurrence_id=?; ";

				VulcanRTFuncs.Functions.AAdd(aParams, this.oOccursIn.ID);
				VulcanRTFuncs.Functions.AAdd(aParams, oOccurrence.ID);
            }

            // When no child is included the SQL stays empty and Save succeeds without a query.
            if (VulcanRTFuncs.Functions.Empty(cSql))
                return true;

            SQLQuery qDummy = new SQLQuery(
                oProject.Connection,
				cSql,
				aParams,
				false
            );

            if (!qDummy.Success) {
                qDummy.Close();
                return false;
            } else {
                qDummy.Close();

                return true;
            }
        }
	}
	
	/// <summary>
	/// A single agreement occurrence offered for inclusion in an order, with its own include flag
	/// and quantity option.
	/// </summary>
	public class OrderOccurrenceToInclude : OrderOccurrence
	{
        /// <summary>
        /// The query argument is optional: with only three arguments NIL is passed on, so the
        /// agreement and order ids stay 0. The list type is always null.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem", "oOccursIn", "oProject", "oQuery" })]
        public OrderOccurrenceToInclude(params Vulcan.__Usual[] a)
            : base(a[0], a[1], a[2], a.Length > 3 ? a[3] : Vulcan.__Usual._NIL, null)
        {
        }

        protected bool lInclude;
        protected int nQuantityOption;

        public virtual bool Include
        {
            get
            {
                return this.lInclude;
            }

            set
            {
                this.lInclude = value;
            }
        }

        public virtual int QuantityOption
        {
            get
            {
                return this.nQuantityOption;
            }

            set
            {
                this.nQuantityOption = value;
            }
        }
	}
	
	/// <summary>
	/// One registered piece of an article with its number, barcode, note, alternative id, owner and
	/// serial number, persisted to article_individual.
	/// </summary>
	public class ArticleIndividual : PurchaseOccurrence
	{
		protected string cNo = "";
		protected string cNote = "";
		protected string cBarCode = "";
		protected string cArticleNo = "";
		protected string cAlternativID = "";
		protected string cSerialNo = "";
		protected int nTenderId;

        public ArticleIndividual(DBItem oItem, DBItem oOccursIn, Project oProject, SQLQuery oQuery) : base(oItem, oOccursIn, oProject, oQuery, null)
        {
		}

        /// <summary>
        /// Needs a positioned query that has these columns; it is not checked for emptiness. The
        /// status is always set to 99.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
			this.nID = (int)oQuery.FieldGetByName("individual_id");
			this.cNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("ai_no"));
			this.cBarCode = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("barcode"));
			this.cNote = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("note"));
			this.cArticleNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_individual_no"));
			this.cAlternativID = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("alt_id"));
			this.cOwner = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("owner"));
			this.cSerialNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("serial_no"));
			this.StatusIndex = 99;

			return true;
		}

        /// <summary>
        /// This setter and the ones below mark the item as changed only when StrEquals finds the
        /// new value different.
        /// </summary>
        public virtual string AlternativID
        {
            get
            {
                return this.cAlternativID;
            }

            set
            {
				if (!global::Library.Functions.StrEquals(value, this.cAlternativID)) {
					this.cAlternativID = value;
					this.lHasChanged = true;
				}
            }
        }

        public virtual string No
        {
            get
            {
                return this.cNo;
            }

            set
            {
				if (!global::Library.Functions.StrEquals(value, this.cNo)) {
					this.cNo = value;
					this.lHasChanged = true;
				}
            }
        }

        /// <summary>
        /// Read-only; Save refreshes it after an update, because it is built from the individual
        /// number.
        /// </summary>
        public virtual string ArticleNo
        {
            get
            {
                return this.cArticleNo;
            }
        }

        public virtual string BarCode
        {
            get
            {
                return this.cBarCode;
            }

            set
            {
				if (!global::Library.Functions.StrEquals(value, this.cBarCode)) {
					this.cBarCode = value;
					this.lHasChanged = true;
				}
            }
        }

        public virtual string Note
        {
            get
            {
                return this.cNote;
            }

            set
            {
				if (!global::Library.Functions.StrEquals(value, this.cNote)) {
					this.cNote = value;
					this.lHasChanged = true;
				}
            }
        }

        public virtual string SerialNo
        {
            get
            {
                return this.cSerialNo;
            }

            set
            {
				if (!global::Library.Functions.StrEquals(value, this.cSerialNo)) {
					this.cSerialNo = value;
					this.lHasChanged = true;
				}
            }
        }

        /// <summary>
        /// The branches are exclusive and checked in order: new, then deleted, then changed.
        /// </summary>
        public override bool Save()
        {
			if (this.lNew) {
				VulcanRTFuncs.Functions.QOut("ArticleIndividual:Save new NA");
				return true;
			} else if (this.lDeleted) {
				SQLQuery qDummy = new SQLQuery(
					oProject.Connection,
					"DELETE FROM article_individual WHERE individual_id=?",
					new Vulcan.__Array(new Vulcan.__Usual[]{
						this.nID
					})
				);

				if (qDummy.Success)
				{
					qDummy.Close();
					return true;
				}
				else
				{
					qDummy.Close();
					return false;
				}

			} else if (this.lHasChanged) {
				Vulcan.__Array aValues = new Vulcan.__Array(new Vulcan.__Usual[]{
					this.cNo,
					this.cNote,
					this.cBarCode,
					this.cAlternativID,
					this.cOwner,
					this.cSerialNo,
					this.nID
                });

                // The value array follows the SET column order, with individual_id last for the
                // WHERE clause.
                SQLQuery qDummy = new SQLQuery(
                    oProject.Connection,
                    "UPDATE article_individual SET no=?, note=?, barcode=?, alt_id=?, owner=?, serial_no=? WHERE individual_id=?",
                    aValues,
                    new Vulcan.__Array(new Vulcan.__Usual[] {
                        true,true,true,true,true,true,false
                    })
                );

				if (!qDummy.Success) {
					qDummy.Close();
					return false;
				}

				qDummy.Close();

				// Hämta uppdaterad artikelnr
				qDummy = new SQLQuery(
					oProject.Connection,
					"SELECT article_func_no||'.'||ai.no FROM article_individual ai JOIN purchase_occurrence p USING (occurrence_id) LEFT JOIN article a USING (article_id) WHERE individual_id=? ",
					new Vulcan.__Array(new Vulcan.__Usual[]{
						this.nID
					})
				);

				// The article number is the article's func number, a dot and the individual
				// number, so after setting No to "4" on an article with func number "12.3" it
				// becomes "12.3.4".
				this.cArticleNo = global::Library.Functions.FromDBToString(qDummy.FieldGet(1));

				qDummy.Close();

				// Cleared only after the update succeeded and the number was refreshed; a failed
				// update returns earlier with the flag still set.
				this.lHasChanged = false;
			}

            return true;
        }
	}

	/// <summary>
	/// Root item of the purchase tree, with id 0 and labelled with the project name.
	/// </summary>
	public class PurchaseItem : LevelItem
	{
		private bool lPreventCreatingNewTenderGroups;

		/// <summary>The top item of the project's purchase tree (tender groups below it).</summary>
		public PurchaseItem(Project oProject, bool lPreventCreatingNewTenderGroups = false) : base(0, oProject.Name, oProject)
		{
			this.lPreventCreatingNewTenderGroups = lPreventCreatingNewTenderGroups;
		}

		/// <summary>
		/// When creating new tender groups is prevented, no menu entries are offered. Otherwise
		/// there is one entry holding action id 1141, a caption made of LANG_NEW and the lowercased
		/// LANG_TENDER_GROUP, and true.
		/// </summary>
		public override Vulcan.__Array ContextMenuAIDs
		{
			get
			{
				if (this.lPreventCreatingNewTenderGroups)
					return new Vulcan.__Array(new Vulcan.__Usual[0]);

				return new Vulcan.__Array(new Vulcan.__Usual[]{
					new Vulcan.__Array(new Vulcan.__Usual[]{
						1141,
						Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW") + " " + VulcanRTFuncs.Functions.Lower(Torvoza.Galtenix.Language.Language.GetLang("LANG_TENDER_GROUP")),
						true
					})
				});
			}
		}

		public override string TypeText
		{
			get
			{
				return Torvoza.Galtenix.Language.Language.GetLang("LANG_PURCHASE");
			}
		}

		public override string StrId
		{
			get
			{
				return "PurchaseItem";
			}
		}

		public override LevelItemFactory Factory
		{
			get
			{
				return new PurchaseItemFactory();
			}
		}

		public override string Label
		{
			get
			{
				return oProject.Name;
			}
		}

		/// <summary>
		/// Nothing is loaded for the root; Load succeeds without reading the query.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		{
			return true;
		}

		/// <summary>
		/// The root has no row of its own, so Save always reports false.
		/// </summary>
		public override bool Save()
		{
			return false;
		}

		public override int TreeImageIndex
		{
			get
			{
				return 1;
			}
		}
	}

	public class PurchaseItemFactory : LevelItemFactory
	{
		public PurchaseItemFactory()
		{
		}

		/// <summary>
		/// Creates a tender group under oParent after asking the user for a number and a name.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oParent", "oProject", "nType" })]
		public override LevelItem CreateChild(params Vulcan.__Usual[] aArgs)
		{
			Vulcan.__Usual oParent = default(Vulcan.__Usual);
			Vulcan.__Usual oProject = default(Vulcan.__Usual);
			Vulcan.__Usual nType = default(Vulcan.__Usual);

			// Up to three positional arguments are unpacked; any that are missing stay NIL.
			if (aArgs != null && aArgs.Length > 0) {
				oParent = aArgs[0];
				if (aArgs.Length > 1) {
					oProject = aArgs[1];
					if (aArgs.Length > 2)
						nType = aArgs[2];
				}
			}

			TenderGroup oGroup = null;
			string cNo = "";
			string cName = "";
			bool lAsk = true;

			// The dialog is shown again only when the number is left empty; continue skips the
			// line that ends the loop. It is prefilled with the last entered values, so the user
			// keeps their input after the error.
			while (lAsk) {
				_DialogWindow oDialog = new _DialogWindow(new Vulcan.__Usual[]{
					VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oProject), "ShellWindow"),
					2,
					Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD_LEVEL"),
					new Vulcan.__Array(new Vulcan.__Usual[]{
						Torvoza.Galtenix.Language.Language.GetLang("LANG_NUMBER"),
						Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME")
					}),
					new Vulcan.__Array(new Vulcan.__Usual[]{ "C", "C" }),
					new Vulcan.__Array(new Vulcan.__Usual[]{ cNo, cName }),
					Vulcan.__Usual._NIL,
					new Vulcan.__Array(new Vulcan.__Usual[]{ 50, 120 }),
					new Vulcan.__Array(new Vulcan.__Usual[]{ 100, 100 })
				});

				oDialog.Show();

				// Any result other than 1 returns null without creating a group.
				if (oDialog.Result == 1) {
					Vulcan.__Array aValues = oDialog.Values;

					cNo = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(aValues.__GetElement(0)));
					cName = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(aValues.__GetElement(1)));

					if (VulcanRTFuncs.Functions.Empty(cNo)) {
						new Vulcan.VO.ErrorBox(new Vulcan.__Usual[]{
							Vulcan.__Usual._NIL,
							Torvoza.Galtenix.Language.Language.GetLang("LANG_YOU_MUST_ENTER_NUMBER")
						}).Show();
						continue;
					}

					oGroup = new TenderGroup(new Vulcan.__Usual[]{ 0, cName, oProject });
					oGroup.Type = (int)nType;
					oGroup.No = cNo;
					oGroup.Parent = (LevelItem)Vulcan.__Usual.ToObject(oParent);
					// A group made at the root (the purchase item) is top level: its negative nParentID stores a NULL parent.
					if (VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(oParent), "PURCHASEITEM"))
						oGroup.ParentID = -1;

					// When the save fails, null is returned. A type-2 group created under a tender
					// group that is itself type 2 makes that parent call MakeMainGroup.
					if (!oGroup.Save()) {
						oGroup = null;
					} else if (nType == 2 && VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(oParent), "TENDERGROUP")) {
						TenderGroup oParentGroup = (TenderGroup)Vulcan.__Usual.ToObject(oParent);

						if (oParentGroup.Type == 2)
							oParentGroup.MakeMainGroup();
					}
				} else {
					oGroup = null;
				}

				lAsk = false;
			}

			// Returns the saved group, or null after cancel or a failed save.
			return oGroup;
		}
	}
}
