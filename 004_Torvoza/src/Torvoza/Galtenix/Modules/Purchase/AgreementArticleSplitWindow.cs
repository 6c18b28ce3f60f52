/*
 * Before the base split window loads a level item, hands that item as an Agreement to the
 * occurrence window, which must be an AgreementOIRWin.
 */
using System.Runtime.InteropServices;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;
using Vulcan.Internal;
using Vulcan;
using Torvoza.Galtenix.Modules.Purchase;

namespace Torvoza.Galtenix.Modules.Purchase
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class AgreementArticleSplitWindow : PurchaseOccurrenceSplitWindow
    {

        public override bool Load(LevelItem oLI, bool lForceReload)
        {
            bool lSuccess;
            // The agreement is set first so it is already in place when the base Load runs; the
            // casts fail if either object has another type.
            AgreementOIRWin oLocalOccurrenceWin = (AgreementOIRWin)this.oOccurrenceWin;
            oLocalOccurrenceWin.Agreement = (Agreement)oLI;
            lSuccess = base.Load(oLI, lForceReload);
            return lSuccess;
        }
    }
}
