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

        // Names 006's default configurations use: the link element (PUSH_TO_GALTENIX - the only
        // element of the occurrence configuration, which matches on a key - and Both) and the
        // one-way directions.
        PUSH_TO_GALTENIX = Key,
        Both = Key,
        GaltenixToExternal = ToExternalApplication,
        ExternalToGaltenix = ToGaltenix
    }
}
