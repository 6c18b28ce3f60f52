/*
 * Shows the rows of an agreement, taken from oItem as an Agreement, where each row is an
 * AgreementOccurrenceAccumulated and most columns come from its OfferedArticle. The constructor
 * fills four parallel column arrays, builds the list view and attaches a context menu, whose
 * commands MenuInit then enables or disables by selection and lock state. An update that arrives
 * for an offered article is mapped to the row holding it before the base class handles it. Adding
 * occurrences runs a chooser dialog, saves each chosen occurrence under a progress bar, then
 * force-reloads the list.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Library;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Modules.Purchase {

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class AgreementArticleAggregatedOccurrenceWindow : PurchaseArticleOccurrenceWindow {

		/// <summary>
		/// Swaps an incoming OFFEREDARTICLE for the row whose OfferedArticle equals it (compared
		/// with ==), so the base update works on the list's own record type; other records pass
		/// straight through.
		/// </summary>
		public override void _UpdateItem(DBRecord oItem, __Symbol sAction) {
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oItem), "OFFEREDARTICLE")) {

				AgreementOccurrenceAccumulated oAgreementOccurrenceAccumulated = null;
				// Declared outside the loop because its final value is the match test: it only
				// exceeds ALen when no row matched, e.g. with 3 rows and no match the loop ends at
				// i = 4.
				uint i;
				for (i = 1; i <= aItems.ALen(); i++) {
					// The loop counts from 1 but __GetElement is zero-based, hence the i - 1.
					oAgreementOccurrenceAccumulated = (AgreementOccurrenceAccumulated)__Usual.ToObject(aItems.__GetElement(((int) i) - 1));
					if (oAgreementOccurrenceAccumulated.OfferedArticle == oItem) {
						break;
					}
				}
				// This also covers an empty list, where the loop never runs and i = 1 > 0; the
				// update is dropped and the base method is not called.
				if (i > aItems.ALen()) {
					global::Library.Functions.DebugOutput("Offered article not found");
					return;
				}
				oItem = oAgreementOccurrenceAccumulated;
			}
			base._UpdateItem(oItem, sAction);
		}

		[ClipperCallingConvention(new string[] { })]
		public override void AddMenuCommand(params __Usual[] a) {
            // The dialog gets this window, the project and the current agreement in oItem.
            AgreementChooseOccurrencesDialog oDialog = new AgreementChooseOccurrencesDialog(this, oProject, oItem);
            oDialog.Show(3);
            // The pointer set here is replaced at the end of the method whatever the dialog
            // result.
            Pointer = new Pointer(5);

			// Only result 1 goes on to save; any other result saves nothing and reloads nothing.
			if(oDialog.Result == 1) {
				__Array aOccurrences = oDialog.Occurrences;
				uint uiCount = aOccurrences.ALen();
				
				var oProgress = new ProgressBarDialog(this);
				// The range starts at 0 so that setting Position to i after each save ends exactly
				// at the upper bound, e.g. 4 occurrences step through 1, 2, 3, 4.
				oProgress.Range = new Range(0, uiCount);
				oProgress.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_ADDING");
				oProgress.Show(3);
				VulcanVOGUIClasses.Functions.ApplicationExec(1);

				for (var i = (uint) 1; i <= uiCount; i++) {
					// Each chosen element is cast to AgreementOccurrenceAccumulatedToInclude; its
					// Item, read as a DBRecord, supplies the name shown in the progress text
					// before it is saved.
					var oOccurrence = (AgreementOccurrenceAccumulatedToInclude) __Usual.ToObject(aOccurrences.__GetElement((int) i - 1));
					((ProgressDialog) oProgress).AppendProgress(((DBRecord)((Occurrence)oOccurrence).Item).Name);
					oOccurrence.Save();
					oProgress.Position = i;
				}
				
				// The forced reload comes after every save so the new occurrences appear, and only
				// then is the progress dialog closed.
				Load(oItem, true);
                oProgress.EndDialog(1);
			}
			Pointer = new Pointer(6);
		}

        [ClipperCallingConvention(new string[] { })]
        public override void Delete(params __Usual[] a) {
            // A locked agreement only gets an information box and nothing is deleted.
            Agreement oAgreement = (Agreement)oItem;
            if (oAgreement.Locked) {
                global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Language.Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
            }
            else {
                base.Delete();
            }
        }

        /// <summary>
        /// Opens the offered article behind a row rather than the occurrence itself; an empty
        /// argument falls back to the selected row, and with no selection nothing happens.
        /// </summary>
        public override void DoOpen(DBRecord oItem) {
            if (VulcanRTFuncs.Functions.Empty(oItem)) {
                oItem = GetSelectedDBRecord();
                if (VulcanRTFuncs.Functions.Empty(oItem)) {
                    return;
                }
            }

            AgreementOccurrenceAccumulated oAgreementOccurrence = (AgreementOccurrenceAccumulated) oItem;

            OfferedArticleDetailViewWindow oItemView;
            oItemView = new OfferedArticleDetailViewWindow(oProject.ShellWindow, oProject, oAgreementOccurrence.OfferedArticle);
            // Gives the detail window a reference back to this list window.
            oItemView.ListWindow = this;
            oItemView.Show();
        }

		[ClipperCallingConvention(new string[] { })]
		public virtual void AddOccurrence(params __Usual[] a) {
            // The chosen offered article of the selected row, if any, is passed on so the
            // new-occurrence dialog can start from it; with no selection null is passed.
            Agreement oAgreement = (Agreement)oItem;

            var oSelectedOccurrence = (AgreementOccurrenceAccumulated)GetSelectedDBRecord();

            OfferedArticle oOfferedArticle;
            if (!VulcanRTFuncs.Functions.Empty(oSelectedOccurrence)) {
                oOfferedArticle = oSelectedOccurrence.OfferedArticle;
            } else {
                oOfferedArticle = null;
            }

            NewAgreementOccurrenceDialog oDialog = new NewAgreementOccurrenceDialog(this, oProject, oAgreement, oOfferedArticle);
            oDialog.Show(3);

            // The list is refreshed only when the dialog returns 1.
            if (oDialog.Result == 1) {
                Refresh();
            }            
		}

        [ClipperCallingConvention(new string[] { })]
        public virtual void DoOpenMenuCommand(params __Usual[] a) {
            // Passing null makes DoOpen use the selected row.
            DoOpen(null);
        }

		[ClipperCallingConvention(new string[] { })]
		public virtual void OpenOfferedArticleSpesification(params __Usual[] a) {
			DBRecord oItem = (DBRecord) this.GetSelectedDBRecord();
			// With no selected row this command does nothing.
			if (!VulcanRTFuncs.Functions.Empty(oItem)) {
				AgreementOccurrenceAccumulated oCurrentOccurrence = (AgreementOccurrenceAccumulated)oItem;
				var oWindow = new OfferedArticleSpesificationWindow(oProject.ShellWindow, oProject, this);
				oWindow.Load(oCurrentOccurrence.OfferedArticle, false, true);
				oWindow.Show();
			}
		}

		/// <summary>
		/// The two middle base arguments are NIL; the list type is passed on unchanged.
		/// </summary>
		public AgreementArticleAggregatedOccurrenceWindow(__Usual oOwner, __Usual oProject, EquipmentListType oListType) : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, oListType) {
			// Fourteen columns: the three quantity fields are plain names, and the other eleven
			// entries pair the OFFEREDARTICLE symbol with a field name; this array, the headings,
			// the widths and the types must stay the same length and order.
			this.aListViewColumFields = new __Array(new __Usual[] {
				new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticleNumber" }),
				new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticleName" }),
				new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticleBimId" }),
				new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "ModelNo" }),
				new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "Fabricate" }),
				new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "ModelName" }),
				new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "Name" }),
				"Quantity",
				"QuantityOption",
				"QuantityOrder",
				new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "CurrencyCalculatedPrice" }),
				new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticlePrice" }),
				new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "BudgetGroup" }),
				new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "Responsibility" })
			});


			// The unit price heading carries the project's default currency, e.g. EUR gives the
			// unit price text followed by "(EUR):".
			this.aListViewColumNames = new __Array(new __Usual[] {
				Language.Language.GetLang("LANG_ARTICLE_NO") + ":",
				Language.Language.GetLang("LANG_NAME") + ":",
				Language.Language.GetLang("LANG_BIM_ID") + ":",
				Language.Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":",
				Language.Language.GetLang("LANG_MANUFACTURE") + ":",
				Language.Language.GetLang("LANG_MODEL") + ":",
				Language.Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":",
				Language.Language.GetLang("LANG_QUANTITY") + ":",
				Language.Language.GetLang("LANG_QUANTITY_OPTION") + ":",
				Language.Language.GetLang("LANG_ORDER") + ":",
				Language.Language.GetLang("LANG_UNIT_PRICE") + "(" + this.oProject.AppData.DefaultCurrency + "):",
				Language.Language.GetLang("LANG_BUDGET_PRICE") + ":",
				Language.Language.GetLang("LANG_BUDGETGROUP") + ":",
				Language.Language.GetLang("LANG_RESPONSIBILITY") + ":"
			});


			this.aListViewColumWidth = new __Array(new __Usual[] { 10, 20, 10, 8, 10, 8, 8, 8, 8, 8, 11, 8, 8, 8 });
			// The three quantity columns are typed "I" and the two price columns "Price"; the rest
			// are empty.
			this.aListViewColumType = new __Array(new __Usual[] { "", "", "", "", "", "", "", "I", "I", "I", "Price", "Price", "", "" });

			// Must run after all four column arrays above are assigned.
			this.BuildListView();
			var oMenu = new ContextMenu(__Usual._NIL, this.oProject, 4, 3);
			// The added item, bound to DOOPENMENUCOMMAND, is made the menu default.
			oMenu.SetDefault((uint) oMenu.AddItem(Language.Language.GetLang("LANG_OPEN_OFFERED_ARTICLE"), new __Symbol("DOOPENMENUCOMMAND"), 3, true));
			oMenu.AddAID(1283);
			// Items 1151, 1204 and 1206 added here are the ones MenuInit switches on and off.
			oMenu.AddAID(1204);
			oMenu.AddAID(1151);
			oMenu.AddAID(1206);
			oMenu.AddAID(1090);
			this.oListView.ContextMenu = oMenu;
        }

        /// <summary>
        /// Describes a row through its offered article: the text is the TenderArticleNumber and the
        /// record attached is the OfferedArticle, not the occurrence.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
        public override __Usual GetListItemDesc(params __Usual[] a) {
            __Usual u, oItem = default(__Usual), cDefaultName = default(__Usual);
            if (a != null && a.Length > 0) {
                oItem = a[0];
                if (a.Length > 1) {
                    cDefaultName = a[1];
                }
            }		
			AgreementOccurrenceAccumulated oOccurrence = (AgreementOccurrenceAccumulated)__Usual.ToObject(oItem);
            OfferedArticle oppArticle = (OfferedArticle)oOccurrence.OfferedArticle;
            u = new __Usual(new DBRecordListItemDesc(oppArticle.TenderArticleNumber, oppArticle));
            return u;
        }

        /// <summary>
        /// Item 1151 is enabled only while at least one row is selected; 1204 and 1206 are disabled
        /// when the agreement is locked and enabled otherwise, including when there is no
        /// agreement. Always returns NIL.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oMenuInitEvent" })]
        public override __Usual MenuInit(params __Usual[] a) {
            __Usual u, oMenuInitEvent = default(__Usual);
            if (a != null && a.Length > 0) {
                oMenuInitEvent = a[0];
            }
            // Reads the Menu instance variable from the event object and changes nothing if either
            // is empty.
            if (!VulcanRTFuncs.Functions.Empty(oMenuInitEvent)) {
                Menu oMenu = (Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"));
                if (!VulcanRTFuncs.Functions.Empty(oMenu)) {
                    if (SelectedCount > 0) {
                        oMenu.EnableItem(1151);
                    } else {
                        oMenu.DisableItem(1151);
                    }
                    Agreement oAgreement = (Agreement)oItem;
                    if (!VulcanRTFuncs.Functions.Empty(oAgreement) && oAgreement.Locked) {
                        oMenu.DisableItem(1204);
                        oMenu.DisableItem(1206);
                    } else {
                        oMenu.EnableItem(1204);
                        oMenu.EnableItem(1206);
                    }
                }
            }
            u = __Usual._NIL;
            return u;
        }

        /// <summary>
        /// Runs report 48 for this agreement; an agreement with ID 17 gives the parameter string
        /// "&amp;agreement-occurrence=true&amp;agreement-selection=17".
        /// </summary>
        public virtual void PrintReport() {
            var oReportManager = (JrxmlReportManager)oProject.ReportManager;
            oReportManager.RunReport(48, "&agreement-occurrence=true&agreement-selection=" + VulcanRTFuncs.Functions.AsString(((DBRecord)oItem).ID));
        }
    }
}
