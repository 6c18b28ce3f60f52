/*
 * Builds the new-occurrence dialog on the default dialog resource. It holds a read-only room field
 * with a Choose button, then a DynamicGUIDrawer block with the offered article chooser, a New
 * button, the quantity rows each kind adds through AddQuantityElements and the owner combo box,
 * then OK and Cancel. Buttons are wired by symbol, so a click goes to the dialog method of that
 * name.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix
{
    /// <summary>
    /// The lost constructor of NewPurchaseOccurrenceDialog (its kinds NewAgreementOccurrenceDialog and
    /// NewAdditionOrderOccurrenceDialog): the room (its function number, chosen with ChooseRoom), the
    /// offered article (chosen from the offer with ChooseOfferedArticle or made with NewOfferedArticle;
    /// oOfferedArticle preselects it), the kind's quantity elements (AddQuantityElements), the owner,
    /// OK (#OK → Ok) and Cancel. (oOwner, oProject, oItem: the agreement or order, oOfferedArticle)
    /// </summary>
    public partial class NewPurchaseOccurrenceDialog
    {
        public NewPurchaseOccurrenceDialog(Window oOwner, Project oProject, LevelItem oItem, OfferedArticle oOfferedArticle)
            : base(new __Usual(oOwner), "IDD_DEFDLG", true)
        {
            this.oProject = oProject;
            this.oItem = oItem;
            Caption = Language.Language.GetLang("LANG_NEW") + " - " + ((DBRecord)oItem).Name;
            Size = new Dimension(new __Usual[] { 460, 300 });
            // Size is set first so CanvasArea already reflects 460 by 300 when the height is read.
            // The y values count up from the bottom of the canvas, so nHeight - 30 is the top row.
            int nHeight = (int)CanvasArea.Height;

            new FixedText(new __Usual[] { this, 100, new Point(new __Usual[] { 10, nHeight - 30 }), new Dimension(new __Usual[] { 120, 20 }), Language.Language.GetLang("LANG_ROOM") + ":" }).Show();
            oRoomFuncNoSLE = new SingleLineEdit(new __Usual[] { this, 101, new Point(new __Usual[] { 135, nHeight - 30 }), new Dimension(new __Usual[] { 200, 20 }) });
            // The room field is display only and changes through the Choose button.
            oRoomFuncNoSLE.ReadOnly = true;
            oRoomFuncNoSLE.Show();
            PushButton oRoomButton = new PushButton(new __Usual[] { this, 102, new Point(new __Usual[] { 345, nHeight - 30 }), new Dimension(new __Usual[] { 80, 22 }), Language.Language.GetLang("LANG_CHOOSE") });
            oRoomButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("CHOOSEROOM"), Language.Language.GetLang("LANG_CHOOSE") });
            oRoomButton.Show();

            DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
            oOAContainer = new GUIElementDBItemContainer();
            // The chooser is a button whose caption is bound read-only to the held offered
            // article's TenderArticleNumber. Clicking it calls ChooseOfferedArticle.
            oDrawer.Add(new __Usual[] { Language.Language.GetLang("LANG_OFFERED_ARTICLE"), oOAContainer.bindOnlyRead(new GUIElementButton("ChooseOfferedArticle", 0, "", __Usual._NIL, new Dimension(200, 20)), new __Symbol("TEXTVALUE"), new __Symbol("TENDERARTICLENUMBER")) });
            oDrawer.Add(new __Usual[] { "", new __Usual(new GUIElementButton("NewOfferedArticle", 0, Language.Language.GetLang("LANG_NEW"))) });
            // The drawer lays rows out in the order added, so the kind's quantity rows land
            // between the New button and the owner.
            AddQuantityElements(oDrawer);
            oGEOwner = new GUIElementComboBox(oProject.ArticleOwner, 5, new Dimension(200, 20));
            oDrawer.Add(new __Usual[] { Language.Language.GetLang("LANG_OWNER"), new __Usual(oGEOwner) });
            // Drawing starts 30 below the room row.
            oDrawer.Draw(this, new Point(10, nHeight - 60));
            // Preselection comes after Draw so the chooser's caption can show the given article. A
            // null article leaves it empty.
            if (oOfferedArticle != null)
                oOAContainer.Item = oOfferedArticle;

            // OK and Cancel are 80 wide with 10 between them at the bottom right. With a canvas
            // 450 wide, OK spans 270 to 350 and Cancel 360 to 440.
            PushButton oOK = new PushButton(new __Usual[] { this, -1, new Point((int)CanvasArea.Width - 180, 10), new Dimension(80, 22) });
            oOK.HyperLabel = new HyperLabel(new __Symbol("OK"), Language.Language.GetLang("LANG_OK"));
            oOK.Show();
            PushButton oCancel = new PushButton(new __Usual[] { this, -1, new Point((int)CanvasArea.Width - 90, 10), new Dimension(80, 22) });
            oCancel.HyperLabel = new HyperLabel(new __Symbol("CANCEL"), Language.Language.GetLang("LANG_CANCEL"));
            oCancel.Show();
        }
    }
}
