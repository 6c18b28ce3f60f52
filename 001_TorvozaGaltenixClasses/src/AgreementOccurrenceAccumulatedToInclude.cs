/*
 * Adds include flags to the accumulated agreement occurrence, for choosing which articles and
 * rooms go into an agreement. Each instance holds its room occurrences and, for alternatives,
 * either a link to the article it stands in for or a list of alternative children. Setting Include
 * pushes the flag down to every room. A room's own Include setter calls SetInclude here: turning a
 * room on unticks the same room in the other included alternatives of the group, and turning one
 * off clears this article only once none of its rooms stay included. Save inserts one
 * agreement_occurrence row per included room, all in a single batched query.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public partial class AgreementOccurrenceAccumulatedToInclude : AgreementOccurrenceAccumulated
    {
        /// <summary>
        /// The room list starts empty, so Save, Include and the scan in SetInclude all work before
        /// any room is added.
        /// </summary>
        public AgreementOccurrenceAccumulatedToInclude(DBItem oItem, DBItem oOccursIn, Project oProject) : base(oItem, oOccursIn, oProject)
        {
            aRoomOccurrences = new Vulcan.__Array(new Vulcan.__Usual[0]);
        }

        /// <summary>
        /// False until set, so a new instance saves nothing.
        /// </summary>
        protected bool lInclude;

        protected Vulcan.__Array aRoomOccurrences;

        /// <summary>The room starts as included as its article (Agreement.OccurrencesToAgreement includes the article first).</summary>
        public virtual void AddRoomOccurrence(AgreementOccurrenceForPurchase oAOR)
        {
            VulcanRTFuncs.Functions.AAdd(aRoomOccurrences, Vulcan.__Usual.op_Implicit((object)oAOR));
            // The room's SetInclude only stores the flag and does not call back here, so adding a
            // room never triggers the alternative handling.
            oAOR.SetInclude(lInclude);
        }

        /// <summary>
        /// Null until the first AppendAlternative, which is why SetInclude tests it with Empty
        /// before using it.
        /// </summary>
        public virtual Vulcan.__Array AlternativeChildren
        {
            get
            {
                Vulcan.__Array Return = default(Vulcan.__Array);
                
                Return = (Vulcan.__Array)this.aAlternativeChildren;
                
                return Return;
            }
        }

        /// <summary>
        /// Set on each child by AppendAlternative; it stays null for an article that is not an
        /// alternative.
        /// </summary>
        protected AgreementOccurrenceAccumulatedToInclude oAlternativeTo;

        public virtual AgreementOccurrenceAccumulatedToInclude AlternativeTo
        {
            get
            {
                AgreementOccurrenceAccumulatedToInclude Return = default(AgreementOccurrenceAccumulatedToInclude);
                
                Return = this.oAlternativeTo;
                
                return Return;
            }
            set
            {
                this.oAlternativeTo = value;
            }
        }

        protected Vulcan.__Array aAlternativeChildren;

        public virtual void AppendAlternative(AgreementOccurrenceAccumulatedToInclude oAOA)
        {
            // The list is created on the first child. For example, A.AppendAlternative(B) and then
            // A.AppendAlternative(C) give A the children [B, C], with B and C each pointing back
            // to A.
            if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(this.aAlternativeChildren)))
            {
                this.aAlternativeChildren = new Vulcan.__Array(new Vulcan.__Usual[] {
                                });
            }
            VulcanRTFuncs.Functions.AAdd(this.aAlternativeChildren, Vulcan.__Usual.op_Implicit((object)oAOA));
            oAOA.AlternativeTo = this;
        }

        public override bool Save()
        {
            bool Return = default(bool);
            uint i = 0;
            uint nCount = 0;
            
            AgreementOccurrenceForPurchase oAORoom;
            
            SQLQuery oQuery;
            
            string cSQL = "";
            
            Vulcan.__Array aParam = new Vulcan.__Array(new Vulcan.__Usual[] {
                    });
            
            // An article that is not included writes nothing and counts as success.
            if (!this.lInclude)
            {
                return true;
            }
            // Each included room adds one INSERT … SELECT and three parameters: agreement id,
            // offered article id, and the room occurrence id. Two included rooms give two
            // statements and six parameters, in that order. The new row reuses the tender
            // occurrence's id and copies tender, quantities and owner from tender_occurrence, plus
            // room_id from purchase_occurrence.
            nCount = VulcanRTFuncs.Functions.ALen(aRoomOccurrences);
            for (i = 1; i <= nCount; i++)
            {
                oAORoom = (AgreementOccurrenceForPurchase)Vulcan.__Usual.ToObject(aRoomOccurrences.__GetElement((int)i - 1));
                if (oAORoom.Include)
                {
                    cSQL += " INSERT INTO agreement_occurrence (occurrence_id, agreement_id, tender_id, " + "quantity, quantity_option, room_id, offered_article_id, owner) " + " SELECT toc.occurrence_id,?,toc.tender_id, " + "toc.quantity,toc.quantity_option, poc.room_id, ?, toc.owner FROM tender_occurrence toc " + "JOIN purchase_occurrence poc USING (occurrence_id) WHERE occurrence_id=?; ";
                    VulcanRTFuncs.Functions.AAdd(aParam, ((DBRecord)this.oOccursIn).ID);
                    VulcanRTFuncs.Functions.AAdd(aParam, ((DBRecord)this.oItem).ID);
                    VulcanRTFuncs.Functions.AAdd(aParam, ((Occurrence)oAORoom).ID);
                }
            }
            // With no room included the SQL stays empty, no query runs, and the result is true.
            if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cSQL))
            {
                Return = true;
            }
            else
            {
                // All the statements run as one query, and a single success flag covers the whole
                // batch.
                oQuery = new SQLQuery(this.oProject.Connection, (string)cSQL, (Vulcan.__Array)aParam, (bool)false);
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    Return = false;
                }
                else
                {
                    oQuery.Close();
                    Return = true;
                }
            }
            
            return Return;
        }

        public virtual bool Include
        {
            get
            {
                bool Return = default(bool);
                
                Return = (bool)this.lInclude;
                
                return Return;
            }
            // Sets every room's flag through SetInclude, which skips the room-to-article callback,
            // so the exclusion between alternatives is not applied here.
            set
            {
                uint i = 0;
                uint nCount = 0;
                
                this.lInclude = (bool)value;
                nCount = VulcanRTFuncs.Functions.ALen(aRoomOccurrences);
                for (i = 1; i <= nCount; i++)
                {
                    AgreementOccurrenceForPurchase oAOR = (AgreementOccurrenceForPurchase)Vulcan.__Usual.ToObject(aRoomOccurrences.__GetElement((int)i - 1));
                    oAOR.SetInclude(value);
                }
            }
        }

        public virtual Vulcan.__Array RoomOccurrences
        {
            get
            {
                Vulcan.__Array Return = default(Vulcan.__Array);
                
                Return = (Vulcan.__Array)this.aRoomOccurrences;
                
                return Return;
            }
        }

        /// <summary>
        /// Called by a room's Include setter with the room's new value and the room itself. The
        /// alternative group is the parent plus the parent's children when this is a child, or this
        /// article's own children when it is a parent.
        /// </summary>
        public virtual void SetInclude(bool l, AgreementOccurrenceForPurchase oAOFrom)
        {
            uint i = 0;
            uint n = 0;
            uint nAltCount = 0;
            uint nRoomCount = 0;
            
            AgreementOccurrenceAccumulatedToInclude oAlternative;
            
            Vulcan.__Array aAltChildren = new Vulcan.__Array(new Vulcan.__Usual[] {
                    });
            
            Vulcan.__Array aChildrenRooms = new Vulcan.__Array(new Vulcan.__Usual[] {
                    });
            
            AgreementOccurrenceForPurchase oAORoom;
            if (l)
            {
                if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)AlternativeTo)))
                {
                    oAlternative = AlternativeTo;
                    // The parent's children are cloned so that adding the parent to the working
                    // list leaves the parent's own list unchanged.
                    aAltChildren = (Vulcan.__Array)VulcanRTFuncs.Functions.ACloneShallow(oAlternative.AlternativeChildren);
                    VulcanRTFuncs.Functions.AAdd(aAltChildren, Vulcan.__Usual.op_Implicit((object)oAlternative));
                }
                else
                {
                    if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(AlternativeChildren)))
                    {
                        // A parent uses its children list directly; nothing is added to it here.
                        aAltChildren = (Vulcan.__Array)AlternativeChildren;
                    }
                }
                nAltCount = VulcanRTFuncs.Functions.ALen(aAltChildren);
                for (i = 1; i <= nAltCount; i++)
                {
                    oAlternative = (AgreementOccurrenceAccumulatedToInclude)Vulcan.__Usual.ToObject(aAltChildren.__GetElement((int)i - 1));
                    // Skips this article, which is part of its parent's children list.
                    if ((object)oAlternative != (object)this)
                    {
                        if (oAlternative.Include)
                        {
                            aChildrenRooms = (Vulcan.__Array)oAlternative.RoomOccurrences;
                            nRoomCount = VulcanRTFuncs.Functions.ALen(aChildrenRooms);
                            for (n = 1; n <= nRoomCount; n++)
                            {
                                oAORoom = (AgreementOccurrenceForPurchase)Vulcan.__Usual.ToObject(aChildrenRooms.__GetElement((int)n - 1));
                                if (oAORoom.Include && ((Occurrence)oAORoom).ID == ((Occurrence)oAOFrom).ID)
                                {
                                    // Setting Include rather than SetInclude calls back into that
                                    // alternative's SetInclude(false, room). That call drops the
                                    // alternative's own flag when no other room of it stays
                                    // included. For example, if B and C are alternatives of A and
                                    // room R is on for C, turning R on for B turns R off for C,
                                    // and C is excluded if R was its only included room.
                                    oAORoom.Include = false;
                                }
                            }
                        }
                    }
                }
                this.lInclude = true;
            }
            else
            {
                // The calling room has already stored false, so AScan returning 0 means no room of
                // this article is still included.
                if (VulcanRTFuncs.Functions.AScan((Vulcan.__Usual)aRoomOccurrences, 
                        (Vulcan.__Usual)(Vulcan.Codeblock)new AgreementOccurrenceAccumulatedToInclude.IncludedCodeblock()) == 0u)
                {
                    this.lInclude = false;
                }
            }
        }

        /// <summary>
        /// A one-argument block that is true when the element's INCLUDE member, read by name,
        /// equals true.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private sealed class IncludedCodeblock : Vulcan.Codeblock
        {
            internal IncludedCodeblock() : base(1)
            {
            }

            public override Vulcan.__Usual Eval(params Vulcan.__Usual[] a)
            {
                Vulcan.__Usual oOccurrence = Vulcan.Codeblock._BlockArg(a, 0);
                return (Vulcan.__Usual)(VulcanRTFuncs.Functions.IVarGet((object)Vulcan.__Usual.ToObject(oOccurrence), (Vulcan.__Symbol)new Vulcan.__Symbol("INCLUDE")) == (Vulcan.__Usual)true);
            }
        }

    }
}
