using System;
using System.Linq;
using System.Text.RegularExpressions;
using Torvoza.Galtenix.Language;
using Xunit;

namespace Galtenix.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void EveryKeyTheSourcesNameHasAText()
        {
            // L2: every literal "LANG_…" key of the programs' sources (not the prefixes of keys built at run
            // time); tests/bin/ lies two folders under the sources.
            string root = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(LanguageTests).Assembly.Location), "..", ".."));
            var missing = new System.Collections.Generic.SortedSet<string>();
            foreach (string file in System.IO.Directory.EnumerateFiles(root, "*.cs", System.IO.SearchOption.AllDirectories))
            {
                if (file.Contains("/tests/") || file.Contains("/obj/")) continue;
                foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(System.IO.File.ReadAllText(file), "\"(LANG_[A-Z0-9_]*[A-Z0-9])\""))
                {
                    string text = Language.GetLang(m.Groups[1].Value);
                    // a short, long, numbered, description, warning, question or text variant whose text only spells its key out is
                    // missing as well: "LANG_TIDA_SHORT": "Tida short", "LANG_ROOMFUNCNO_DESC": "Room function no description" (the
                    // key may cut a word short) or "Room function no" (without its description, warning, question or text word);
                    // numbered with or without an underscore ("LANG_RULE_EVALUATE1": "Rule evaluate 1"), but for a level's or style's
                    // number ("LANG_CURRENT_LEVEL1": "Current level 1"); so is a message's ("LANG_WARNING_UPDATED_DRAWING_NAME": "Warning
                    // updated drawing name", "LANG_NO_RFP_RIGHTS_ADMIN": "No RFP rights admin")
                    if (text == null || Regex.IsMatch(m.Groups[1].Value.Substring(5), "^WARNING_|(?<!_TOO)_(SHORT|LONG|DESC|WARNING|QUESTION|TEXT[0-9]*|DESC_FIELDS|DETAILS|ERROR_MSG|EXCEPTION|ADMIN)$|(?<![0-9]|LEVEL|STYLE)[0-9]+$")
                        && Regex.IsMatch(m.Groups[1].Value, "^LANG_" + string.Join("_?", Regex.Matches(text.ToUpperInvariant(), "[A-Z0-9]+").Cast<Match>()
                            .Select(w => "(" + string.Join("|", Enumerable.Range(1, w.Length).Select(n => w.Value.Substring(0, n))) + ")")) + "(_(DESC|WARNING|QUESTION|TEXT[0-9]*))?$"))
                        missing.Add(m.Groups[1].Value);
                }
                // a text asked for by other words than a LANG_ key ("GetLang(\"You selection was not valid\")") has its text too
                foreach (Match m in Regex.Matches(System.IO.File.ReadAllText(file), "GetLang\\(\"((?!LANG_)[^\"]+)\"\\)"))
                    if (Language.GetLang(m.Groups[1].Value) == null)
                        missing.Add(m.Groups[1].Value);
            }
            Assert.Empty(missing);
        }

        [Fact]
        public void UnknownKeyGivesNull()
        {
            // Callers test for null (e.g. `GetLang("LANG_YES") ?? ""`); the out form still reports
            // that the resources were found.
            Assert.Null(Language.GetLang("LANG_NO_SUCH_TEXT"));
            Assert.True(Language.GetLang("LANG_NO_SUCH_TEXT", out string text));
            Assert.Null(text);
        }
    }
}
