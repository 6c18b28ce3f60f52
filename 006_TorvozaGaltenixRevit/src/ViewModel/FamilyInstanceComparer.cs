/*
 * Treats family instances as equal when their UniqueId strings match, so separate objects for the
 * same element collapse together. A null instance or null id equals only another null, and both
 * hash to 0.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class FamilyInstanceComparer : IEqualityComparer<FamilyInstance>
    {
        public bool Equals(FamilyInstance x, FamilyInstance y)
        {
            if (x == null)
            {
                return y == null;
            }
            else if (y != null)
            {
                if (x.UniqueId == null)
                {
                    return y.UniqueId == null;
                }

                // String.Equals here is ordinal and case-sensitive.
                return x.UniqueId.Equals(y.UniqueId);
            }
            else
            {
                return false;
            }
        }

        public int GetHashCode(FamilyInstance obj)
        {
            if (obj == null || obj.UniqueId == null)
            {
                return 0;
            }

            return obj.UniqueId.GetHashCode();
        }
    }
}
