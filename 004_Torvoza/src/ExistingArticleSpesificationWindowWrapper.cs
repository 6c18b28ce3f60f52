using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

public class ExistingArticleSpesificationWindowWrapper : ResizableDialog
{
	protected ExistingArticleSpesificationWindow oWin;

	// The specification window over OK / Cancel.
	public ExistingArticleSpesificationWindowWrapper(Vulcan.VO.Window oOwner, Project oProject, ListWindowCommon oListWindow, Torvoza.Galtenix.Dialogs.ExistingEquipmentDetailDialog oDetailDialog) : base(new Vulcan.__Usual(oOwner), "IDD_DEFDLG", true)
	{
		Size = new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 800, 600 });
		oWin = new ExistingArticleSpesificationWindow(this, oProject, oListWindow, oDetailDialog);
		oWin.Origin = new Vulcan.VO.Point(new Vulcan.__Usual[] { 0, 40 });
		oWin.Size = new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 800, 520 });
		oWin.Show();
		new OKCancelButtonDrawer(this, Vulcan.__Usual._NIL, (int)CanvasArea.Width, 8);
	}

	/// <summary>
	/// Metod called when window is closed
	/// </summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual Vulcan.__Usual Cancel(params Vulcan.__Usual[] a)
	{
		// Closing without OK ends the dialog with 0 and saves nothing.
		EndDialog(0);
		return Vulcan.__Usual._NIL;
	}

	/// <summary>
	/// Metod called when user presses OK
	/// </summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual Vulcan.__Usual OK(params Vulcan.__Usual[] a)
	{
		// Saving happens before EndDialog so the result 1 always follows a completed save call.
		oWin.Save();
		EndDialog(1);
		return Vulcan.__Usual._NIL;
	}

	/// <summary>
	/// Load an item into the window
	/// </summary>
	/// <param name="oItem"> The item to load </param>
	/// <param name="lSavingFirst"> Save the current item first </param>
	/// <param name="lForceReload"> Force reload even if the item is the same </param>
	public virtual bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lSavingFirst, bool lForceReload)
	{
		bool result;
		ExistingArticle oWinItem = (ExistingArticle) oItem;
		// The caption reads "existing equipment: name - model (article number - article name)";
		// the model part and its dash are left out when the model is empty. This needs an article
		// to be set, or it fails before the window is loaded.
		Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_EXISTING_EQUIPMENT") + ": " + oWinItem.Name +
			(!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oWinItem.Model) ? " - " + oWinItem.Model : "") + " (" + oWinItem.Article.ArticleNumber +
			" - " + oWinItem.Article.Name + ")";
		result = oWin.Load(oItem, lSavingFirst, lForceReload);
		return result;
	}
}
