using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Dialogs;

public class ExistingArticleSpesificationWindow : Torvoza.Galtenix.ProjectLibrary.DynamicTabWindow
{
	protected ExistingEquipmentDetailDialog oExistingEquipmentDetailDialog;

	// The equipment's own specification (table existing_article_data) over the article window cache.
	public ExistingArticleSpesificationWindow(Vulcan.VO.Window oOwner, Project oProject, ListWindowCommon oListWindow, ExistingEquipmentDetailDialog oDetailDialog) : base(new Vulcan.__Usual(oOwner), new Vulcan.__Usual(oProject))
	{
		oExistingEquipmentDetailDialog = oDetailDialog;
		oFieldDataManager = new ExistingArticleFieldDataManager(oProject);
		oWindowCache = oProject.ArticleTypeWindowCache;
		if (oListWindow != null)
			ListWindow = oListWindow;
		DrawDynamicTabDialog();
	}

	/// <summary>
	/// This metod is called when the user wants to close the window
	/// </summary>
	/// <param name="a"> The event </param>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
	public override Vulcan.__Usual Close(params Vulcan.__Usual[] a)
	{
		Vulcan.__Usual result, oEvent = default(Vulcan.__Usual);
		// The event is optional; with no arguments base.Close receives an empty value.
		if (a != null && a.Length > 0) oEvent = a[0];
		// The detail dialog is told the specification window is closing before base.Close runs, so
		// it can update its status while this window still exists.
		if (oExistingEquipmentDetailDialog != null)
		{
			oExistingEquipmentDetailDialog.LoadExistingArticleSpecStatus(false);
		}
		result = base.Close(oEvent);
		return result;
	}

	/// <summary>
	/// This metod is called to load an item
	/// </summary>
	/// <param name="oItem"> The item to load </param>
	/// <param name="lSavingFirst"> Save the current item first </param>
	/// <param name="lForceReload"> Force reload even if the item is the same </param>
	public override bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lSavingFirst, bool lForceReload)
	{
		bool result;
		result = base.Load(oItem, lSavingFirst, lForceReload);
		// Element marking is switched on after every load, including one the base refused, so a
		// reload never leaves it off.
		oTabDialog.MarkElements = true;
		return result;
	}
}
