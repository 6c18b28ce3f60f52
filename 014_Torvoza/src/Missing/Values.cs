namespace Torvoza.Galtenix.Library
{
    /// <summary>Unit factors of the IFC writers.</summary>
    public static class Values
    {
        /// <summary>Square feet to square metres (0.3048 squared): 100 SF become 9.290304 m².</summary>
        public const double nSquereFeetToSquareMeter = 0.09290304;
    }
}
