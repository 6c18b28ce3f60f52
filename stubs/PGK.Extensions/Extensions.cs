// Stand-in for PGK.Extensions (outside library, not served by a registry): the extension methods
// the project calls. Like the library, the classes live in the global namespace.
using System;
using System.Collections.Generic;

public static class StringExtensions
{
    /// <summary>string.Format with the string as the format.</summary>
    public static string FormatWith(this string format, params object[] args)
    {
        return string.Format(format, args);
    }

    /// <summary>Whether the string is null or has no characters.</summary>
    public static bool IsEmpty(this string value)
    {
        return string.IsNullOrEmpty(value);
    }

    /// <summary>The string followed by the values.</summary>
    public static string ConcatWith(this string value, params string[] values)
    {
        return string.Concat(value, string.Concat(values));
    }
}

public static class EnumerableExtensions
{
    /// <summary>Skips null elements.</summary>
    public static IEnumerable<T> IgnoreNulls<T>(this IEnumerable<T> source)
    {
        foreach (T item in source)
        {
            if (item != null)
                yield return item;
        }
    }

    /// <summary>Elements with distinct keys, the first of each key, in order.</summary>
    public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
    {
        var seen = new HashSet<TKey>();
        foreach (T item in source)
        {
            if (seen.Add(keySelector(item)))
                yield return item;
        }
    }

    /// <summary>Runs the action on every element with its zero-based index.</summary>
    public static void Each<T>(this IEnumerable<T> source, Action<T, int> action)
    {
        int index = 0;
        foreach (T item in source)
            action(item, index++);
    }

    /// <summary>Runs the action on every element.</summary>
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (T item in source)
            action(item);
    }
}

public static class CollectionExtensions
{
    /// <summary>Adds the value when not yet in the collection; true when added.</summary>
    public static bool AddUnique<T>(this ICollection<T> collection, T value)
    {
        if (collection.Contains(value))
            return false;
        collection.Add(value);
        return true;
    }

    /// <summary>Adds the values not yet in the collection; returns how many were added.</summary>
    public static int AddRangeUnique<T>(this ICollection<T> collection, IEnumerable<T> values)
    {
        int count = 0;
        foreach (T value in values)
        {
            if (!collection.Contains(value))
            {
                collection.Add(value);
                count++;
            }
        }
        return count;
    }

    /// <summary>Removes every item matching the predicate; returns how many were removed.</summary>
    public static int RemoveAll<T>(this ICollection<T> collection, Func<T, bool> predicate)
    {
        var matches = new List<T>();
        foreach (T item in collection)
        {
            if (predicate(item))
                matches.Add(item);
        }
        foreach (T item in matches)
            collection.Remove(item);
        return matches.Count;
    }
}

public static class ComparableExtensions
{
    /// <summary>True when the value lies between the two bounds, bounds included.</summary>
    public static bool IsBetween<T>(this T value, T minValue, T maxValue) where T : IComparable<T>
    {
        return value.CompareTo(minValue) >= 0 && value.CompareTo(maxValue) <= 0;
    }
}

public static class ListExtensions
{
    /// <summary>The list's elements cast to T, as a new list.</summary>
    public static List<T> Cast<T>(this System.Collections.IList source)
    {
        var result = new List<T>(source.Count);
        foreach (object item in source)
            result.Add((T) item);
        return result;
    }
}
