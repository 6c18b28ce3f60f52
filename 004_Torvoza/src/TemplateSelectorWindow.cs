/*
 * Provides a list of template records (StandardRoom objects marked with a TemplateType) that sits
 * inside a TemplateWindow, with code and name columns. Adding creates and saves a new template
 * room. Copying asks for a count and then runs the database function copy_standard_room once per
 * copy. When a selection change leaves the list empty, the owner's ChangeRoom receives NIL, so the
 * owner can clear its editor pane.
 */
using System.Windows;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language;

public abstract class TemplateSelectorWindow : AbstractStandardRoomSelectorWindow
{
    protected TemplateWindow oTemplateWin;

    public virtual void AddMenuCommand()
    {
        // Id 0 creates a new record; it is added to the list only if Save succeeds.
        StandardRoom oRoom = new StandardRoom(0, this.oProject);
        oRoom.TemplateType = this.TemplateType;
        if (oRoom.Save())
            this.Add(oRoom);
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] nil)
    {
        __Usual RetVal;

        RetVal = __Usual._NIL;
        return RetVal;
    }

	public TemplateSelectorWindow(TemplateWindow oOwner, Project oProject) : base(oOwner, new __Usual(oProject), "")
	{
		this.oTemplateWin = oOwner;
		DBRecordListWindowProperties oProperties = new DBRecordListWindowProperties();
		oProperties.lEnableDelete = true;
		this.SetProperties(oProperties);
		this.AddSimpleColumn(Language.Language.GetLang("LANG_CODE"), new __Symbol("ROOMFUNCTIONNUMBER"), 10, "C", 1);
		this.AddSimpleColumn(Language.Language.GetLang("LANG_NAME"), new __Symbol("NAME"), 16, "C", 1);
		// The list view is built only after both columns are added.
		this.BuildListView();
		return;
	}

	[ClipperCallingConvention(new string[] { })]
	public override __Usual ListViewSelectionChanged(params __Usual[] nil)
	{
		base.ListViewSelectionChanged();
		// Only an empty list triggers the notification; otherwise the base handling alone reacts
		// to the change.
		if (Functions.ALen(this.Items) == 0U)
		{
			Functions.__InternalSend(this.Owner, "ChangeRoom", __Usual._NIL);
		}
		return __Usual._NIL;
	}

    protected virtual void CopyTemplate(int nTemplateId, string cTemplateName)
	{
        // An id of 0 is treated as no template.
        if (Functions.Empty(nTemplateId))
            return;

		int i;
        // The dialog has a single integer field labelled with the count text, defaulting to "1".
        DynamicGUIDialog oCopyDialog = new DynamicGUIDialog(this, 1, Language.Language.GetLang("LANG_COPY_TEMPLATE"),
                                    new __Array(new __Usual[] { Language.Language.GetLang("LANG_COUNT") }), new __Array(new __Usual[] { "I" }),
                                    new __Array(new __Usual[] { "1" }));
        oCopyDialog.Show(3);
        // Only a dialog result of 1 starts copying.
        if (oCopyDialog.Result == 1)
        {
            int nTimes = (int)oCopyDialog.Values.__GetElement(0);
			
			// Example: nTimes 3 and the second copy fails, so the message reports i - 1 = 1 of 3
			// done and the loop stops. A count of 0 runs no copies but still refreshes.
			for (i = 1; i <= nTimes; i++)
			{
                if (!this.CopyTemplate(nTemplateId))
				{
					if (nTimes == 1)
						System.Windows.MessageBox.Show(string.Format(Language.Language.GetLang("LANG_COPY_TEMPLATE_FAILED"), cTemplateName), Language.Language.GetLang("LANG_COPY_TEMPLATE"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
					else
						System.Windows.MessageBox.Show(string.Format(Language.Language.GetLang("LANG_COPY_MULTIPLE_TEMPLATE_FAILED"), cTemplateName, i - 1, nTimes), Language.Language.GetLang("LANG_COPY_TEMPLATE"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
					break;
				}
			}
			// Refreshes even after a failure so copies made before it appear.
			this.RefreshListView();
		}
    }

    /// <summary>
    /// copies a template
    /// </summary>
    /// <param name="nTemplateID"></param>
    /// <returns>true if successful, false otherwise</returns>
    private bool CopyTemplate(int nTemplateID)
    {
        if (Functions.Empty(nTemplateID))
            return false;
        // Each copy is one query; the result is the query's Success flag, taken before the query
        // is closed.
        SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT copy_standard_room(?)", new __Array(new __Usual[] { nTemplateID }), false);
        bool success = oQuery.Success;
        oQuery.Close();
        return success;
    }
}
