/*
 * Exposes the database and external items whose keys are duplicated; WriteKeyData checks it before
 * writing a key.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IDuplicateItemsContainer
    {
        IEnumerable<IDbItem> DuplicateGaltenixItems { get; }
        IEnumerable<IExternalItem> DuplicateExternalApplicationItems { get; }

    }
}
