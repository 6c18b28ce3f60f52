/*
 * Pairs a filter's convertible index with a label.
 */
using System;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IModelItemFilter
    {
        IConvertible Index { get; }
        string Label { get; }
    }
}
