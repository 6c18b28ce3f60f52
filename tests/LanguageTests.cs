using System;
using Torvoza.Galtenix.Language;
using Xunit;

namespace Galtenix.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void KeysTheCodeUsesHaveEnglishTexts()
        {
            // L2: literal keys from several folders, a settings column label ("LANG_" + column
            // name) and a preference label ("default-currency" -> LANG_DEFAULT_CURRENCY).
            Assert.Equal("Change password", Language.GetLang("LANG_CHANGE_PASSWORD"));
            Assert.Equal("Yes", Language.GetLang("LANG_YES"));
            Assert.Equal("No", Language.GetLang("LANG_ANSWER_NO"));
            Assert.Equal("Name", Language.GetLang("LANG_NAME"));
            Assert.Equal("Default currency", Language.GetLang("LANG_DEFAULT_CURRENCY"));
        }

        [Fact]
        public void PlaceholderTextIsFilledByItsCaller()
        {
            // EDMConnectionManager: string.Format(GetLang("LANG_IFC_MODEL_SAVED_TO"), filePath).
            Assert.Equal("IFC model saved to /tmp/house.ifc",
                string.Format(Language.GetLang("LANG_IFC_MODEL_SAVED_TO"), "/tmp/house.ifc"));
            // Import dialogs: string.Format(GetLang("LANG_MORE_THAN_ONE_ARTICLE_HAS"), option, key).
            Assert.Equal("More than one article has Article no A-17",
                string.Format(Language.GetLang("LANG_MORE_THAN_ONE_ARTICLE_HAS"), Language.GetLang("LANG_ARTICLE_NO"), "A-17"));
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
