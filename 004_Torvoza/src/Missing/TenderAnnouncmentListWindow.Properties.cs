using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;
using Functions = VulcanRTFuncs.Functions;

namespace galteNix
{
    /// <summary>
    /// The lost Properties of TenderAnnouncmentListWindow (its Add, DoOpen and PropertiesMenuCommand call it), as
    /// the other list windows have theirs (IndividualWindow.Properties): the announcement's date, announcer (an
    /// editable combo of the known announcers) and reference in a dialog; OK saves it and returns it (its row written
    /// again when it is listed), Cancel returns null. Without an item it takes the selected row.
    /// </summary>
    public partial class TenderAnnouncmentListWindow
    {
        public override DBRecord Properties(DBRecord oItem)
        {
            if (oItem == null)
                oItem = GetSelectedDBRecord();
            TenderAnnouncement oAnnouncement = oItem as TenderAnnouncement;
            if (oAnnouncement == null)
                return null;
            bool lNew = oAnnouncement.IsNew;
            DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
            GUIElement oDate = new GUIElementDateTimePicker();
            if (!Functions.Empty(oAnnouncement.AnnouncementDate))
                oDate.DefaultVal = oAnnouncement.AnnouncementDate;
            oDrawer.Add(Language.GetLang("LANG_DATE") + ":", oDate);
            GUIElement oAnnouncer = new GUIElementComboBox(oAnnouncement.Announcers, 6);
            oAnnouncer.DefaultVal = oAnnouncement.Announcer;
            oDrawer.Add(Language.GetLang("LANG_NAME") + ":", oAnnouncer);
            GUIElement oReference = new GUIElementText(new Dimension(200, 20));
            oReference.DefaultVal = oAnnouncement.Reference;
            oDrawer.Add(Language.GetLang("LANG_REFERENCE") + ":", oReference);
            DynamicGUIDialog oDlg = new DynamicGUIDialog(this, 1, Language.GetLang(lNew ? "LANG_ADD" : "LANG_EDIT"), new __Usual(oDrawer));
            if (oProject.User.TenderRights > 1)
                oDlg.SetReadOnly(true);
            oDlg.Show();
            if (oDlg.Result != 1)
                return null;
            __Array aValues = oDlg.Values;
            oAnnouncement.AnnouncementDate = (__VODate)aValues.__GetElement(0);
            oAnnouncement.Announcer = Functions.AsString(aValues.__GetElement(1));
            oAnnouncement.Reference = Functions.AsString(aValues.__GetElement(2));
            if (!oAnnouncement.Save())
                return null;
            if (!lNew)
                this._UpdateItem(oAnnouncement, new __Symbol("UPDATE"));
            return oAnnouncement;
        }
    }
}
