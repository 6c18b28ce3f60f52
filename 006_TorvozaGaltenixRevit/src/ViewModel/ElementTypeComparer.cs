/*
 * Groups element types by a value read from an external attribute definition, falling back to the
 * element id when no definition is given or the stored value counts as empty. Equals and
 * GetHashCode both derive their key through GetCompareValue, so equal types always hash alike.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class ElementTypeComparer: IEqualityComparer<ElementType>
    {
        readonly IExternalAttributeDefinition compareAttributeDef;

        public ElementTypeComparer(IExternalAttributeDefinition compareAttributeDef)
        {
            this.compareAttributeDef = compareAttributeDef;
        }

        public bool Equals(ElementType x, ElementType y)
        {
            // Identical references, including two nulls, are equal; otherwise object.Equals
            // compares the derived keys by value, so boxed ints and strings match on content.
            return x == y || (x != null && y != null && object.Equals(GetCompareValue(x),GetCompareValue(y)));
        }

        public int GetHashCode(ElementType obj)
        {
            if (obj == null)
            {
                return -1;
            }

            object val = GetCompareValue(obj);

            if (val == null)
            {
                return -1;
            }

            return val.GetHashCode();
        }

        private bool Empty(object val)
        {
            return val == null || (val is int && (int)val == 0) || ((val is string && (((string)val) == string.Empty)));
        }

        /// <summary>
        /// A type with id 42 and stored value "" yields 42, while a stored value "A" yields "A".
        /// </summary>
        private object GetCompareValue(ElementType x)
        {
            if (compareAttributeDef == null)
            {
                return x.Id.IntegerValue;
            }

            var val = x.GetElementStoredValue(compareAttributeDef);
            if (Empty(val))
            {
                return x.Id.IntegerValue;
            }
            else
            {
                return val;
            }
        }
    }
}
