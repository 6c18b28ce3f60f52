/*
 * Converts the values of a dynamic flag window's controls to and from option text made of
 * "&Label=value" pairs, where each label comes from a control's field cache. Reading walks the
 * flat list of controls, keeps the enabled ones whose value is not empty, and renders each value
 * by its field type. The two fill paths parse such text back by matching "&Label=" against each
 * control and converting the text to the field type; they can also lock every control they fill.
 * The project given to the constructor is kept for subclasses, and UrlEncode percent-escapes a
 * string character by character.
 */
using Vulcan;
using VulcanRTFuncs;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public abstract class ReportManager
{
    /// <summary>
    /// Assigned once in the constructor; protected so derived report managers can reach it.
    /// </summary>
    protected Torvoza.Galtenix.Classes.Project oProject;

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
    public ReportManager(params __Usual[] args)
    {
        // With the Clipper calling convention the argument is optional; when none is passed, the
        // default __Usual is the one converted to a Project.
        __Usual oProject = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oProject = args[0];
        }
        this.oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(oProject);
    }

    /// <exclude />
    public string ExtractOptionsFromFlagWindow(DynamicFlagWindow oDynFlagWin)
    {
        string cExcelStaticOptions = "";
        string cFieldValue = "";
        __Array aWindowControls;
        Torvoza.Galtenix.Classes.FieldCache oFieldCache;
        GUIElement oGUIElement;

        // A null window yields an empty option string rather than an exception.
        if (oDynFlagWin == null)
        {
            return "";
        }

        aWindowControls = oDynFlagWin.GUIElementCollection.GetGUIElementsFlatNoFixedText(false);
        uint nCount = Functions.ALen(aWindowControls);

        // The Vulcan array is walked 1-based while __GetElement takes a 0-based index, hence i -
        // 1.
        for (uint i = 1; i <= nCount; i++)
        {
            oGUIElement = (GUIElement)__Usual.ToObject(aWindowControls.__GetElement((int)i - 1));

            oFieldCache = oGUIElement.FieldCache;
            // A control whose value counts as empty, or that is disabled, adds nothing, so a later
            // fill leaves that control's current value alone.
            if (!Functions.Empty(oGUIElement.Value) && oGUIElement.Enabled)
            {
                cFieldValue = "";
                // check for logical type
                if (oFieldCache.Type == "l" && oGUIElement.Value == (__Usual)true)
                {
                    cFieldValue = "TRUE";
                }
                else if (oFieldCache.Type == "P")
                {
                    // Dates are stored as DToS digit text, which the fill methods turn back into a
                    // date with SToD.
                    cFieldValue = Functions.AllTrim(Functions.DToS((__VODate)oGUIElement.Value));
                }
                else if (oFieldCache.Type == "B")
                {
                    // A string-array value goes through StringArrayToString; when read back it
                    // becomes an array again only if the text starts with "{" and ends with "}".
                    if (!Functions.Empty(oGUIElement.Value) && __Usual.ToObject(oGUIElement.Value).GetType() == typeof(string[]))
                    {
                        cFieldValue = Torvoza.Galtenix.Utils.StringArrayToString((string[])__Usual.ToObject(oGUIElement.Value));
                    }
                    else
                    {
                        cFieldValue = Functions.AsString(oGUIElement.Value);
                    }
                }
                else
                {
                    cFieldValue = Functions.AsString(oGUIElement.Value);
                }

                // Pairs are appended with no escaping, e.g. a label Year with value 5 and a
                // checked label Active give "&Year=5&Active=TRUE".
                cExcelStaticOptions += "&" + oFieldCache.Label;
                cExcelStaticOptions += "=" + cFieldValue;
            }
        }

        return cExcelStaticOptions;
    }

    /// <exclude />
    public void ResetOptionWindowControls(DynamicFlagWindow oDynFlagWin)
    {
        __Array aWindowControls;
        GUIElement oGUIElement;

        // Only the collection is checked for null; a null window would throw here.
        if (oDynFlagWin.GUIElementCollection == null)
        {
            return;
        }

        aWindowControls = oDynFlagWin.GUIElementCollection.GetGUIElementsFlatNoFixedText(true);
        int nCount = (int)Functions.ALen(aWindowControls);

        for (int i = 1; i <= nCount; i++)
        {
            oGUIElement = (GUIElement)__Usual.ToObject(aWindowControls.__GetElement(i - 1));
            // Each control is cleared through its own Clear with no arguments.
            oGUIElement.Clear(new __Usual[0]);
        }
    }

    /// <exclude />
    protected static string UrlEncode(string cString)
    {
        // "%" is replaced first so the "%" brought in by every later replacement is not escaped
        // again: "a.b" becomes "a%2Eb", whereas escaping "%" last would turn that into "a%252Eb".
        System.Text.StringBuilder sbURL = new System.Text.StringBuilder(cString);

        sbURL.Replace("%", "%25");
        sbURL.Replace("!", "%21");
        sbURL.Replace("\"", "%22");
        sbURL.Replace("#", "%23");
        sbURL.Replace("$", "%24");
        sbURL.Replace("'", "%27");
        sbURL.Replace("(", "%28");
        sbURL.Replace(")", "%29");
        sbURL.Replace("*", "%2A");
        sbURL.Replace("+", "%2B");
        sbURL.Replace(",", "%2C");
        sbURL.Replace(".", "%2E");
        sbURL.Replace("/", "%2F");
        sbURL.Replace(":", "%3A");
        sbURL.Replace(";", "%3B");
        sbURL.Replace("<", "%3C");
        sbURL.Replace(">", "%3E");
        sbURL.Replace("@", "%40");
        sbURL.Replace("[", "%5B");
        sbURL.Replace("\\", "%5C");
        sbURL.Replace("]", "%5D");
        sbURL.Replace("^", "%5E");
        sbURL.Replace("_", "%5F");
        sbURL.Replace("`", "%60");
        sbURL.Replace("{", "%7B");
        sbURL.Replace("|", "%7C");
        sbURL.Replace("}", "%7D");
        sbURL.Replace("~", "%7E");
        // From here on each character maps to its single-byte Latin-1 code; characters not listed,
        // such as letters, digits, space, "-", "&", "=" and "?", pass through unchanged.
        sbURL.Replace("¡", "%A1");
        sbURL.Replace("¢", "%A2");
        sbURL.Replace("£", "%A3");
        sbURL.Replace("¤", "%A4");
        sbURL.Replace("¥", "%A5");
        sbURL.Replace("¦", "%A6");
        sbURL.Replace("§", "%A7");
        sbURL.Replace("¨", "%A8");
        sbURL.Replace("©", "%A9");
        sbURL.Replace("ª", "%AA");
        sbURL.Replace("«", "%AB");
        sbURL.Replace("¬", "%AC");
        sbURL.Replace("®", "%AE");
        sbURL.Replace("¯", "%AF");
        sbURL.Replace("°", "%B0");
        sbURL.Replace("±", "%B1");
        sbURL.Replace("²", "%B2");
        sbURL.Replace("³", "%B3");
        sbURL.Replace("´", "%B4");
        sbURL.Replace("µ", "%B5");
        sbURL.Replace("¶", "%B6");
        sbURL.Replace("·", "%B7");
        sbURL.Replace("¸", "%B8");
        sbURL.Replace("¹", "%B9");
        sbURL.Replace("º", "%BA");
        sbURL.Replace("»", "%BB");
        sbURL.Replace("¼", "%BC");
        sbURL.Replace("½", "%BD");
        sbURL.Replace("¾", "%BE");
        sbURL.Replace("¿", "%BF");
        sbURL.Replace("À", "%C0");
        sbURL.Replace("Á", "%C1");
        sbURL.Replace("Â", "%C2");
        sbURL.Replace("Ã", "%C3");
        sbURL.Replace("Ä", "%C4");
        sbURL.Replace("Å", "%C5");
        sbURL.Replace("Æ", "%C6");
        sbURL.Replace("Ç", "%C7");
        sbURL.Replace("È", "%C8");
        sbURL.Replace("É", "%C9");
        sbURL.Replace("Ê", "%CA");
        sbURL.Replace("Ë", "%CB");
        sbURL.Replace("Ì", "%CC");
        sbURL.Replace("Í", "%CD");
        sbURL.Replace("Î", "%CE");
        sbURL.Replace("Ï", "%CF");
        sbURL.Replace("Ð", "%D0");
        sbURL.Replace("Ñ", "%D1");
        sbURL.Replace("Ò", "%D2");
        sbURL.Replace("Ó", "%D3");
        sbURL.Replace("Ô", "%D4");
        sbURL.Replace("Õ", "%D5");
        sbURL.Replace("Ö", "%D6");
        sbURL.Replace("×", "%D7");
        sbURL.Replace("Ø", "%D8");
        sbURL.Replace("Ù", "%D9");
        sbURL.Replace("Ú", "%DA");
        sbURL.Replace("Û", "%DB");
        sbURL.Replace("Ü", "%DC");
        sbURL.Replace("Ý", "%DD");
        sbURL.Replace("Þ", "%DE");
        sbURL.Replace("ß", "%DF");
        sbURL.Replace("à", "%E0");
        sbURL.Replace("á", "%E1");
        sbURL.Replace("â", "%E2");
        sbURL.Replace("ã", "%E3");
        sbURL.Replace("ä", "%E4");
        sbURL.Replace("å", "%E5");
        sbURL.Replace("æ", "%E6");
        sbURL.Replace("ç", "%E7");
        sbURL.Replace("è", "%E8");
        sbURL.Replace("é", "%E9");
        sbURL.Replace("ê", "%EA");
        sbURL.Replace("ë", "%EB");
        sbURL.Replace("ì", "%EC");
        sbURL.Replace("í", "%ED");
        sbURL.Replace("î", "%EE");
        sbURL.Replace("ï", "%EF");
        sbURL.Replace("ð", "%F0");
        sbURL.Replace("ñ", "%F1");
        sbURL.Replace("ò", "%F2");
        sbURL.Replace("ó", "%F3");
        sbURL.Replace("ô", "%F4");
        sbURL.Replace("õ", "%F5");
        sbURL.Replace("ö", "%F6");
        sbURL.Replace("÷", "%F7");
        sbURL.Replace("ø", "%F8");
        sbURL.Replace("ù", "%F9");
        sbURL.Replace("ú", "%FA");
        sbURL.Replace("û", "%FB");
        sbURL.Replace("ü", "%FC");
        sbURL.Replace("ý", "%FD");
        sbURL.Replace("þ", "%FE");
        sbURL.Replace("ÿ", "%FF");
        return sbURL.ToString();
    }

    // lDisable: hybrid option, the filled controls are locked
    public void FillOptionToFlagWindow(DynamicFlagWindow oDynFlagWin, string cStaticOptions, bool lDisable = false)
    {
        __Array aWindowControls;
        Torvoza.Galtenix.Classes.FieldCache oFieldCache;
        GUIElement oGUIElement;
        int nPos;
        string cOption = "";
        string cFieldValue = "";

        if (oDynFlagWin.GUIElementCollection == null)
        {
            return;
        }

        aWindowControls = oDynFlagWin.GUIElementCollection.GetGUIElementsFlatNoFixedText(true);
        uint nCount = Functions.ALen(aWindowControls);

        for (uint i = 1; i <= nCount; i++)
        {
            oGUIElement = (GUIElement)__Usual.ToObject(aWindowControls.__GetElement((int)i - 1));
            oFieldCache = oGUIElement.FieldCache;

            // The leading "&" and trailing "=" keep a label from matching inside a longer one,
            // e.g. "&Year=" does not match "&FromYear="; the search is case-sensitive and only the
            // first occurrence is used.
            cOption = "&" + oFieldCache.Label + "=";
            nPos = cStaticOptions.IndexOf(cOption);

            // set new value if available
            if (nPos >= 0)
            {
                // Locking happens before the value is parsed, and also for a label whose value
                // turns out empty; a logical control is ticked here before the parsed value is
                // assigned below.
                if (lDisable)
                {
                    if (oGUIElement is GUIElementLogical)
                    {
                        GUIElementLogical oLogicalElement = (GUIElementLogical)oGUIElement;

                        ((Vulcan.VO.CheckBox)(object)oLogicalElement.Control).Checked = true;
                        oLogicalElement.EnableDisableChildren(new __Usual[0]);
                        oLogicalElement.DisableSkipChildren();
                    }
                    else
                    {
                        oGUIElement.Disable(new __Usual[0]);
                    }
                }

                // Takes everything after "&Label=", which may still include the pairs that follow.
                cFieldValue = cStaticOptions.Substring(nPos + cOption.Length);

                // check for more options
                int nMorePos = cFieldValue.IndexOf('&');
                if (nMorePos > 0)
                {
                    cFieldValue = cFieldValue.Split(new char[] { '&', '\u0001' })[0];
                }
                else if (nMorePos == 0)
                {
                    oGUIElement.Clear(new __Usual[0]);
                    continue;
                }

                if (oFieldCache.Type == "l")
                {
                    // Any text other than "true" in any letter case sets the control to false.
                    oGUIElement.Value = (__Usual)(string.Compare(cFieldValue.ToLower(), System.Boolean.TrueString, true) == 0);
                }
                else if (oFieldCache.Type == "P")
                {
                    oGUIElement.Value = (__Usual)Functions.SToD(cFieldValue);
                }
                else if (oFieldCache.Type == "N")
                {
                    // Val converts the leading numeric part of the text.
                    oGUIElement.Value = Functions.Val(cFieldValue);
                }
                else if (oFieldCache.Type == "B" && cFieldValue.StartsWith("{") && cFieldValue.EndsWith("}"))
                {
                    oGUIElement.Value = new __Usual((object)Torvoza.Galtenix.Utils.StringToStringArray(cFieldValue));
                }
                else
                {
                    oGUIElement.Value = (__Usual)cFieldValue;
                }
            }
        }
    }

    /// <summary>
    /// Fills the Excel options into a flag window.
    /// Same as FillOptionToFlagWindow, but for the 'EXCEL' option format.
    /// </summary>
    public void FillExcelOptionsInFlagWindow(DynamicFlagWindow oDynFlagWin, string cStaticOptions, bool lDisable = false)
    {
        __Array aWindowControls;
        Torvoza.Galtenix.Classes.FieldCache oFieldCache;
        GUIElement oGUIElement;
        string cLabelOption = "";
        string cOption = "";
        string cFieldValue = "";

        if (oDynFlagWin.GUIElementCollection == null)
        {
            return;
        }

        aWindowControls = oDynFlagWin.GUIElementCollection.GetGUIElementsFlatNoFixedText(true);
        uint nCount = Functions.ALen(aWindowControls);

        // Because the pattern has a capture group, Split keeps each delimiter: "&Year=5&Name=x"
        // gives "", "&Year=", "5", "&Name=", "x". Only labels made of letters are recognised, so a
        // label with digits or "_" stays inside the neighbouring value.
        System.Text.RegularExpressions.Regex label = new System.Text.RegularExpressions.Regex("(&[a-zA-Z]+=)");

        string[] aOptions = label.Split(cStaticOptions);
        for (int j = 1; j <= aOptions.Length; j++)
        {
            cOption = aOptions[j - 1];
            // Skips the leading empty element that Split produces when the text starts with a
            // delimiter.
            if (Functions.Empty((__Usual)cOption))
            {
                continue;
            }
            for (uint i = 1; i <= nCount; i++)
            {
                oGUIElement = (GUIElement)__Usual.ToObject(aWindowControls.__GetElement((int)i - 1));
                oFieldCache = oGUIElement.FieldCache;

                cLabelOption = "&" + oFieldCache.Label + "=";
                // Only an element equal to a whole "&Label=" delimiter matches a control; value
                // elements and unknown labels are passed over.
                if (!cOption.Equals(cLabelOption))
                {
                    continue;
                }
                if (lDisable)
                {
                    if (oGUIElement is GUIElementLogical)
                    {
                        GUIElementLogical oLogicalElement = (GUIElementLogical)oGUIElement;

                        ((Vulcan.VO.CheckBox)(object)oLogicalElement.Control).Checked = true;
                        oLogicalElement.EnableDisableChildren(new __Usual[0]);
                        oLogicalElement.DisableSkipChildren();
                    }
                    else
                    {
                        oGUIElement.Disable(new __Usual[0]);
                    }
                }

                // j moves onto the value element so the outer loop does not treat the value as a
                // label; a trailing "&A=" still has an element here because Split leaves an empty
                // string after it. If two controls share a label, the second match advances j
                // again and takes the next element as its value.
                j++;
                cFieldValue = aOptions[j - 1];

                // The type conversions mirror those in FillOptionToFlagWindow, so both formats
                // give the same control values for the same text.
                if (oFieldCache.Type == "l")
                {
                    oGUIElement.Value = (__Usual)(string.Compare(cFieldValue.ToLower(), System.Boolean.TrueString, true) == 0);
                }
                else if (oFieldCache.Type == "P")
                {
                    oGUIElement.Value = (__Usual)Functions.SToD(cFieldValue);
                }
                else if (oFieldCache.Type == "N")
                {
                    oGUIElement.Value = Functions.Val(cFieldValue);
                }
                else if (oFieldCache.Type == "B" && cFieldValue.StartsWith("{") && cFieldValue.EndsWith("}"))
                {
                    oGUIElement.Value = new __Usual((object)Torvoza.Galtenix.Utils.StringToStringArray(cFieldValue));
                }
                else
                {
                    oGUIElement.Value = (__Usual)cFieldValue;
                }
            }
        }
    }
}
