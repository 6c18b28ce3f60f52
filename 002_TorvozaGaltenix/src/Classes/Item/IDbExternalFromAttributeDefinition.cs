/*
 * Declares a settable FromPart string paired with a dictionary of join parameters keyed by name.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes.Item
{
    public interface IDbExternalFromAttributeDefinition
    {
        string FromPart { get; set; }
        Dictionary<string, object> JoinParameters { get; set; }
    }
}
