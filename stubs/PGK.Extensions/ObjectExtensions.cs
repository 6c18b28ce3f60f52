// Stand-in for PGK.Extensions (outside library, not served by a registry): object extensions the
// project calls. Like the library, the class lives in the global namespace.

public static class ObjectExtensions
{
    /// <summary>The value cast to T (InvalidCastException when it is no T).</summary>
    public static T CastTo<T>(this object value)
    {
        return (T) value;
    }
}

public static class EnumerableItemExtensions
{
    /// <summary>The item with the smallest key (default(T) for no items).</summary>
    public static T MinItem<T, TKey>(this System.Collections.Generic.IEnumerable<T> items, System.Func<T, TKey> keySelector)
    {
        return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OrderBy(items, keySelector));
    }
}
