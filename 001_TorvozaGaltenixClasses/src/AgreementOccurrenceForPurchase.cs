/*
 * One room occurrence of an offered article that can be ticked for inclusion in an agreement. Its
 * oItem is the owning AgreementOccurrenceAccumulatedToInclude. Include stores the flag and
 * notifies that owner, while SetInclude only stores it and is used when the owner pushes its own
 * state down to the room.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public partial class AgreementOccurrenceForPurchase : AgreementOccurrence
    {
        /// <summary>The occurrence of oItem in oOccursIn, read from the current row of oQuery when one is given.</summary>
        public AgreementOccurrenceForPurchase(DBItem oItem, DBItem oOccursIn, Project oProject, SQLQuery oQuery)
            : base(new Vulcan.__Usual((object)oItem), new Vulcan.__Usual((object)oOccursIn), new Vulcan.__Usual((object)oProject), new Vulcan.__Usual((object)oQuery), null)
        {
        }

        protected bool lInclude;

        public virtual bool Include
        {
            get
            {
                bool Return = default(bool);
                
                Return = (bool)this.lInclude;
                
                return Return;
            }
            set
            {
                // The flag is stored before the owner is notified, so the owner's scan of included
                // rooms already sees the new value.
                this.lInclude = (bool)value;
                AgreementOccurrenceAccumulatedToInclude offeredArticle = (AgreementOccurrenceAccumulatedToInclude)(object)this.oItem;
                offeredArticle.SetInclude(value, this);
            }
        }

        public virtual void SetInclude(bool l)
        {
            this.lInclude = (bool)l;
        }

    }
}
