/*
 * Wraps a detail window so that it saves only after a change: Load clears lHasChanged once the
 * base load succeeds, and Save calls the base save only while that flag is set, clearing it on
 * success.
 */
using Vulcan;
using Torvoza.Galtenix.Classes;

/// <summary>
/// The PurchaseDetailDynamicWindow class.
/// </summary>
public class PurchaseDetailDynamicWindow : DBItemDetailWindow
{
    public override bool Load(DBRecord oItem, bool lForceReload)
    {
        if (!base.Load(oItem, lForceReload))
        {
            return false;
        }
        lHasChanged = false;
        return true;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override bool Save(params __Usual[] args)
    {
        if (lHasChanged)
        {
            if (!base.Save())
            {
                return false;
            }
            lHasChanged = false;
        }
        return true;
    }
}
