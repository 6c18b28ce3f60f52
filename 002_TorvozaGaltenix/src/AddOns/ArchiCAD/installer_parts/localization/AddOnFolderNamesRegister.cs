/*
 * Maps each supported locale to the localized name of the ArchiCAD add-on folder, held in a single
 * lazily created instance. GetNameFor returns one locale's folder name. AllPossibleNames yields
 * the names across all locales, so a caller can search for any of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
// ReSharper disable StringLiteralTypo

namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization
{
    public class AddOnFolderNamesRegister : ICanResolveAddOnFolderName
    {
        /// <summary>
        /// Stays null until the first read of Instance creates it.
        /// </summary>
        private static AddOnFolderNamesRegister instance; //lazy

        /// <summary>
        /// Several locales share the same name, for example "Add-Ons", so values repeat.
        /// </summary>
        private readonly Dictionary<Locale, string> names = new Dictionary<Locale, string>
        {
            { Locale.AUS, "Add-Ons" },
            { Locale.AUT, "Add-Ons" },
            { Locale.BRA, "Extensões" },
            { Locale.CHE, "Add-Ons" },
            { Locale.CHI, "Add-Ons" },
            { Locale.CZE, "Doplnky ArchiCADu" },
            { Locale.DEN, "Add-Ons" },
            { Locale.FIN, "ArchiCAD-laajennukset" },
            { Locale.FRA, "Extensions" },
            { Locale.GER, "Add-Ons" },
            { Locale.GRE, "Add-Ons" },
            { Locale.HUN, "Kiegészítök" },
            { Locale.INT, "Add-Ons" },
            { Locale.ITA, "Add-Ons" },
            { Locale.JPN, "Add-Ons" },
            { Locale.KOR, "애드온" },
            { Locale.NED, "Add-Ons" },
            { Locale.NOR, "Add-Ons" },
            { Locale.NZE, "Add-Ons" },
            { Locale.POL, "Dodatki" },
            { Locale.POR, "Extensões" },
            { Locale.RUS, "Расширения ArchiCAD" },
            { Locale.SPA, "Extensiones ArchiCAD" },
            { Locale.SWE, "Add-Ons" },
            { Locale.TAI, "Add-Ons" },
            { Locale.TUR, "Add-On'lar" },
            { Locale.USA, "Add-Ons" }
        };

        private AddOnFolderNamesRegister(){}

        public static AddOnFolderNamesRegister Instance
        {
            get
            {
                return instance ?? (instance = new AddOnFolderNamesRegister());
            }
        }

        public IEnumerable<string> AllPossibleNames
        {
            // The repeated names go through Distinct keyed on the string itself, so "Add-Ons"
            // appears once rather than once per locale.
            get { return names.Values.Distinct(x => x); }
        }

        public string GetNameFor(Locale locale)
        {
            // A locale missing from the map raises an ApplicationException instead of returning
            // null or a default.
            if (!names.ContainsKey(locale))
            {
                throw new ApplicationException("The \"Add-On\" folder should be defined for all localizations.");
            }
            return names[locale];
        }
    }
}
