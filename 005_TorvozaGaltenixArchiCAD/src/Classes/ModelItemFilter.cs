/*
 * Pairs a filter value with the label shown for it.
 */
using Torvoza.Galtenix.Addins.Classes;
using System;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class ModelItemFilter : IModelItemFilter, IEquatable<ModelItemFilter>
    {
        public ModelItemFilter(IConvertible index, string label)
        {
            Index = index;
            Label = label;
        }

        public IConvertible Index { get; private set; }

        public string Label { get; private set; }

        /// <summary>
        /// Two filters are equal when their Index values are equal, whatever their labels. A null
        /// other throws NullReferenceException.
        /// </summary>
        public bool Equals(ModelItemFilter other)
        {
            return Index.Equals(other.Index);
        }
    }
}
