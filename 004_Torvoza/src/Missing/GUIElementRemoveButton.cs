using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

/// <summary>
/// The remove button of a group element in a flat flag window's row (after the element's fields):
/// a click runs the removal the sub window gave it. RoomSurfaceFlatWindow hides the ones of rows
/// without own data. (oRemove)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GUIElementRemoveButton : GUIElementButton
{
    protected Action oRemove;

    public GUIElementRemoveButton(Action oRemove) : base(new __Usual[] { "", __Usual._NIL, Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE") })
    {
        this.oRemove = oRemove;
    }

    protected override Control _CreateControl(Window oOwner, int nID, Point oPoint, Dimension oDim)
    {
        PushButton oButton = new PushButton(new __Usual[] { oOwner, nID, oPoint, oDim, cCaption });
        oButton.Surface.Click += (s, e) => oRemove();
        return oButton;
    }
}
