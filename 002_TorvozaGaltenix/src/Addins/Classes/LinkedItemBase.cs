/*
 * Pairs an item with one or several model elements and a link state, and turns that state into the
 * text shown in the link status column.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// A galteNix item and the model element(s) it is linked or matched to, with the state of the
    /// link. Either side may be missing (only in galteNix / only in the model).
    /// </summary>
    public class LinkedItemBase<TExternalElement, TDbItem>
    {
        public TDbItem GaltenixItem { get; set; }

        /// <summary>
        /// For a one-to-many link SyncMatch also stores the first element of ExternalElements here,
        /// so code that reads a single element still gets one.
        /// </summary>
        public TExternalElement ExternalElement { get; set; }

        /// <summary>The model elements of a one-to-many link.</summary>
        public IList<TExternalElement> ExternalElements { get; set; }

        /// <summary>
        /// Set by the matching code; SyncMatch itself sets only Linked or LinkedOneToMany.
        /// </summary>
        public LinkedItemStates State { get; set; }

        /// <summary>Text of the state for the link status column.</summary>
        public string StateLabel
        {
            get
            {
                // Each listed state has fixed English text; any other value shows its enum name
                // instead.
                switch (State)
                {
                    case LinkedItemStates.Linked: return "Linked";
                    case LinkedItemStates.LinkedOneToMany: return "Linked (one to many)";
                    case LinkedItemStates.Matched: return "Matched";
                    case LinkedItemStates.MatchedOneToMany: return "Matched (one to many)";
                    case LinkedItemStates.MatchedToBeCreated: return "Matched, to be created";
                    case LinkedItemStates.MatchedWithAmbiguity: return "Matched with ambiguity";
                    case LinkedItemStates.NotMatched: return "Not matched";
                    case LinkedItemStates.ToBeCreated: return "To be created";
                    case LinkedItemStates.OnlyGaltenix: return "Only in galteNix";
                    case LinkedItemStates.OnlyExternal: return "Only in model";
                    case LinkedItemStates.NotLinkedGaltenix: return "Not linked (galteNix)";
                    case LinkedItemStates.NotLinkedExternal: return "Not linked (model)";
                    case LinkedItemStates.InvalidKeyGaltenix: return "Invalid key (galteNix)";
                    case LinkedItemStates.InvalidKeyExternal: return "Invalid key (model)";
                    case LinkedItemStates.DuplicateExternal: return "Duplicate key (model)";
                    case LinkedItemStates.DuplicateGaltenix: return "Duplicate key (galteNix)";
                    case LinkedItemStates.ExternalKeyParamNotDefined: return "Key parameter not defined (model)";
                    case LinkedItemStates.EmptyKeyParamReadOnlyGaltenix: return "Empty read-only key (galteNix)";
                    case LinkedItemStates.EmptyKeyParamMutableGaltenix: return "Empty key (galteNix)";
                    case LinkedItemStates.EmptyKeyParamReadOnlyExternal: return "Empty read-only key (model)";
                    case LinkedItemStates.EmptyKeyParamMutableExternal: return "Empty key (model)";
                    default: return State.ToString();
                }
            }
        }
    }
}
