/*
 * Fetches model items by an option value and a key attribute. The out parameter makes the
 * interface covariant, so a provider of a derived item type can serve as a provider of its base
 * type.
 */
using System.Collections.Generic;
using System;

namespace Torvoza.Galtenix.ArchiCAD
{
    public interface IModelMethodsProvider<out TExternalItem> where TExternalItem : Torvoza.Galtenix.Addins.Classes.IExternalItem
    {
        IEnumerable<TExternalItem> GetModelItems(IConvertible option, Torvoza.Galtenix.Addins.Classes.IExternalAttributeDefinition keyAttribute);
    }
}
