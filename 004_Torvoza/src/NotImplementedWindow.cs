/*
 * Supplies a detail window whose Load reports success for any record without loading anything.
 */
using Torvoza.Galtenix.Classes;

/// <summary>
/// The NotImplementedWindow class.
/// </summary>
public class NotImplementedWindow : DBItemDetailWindow
{
    public override bool Load(DBRecord oItem, bool lForceReload)
    {
        bool lRes = true;
        return lRes;
    }
}
