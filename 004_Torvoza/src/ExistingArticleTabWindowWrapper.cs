using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix;

public class ExistingArticleTabWindowWrapper : ResizableDialog
{
	protected ExistingArticleTabWindow oWin;

	// The equipment's tab window over OK / Cancel; a new one (lNew) is saved on OK even unedited.
	public ExistingArticleTabWindowWrapper(Vulcan.VO.Window oOwner, Project oProject, ExistingArticle oExistingArticle, bool lNew) : base(new Vulcan.__Usual(oOwner), "IDD_DEFDLG", true)
	{
		Size = new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 800, 640 });
		Caption = Language.GetLang("LANG_EXISTING_EQUIPMENT");
		oWin = new ExistingArticleTabWindow(this, oProject, null);
		oWin.Origin = new Vulcan.VO.Point(new Vulcan.__Usual[] { 0, 40 });
		oWin.Size = new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 800, 600 });
		oWin.Load(new Vulcan.__Usual(oExistingArticle), true);
		oWin.ForceChanged = lNew;
		oWin.Show();
		new OKCancelButtonDrawer(this, Vulcan.__Usual._NIL, (int)CanvasArea.Width, 8);
	}

	/// <summary>
	/// Metod called when window is closed
	/// </summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual Vulcan.__Usual Cancel(params Vulcan.__Usual[] a)
	{
		EndDialog(0);
		return Vulcan.__Usual._NIL;
	}

	/// <summary>
	/// Metod called when user presses OK
	/// </summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual Vulcan.__Usual OK(params Vulcan.__Usual[] a)
	{
		((DbItemTabWindow)oWin).Save();
		EndDialog(1);
		return Vulcan.__Usual._NIL;
	}

	/// <summary>
	/// This metod asks the user if we should save changes, and alert him about the reminders
	/// </summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] a)
	{
		// Closing defers to the tab window, which handles the save prompt and reminders.
		Vulcan.__Usual result = ((DbItemTabWindow)oWin).QueryClose();
		return result;
	}

	/// <summary>
	/// This metod is called when the save metod is called from other classes, only saves changes to the item
	/// </summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual bool Save(params Vulcan.__Usual[] a)
	{
		bool result = ((DbItemTabWindow)oWin).Save();
		return result;
	}
}
