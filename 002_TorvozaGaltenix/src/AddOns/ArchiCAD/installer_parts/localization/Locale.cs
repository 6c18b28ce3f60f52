// ReSharper disable InconsistentNaming
namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization
{
    /// <summary>
    /// Members take ordinals in declared order, so inserting a value shifts the numeric value of
    /// every later member wherever these values are stored or compared as integers.
    /// </summary>
    public enum Locale
    {
        AUS,
        AUT,
        BRA,
        CHE,
        CHI,
        CZE,
        DEN,
        FIN,
        FRA,
        GER,
        GRE,
        HUN,
        INT,
        ITA,
        JPN,
        KOR,
        NED,
        NOR,
        NZE,
        POL,
        POR,
        RUS,
        SPA,
        SWE,
        TAI,
        TUR,
        USA
    }
}
