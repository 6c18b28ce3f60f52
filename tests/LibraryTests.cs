using System;
using Vulcan;
using Xunit;
using static Galtenix.Tests.Part004Tests;

namespace Galtenix.Tests
{
    /// <summary>
    /// Library (007) helpers over the Vulcan runtime stand-in: the VO rules the project rests on.
    /// </summary>
    public class LibraryTests
    {
        [Fact]
        public void SplitStringUsesOneBasedPositionsAndKeepsEmptyPieces()
        {
            // VO positions count from 1: At3 searches from uPointer, SubStr cuts from it.
            __Array a = Library.Functions.SplitString("a; b;;c", ";");
            Assert.Equal(4u, VulcanRTFuncs.Functions.ALen(a));
            Assert.Equal(new[] { "a", "b", "", "c" }, Library.Functions.VoArray2StringArray(a));
            Library.Functions.ARemove(a, 1);
            Assert.Equal("b", (string)a.__GetElement(0));
        }

        [Fact]
        public void SelectBindsQuestionMarksAndReadsByName()
        {
            // cSQLSelect turns each ? into a parameter taken from the VO array, in order; a string
            // meets an integer as the old driver let it (ids are often passed as strings).
            var oConnection = Connect();
            using (oConnection.Connection)
            {
                var oSelect = new Torvoza.Galtenix.Library.cSQLSelect(oConnection);
                Assert.True(oSelect.Execute("SELECT username, 1 AS one FROM users WHERE username = ? AND ? = 2",
                    new __Array("galtenix_admin", "2")));
                Assert.Equal(1, oSelect.RowCount);
                Assert.Equal("galtenix_admin", oSelect.FieldGetStringByName("username"));
                Assert.Equal(1, oSelect.FieldGetInt(2));
                oSelect.Skip(1);
                Assert.True(oSelect.EOF);
                Assert.Throws<ApplicationException>(() => oSelect.FieldGet(1));
                // a failing statement returns false and keeps the driver's error
                Assert.False(oSelect.Execute("SELECT no_such_column FROM users", new __Array()));
                Assert.NotNull(oSelect.Error);
            }
        }
    }
}
