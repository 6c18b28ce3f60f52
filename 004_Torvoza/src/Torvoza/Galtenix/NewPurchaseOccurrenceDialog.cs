/*
 * Base dialog for recording a purchase occurrence: the user picks a room and an offered article,
 * which is either chosen from the current offer or created on the spot, and ValidateData checks
 * that both are present. Ok, Offer and AddQuantityElements only show an error here, so a subclass
 * has to replace them. NewOfferedArticle and ChooseOfferedArticle both depend on the subclass's
 * Offer. The chosen room is kept as an id plus a text field, and the offered article is kept as
 * the Item of oOAContainer.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using VulcanRTFuncs;

using Library;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;


namespace Torvoza.Galtenix
{
    public partial class NewPurchaseOccurrenceDialog : DialogWindow
    {
        protected Project oProject;
        /// <summary>
        /// Id of the chosen room; 0 means none, which ValidateData rejects.
        /// </summary>
        protected int nRoomId;
        /// <summary>
        /// Displays the chosen room's function number.
        /// </summary>
        protected SingleLineEdit oRoomFuncNoSLE;
        
        protected LevelItem oItem;
        /// <summary>
        /// Holds the chosen or newly created offered article as its Item.
        /// </summary>
        protected GUIElementDBItemContainer oOAContainer;
        protected GUIElementNumeric oGEQuantity;
        protected GUIElementComboBox oGEOwner;
        
        protected PurchaseOccurrence oNewOccurrence;

        public virtual void AddQuantityElements(DynamicGUIDrawer oDrawer)
        {
            // Reaching this base version shows an error, so a subclass must supply the quantity
            // controls.
            global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), "NewPurchaseOccurrenceDialog:AddQuantityElements() must be overwritten", this); 
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void Cancel(params __Usual[] a)
        {
            this.EndDialog(new __Usual(0));
            return;
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void ChooseRoom(params __Usual[] a)
        {
            RoomChooseDialog oDlg = new RoomChooseDialog(this, this.oProject, false);
            this.Pointer = new Pointer(new __Usual(6));
            oDlg.Show(new __Usual(3));
            this.Pointer = new Pointer(new __Usual(5));
            // Only a confirmed choice with a non-empty room updates the id and the displayed
            // number, and it updates both together.
            if (oDlg.Result == new __Usual(1))
            {
                Room oRoom = (Room) oDlg.ChoosenItem;
                if (!VulcanRTFuncs.Functions.Empty(new __Usual(oRoom)))
                {
                    this.nRoomId = ((DBRecord) oRoom).ID;
                    this.oRoomFuncNoSLE.TextValue = ((AbstractRoom) oRoom).RoomFunctionNumber;
                }
            }
            this.Pointer = new Pointer(new __Usual(6));
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void ChooseOfferedArticle(params __Usual[] a)
        {
            // The chooser lists the articles of this.Offer, which comes from the subclass.
            OfferedArticleChooseDialog oDlg = new OfferedArticleChooseDialog(new __Usual(this), new __Usual(this.oProject), new __Usual(this.Offer));
            oDlg.Show(new __Usual(3));
            if (oDlg.Result == new __Usual(1))
            {
                OfferedArticle oOA = (OfferedArticle) oDlg.ChoosenOfferedArticle;
                if (!VulcanRTFuncs.Functions.Empty(new __Usual(oOA)))
                {
                    // Replaces any earlier choice; a cancelled or empty choice keeps the earlier
                    // one.
                    this.oOAContainer.Item = (DBRecord) oOA;
                }
            }
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void Ok(params __Usual[] a)
        {
            global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), "NewPurchaseOccurrenceDialog:Ok() must be overwritten", this);
            // The base version closes with result 0 after the error, so nothing is accepted.
            this.EndDialog(new __Usual(0));
            return;
        }

        public virtual Offer Offer
        {
            get
            {
                // Shows an error and returns null unless a subclass overrides it.
                global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), "NewPurchaseOccurrenceDialog:Offer must be overwritten", this);
                Offer oOffer = null;
                return oOffer;
            }
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void NewOfferedArticle(params __Usual[] a)
        {
            // New article with id 0 and no planned article, attached to the current offer;
            // NewOfferedArticleDialog edits this same object.
            OfferedArticle oOfferedArticle = new OfferedArticle(0, this.oProject, this.Offer, (Article) null);

            NewOfferedArticleDialog oNOfferedArticleDialog = new NewOfferedArticleDialog(new __Usual(this), new __Usual(this.oProject),  new __Usual(oOfferedArticle));
            oNOfferedArticleDialog.Show(new __Usual(3));
            if (oNOfferedArticleDialog.Result == new __Usual(1))
            {
                // Result 1 comes from that dialog's OK, which has already saved the form into
                // oOfferedArticle; on cancel the object is dropped.
                this.oOAContainer.Item = (DBRecord) oOfferedArticle;
            }
        }

        public virtual PurchaseOccurrence Occurrence
        {
            get
            {
                PurchaseOccurrence oNewOcc = this.oNewOccurrence;
                return oNewOcc;
            }
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual bool ValidateData(params __Usual[] a)
        {
            bool lRetVal;
            // Empty treats a room id of 0 as missing. The room is checked first, so a call shows
            // at most one message.
            if (VulcanRTFuncs.Functions.Empty(new __Usual(this.nRoomId)))
            {
                global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_YOU_MUST_CHOOSE_A_ROOM"), this);
                lRetVal = false;
            }
            else if (VulcanRTFuncs.Functions.Empty(new __Usual(this.oOAContainer.Item)))
            {
                global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_YOU_MUST_CHOOSE_AN_OFFERED_ARTICLE_OR_NEW"), this);
                lRetVal = false;
            }
            else
            {
                lRetVal = true;
            }
            return lRetVal;
        }
    }
}
