/*
 * Reads the language value of an instance's subkey and turns it into a Locale. A missing key, a
 * value that is missing, non-string or blank, and text that does not parse all give Missing.
 */
using System;
using Microsoft.Win32;
using Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization;

namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.registry {
    internal class GetLocaleFromRegistryImpl {
        private readonly RegistryKey productKey;

        private const string REG_VALUE_LANGUAGE = "language";

        public GetLocaleFromRegistryImpl(RegistryKey productKey) {
            this.productKey = productKey;
        }

        public Maybe<Locale> GetLocale(string acInstanceName) {
            var productVersionKey = productKey.OpenSubKey(acInstanceName);
            if (productVersionKey == null) {
                return Maybe<Locale>.Missing();
            }

            var acLocaleText = productVersionKey.GetValue(REG_VALUE_LANGUAGE) as String;
            if (string.IsNullOrWhiteSpace(acLocaleText)) {
                return Maybe<Locale>.Missing();
            }

            // Parsing ignores letter case, and Enum.TryParse also accepts numeric text, even a
            // number that names no member.
            if (!Enum.TryParse(acLocaleText, true, out Locale acLocale)) {
                return Maybe<Locale>.Missing();
            }

            return Maybe<Locale>.Existing(acLocale);
        }
    }
}
