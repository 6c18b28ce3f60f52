namespace Torvoza.Galtenix.Resources
{
    /// <summary>
    /// Marks the assembly holding the "Torvoza.Galtenix.Resources.Images" resource set (the galteNix
    /// logo "galtenix_pos" of the options window). The resource set is missing from the repository,
    /// so the logo cannot be loaded until it is added.
    /// </summary>
    internal static class Images
    {
    }
}
