/*
 * An offered article that is part of another, whose parent ID is held in nPartOf. Load runs the
 * base load and then reads part_of. _LoadPrices is overridden to load nothing and report success.
 */
using Library;
using Vulcan;

namespace Torvoza.Galtenix.Classes {
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  public class PartOfOfferedArticle : OfferedArticle {

    public PartOfOfferedArticle(int nId, Project oProject, Offer oOffer, Article oTenderArticle, int nPartOfId) : base (nId, oProject, oOffer, oTenderArticle) {

      nPartOf = nPartOfId;
      return;
    }

    public override bool _LoadPrices(SQLQuery oQuery) {

      return true;
    }

    public override bool Load(SQLQuery oQuery) {
      if (!base.Load(oQuery)) {
        return false;
      }

      // A loaded row's part_of replaces the ID given to the constructor.
      nPartOf = Functions.FromDBToInt(oQuery.FieldGetByName("part_of"));

      return true;
    }


  }
}
