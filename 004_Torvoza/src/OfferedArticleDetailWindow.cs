/*
 * Offered article detail pane that can also run as a modal dialog through Ok and Cancel. It adds
 * field pasting from another article and, when not modal, keeps its pane in the owning split
 * window at a fixed width.
 */
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

public class OfferedArticleDetailWindow : OfferedArticleDetailBaseWindow
{
	[ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public OfferedArticleDetailWindow(params __Usual[] a) : base(a)
	{
	}

	// Methods
	[ClipperCallingConvention(new string[] { })]
	public virtual void Cancel(params __Usual[] _args)
	{
		this.EndDialog(0);
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void Ok(params __Usual[] _args)
	{
		this.EndDialog(1);
	}

	public virtual void Paste(OfferedArticle oOA)
	{
		GUIElementDBItemContainer oCont = ((GUIElementDBItemContainer)(oContainer));
		// Each call reloads one bound control from the given article, so only these seven fields
		// are taken over; supplier, article number and alternative-to number stay as they are.
		oCont.ReLoadPropertyFromItem(oOA, new __Symbol("MODELNO"));
		oCont.ReLoadPropertyFromItem(oOA, new __Symbol("NAME"));
		oCont.ReLoadPropertyFromItem(oOA, new __Symbol("MODELNAME"));
		oCont.ReLoadPropertyFromItem(oOA, new __Symbol("FABRICATE"));
		oCont.ReLoadPropertyFromItem(oOA, new __Symbol("COMMENT"));
		oCont.ReLoadPropertyFromItem(oOA, new __Symbol("PRICE"));
		oCont.ReLoadPropertyFromItem(oOA, new __Symbol("CURRENCY"));
	}
	[ClipperCallingConvention(new string[] { "oRE" })]
	public override __Usual Resize(params __Usual[] _args)
	{
		__Usual retVal;
		__Usual oRE = (_args != null && _args.Length >= 1) ? _args[0] : __Usual._NIL;
		base.Resize(oRE);
		if (!(bool)this.IsModal)
		{
			// Pane 1 is resized to width 300 and the owner's full canvas height after every
			// resize.
			Functions.__InternalSend(this.Owner, "SetPaneSize", new __Usual[]
			{
				new Vulcan.VO.Dimension(300, Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(this.Owner), "CanvasArea")), "Height")),
				1
			});
		}
		retVal = __Usual._NIL;
		return retVal;
	}
}
