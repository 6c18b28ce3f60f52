/*
 * Declares a flag set for filtering occurrence loads, whose Omit names are aliases of the Hide
 * bits, and a four-step permission scale.
 */
using System;

namespace Torvoza.Galtenix.Classes
{
    [FlagsAttribute]
    public enum LoadOccurrencesFilter
    {
        None = 0,
        HideSubArticles = 0x0001,
        HideNotToBeModeled = 0x0002,
        OmitSubFFE = HideSubArticles,
        OmitNotToBeModeled = HideNotToBeModeled
    }

    public enum UserPermissions
    {
        Write = 1,
        Limited = 2,
        Read = 3,
        None = 4,
    }
}
