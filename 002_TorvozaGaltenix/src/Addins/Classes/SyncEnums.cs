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
        ToGaltenix = 2 // External -> Galtenix
    }
}
