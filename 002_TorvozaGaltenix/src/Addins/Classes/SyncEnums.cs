namespace Torvoza.Galtenix.Addins.Classes
{
    public enum LinkedItemStates
    {
        Linked,
        LinkedOneToMany,
        Matched,
        MatchedOneToMany,
        MatchedToBeCreated,
        MatchedWithAmbiguity,
        NotMatched,
        ToBeCreated,
        OnlyGaltenix,
        OnlyExternal,
        NotLinkedGaltenix,
        NotLinkedExternal,
        InvalidKeyGaltenix,
        InvalidKeyExternal,
        DuplicateExternal,
        DuplicateGaltenix,
        ExternalKeyParamNotDefined,
        EmptyKeyParamReadOnlyGaltenix,
        EmptyKeyParamMutableGaltenix,
        EmptyKeyParamReadOnlyExternal,
        EmptyKeyParamMutableExternal
    }

    /// <summary>
    /// The numeric values are explicit, so they must stay stable.
    /// </summary>
    public enum AttributeConfigurationElementDirection
    {
        Key = 0, // External <-> Galtenix
        ToExternalApplication = 1, // Galtenix -> External
        ToGaltenix = 2, // External -> Galtenix

        // The names 005's and 006's default configurations use. Each configuration needs exactly one
        // Key: the link element (TO_IFC, PUSH_TO_GALTENIX, Both) is it, so the "both ways" names of
        // the other elements write the database's value to the model.
        TO_IFC = Key,
        PUSH_TO_GALTENIX = Key,
        Both = Key,
        BIDIRECTIONAL = ToExternalApplication,
        BI_DIRECTIONAL = ToExternalApplication,
        GaltenixToExternal = ToExternalApplication,
        TO_APPLICATION = ToGaltenix,
        ExternalToGaltenix = ToGaltenix
    }
}
