/*
 * Runs the application's start-up and user-level settings. Building an AppControl applies any
 * pending registry clean-up, sets the thread culture and then runs Login. Login stores the AppData
 * and User, forces a password change when the stored password breaks the rules, settles the
 * language, and calls the overridable init hooks. The password dialogs repeat until the inputs
 * match and pass CheckPassword, and only then write the new password. Language choices go through
 * the aLangs table via GetLang and SetLanguage, and EditAppPrefs maps the preferences dialog's
 * positional values back to AppData preferences and the registry.
 */
#pragma warning disable 1591

namespace ProjectLibrary
{
    using global::System;
    using global::System.Globalization;
    using global::Vulcan;
    using global::Vulcan.VO;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Language;
    using Torvoza.Galtenix.View;
    using Torvoza.Wpf;

    public class AppControl
    {
        private const int SHOWCENTERED = 3;
        /// <summary>
        /// Win32 predefined HKEY_CURRENT_USER handle value, cast to a pointer for FabRegistry so
        /// every setting read or written here is per user.
        /// </summary>
        private const uint HKEY_CURRENT_USER = 0x80000001u;
        /// <summary>
        /// MB_YESNO and MB_ICONQUESTION are Win32 message box style flags; added together (4 + 32 =
        /// 36) they give Yes/No buttons with a question icon, and IDYES (6) is what Show returns
        /// when Yes is pressed.
        /// </summary>
        private const uint MB_YESNO = 4u;
        private const uint MB_ICONQUESTION = 32u;
        private const int IDYES = 6;

        #region Methods
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
        public virtual int ChangeOneTimePassword(params __Usual[] args)
        {
            _DialogWindow wScreen;
            // The loop rebuilds the dialog after each failed attempt and fills it with the values
            // entered last time, so the user corrects rather than retypes.
            __Array aValues = new __Array(new __Usual[] { "", "" });
            while (true)
            {
                wScreen = new _DialogWindow(
                    VulcanVOGUIClasses.Functions.GetAppObject(),
                    (__Usual)1,
                    Language.GetLang("LANG_CHANGE_ONE_TIME_PASSWORD"),
                    new __Array(new __Usual[] { Language.GetLang("LANG_NEW_PASSWORD"), Language.GetLang("LANG_CONFIRM_PASSWORD") }),
                    new __Array(new __Usual[] { "P", "P" }),
                    new __Array(new __Usual[] { aValues.__GetElement(0), aValues.__GetElement(1) }),
                    true);
                wScreen.Show((__Usual)SHOWCENTERED);
                // A result of 0 means the dialog was cancelled; 0 is returned with the password
                // unchanged, and Login treats that as a reason to quit.
                if (wScreen.Result == (__Usual)0)
                {
                    return (int)wScreen.Result;
                }
                aValues = wScreen.Values;
                // Both fields must be equal; a mismatch shows an error and the loop shows the
                // dialog again.
                if (!Library.Functions.StrEquals((string)aValues.__GetElement(0), (string)aValues.__GetElement(1)))
                {
                    new ErrorBox(__Usual._NIL, Language.GetLang("LANG_NEW_CONFIRM_PASSWORD_NOT_CORRECT")).Show((__Usual)SHOWCENTERED);
                }
                else if (!CheckPassword((string)aValues.__GetElement(0)))
                {
                    new InfoBox(__Usual._NIL, Language.GetLang("LANG_CHANGE_PASSWORD"), Language.GetLang("LANG_YOU_HAVE_TO_CHANGE_PASSWORD")).Show((__Usual)SHOWCENTERED);
                }
                else
                {
                    break;
                }
            }
            // Stores the new password through the AppData connection first, then updates the
            // cached Password so a later ChangePassword checks the old password against the new
            // value.
            oLoggedInUser.ChangePassword((string)aValues.__GetElement(0), oAppData.Connection);
            oLoggedInUser.Password = (string)aValues.__GetElement(0);

            return (int)wScreen.Result;
        }

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
        public virtual unsafe void CheckLanguage(params __Usual[] args)
        {
            FabRegistry oReg;
            string cSystemLang = "";
            string cDefaultLang = "";
            string cMessage = "";
            WarningBox oWindow;
            CultureInfo oCurLangInfo, oDefaultLangInfo;
            bool lOkToSet = false;
            oReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)HKEY_CURRENT_USER);
            // The registry Language value wins; without one, the two-letter code of the current UI
            // culture is used.
            cSystemLang = oReg.GetString("", "Language", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            // Maps system codes onto the code column of aLangs, e.g. "da" becomes "dk", so that
            // cSystemLang can be compared directly with cDBLang below.
            if (cSystemLang == "nb" || cSystemLang == "nn")
            {
                cSystemLang = "no";
            }
            else if (cSystemLang == "se")
            {
                cSystemLang = "sv";
            }
            else if (cSystemLang == "da")
            {
                cSystemLang = "dk";
            }

            // The language recorded for the database, which may be empty; when empty, only the
            // system language is used.
            cDefaultLang = oAppData.cDBLang;
            // A database language that GetLang cannot resolve only raises a notice; lOkToSet stays
            // false and the system language is applied at the end.
            if (!VulcanRTFuncs.Functions.Empty((__Usual)cDefaultLang) && GetLang(cDefaultLang) == null)
            {
                cMessage = Library.Functions.StringMerge(Language.GetLang("LANG_UNSUPPORTED_LANGUAGE"), (__Usual)cDefaultLang);
                new InfoBox(__Usual._NIL, Language.GetLang("LANG_LANGUAGE"), cMessage).Show();
            }
            else
            {
                if (!VulcanRTFuncs.Functions.Empty((__Usual)cDefaultLang) && cSystemLang != cDefaultLang)
                {
                    oCurLangInfo = GetLang(cSystemLang);
                    oDefaultLangInfo = GetLang(cDefaultLang);
                    // When the system language has no entry in aLangs there is nothing to offer,
                    // so the database language is applied without asking.
                    if (oCurLangInfo == null)
                    {
                        SetLanguage(cDefaultLang, true);
                        lOkToSet = true;
                    }
                    else
                    {
                        // Both languages are known here, so the user chooses between their display
                        // names; answering No keeps lOkToSet false and the system language is
                        // applied.
                        oWindow = new WarningBox(__Usual._NIL, Language.GetLang("LANG_LANGUAGE"),
                            Library.Functions.StringMergeArray(Language.GetLang("LANG_CHANGE_LANGUAGE"),
                                new __Array(new __Usual[] { oCurLangInfo.DisplayName, oDefaultLangInfo.DisplayName })));
                        oWindow.TYPE = (__Usual)(MB_YESNO + MB_ICONQUESTION);
                        if (oWindow.Show() == (__Usual)IDYES)
                        {
                            SetLanguage(cDefaultLang, true);
                            lOkToSet = true;
                        }
                    }
                }
            }

            // Reached when there is no database language, when it equals the system language, when
            // it is unsupported, or when the user declined it.
            if (!lOkToSet)
            {
                SetLanguage(cSystemLang, true);
            }
        }

        public virtual unsafe void EditAppPrefs(Project oProject)
        {
            DynamicGUIDrawer options;
            GUIElement element1;
            GUIElement element2;
            GUIElement element3;
            GUIElement element4;
            GUIElement element5;
            GUIElement element6;
            GUIElement element7;

            AppPrefsDialog oDlg;
            __Array aValues;
            uint nbrOfValues;
            __Array aLangArr;
            CultureInfo oInfo;
            FabRegistry oReg;
            oReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)HKEY_CURRENT_USER);

            options = new DynamicGUIDrawer();

            element1 = new GUIElementLogical();
            // The setting stores the negation: the box is ticked (confirm on exit) when
            // NoConfirmOnExit is "0" or not set at all.
            element1.DefaultVal = (__Usual)(oAppData.GetPreferenceValue("NoConfirmOnExit") == "0" || VulcanRTFuncs.Functions.Empty((__Usual)oAppData.GetPreferenceValue("NoConfirmOnExit")));
            options.Add(Language.GetLang("LANG_CONFIRM_ON_EXIT"), element1);

            // Builds the combo box items as pairs of title-cased native name and language code,
            // e.g. a "de" row shows the German native name while "de" is stored.
            aLangArr = VulcanRTFuncs.Functions.ArrayCreate(VulcanRTFuncs.Functions.ALen(aLangs));
            for (int nLang = 0; nLang < VulcanRTFuncs.Functions.ALen(aLangs); nLang++)
            {
                oInfo = (CultureInfo)__Usual.ToObject(aLangs.__GetElement(new int[] { nLang, 0 }));
                aLangArr.__SetElement(new __Array(new __Usual[] { oInfo.TextInfo.ToTitleCase(oInfo.NativeName), aLangs.__GetElement(new int[] { nLang, 1 }) }), nLang);
            }

            element7 = new GUIElementComboBox(aLangArr);
            element7.DefaultVal = (__Usual)oAppData.GetPreferenceValue("Language");
            options.Add(Language.GetLang("LANG_LANGUAGE"), element7);

            // Dialog Values come back in the order elements are added: 0 confirm-on-exit, 1
            // language, 2 to 5 these four buttons, 6 skip room verification, 7 the NS3420 path
            // when it is shown.
            element2 = new GUIElementButton("MarkDeleteUserSettingsFromRegistry", (__Usual)3, Language.GetLang("LANG_DELETE"));
            options.Add(Language.GetLang("LANG_DELETE_USER_SETTINGS_FROM_REGISTRY"), element2);
            element3 = new GUIElementButton("MarkDeleteUserWindowPlacementFromRegistry", (__Usual)3, Language.GetLang("LANG_DELETE"));
            options.Add(Language.GetLang("LANG_DELETE_USER_WINDOW_PLACEMENT_FROM_REGISTRY"), element3);

            element4 = new GUIElementButton("DeleteProjectLocalIfcFiles", (__Usual)3, Language.GetLang("LANG_DELETE"));
            options.Add(Language.GetLang("LANG_DELETE_PROJECT_LOCAL_IFC_FILES"), element4);
            element5 = new GUIElementButton("DeleteAllLocalIfcFiles", (__Usual)3, Language.GetLang("LANG_DELETE"));
            options.Add(Language.GetLang("LANG_DELETE_ALL_LOCAL_IFC_FILES"), element5);

            element6 = new GUIElementLogical();
            // Kept in the registry as an int flag rather than in AppData, so it is per Windows
            // user; any value above 0 counts as ticked.
            element6.DefaultVal = (__Usual)(oReg.GetInt("", "SkipAddRoomVerification", 0) > 0);
            options.Add(Language.GetLang("LANG_SKIP_ROOM_ADD_VERIFICATION"), element6);

            if (oProject.IsAllowSettingNS3420Path)
            {
                // The element5 variable is reused here; the button added earlier stays in options,
                // so this text field takes position 7.
                element5 = new GUIElementText();
                element5.DefaultVal = (__Usual)oAppData.GetPreferenceValue("NS3420Path");
                options.Add("NS3420", element5);
            }

            oDlg = new AppPrefsDialog(oProject.ShellWindow, (__Usual)1, Language.GetLang("LANG_PREFERENCES"), options, oProject);

            oDlg.Show((__Usual)SHOWCENTERED);

            // A result of 0 means cancel, and nothing is saved.
            if (oDlg.Result == (__Usual)0)
            {
                return;
            }

            aValues = oDlg.Values;
            nbrOfValues = VulcanRTFuncs.Functions.ALen(aValues);
            // The values are written only when the dialog returned more than one value.
            if (nbrOfValues > 1)
            {
                // Inverts the tick back to the stored form: ticked becomes "0" and unticked
                // becomes "1".
                oAppData.SetPreferenceValue("NoConfirmOnExit", (bool)aValues.__GetElement(0) ? "0" : "1");
                // An empty language choice keeps the current setting; a chosen one is saved and
                // applied to the thread at once, with lSetWpfLang false so the WPF language is
                // left alone.
                if (!VulcanRTFuncs.Functions.Empty(aValues.__GetElement(1)))
                {
                    oAppData.SetPreferenceValue("Language", (string)aValues.__GetElement(1));
                    SetLanguage((string)aValues.__GetElement(1), false);
                }

                // Index 6 is the skip-room-verification box, because the four buttons take
                // positions 2 to 5.
                oReg.WriteInt("", "SkipAddRoomVerification", (bool)aValues.__GetElement(6) ? 1 : 0);
                if (oProject.IsAllowSettingNS3420Path)
                {
                    oAppData.SetPreferenceValue("NS3420Path", (string)aValues.__GetElement(7));
                }
            }
        }

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
        public virtual int ChangePassword(params __Usual[] args)
        {
            _DialogWindow wScreen;
            // Three fields: old, new and confirm; as in ChangeOneTimePassword, the last entries
            // are shown again after a failed attempt.
            __Array aValues = new __Array(new __Usual[] { "", "", "" });
            while (true)
            {
                wScreen = new _DialogWindow(
                    VulcanVOGUIClasses.Functions.GetAppObject(),
                    (__Usual)1,
                    Language.GetLang("LANG_CHANGE_PASSWORD"),
                    new __Array(new __Usual[] { Language.GetLang("LANG_OLD_PASSWORD"), Language.GetLang("LANG_NEW_PASSWORD"), Language.GetLang("LANG_CONFIRM_PASSWORD") }),
                    new __Array(new __Usual[] { "P", "P", "P" }),
                    new __Array(new __Usual[] { aValues.__GetElement(0), aValues.__GetElement(1), aValues.__GetElement(2) }),
                    true);
                wScreen.Show((__Usual)SHOWCENTERED);
                if (wScreen.Result == (__Usual)0)
                {
                    return (int)wScreen.Result;
                }
                aValues = wScreen.Values;
                // The old password is compared as text with the cached Password of the logged-in
                // user, so this check needs no database access.
                if (VulcanRTFuncs.Functions.AsString(aValues.__GetElement(0)) != VulcanRTFuncs.Functions.AsString((__Usual)oLoggedInUser.Password))
                {
                    new ErrorBox(__Usual._NIL, Language.GetLang("LANG_OLD_PASSWORD_NOT_CORRECT")).Show((__Usual)SHOWCENTERED);
                }
                else if (!Library.Functions.StrEquals((string)aValues.__GetElement(1), (string)aValues.__GetElement(2)))
                {
                    new ErrorBox(__Usual._NIL, Language.GetLang("LANG_NEW_CONFIRM_PASSWORD_NOT_CORRECT")).Show((__Usual)SHOWCENTERED);
                }
                else if (!CheckPassword((string)aValues.__GetElement(1)))
                {
                    new InfoBox(__Usual._NIL, Language.GetLang("LANG_CHANGE_PASSWORD"), Language.GetLang("LANG_YOU_HAVE_TO_CHANGE_PASSWORD")).Show((__Usual)SHOWCENTERED);
                }
                else
                {
                    break;
                }
            }
            // Index 1 holds the new password; it is saved through the connection and then cached.
            oLoggedInUser.ChangePassword((string)aValues.__GetElement(1), oAppData.Connection);
            oLoggedInUser.Password = (string)aValues.__GetElement(1);

            return (int)wScreen.Result;
        }

        public virtual User LoggedInUser
        {
            get { return oLoggedInUser; }
        }

        public virtual bool CheckPassword(string cPass)
        {
            // Implementation rules for password:
            // 6 characters inc. ANY caps, lower, numeric
            // Username and password can not be identical (not case-sensitive)
            int nChars = 0;
            bool lU = false, lL = false, lN = false, lO = false;
            string cLower = "";

            // Anything shorter than six characters is rejected before any other check.
            if (cPass.Length < 6)
            {
                return false;
            }

            cLower = VulcanRTFuncs.Functions.Lower(cPass);
            // Both sides are lowered, so "Admin1" is rejected for the user name "ADMIN1".
            if (VulcanRTFuncs.Functions.Lower(oLoggedInUser.UserName) == cLower)
            {
                return false;
            }

            // Any space in the password rejects it.
            if (VulcanRTFuncs.Functions.InStr(" ", cPass))
            {
                return false;
            }

            // Encoding.ASCII turns every non-ASCII character into '?', so comparing each byte back
            // with the original character finds letters outside ASCII and names the character in
            // the notice.
            byte[] aBytes = System.Text.Encoding.ASCII.GetBytes(cLower);
            char[] aChars = cLower.ToCharArray();
            for (int k = 0; k < aBytes.Length; k++)
            {
                char c = Convert.ToChar(aBytes[k]);
                if (c != aChars[k])
                {
                    new InfoBox(__Usual._NIL, Language.GetLang("LANG_PASSWORD"), string.Format(Language.GetLang("LANG_YOUR_PASSWORD_CONTAINS_ILLEGAL_CHARACTER"), aChars[k].ToString())).Show();
                    return false;
                }
                if (aBytes[k] > 127)
                {
                    new InfoBox(__Usual._NIL, Language.GetLang("LANG_PASSWORD"), string.Format(Language.GetLang("LANG_YOUR_PASSWORD_CONTAINS_ILLEGAL_CHARACTER"), aChars[k].ToString())).Show();
                    return false;
                }
                else if (cIllegalAsciiCharacters.IndexOf(c) >= 0)
                {
                    new InfoBox(__Usual._NIL, Language.GetLang("LANG_PASSWORD"), string.Format(Language.GetLang("LANG_YOUR_PASSWORD_CONTAINS_ILLEGAL_CHARACTER"), aChars[k].ToString())).Show();
                    return false;
                }
            }

            // Counts how many of four classes appear (upper, lower, digit, other), each counted
            // once; e.g. "Abcdef1" gives 3 and passes, "abcdef12" gives 2 and fails.
            for (int k = 0; k < cPass.Length; k++)
            {
                string cChar = cPass.Substring(k, 1);
                if (VulcanRTFuncs.Functions.IsUpper(cChar) && !lU)
                {
                    nChars = nChars + 1;
                    lU = true;
                }
                else if (VulcanRTFuncs.Functions.IsLower(cChar) && !lL)
                {
                    nChars = nChars + 1;
                    lL = true;
                }
                else if (VulcanRTFuncs.Functions.IsDigit(cChar) && !lN)
                {
                    nChars = nChars + 1;
                    lN = true;
                }
                else if (!VulcanRTFuncs.Functions.IsAlNum(cChar) && !lO)
                {
                    nChars = nChars + 1;
                    lO = true;
                }
            }
            return nChars >= 3;
        }

        private CultureInfo GetLang(string cLangID)
        {
            // For some reason nb and nn are the same language
            // Default Windows Language / Locale Codes: http://msdn.microsoft.com/en-us/goglobal/bb896001.aspx
            string cLangIDUse;
            cLangIDUse = cLangID;
            if (cLangIDUse == "nb" || cLangIDUse == "nn")
            {
                cLangIDUse = "no";
            }

            // Rows are checked in table order, and the first row whose code or two-letter ISO name
            // matches wins.
            for (int nLang = 0; nLang < VulcanRTFuncs.Functions.ALen(aLangs); nLang++)
            {
                CultureInfo oInfo = (CultureInfo)__Usual.ToObject(aLangs.__GetElement(new int[] { nLang, 0 }));
                // Matching the ISO name as well lets plain codes reach regional rows, e.g. "fr"
                // finds the fr-FR row through its two-letter name "fr" although no row has the
                // code "fr".
                if ((string)aLangs.__GetElement(new int[] { nLang, 1 }) == cLangIDUse || oInfo.TwoLetterISOLanguageName == cLangIDUse)
                {
                    return oInfo;
                }
            }
            // A null result means the language is unsupported; SetLanguage then falls back, and
            // CheckLanguage uses it to decide what to offer.
            return null;
        }

        #endregion

        #region Constructors and Destructors
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oOwner" })]
        public unsafe AppControl(params __Usual[] args)
        {
            // The first argument is the owner object, which later receives Quit; without arguments
            // oOwner stays NIL.
            __Usual oAppObj = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oAppObj = args[0];
            }
            // This must be the first thing.
            cIllegalAsciiCharacters = ", æ ø å";
            lXmlLanguageNotSet = true;
            // Available languages must be same as in Assets/Language/XAML_Resources.xaml and Language asset XAML_Resources.xaml
            aLangs = new __Array(new __Usual[] {
                new __Array(new __Usual[] { new __Usual(new CultureInfo("nb-NO")), "no" }),
                new __Array(new __Usual[] { new __Usual(new CultureInfo("sv-SE")), "sv" }),
                new __Array(new __Usual[] { new __Usual(new CultureInfo("da-DK")), "dk" }),
                new __Array(new __Usual[] { new __Usual(new CultureInfo("en-US")), "en" }),
                new __Array(new __Usual[] { new __Usual(new CultureInfo("en-GB")), "en-GB" }),
                new __Array(new __Usual[] { new __Usual(new CultureInfo("en-AU")), "en-AU" }),
                new __Array(new __Usual[] { new __Usual(new CultureInfo("nl-NL")), "nl" }),
                new __Array(new __Usual[] { new __Usual(new CultureInfo("de-DE")), "de" }),
                new __Array(new __Usual[] { new __Usual(new CultureInfo("fr-FR")), "fr-FR" }),
                new __Array(new __Usual[] { new __Usual(new CultureInfo("fr-BE")), "fr-BE" }),
                new __Array(new __Usual[] { new __Usual(new CultureInfo("fr-CA")), "fr-CA" }),
                new __Array(new __Usual[] { new __Usual(new CultureInfo("fr-LU")), "fr-LU" }),
                new __Array(new __Usual[] { new __Usual(new CultureInfo("fr-CH")), "fr-CH" }),
                new __Array(new __Usual[] { new __Usual(new CultureInfo("fr-MC")), "fr-MC" })
            });
            FabRegistry oReg;
            string cCurLang = "";
            oReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)HKEY_CURRENT_USER);
            oOwner = oAppObj;
            // A set flag wipes the root settings section but restores the saved Language value
            // afterwards, so the user's language survives the reset.
            if (oReg.GetInt("", "DeleteUserSettingsFromRegistry", 0) == 1)
            {
                cCurLang = oReg.GetString("", "Language", "");
                oReg.DeleteSection("");
                if (!VulcanRTFuncs.Functions.Empty((__Usual)cCurLang))
                {
                    oReg.WriteString("", "Language", cCurLang);
                }
            }
            else if (oReg.GetInt("Windows", "DeleteUserWindowPlacementFromRegistry", 0) == 1)
            {
                uint nbrPaths;
                // Each path listed under Windows is removed only when its key exists; unknown
                // paths are logged and skipped.
                __Array aPaths = oReg.GetStringArray("Windows", "ListWindowPathsToDelete", new __Array(new __Usual[0]));
                nbrPaths = VulcanRTFuncs.Functions.ALen(aPaths);
                for (int nPath = 0; nPath < nbrPaths; nPath++)
                {
                    if (oReg.KeyExist((string)aPaths.__GetElement(nPath)))
                    {
                        oReg.DeleteSection((string)aPaths.__GetElement(nPath));
                    }
                    else
                    {
                        Library.Functions.DebugOutput("ERROR - unknown section. Unable to remove from registry: ", aPaths.__GetElement(nPath));
                    }
                }
                // The Windows and Dialogs sections are removed after the listed paths, since the
                // list itself is read from the Windows section.
                oReg.DeleteSection("Windows");
                oReg.DeleteSection("Dialogs");
            }

            // Sets the thread culture before Login so the login dialog opens with it; lSetWpfLang
            // is false, so the one-time WPF language setting waits for CheckLanguage.
            SetLanguage(oReg.GetString("", "Language", CultureInfo.CurrentCulture.TwoLetterISOLanguageName), false);
            // The constructor runs the whole login flow, so creating an AppControl can end with
            // Quit sent to the owner.
            Login();
        }
        #endregion

        private void SetLanguage(string cLangID, bool lSetWpfLang)
        {
            CultureInfo oCI;
            string cStr;
            uint nAscii;
            // Unknown codes fall back to row 3 of aLangs, the en-US culture.
            oCI = GetLang(cLangID);
            if (oCI == null)
            {
                oCI = (CultureInfo)__Usual.ToObject(aLangs.__GetElement(new int[] { 3, 0 }));
            }
            cStr = oCI.NumberFormat.NumberGroupSeparator;
            // Asc takes the code of the separator's first character, which the Vulcan runtime then
            // uses for its own number formatting; e.g. de-DE gives "." for thousands and "," for
            // decimals.
            nAscii = (uint)VulcanRTFuncs.Functions.Asc(cStr);
            VulcanRTFuncs.Functions.SetThousandSep(nAscii);
            cStr = oCI.NumberFormat.NumberDecimalSeparator;
            nAscii = (uint)VulcanRTFuncs.Functions.Asc(cStr);
            VulcanRTFuncs.Functions.SetDecimalSep(nAscii);

            // Both format culture and UI culture follow the chosen language on the current thread
            // only.
            System.Threading.Thread.CurrentThread.CurrentCulture = oCI;
            System.Threading.Thread.CurrentThread.CurrentUICulture = oCI;
            if (lSetWpfLang)
            {
                // Setting language based on xml-tag is needed so updated when using a custom binding converter.
                // This is to be run only once.
                if (lXmlLanguageNotSet)
                {
                    // OverrideMetadata throws when called a second time for the same type, so
                    // later calls change only the thread culture and WPF keeps the first language
                    // set.
                    lXmlLanguageNotSet = false;
                    // In a local function: Mono compiles a method whole and has no WPF, so WPF named
                    // in SetLanguage itself would stop the start-up language setting as well.
                    SetWpfLanguage();
                    void SetWpfLanguage()
                    {
                    System.Windows.FrameworkElement.LanguageProperty.OverrideMetadata(typeof(System.Windows.FrameworkElement), new System.Windows.FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(oCI.IetfLanguageTag)));
                    }
                }
            }
        }

        public virtual void InitManagers(Project oProject)
        {
            // The base version only logs an error; Login calls it, so a working application
            // overrides it.
            Library.Functions.DebugOutput("ERROR: Must be overwritten");
        }

        public virtual void InitProjectWindow(Project oProject)
        {
            Library.Functions.DebugOutput("ERROR: Must be overwritten");
        }

        /// <summary>
        /// Registers the Revit add-ins. The client's own AppControl does the work.
        /// </summary>
        public virtual void RevitRegistration()
        {
            Library.Functions.DebugOutput("ERROR: Must be overwritten");
        }

        /// <summary>
        /// Registers the ArchiCAD add-on. The client's own AppControl does the work.
        /// </summary>
        public virtual void ArhciCADRegistration()
        {
            Library.Functions.DebugOutput("ERROR: Must be overwritten");
        }

        /// <summary>
        /// Resolves an assembly the runtime could not find; null leaves it unresolved. The
        /// client's own AppControl serves its downloadable components.
        /// </summary>
        public virtual System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            return null;
        }

        public virtual AppData Appdata
        {
            get { return oAppData; }
        }

        public virtual void Login()
        {
            LoginViewModel loginVM;
            LoginWindow login;
            Project selectedProject;
            loginVM = new LoginViewModel();
            login = new LoginWindow();

            // Shows the login window modally with loginVM as its view model; SelectedProject,
            // AppData and User are read from the view model afterwards.
            WpfUtil.ShowDialog(login, loginVM, true);

            selectedProject = loginVM.SelectedProject;

            // No project selected means the login was abandoned, so the owner is told to quit and
            // oAppData stays unset.
            if (selectedProject == null)
            {
                VulcanRTFuncs.Functions.__InternalSend(oOwner, "Quit", new __Usual[0]);
                return;
            }
            oAppData = loginVM.AppData;
            oLoggedInUser = loginVM.User;

            // A stored password that fails the current rules forces a change before the
            // application continues; cancelling that dialog (result 0) quits.
            if (!CheckPassword(oLoggedInUser.Password))
            {
                if (ChangeOneTimePassword() == 0)
                {
                    VulcanRTFuncs.Functions.__InternalSend(oOwner, "Quit", new __Usual[0]);
                    return;
                }
            }

            // CheckLanguage reads cDBLang from oAppData, so it must come after oAppData is
            // assigned.
            CheckLanguage();
            // The order is fixed: managers first, then the AppData actions, then the project
            // window.
            InitManagers(selectedProject);
            oAppData.InitActions();
            InitProjectWindow(selectedProject);
        }

        #region Instance fields
        /// <summary>
        /// Characters that CheckPassword rejects in a password.
        /// </summary>
        protected string cIllegalAsciiCharacters;
        /// <summary>
        /// Set only by Login after a successful login; it is null before then.
        /// </summary>
        protected AppData oAppData;
        protected User oLoggedInUser;
        /// <summary>
        /// Supported languages as rows of {CultureInfo, code}; GetLang searches it, SetLanguage
        /// falls back to row 3, and EditAppPrefs lists it.
        /// </summary>
        protected __Array aLangs;
        /// <summary>
        /// Receives the Quit message when login is abandoned.
        /// </summary>
        protected __Usual oOwner;
        /// <summary>
        /// Starts true and is cleared on the first SetLanguage call with lSetWpfLang true, so the
        /// WPF language is set only once.
        /// </summary>
        private bool lXmlLanguageNotSet;
        #endregion
    }
}

#pragma warning restore 1591
