using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

public class ExistingArticleTabWindowWrapper : ResizableDialog
{
	protected ExistingArticleTabWindow oWin;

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
		// SaveAll is used here so callers outside the dialog save every tab, not just the current
		// one.
		bool result = ((DbItemTabWindow)oWin).SaveAll();
		return result;
	}
}
