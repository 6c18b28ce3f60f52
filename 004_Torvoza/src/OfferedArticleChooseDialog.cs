/*
 * Modal dialog for choosing an offered article from a list window. OK stores the list's selected
 * record and ends the dialog with 1, Cancel ends it with 0, and ChoosenOfferedArticle returns what
 * OK stored.
 */
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

public partial class OfferedArticleChooseDialog : Vulcan.VO.DialogWindow
{
	// Fields
	protected Project oProject;
	protected OfferedArticleListWindow oListWin;
	protected OKCancelButtonDrawer oBD;
	protected OfferedArticle oSelectedItem;


	// Methods
	[ClipperCallingConvention(new string[] { })]
	public virtual void Cancel(params __Usual[] _args)
	{
		EndDialog(0);
	}

	public virtual OfferedArticle ChoosenOfferedArticle
	{
		get
		{
			OfferedArticle retVal = this.oSelectedItem;
			return retVal;
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void OK(params __Usual[] _args)
	{
		this.oSelectedItem = (OfferedArticle)oListWin.GetSelectedDBRecord();
		EndDialog(1);
	}
}
