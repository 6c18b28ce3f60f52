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

        // Names the add-ins' default configurations use: the link element (PUSH_TO_GALTENIX,
        // TO_IFC, Both - the only element of the occurrence configurations, which match on a key)
        // and the one-way directions.
        PUSH_TO_GALTENIX = Key,
        TO_IFC = Key,
        Both = Key,
        GaltenixToExternal = ToExternalApplication,
        FromGaltenix = ToExternalApplication,
        ExternalToGaltenix = ToGaltenix,
        TO_APPLICATION = ToGaltenix
    }
}
