using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Dialogs;

public class ExistingArticleTabWindow : DBItemTabInListWindow
{
	protected ExistingEquipmentDetailDialog oDetailWin;

	protected PictureAndDocumentsTabPage oPicWin;

	// The detail page and the pictures and documents page of the equipment.
	public ExistingArticleTabWindow(Vulcan.VO.Window oOwner, Project oProject, ListWindowCommon oListWindow) : base(new Vulcan.__Usual(oOwner), new Vulcan.__Usual(oProject), new Vulcan.__Usual(oListWindow))
	{
		oDetailWin = new ExistingEquipmentDetailDialog(new Vulcan.__Usual(this), new Vulcan.__Usual(oProject));
		oDetailWin.ListWindow = oListWindow;
		oTabControl.AppendTab(new Vulcan.__Symbol("DETAIL"), Language.GetLang("LANG_EXISTING_EQUIPMENT"), new Vulcan.__Usual(oDetailWin));
		oPicWin = new PictureAndDocumentsTabPage(this, oProject);
		oTabControl.AppendTab(new Vulcan.__Symbol("PICTURES"), Language.GetLang("LANG_PICTURES_AND_DOCUMENTS"), new Vulcan.__Usual(oPicWin));
	}

	// Load(oItem, lForceReload): the equipment into both pages.
	public override bool Load(params Vulcan.__Usual[] a)
	{
		if (!base.Load(a))
			return false;
		oDetailWin.Load((ExistingArticle)oItem, true);
		oPicWin.Item = oItem;
		return true;
	}

	// The detail page writes the equipment; the other pages follow.
	public override bool Save(params Vulcan.__Usual[] a)
	{
		return oDetailWin.Save() && base.Save();
	}

	public override bool ForceChanged
	{
		// Forcing a change marks the detail dialog, which is what decides whether changes get
		// saved.
		set
		{
			oDetailWin.HasChanged = value;
		}
	}
}
