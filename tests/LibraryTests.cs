using System;
using Vulcan;
using Xunit;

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
            Assert.Equal(2u, VulcanRTFuncs.Functions.AScan(a, "b"));
            Assert.Equal(0u, VulcanRTFuncs.Functions.AScan(a, "x"));
            Library.Functions.ARemove(a, 1);
            Assert.Equal("b", (string)a.__GetElement(0));
        }

        [Fact]
        public void OccursCountsWithoutOverlapAndAtomsKeepCase()
        {
            // 001 OrderString counts '#' with Occurs; a search text never counts twice in one place.
            Assert.Equal(2u, VulcanRTFuncs.Functions.Occurs("#", "a#b#c"));
            Assert.Equal(1u, VulcanRTFuncs.Functions.Occurs("aa", "aaa"));
            Assert.Equal(0u, VulcanRTFuncs.Functions.Occurs("", "abc"));
            // String2Atom keeps the case; String2Symbol makes it upper case; both equal ignoring case.
            Assert.Equal("RoomName", VulcanRTFuncs.Functions.String2Atom("RoomName").ToString());
            Assert.Equal("ROOMNAME", VulcanRTFuncs.Functions.String2Symbol("RoomName").ToString());
            Assert.True(VulcanRTFuncs.Functions.String2Atom("RoomName") == VulcanRTFuncs.Functions.String2Symbol("roomname"));
        }

        [Fact]
        public void EmptyCountsNilBlankZeroAndFalse()
        {
            Assert.Equal("", Library.Functions.FromUsualToDBString(__Usual._NIL));
            Assert.Equal("", Library.Functions.FromUsualToDBString("   "));
            Assert.Equal("", Library.Functions.FromUsualToDBString(0));
            Assert.Equal("", Library.Functions.FromUsualToDBString(false));
            Assert.Equal("x", Library.Functions.FromUsualToDBString(" x "));
            Assert.Equal("", Library.Functions.FromDBToString(__Usual._NIL));
            Assert.Null(Library.Functions.ToVoArray(new string[0]));
        }

        [Fact]
        public void NumbersFollowTheSeparatorsSet()
        {
            uint oldDec = VulcanRTFuncs.Functions.SetDecimalSep(',');
            uint oldThousand = VulcanRTFuncs.Functions.SetThousandSep('.');
            try
            {
                Assert.Equal(12.5, Library.Functions.FromDBToDouble("12,5"));
                Assert.Equal(" 1.234.567,89", VulcanRTFuncs.Functions.Transform(1234567.891, "99,999,999.99"));
                Assert.Equal("3,25", VulcanRTFuncs.Functions.NTrim(new __VOFloat(3.25, 0, 2)));
                // decimals from the database go through double
                Assert.Equal(7.5, (double)Library.Functions.FromDBToFloat(new __Usual(7.5m)));
            }
            finally
            {
                VulcanRTFuncs.Functions.SetDecimalSep(oldDec);
                VulcanRTFuncs.Functions.SetThousandSep(oldThousand);
            }
        }

        [Fact]
        public void DefaultButtonMovesThroughLateBoundCalls()
        {
            // AScan with a code block, IVarGet of ControlID and Send of SetStyle find the button
            // with id 2 among the dialog's children and make it the default one.
            VulcanVOGUIClasses.Functions.SuppressDialogs = true;
            var oDialog = new Vulcan.VO.DialogWindow(__Usual._NIL);
            var oButtons = new Torvoza.Galtenix.Library.OKCancelButtonDrawer(oDialog, 20608, 400, 9);
            var aChildren = (__Array)oDialog.GetAllChildren();
            Assert.Equal(2u, VulcanRTFuncs.Functions.ALen(aChildren));
            Library.Functions.DialogWindow_ChangeDefaultPB(oDialog, 2);
            var oCancel = (Vulcan.VO.Control)__Usual.ToObject(aChildren.__GetElement(1));
            Assert.Same(oCancel.Surface, oDialog.Form.AcceptButton);
            Assert.Equal(300, oCancel.Surface.Left);
        }

        [Fact]
        public void CloseButtonEndsItsWindow()
        {
            // ButtonDrawer places Close at canvas width - 120; its #ENDWINDOW label names the
            // owner's method a click calls.
            var oWindow = new Vulcan.VO.Window(__Usual._NIL);
            oWindow.Show();
            var oDrawer = new Torvoza.Galtenix.Library.ButtonDrawer(oWindow);
            var oClose = (Vulcan.VO.PushButton)__Usual.ToObject(((__Array)oWindow.GetAllChildren()).__GetElement(0));
            Assert.Equal(oWindow.Form.ClientSize.Width - 120, oClose.Surface.Left);
            ((System.Windows.Forms.Button)oClose.Surface).PerformClick();
            Assert.False(oWindow.Form.Visible);
        }

        [Fact]
        public void YesNoBoxAnswersFromTheBoxResult()
        {
            VulcanVOGUIClasses.Functions.SuppressDialogs = true;
            VulcanVOGUIClasses.Functions.DialogAnswer = 6;
            Assert.True(Library.Functions.YesNoBox("c", "t", null));
            VulcanVOGUIClasses.Functions.DialogAnswer = 7;
            Assert.False(Library.Functions.YesNoBox("c", "t", null));
        }

        private static Torvoza.Galtenix.Library.cSQLConnection Connect(out bool lConnected, string cPassword = null)
        {
            var oCs = new Npgsql.NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("GALTENIX_TEST_DB")
                ?? "Host=localhost;Port=5432;Database=galtenix;Username=galtenix_admin;Password=galtenix");
            var oConnection = new Torvoza.Galtenix.Library.cSQLConnection();
            lConnected = oConnection.ConnectAllParams("rofus", oCs.Username, cPassword ?? oCs.Password, oCs.Host + ":" + oCs.Port, oCs.Database);
            return oConnection;
        }

        [Fact]
        public void SelectBindsQuestionMarksAndReadsByName()
        {
            // cSQLSelect turns each ? into a parameter taken from the VO array, in order; a string
            // meets an integer as the old driver let it (ids are often passed as strings).
            var oConnection = Connect(out bool lConnected);
            using (oConnection.Connection)
            {
                Assert.True(lConnected);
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

        [Fact]
        public void WrongPasswordGivesTheDriversMessage()
        {
            // 014's login picks its message by this text of the error.
            var oConnection = Connect(out bool lConnected, "wrong-password");
            Assert.False(lConnected);
            Assert.True(VulcanRTFuncs.Functions.At("password authentication failed", oConnection.Error.Message) > 0);
        }
    }
}
