using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// The OK and Cancel buttons of a dialog, right-aligned on the row nY of a canvas nWidth wide:
/// they send #OK and #CANCEL to the owner (OK is the default button) and follow the owner's
/// size with the owner alignment given. (oOwner, nOwnerAlignment, nWidth, nY)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class OKCancelButtonDrawer
{
    protected PushButton oOKButton;
    protected PushButton oCancelButton;

    public OKCancelButtonDrawer(Window oOwner, __Usual nOwnerAlignment, int nWidth, int nY)
    {
        oCancelButton = new PushButton(new __Usual[] { oOwner, 2, new Point(new __Usual[] { nWidth - 90, nY }), new Dimension(new __Usual[] { 80, 22 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL") });
        oCancelButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("CANCEL"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL") });
        // Style bit 1 makes OK the default button.
        oOKButton = new PushButton(new __Usual[] { oOwner, 1, new Point(new __Usual[] { nWidth - 180, nY }), new Dimension(new __Usual[] { 80, 22 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK"), 1 });
        oOKButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("OK"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK") });
        if (!nOwnerAlignment.IsNil)
        {
            oOKButton.OwnerAlignment = nOwnerAlignment;
            oCancelButton.OwnerAlignment = nOwnerAlignment;
        }
        oOKButton.Show();
        oCancelButton.Show();
    }

    public virtual PushButton OKButton
    {
        get { return oOKButton; }
    }

    public virtual PushButton CancelButton
    {
        get { return oCancelButton; }
    }
}
