/*
 * Static helpers for a VO-style runtime: they convert values between the runtime's __Usual/__Array
 * types and .NET types, format values for display or storage, and wrap common Win32 and GUI
 * chores. The GUI chores cover tree views, list views, dialog default buttons, message boxes and
 * window placement. The class has a private constructor, so it only holds static methods. Most
 * members stand alone, but several build on each other. The FromDBTo* and Format*String methods
 * share conversion logic, the tree-view helpers share TreeViewItem_AsArray, and the dialog
 * default-button helpers share the nested ControlIdBlock matcher used with AScan. Array indices
 * follow the runtime's convention: loops count from 1 and subtract 1 when calling __GetElement or
 * __SetElement, which are 0-based.
 */
using System.Runtime.InteropServices;

namespace Library
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public sealed partial class Functions
    {
        /// <summary>
        /// Public, writable static seeded at 2048; every caller in the process reads and changes
        /// the same value, with no locking around it.
        /// </summary>
        public static int MenuIDCounter = 2048;
        /// <summary>
        /// A private constructor means the class can't be created from outside; all of its members
        /// are static.
        /// </summary>
        private Functions()
        {
        }
        /// <summary>
        /// Looks up the translated text for the key cString, then doubles each ampersand so the
        /// result shows a literal "&amp;" when used as a menu or control label.
        /// </summary>
        public static string GetLangEscapeAmpersand(string cString)
        {
            string GetLangEscapeAmpersand;
            GetLangEscapeAmpersand = Functions.EscapeAmpersand(Torvoza.Galtenix.Language.Language.GetLang(cString));
            return GetLangEscapeAmpersand;
        }
        /// <summary>
        /// Delegates to ToVoArray, so a null or zero-length string[] yields null rather than an
        /// empty __Array.
        /// </summary>
        public static Vulcan.__Array StringArray2VoArray(string[] aOrg)
        {
            Vulcan.__Array StringArray2VoArray;
            StringArray2VoArray = ToVoArray(aOrg);
            return StringArray2VoArray;
        }
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public static void DebugOutput(params Vulcan.__Usual[] a)
        {
        }
        /// <summary>
        /// Starts at the tree's root item and lets TreeViewItem_AsArray fill one flat array, so the
        /// result holds every item reachable from the root through first-child and next-sibling
        /// links, in that helper's children-first order.
        /// </summary>
        public static Vulcan.__Array TreeView_AsArray(Vulcan.VO.TreeView oTreeView)
        {
            Vulcan.__Array TreeView_AsArray;
            Vulcan.VO.TreeViewItem oRootTVI = (Vulcan.VO.TreeViewItem)Vulcan.__Usual.ToObject(oTreeView.GetRootItem());
            Vulcan.__Array aItems = new Vulcan.__Array();
            TreeViewItem_AsArray(oRootTVI, aItems);
            TreeView_AsArray = aItems;
            return TreeView_AsArray;
        }
        /// <summary>
        /// Debug array function.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "aTest", "cName" })]
        public static Vulcan.__Usual DebugArray(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual DebugArray;
            Vulcan.__Usual aTest = default(Vulcan.__Usual);
            Vulcan.__Usual cName = default(Vulcan.__Usual);
            // Clipper calling convention: arguments arrive positionally in one params array, and
            // any position not supplied keeps its default value, which the NIL test below relies
            // on.
            if (a != null && a.Length > 0)
            {
                aTest = a[0];
                if (a.Length > 1)
                {
                    cName = a[1];
                }
            }
            int i;
            int aCount;
            Vulcan.__Usual aEl;
            string cString;
            unsafe
            {
                cString = "";
                // With no name given, each line is labelled as a[1], a[2] and so on; nested calls
                // pass three spaces instead, which indents the children.
                if (cName == Vulcan.__Usual._NIL)
                {
                    cName = "a";
                }
                // aTest is cast to __Array without a type check, so the first argument must hold
                // an array.
                aCount = (int)VulcanRTFuncs.Functions.ALen((Vulcan.__Array)aTest);
                for (i = 1; i <= aCount; i++)
                {
                    cString = (string)(cName + "[" + VulcanRTFuncs.Functions.NTrim(i) + "]");
                    cString += " = ";
                    aEl = ((Vulcan.__Array)aTest).__GetElement(i - 1);
                    // Type 5 marks an element that is itself an array; its "a[i] = " prefix goes
                    // out first, and then the method recurses with the indented name.
                    switch (VulcanRTFuncs.Functions.UsualType(aEl))
                    {
                        case 5:
                            Functions.DebugOutput(cString);
                            cString = (string)(cString + (VulcanRTFuncs.Functions.AsString(aEl) + " " + Functions.DebugArray(aEl, "   ")));
                            break;
                        default:
                            cString += VulcanRTFuncs.Functions.AsString(aEl);
                            cString += " (";
                            cString += VulcanRTFuncs.Functions.ValType(aEl);
                            cString += ")";
                            Functions.DebugOutput(cString);
                            // Each scalar element is passed to DebugOutput as its own line and the
                            // buffer is cleared. As a result, the value returned at the end is
                            // empty unless the last element processed was a nested array.
                            cString = "";
                            break;
                    }
                }
                DebugArray = cString;
            }
            return DebugArray;
        }
        /// <summary>
        /// Converts a runtime array to string[] by casting each element to string. Both null and a
        /// zero-length array give null, not an empty string[].
        /// </summary>
        public static string[] VoArray2StringArray(Vulcan.__Array aOrg)
        {
            string[] VoArray2StringArray;
            unsafe
            {
                if (aOrg == null)
                {
                    VoArray2StringArray = null;
                }
                else
                {
                    int i;
                    int aALen = (int)VulcanRTFuncs.Functions.ALen(aOrg);
                    string[] aRetVal = null;
                    // aRetVal is still null here, so an empty source returns null, the same as a
                    // null source.
                    if (aALen == 0)
                    {
                        VoArray2StringArray = aRetVal;
                    }
                    else
                    {
                        aRetVal = (string[])System.Array.CreateInstance(typeof(string), aALen);
                        for (i = 1; i <= aALen; i++)
                        {
                            aRetVal[i - 1] = (string)aOrg.__GetElement(i - 1);
                        }
                        VoArray2StringArray = aRetVal;
                    }
                }
            }
            return VoArray2StringArray;
        }
        /// <summary>
        /// Appends every element of aToAppend to the end of aOrg in place. For example, if aOrg has
        /// 2 elements and aToAppend has 3, ASize first grows aOrg to 5, and the loop then writes
        /// the new elements at 0-based positions 2, 3 and 4.
        /// </summary>
        public static void AAppend(Vulcan.__Array aOrg, Vulcan.__Array aToAppend)
        {
            uint i;

            unsafe
            {
                uint aToAppendALen = VulcanRTFuncs.Functions.ALen(aToAppend);
                uint aOrgALen = VulcanRTFuncs.Functions.ALen(aOrg);
                // Resizing once before the copy means each element is written to an existing slot
                // rather than appended one at a time.
                VulcanRTFuncs.Functions.ASize(aOrg, aOrgALen + aToAppendALen);
                for (i = 1; i <= aToAppendALen; i++)
                {
                    aOrg.__SetElement(aToAppend.__GetElement((int)i - 1), (int)(aOrgALen + i) - 1);
                }
            }
        }
        /// <summary>
        /// Convert Usual Variable to DB String.
        /// </summary>
        public static string FromUsualToDBString(Vulcan.__Usual uVal)
        {
            // Any value that Empty reports as empty returns "". In VO semantics that covers NIL
            // and blank strings as well as 0 and false, so 0 becomes "" and not "0"; every other
            // value is turned into text and trimmed at both ends.
            if (VulcanRTFuncs.Functions.Empty(uVal))
                return "";
            return VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(uVal));
        }
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "aTest", "cName" })]
        public static Vulcan.__Usual ShowArray2(params Vulcan.__Usual[] a)
        {
            // Builds one multi-line text describing the whole array and returns it, instead of
            // sending lines to DebugOutput. For example, {1, "x"} gives "\r\na[1] = 1 (N)\r\na[2]
            // = x (C)".
            Vulcan.__Usual ShowArray2;
            Vulcan.__Usual aTest = default(Vulcan.__Usual);
            Vulcan.__Usual cName = default(Vulcan.__Usual);
            if (a != null && a.Length > 0)
            {
                aTest = a[0];
                if (a.Length > 1)
                {
                    cName = a[1];
                }
            }
            int i;
            int aCount;
            Vulcan.__Usual aEl;
            string cString;
            unsafe
            {
                cString = "";
                if (cName == Vulcan.__Usual._NIL)
                {
                    cName = "a";
                }
                aCount = (int)VulcanRTFuncs.Functions.ALen((Vulcan.__Array)aTest);
                for (i = 1; i <= aCount; i++)
                {
                    cString = (string)(cString + ("\r\n" + cName + "[" + VulcanRTFuncs.Functions.NTrim(i) + "]"));
                    aEl = ((Vulcan.__Array)aTest).__GetElement(i - 1);
                    switch (VulcanRTFuncs.Functions.UsualType(aEl))
                    {
                        case 5:
                            // The nested array is described by a recursive call with no name
                            // argument, so its own elements are again labelled a[1], a[2] and so
                            // on, right after the parent's "a[i]" label.
                            cString = (string)(cString + Functions.ShowArray2(aEl));
                            break;
                        default:
                            cString += " = ";
                            cString += VulcanRTFuncs.Functions.AsString(aEl);
                            cString += " (";
                            cString += VulcanRTFuncs.Functions.ValType(aEl);
                            cString += ")";
                            break;
                    }
                }
                ShowArray2 = cString;
            }
            return ShowArray2;
        }

        /// <summary>
        /// Copies any ICollection into a new runtime array, wrapping each item in a __Usual. A null
        /// collection and an empty one both return null.
        /// </summary>
        public static Vulcan.__Array ToVoArray(System.Collections.ICollection aOrg)
        {
            Vulcan.__Array ToVoArray;
            unsafe
            {
                if (aOrg == null)
                {
                    ToVoArray = null;
                }
                else
                {
                    int counter = 0;
                    int count = aOrg.Count;
                    Vulcan.__Array result = null;
                    if (count == 0)
                    {
                        ToVoArray = result;
                    }
                    else
                    {
                        // The array is sized to Count up front, so the enumeration below fills
                        // existing slots in order.
                        result = VulcanRTFuncs.Functions.ArrayNew(count);
                        object objItem;
                        System.Collections.IEnumerator enue = aOrg.GetEnumerator();
                        try
                        {
                            while (enue.MoveNext())
                            {
                                objItem = enue.Current;
                                // ++counter - 1 produces 0-based positions 0, 1, 2 and so on as
                                // the enumeration proceeds.
                                result.__SetElement(new Vulcan.__Usual(objItem), ++counter - 1);
                            }
                        }
                        finally
                        {
                            // The enumerator is disposed in finally when it implements
                            // IDisposable, so it is released even if wrapping an item throws.
                            System.IDisposable disp = enue as System.IDisposable;
                            if (enue is System.IDisposable)
                            {
                                disp.Dispose();
                            }
                        }
                        ToVoArray = result;
                    }
                }
            }
            return ToVoArray;
        }
        /// <summary>
        /// Unwraps each __Usual of a runtime array into a plain object. Unlike ToVoArray, an empty
        /// input gives a zero-length array; only a null input gives null.
        /// </summary>
        public static object[] ToDotNetArray(Vulcan.__Array aOrg)
        {
            object[] ToDotNetArray;
            unsafe
            {
                if (aOrg == null)
                {
                    ToDotNetArray = null;
                }
                else
                {
                    object[] aRetVal;
                    int i;
                    int aALen = (int)VulcanRTFuncs.Functions.ALen(aOrg);
                    aRetVal = (object[])System.Array.CreateInstance(typeof(object), aALen);
                    if (aALen == 0)
                    {
                        ToDotNetArray = aRetVal;
                    }
                    else
                    {
                        for (i = 1; i <= aALen; i++)
                        {
                            aRetVal[i - 1] = Vulcan.__Usual.ToObject(aOrg.__GetElement(i - 1));
                        }
                        ToDotNetArray = aRetVal;
                    }
                }
            }
            return ToDotNetArray;
        }
        /// <summary>
        /// Walks the subtree in this order: first-child chain, then next-sibling chain, and the
        /// item itself last. For a root R with children A (which has child A1) and B, the array is
        /// filled as A1, B, A, R. Descendants and later siblings therefore always come before the
        /// item they hang from, which TreeView_MoveItem relies on.
        /// </summary>
        public static void TreeViewItem_AsArray(Vulcan.VO.TreeViewItem oTVI, Vulcan.__Array aItems)
        {
            if (oTVI.FirstChild != Vulcan.__Usual._NIL)
            {
                Vulcan.VO.TreeViewItem oChildTVI = (Vulcan.VO.TreeViewItem)Vulcan.__Usual.ToObject(oTVI.FirstChild);
                TreeViewItem_AsArray(oChildTVI, aItems);
            }

            if (oTVI.NextSibling != Vulcan.__Usual._NIL)
            {
                Vulcan.VO.TreeViewItem oChildTVI = (Vulcan.VO.TreeViewItem)Vulcan.__Usual.ToObject(oTVI.NextSibling);
                TreeViewItem_AsArray(oChildTVI, aItems);
            }
            VulcanRTFuncs.Functions.AAdd(aItems, new Vulcan.__Usual(oTVI));
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "output" })]
        public static Vulcan.__Usual QOut(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual QOut;
            Vulcan.__Usual output = default(Vulcan.__Usual);
            if (a != null && a.Length > 0)
            {
                output = a[0];
            }
            // Stands in for the ? output command: only the first argument is forwarded to
            // DebugOutput with a fixed label, and NIL is returned.
            Functions.DebugOutput("Output from ?", output);
            QOut = Vulcan.__Usual._NIL;
            return QOut;
        }
        /// <summary>
        /// Set Background color of a treeview.
        /// </summary>
        public static unsafe uint TreeView_SetBkColor(void* hwnd, int clr)
        {
            uint TreeView_SetBkColor;
            // Sends TVM_SETBKCOLOR (TV_FIRST + 29) with wParam 0 and the color in lParam; the
            // message's result, the previous background color, is returned as a uint.
            TreeView_SetBkColor = (uint)VulcanVOWin32APILibrary.Functions.SendMessage(hwnd, (uint)(0x1100 + 29), (uint)(0), (int)(clr));
            return TreeView_SetBkColor;
        }
        /// <summary>
        /// Moves oMoveItem, with everything below it, under the item named sMoveTo. It deletes the
        /// whole subtree, re-adds oMoveItem under its new parent, and then re-adds each descendant
        /// under the parent recorded for it before the delete.
        /// </summary>
        public static void TreeView_MoveItem(Vulcan.VO.TreeView oTV, Vulcan.__Symbol sMoveTo, Vulcan.VO.TreeViewItem oMoveItem)
        {
            unsafe
            {
                Vulcan.VO.TreeViewItem oTVI;
                Vulcan.__Array aItems = new Vulcan.__Array();
                Vulcan.__Array aReAdd = new Vulcan.__Array();
                // The collected list puts descendants before their ancestor, and the last entry is
                // oMoveItem itself, so the loop below stops one short to leave the moved item for
                // the explicit delete and re-add. Only its own subtree is collected, not its
                // following siblings.
                if (oMoveItem.FirstChild != Vulcan.__Usual._NIL)
                {
                    TreeViewItem_AsArray((Vulcan.VO.TreeViewItem)Vulcan.__Usual.ToObject(oMoveItem.FirstChild), aItems);
                }
                VulcanRTFuncs.Functions.AAdd(aItems, new Vulcan.__Usual(oMoveItem));
                int acount = (int)VulcanRTFuncs.Functions.ALen(aItems);
                int i;
                for (i = 1; i <= acount - 1; i++)
                {
                    oTVI = (Vulcan.VO.TreeViewItem)Vulcan.__Usual.ToObject(aItems.__GetElement(i - 1));
                    Vulcan.__Array parentAndSelf = aReAdd;
                    Vulcan.__Usual[] elements = new Vulcan.__Usual[2];
                    // The parent's NameSym is read while the item is still in the tree and stored
                    // beside the item, so each descendant can be re-added under the same parent
                    // later.
                    elements[0] = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oTVI.Parent), "NameSym");
                    elements[1] = new Vulcan.__Usual(oTVI);
                    VulcanRTFuncs.Functions.AAdd(parentAndSelf, new Vulcan.__Usual(new Vulcan.__Array(elements)));
                    oTV.DeleteItem(oTVI.NameSym);
                }
                oTV.DeleteItem(new Vulcan.__Usual(oMoveItem));
                oTV.AddItem(sMoveTo, new Vulcan.__Usual(oMoveItem));
                acount = (int)VulcanRTFuncs.Functions.ALen(aReAdd);
                // Walks the recorded pairs backwards, so ancestors are re-added before their
                // children. With children A (child A1) and B, the pairs are (A, A1), (M, B), (M,
                // A), and they are re-added as A, then B, then A1 under A.
                for (i = acount; i >= 1; i--)
                {
                    oTV.AddItem(aReAdd.__GetElement(i - 1, 0), aReAdd.__GetElement(i - 1, 1));
                }
            }
        }
        public static int YesNoCancelBox(string cCaption, string cText, Vulcan.VO.Window oWin)
        {
            int YesNoCancelBox;
            Vulcan.VO.WarningBox oXBox = new Vulcan.VO.WarningBox(oWin, cCaption, cText);
            // Type 35 combines the question icon (32) with Yes/No/Cancel buttons (3).
            oXBox.TYPE = 35;
            Vulcan.__Usual aResult;
            if (oXBox != null)
            {
                aResult = oXBox.Show();
            }
            else
            {
                YesNoCancelBox = 2;
                return YesNoCancelBox;
            }
            // Yes (6) maps to 1, No (7) maps to 2, and any other result, including a 1, maps to 3. A null box
            // never occurs after a successful constructor, yet the branch would return 2.
            if (aResult == 6)
            {
                YesNoCancelBox = 1;
            }
            else if (aResult == 7)
            {
                YesNoCancelBox = 2;
            }
            else if (aResult == 1)
            {
                YesNoCancelBox = 3;
            }
            else
            {
                YesNoCancelBox = 3;
            }
            return YesNoCancelBox;
        }
        /// <summary>
        /// GetSysColor returns a packed RGB value for the given system color index; it is split
        /// into red, green and blue to build a solid brush of that color.
        /// </summary>
        public static Vulcan.VO.Brush GetSysBrush(uint dwElement)
        {
            Vulcan.VO.Brush GetSysBrush;
            uint curColor = VulcanVOWin32APILibrary.Functions.GetSysColor((int)(dwElement));
            GetSysBrush = new Vulcan.VO.Brush(new Vulcan.__Usual(new Vulcan.VO.Color(VulcanVOWin32APILibrary.Functions.GetRValue(curColor), VulcanVOWin32APILibrary.Functions.GetGValue(curColor), VulcanVOWin32APILibrary.Functions.GetBValue(curColor))));
            return GetSysBrush;
        }
        /// <summary>
        /// When symItem is a symbol, that item is selected first, so the selection handle read
        /// afterwards is the item's; for any other argument, whichever item is already selected
        /// gets checked.
        /// </summary>
        public static unsafe void TreeView_SetItemChecked(Vulcan.VO.TreeView oTV, Vulcan.__Symbol symItem)
        {
            void* hwnd;
            void* hItem;

            // Jetzt muß das Item erst sichtbar geschaltet werden um das Bit setzen zu behalten.
            if (VulcanRTFuncs.Functions.IsSymbol(symItem))
            {
                oTV.SelectItem(symItem);
            }
            hwnd = oTV.Handle();
            hItem = VulcanVOWin32APILibrary.Functions.TreeView_GetSelection(hwnd);
            // The check is applied through the tree's window handle and the selected item's
            // handle, both of which must be read after the selection above.
            TreeView_SetCheckState(hwnd, hItem, true);
        }
        /// <summary>
        /// Two empty values count as equal, so NIL, "" and blank strings all match each other. If
        /// exactly one side is empty the result is false; otherwise both sides are cast to string
        /// and compared with StrEquals.
        /// </summary>
        public static bool StrEqualsNulls(Vulcan.__Usual a, Vulcan.__Usual b)
        {
            unsafe
            {
                if (VulcanRTFuncs.Functions.Empty(a) && VulcanRTFuncs.Functions.Empty(b))
                    return true;
                else
                    if ((!VulcanRTFuncs.Functions.Empty(a) && VulcanRTFuncs.Functions.Empty(b)) || (VulcanRTFuncs.Functions.Empty(a) && !VulcanRTFuncs.Functions.Empty(b)))
                        return false;
                return StrEquals((string)a, (string)b);
            }
        }
        /// <summary>
        /// Find next TVI that contains cString.
        /// </summary>
        public static Vulcan.VO.TreeViewItem TreeViewItem_FindNext(Vulcan.VO.TreeViewItem oTVI, string cString, ref Vulcan.VO.TreeViewItem oAfterTVI)
        {
            // Depth-first, pre-order search for the first item whose text contains cString,
            // ignoring case. A non-empty oAfterTVI makes the search skip every match until the
            // walk passes that item; only matches after it are returned.
            Vulcan.VO.TreeViewItem TreeViewItem_FindNext;
            Vulcan.VO.TreeViewItem oRetVal;

            // InStr tests whether the lowered search text occurs inside the lowered item text. A
            // match is only accepted once oAfterTVI has been cleared.
            if ((VulcanRTFuncs.Functions.InStr(VulcanRTFuncs.Functions.Lower(cString), VulcanRTFuncs.Functions.Lower((string)(oTVI.TextValue)))) && VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oAfterTVI)))
            {
                TreeViewItem_FindNext = oTVI;
                return TreeViewItem_FindNext;
            }
            else
            {
                if (!(VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oAfterTVI))))
                {
                    {
                        // Reaching the item named by oAfterTVI clears the by-ref marker, so later
                        // items in this walk and in the caller's continuing walk can match. The
                        // marker item itself is not returned because its match test ran before the
                        // clear. For example, with siblings X "abc" and Y "xbc", the search text
                        // "bc" and oAfterTVI = X, the result is Y.
                        if ((oTVI.NameSym == oAfterTVI.NameSym))
                        {
                            oAfterTVI = null;
                        }
                    }
                }
                // Children are searched before siblings, and a hit in the subtree ends the search
                // at once.
                if (oTVI.FirstChild != Vulcan.__Usual._NIL)
                {
                    Vulcan.VO.TreeViewItem oChildTVI;
                    oChildTVI = (Vulcan.VO.TreeViewItem)Vulcan.__Usual.ToObject(oTVI.FirstChild);
                    oRetVal = Functions.TreeViewItem_FindNext(oChildTVI, cString, ref oAfterTVI);
                    if ((oRetVal) != null)
                    {
                        TreeViewItem_FindNext = oRetVal;
                        return TreeViewItem_FindNext;
                    }
                }
                // The sibling chain's result is returned as it is, including null. If oAfterTVI is
                // never reached, the whole search yields null and the marker stays set for the
                // caller.
                if (oTVI.NextSibling != Vulcan.__Usual._NIL)
                {
                    oRetVal = Functions.TreeViewItem_FindNext((Vulcan.VO.TreeViewItem)Vulcan.__Usual.ToObject(oTVI.NextSibling), cString, ref oAfterTVI);
                    TreeViewItem_FindNext = oRetVal;
                    return TreeViewItem_FindNext;
                }
                else
                {
                    TreeViewItem_FindNext = null;
                    return TreeViewItem_FindNext;
                }
            }
        }
        public static bool Control_IsDisabled(Vulcan.VO.Control oCon)
        {
            bool Control_IsDisabled;
            // 0x08000000 is the Win32 WS_DISABLED window style bit.
            Control_IsDisabled = (bool)(oCon.HasStyle(0x08000000));
            return Control_IsDisabled;
        }
        public static string DateTimePickerPattern()
        {
            string DateTimePickerPattern;
            // Uses the current thread's formatting culture, so the pattern follows regional
            // settings, for example "M/d/yyyy" under en-US.
            System.Globalization.CultureInfo oCI = System.Threading.Thread.CurrentThread.CurrentCulture;
            DateTimePickerPattern = oCI.DateTimeFormat.ShortDatePattern;
            return DateTimePickerPattern;
        }
        public static bool Control_IsEnabled(Vulcan.VO.Control oCon)
        {
            bool Control_IsEnabled;
            Control_IsEnabled = (Control_IsDisabled(oCon) == false) ? true : false;
            return Control_IsEnabled;
        }

        public static bool IsDir(string cDir)
        {
            bool IsDir;
            IsDir = System.IO.Directory.Exists(cDir);
            return IsDir;
        }
        /// <summary>
        /// Calls SetWindowPos with oCon2 as the insert-after window and flags 3 (SWP_NOSIZE |
        /// SWP_NOMOVE). Only the z-order changes: oCon1 is placed right after oCon2, and z-order
        /// decides the order in which Tab visits the controls.
        /// </summary>
        public static unsafe void SwapTabStopOrder(Vulcan.VO.Control oCon1, Vulcan.VO.Control oCon2)
        {
            VulcanVOWin32APILibrary.Functions.SetWindowPos(oCon1.Handle(), oCon2.Handle(), 0, 0, 0, 0,
                                3u);
        }
        /// <summary>
        /// DateTime.MinValue stands for "no value" and becomes "". Any other value is written as
        /// year-month-day, a space, and 24-hour time with seconds, which ISOStringToDateTime can
        /// parse back.
        /// </summary>
        public static string DateTimeToISOString(System.DateTime d)
        {
            string DateTimeToISOString;
            if (d == System.DateTime.MinValue)
                return "";
            string cVal = d.ToString("yyyy-MM-dd HH:mm:ss");
            DateTimeToISOString = cVal;
            return DateTimeToISOString;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "d" })]
        public static Vulcan.__VODate FromDBToDate(params Vulcan.__Usual[] a)
        {
            Vulcan.__VODate FromDBToDate;
            Vulcan.__Usual d = default(Vulcan.__Usual);
            if (a != null && a.Length > 0)
            {
                d = a[0];
            }
            // NIL and any type other than date or string give a __VODate built from 0. Dates are
            // passed through unchanged, and strings are parsed by SToD.
            if (d == Vulcan.__Usual._NIL)
                FromDBToDate = new Vulcan.__VODate(0L);
            else if (VulcanRTFuncs.Functions.IsDate(d))
                FromDBToDate = (Vulcan.__VODate)d;
            else if (VulcanRTFuncs.Functions.IsString(d))
                FromDBToDate = VulcanRTFuncs.Functions.SToD((string)d);
            else
                FromDBToDate = new Vulcan.__VODate(0L);
            return FromDBToDate;
        }
        public static unsafe bool ListViewItemEvent_SelectionChanged(Vulcan.VO.Event oEvent)
        {
            bool ListViewItemEvent_SelectionChanged;
            unsafe
            {
                Vulcan.VO._winNM_LISTVIEW* pLV = (Vulcan.VO._winNM_LISTVIEW*)oEvent.lParam;
                // Bit 2 of the item state is LVIS_SELECTED; the event counts as a selection change
                // only when that bit differs between the old and new state. Other state changes,
                // such as focus alone, give false.
                bool lChanged = (((pLV->uOldState & 2u) != (pLV->uNewState & 2u)) == true);
                ListViewItemEvent_SelectionChanged = lChanged;
                return ListViewItemEvent_SelectionChanged;
            }
        }
        /// <summary>
        /// Only a value that really holds a __VOFloat is converted; NIL and any other type,
        /// including an integer such as 5, return 0.
        /// </summary>
        public static double FromFloatToSystemDouble(Vulcan.__Usual val)
        {
            double FromFloatToSystemDouble;
            if (val == Vulcan.__Usual._NIL || VulcanRTFuncs.Functions.__InternalSend(val, "GetType") != new Vulcan.__Usual(typeof(Vulcan.__VOFloat)))
                return 0;
            else
                FromFloatToSystemDouble = (double)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(val), "Value");
            return FromFloatToSystemDouble;
        }
        public static string FromDBToString(Vulcan.__Usual val)
        {
            string FromDBToString;
            if (val == Vulcan.__Usual._NIL)
                return "";
            string cString = "";
            if (VulcanRTFuncs.Functions.IsString(val))
            {
                cString = (string)val;
                // The conditional pattern matches "\r\n" where a carriage return comes next and a
                // bare "\n" otherwise, and both are replaced with "\r\n". So "a\nb\r\nc" becomes
                // "a\r\nb\r\nc", and existing CRLF pairs are not doubled.
                cString = System.Text.RegularExpressions.Regex.Replace(cString, "(?(\r)\r\n|\n)", "\r\n"); // Line Break Support under Linux
            }
            else
                cString = VulcanRTFuncs.Functions.AsString(val);
            FromDBToString = cString;
            return FromDBToString;
        }
        public static string TempFile(string cExtension)
        {
            string TempFile;
            TempFile = Torvoza.Galtenix.Utils.TempFile(cExtension);
            return TempFile;
        }
        /// <summary>
        /// A logic value is returned as it is; any other value is true only when its text is
        /// exactly "1", so "0", "T", "true" or NIL all give false.
        /// </summary>
        public static bool FromDBToLogic(Vulcan.__Usual val)
        {
            bool FromDBToLogic;
            if (VulcanRTFuncs.Functions.IsLogic(val))
            {
                FromDBToLogic = (bool)val;
            }
            else
            {
                string cVal = "";
                cVal = VulcanRTFuncs.Functions.AsString(val);
                if (cVal == "1")
                {
                    FromDBToLogic = true;
                }
                else
                {
                    FromDBToLogic = false;
                }
            }
            return FromDBToLogic;
        }
        /// <summary>
        /// Serialises an array as a brace-delimited list: nested arrays recurse, numbers are
        /// written as plain text, and any other value is trimmed, wrapped in double quotes and has
        /// its own double quotes turned into single quotes. For example, {1, {2, 3}} becomes "{1,
        /// {2, 3}}", and an empty array becomes "{}".
        /// </summary>
        public static string FromArrayToDB(Vulcan.__Array a)
        {
            string FromArrayToDB;
            string cVal = "";
            cVal = "{";
            unsafe
            {
                int i;
                int aALen = (int)VulcanRTFuncs.Functions.ALen(a);
                if (aALen == 0)
                {
                    FromArrayToDB = "{}";
                    return FromArrayToDB;
                }
                for (i = 1; i <= aALen; i++)
                {
                    if (VulcanRTFuncs.Functions.UsualType(a.__GetElement(i - 1)) == 5)
                    {
                        cVal += Functions.FromArrayToDB((Vulcan.__Array)a.__GetElement(i - 1));
                    }
                    else if (VulcanRTFuncs.Functions.IsNumeric(a.__GetElement(i - 1)))
                    {
                        cVal += VulcanRTFuncs.Functions.AsString(a.__GetElement(i - 1));
                    }
                    else
                    {
                        cVal += "\"" + VulcanRTFuncs.Functions.StrTran(VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(a.__GetElement(i - 1))), "\"", "'") + " " + "\"";
                    }
                    if (i < aALen)
                    {
                        cVal += ", ";
                    }
                }
                cVal += "}";
                FromArrayToDB = cVal;
            }
            return FromArrayToDB;
        }
        public static double FromDBToDouble(Vulcan.__Usual val)
        {
            double FromDBToDouble;
            // NIL and DBNull both give 0; any other value is cast to string and parsed with Val.
            if (val == Vulcan.__Usual._NIL || VulcanRTFuncs.Functions.__InternalSend(val, "GetType") == new Vulcan.__Usual(typeof(System.DBNull)))
                return 0;
            FromDBToDouble = (double)VulcanRTFuncs.Functions.Val((string)(val));
            return FromDBToDouble;
        }
        public static bool YesNoBox(string cCaption, string cText, Vulcan.VO.Window oWin)
        {
            bool YesNoBox;
            bool otRetVal = false;

            Vulcan.VO.WarningBox oXBox = new Vulcan.VO.WarningBox(oWin, cCaption, cText);
            // Type 36 is the question icon (32) with Yes/No buttons (4). Only Yes (6) returns
            // true, so closing the box counts as No.
            oXBox.TYPE = 36;
            if (oXBox.Show() == 6)
            {
                otRetVal = true;
            }
            YesNoBox = otRetVal;
            return YesNoBox;
        }
        /// <summary>
        /// Plain string equality: true when both strings have the same characters or both are null,
        /// false when only one is null.
        /// </summary>
        public static bool StrEquals(string a, string b)
        {
            bool StrEquals;
            if ((a != b) && (b != a))
            {
                return false;
            }
            else
            {
                StrEquals = true;
            }
            return StrEquals;
        }
        /// <summary>
        /// Replaces the placeholders %1, %2 and so on in cStr with the matching array element's
        /// text. For example, "Hello %1, you have %2" with {"X", 3} gives "Hello X, you have 3". An
        /// array that Empty reports as empty returns cStr untouched.
        /// </summary>
        public static string StringMergeArray(string cStr, Vulcan.__Array aReplaceValues)
        {
            string StringMergeArray;
            if (VulcanRTFuncs.Functions.Empty(aReplaceValues))
                return cStr;
            int i;
            unsafe
            {
                int aReplaceValuesALen = (int)VulcanRTFuncs.Functions.ALen(aReplaceValues);
                for (i = 1; i <= aReplaceValuesALen; i++)
                {
                    cStr = VulcanRTFuncs.Functions.StrTran(cStr, "%" + VulcanRTFuncs.Functions.AsString(i), VulcanRTFuncs.Functions.AsString(aReplaceValues.__GetElement(i - 1)));
                }
                StringMergeArray = cStr;
            }
            return StringMergeArray;
        }
        public static uint FromDBToDword(Vulcan.__Usual val)
        {
            uint FromDBToDword;
            // NIL gives 0; any other value goes through the runtime's uint conversion.
            if (val == Vulcan.__Usual._NIL)
                return 0;
            FromDBToDword = (uint)(val);
            return FromDBToDword;
        }
        /// <summary>
        /// Wraps Array2String3's output in {' and '}, with "', '" between items. {"a", "b"} gives
        /// "{'a', 'b'}", and an array with no non-empty items gives "{''}".
        /// </summary>
        public static string Array2String(Vulcan.__Array a)
        {
            string cReturn = "{'" + Array2String3(a, "', '") + "'}";
            return cReturn;
        }
        public static string FromDBToTimestamp(System.DateTime d)
        {
            string FromDBToTimestamp;
            // MinValue means "no value" and gives ""; any other time is formatted by the runtime's
            // AsString.
            if (d == System.DateTime.MinValue)
                return "";
            FromDBToTimestamp = VulcanRTFuncs.Functions.AsString(d);
            return FromDBToTimestamp;
        }
        public static decimal FromFloatToSystemDecimal(Vulcan.__Usual val)
        {
            decimal FromFloatToSystemDecimal;
            // Same type gate as FromFloatToSystemDouble: only a __VOFloat is read, through its
            // Value field, and then widened to decimal from the double.
            if (val == Vulcan.__Usual._NIL || VulcanRTFuncs.Functions.__InternalSend(val, "GetType") != new Vulcan.__Usual(typeof(Vulcan.__VOFloat)))
                return (decimal)0;
            else
            {
                double dVal = (double)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(val), "Value");
                FromFloatToSystemDecimal = new decimal(dVal);
            }
            return FromFloatToSystemDecimal;
        }
        /// <summary>
        /// Optimized way to match two arrays - they muts have all same elements but the order may be different<p />
        /// Compares two arrays with string values - both must have all the same elements<p />
        /// </summary>
        /// <param name="aFirstArray">First string array</param>
        /// <param name="aSecondArray">Second string array</param>
        /// <returns>lRetVal True - arrays have the same values, False otherwise</returns>
        /// <example>
        /// Example:<p />
        /// Functions.MatchTwoArrays(aFieldsNames, aFieldsValues)<p />
        /// aFieldsNames = new __Array(0)<p />
        /// aFieldsNames = {"a"}<p />
        /// aFieldsValues = new __Array(0)<p />
        /// aFieldsValues = {"a"}<p />
        /// </example>
        public static bool MatchTwoArrays(Vulcan.__Array aFirstArray, Vulcan.__Array aSecondArray)
        {
            bool MatchTwoArrays;
            // Arrays of different lengths never match, so the nested search below runs only for
            // equal sizes.
            if (VulcanRTFuncs.Functions.ALen(aFirstArray) != VulcanRTFuncs.Functions.ALen(aSecondArray))
            {
                MatchTwoArrays = false;
                return MatchTwoArrays;
            }

            bool lNotFound = false;
            bool lOverallNotFound = true;
            int i = 1;
            int k = 1;

            unsafe
            {
                int acount = (int)VulcanRTFuncs.Functions.ALen(aFirstArray);
                // The outer loop stops at the first element of aFirstArray that is missing from
                // aSecondArray. lNotFound turns true once a match is found for the current
                // element.
                for (i = 1; i <= acount && lOverallNotFound; i++)
                {
                    //is this entry in the first array in the second array?
                    lNotFound = false;
                    k = 1;
                    // Each element is searched linearly through the whole second array, so the
                    // work grows with the square of the length. Counts are not compared, so
                    // {"a","a","b"} and {"a","b","b"} also return true.
                    while (lNotFound == false && k <= acount)
                    {

                        if (aFirstArray.__GetElement(i - 1) == aSecondArray.__GetElement(k - 1)) { lNotFound = true; }
                        else { k++; }
                    }
                    if (!(lNotFound)) { lOverallNotFound = false; }
                }
                return lOverallNotFound;
            }
        }
        public static string GetAppDataPath()
        {
            string GetAppDataPath;
            // Returns a fixed subfolder of the user's roaming application-data folder and creates
            // it on first use, so callers can write there at once.
            string cRetVal = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            cRetVal = System.IO.Path.Combine(cRetVal, "galtenix");
            if (System.IO.Directory.Exists(cRetVal) == false)
            {
                System.IO.Directory.CreateDirectory(cRetVal);
            }
            GetAppDataPath = cRetVal;
            return GetAppDataPath;
        }
        public static System.DateTime ISOStringToDateTime(string s)
        {
            System.DateTime ISOStringToDateTime;
            // An empty string gives DateTime.MinValue, the same sentinel DateTimeToISOString turns
            // into "". Any other text goes through DateTime.Parse with the current culture and
            // throws FormatException when it can't be read.
            if (VulcanRTFuncs.Functions.Empty(s))
                return System.DateTime.MinValue;
            System.DateTime d = System.DateTime.Parse(s);
            ISOStringToDateTime = d;
            return ISOStringToDateTime;
        }
        /// <summary>
        /// Returns a new array with all of a1's elements followed by all of a2's; neither input is
        /// changed. For example, lengths 2 and 3 give a 5-element array with a2's items at
        /// positions 2 to 4.
        /// </summary>
        public static Vulcan.__Array ArrayMerge(Vulcan.__Array a1, Vulcan.__Array a2)
        {
            Vulcan.__Array ArrayMerge;
            Vulcan.__Array a3;
            int i;
            int aALen1;
            int aALen2;
            Vulcan.__Usual el1;

            unsafe
            {
                aALen1 = (int)VulcanRTFuncs.Functions.ALen(a1);
                aALen2 = (int)VulcanRTFuncs.Functions.ALen(a2);
                a3 = VulcanRTFuncs.Functions.ArrayCreate((uint)(aALen1 + aALen2));
                for (i = 1; i <= aALen1; i++)
                {
                    el1 = a1.__GetElement(i - 1);
                    a3.__SetElement(el1, i - 1);
                }
                for (i = 1; i <= aALen2; i++)
                {
                    el1 = a2.__GetElement(i - 1);
                    a3.__SetElement(el1, (i + aALen1) - 1);
                }
                ArrayMerge = a3;
                return ArrayMerge;
            }

        }
        public static string FormatDateString(Vulcan.__Usual uVal)
        {
            // Empty values give "". Anything else is cast to __VODate and then to DateTime, and a
            // result equal to MinValue also gives "".
            if (VulcanRTFuncs.Functions.Empty(uVal))
                return ""; 
            System.DateTime d = (System.DateTime)((Vulcan.__VODate)uVal);
            if (d == System.DateTime.MinValue)
                return "";
            else
                return d.ToShortDateString();
        }
        public static string FormatDateString(System.DateTime d)
        {
            if (d == System.DateTime.MinValue)
                return "";
            else
                return d.ToShortDateString();
        }
        public static string FormatDateTimeString(System.DateTime d)
        {
            string FormatDateTimeString;
            // Uses the short time form; the two-argument overload chooses between short and long
            // time.
            FormatDateTimeString = Functions.FormatDateTimeString(d, false);
            return FormatDateTimeString;
        }
        /// <summary>
        /// MinValue gives ""; otherwise the short date is followed by a space and the short or long
        /// time, depending on lUseLongTime, all in the current culture.
        /// </summary>
        public static string FormatDateTimeString(System.DateTime d, bool lUseLongTime)
        {
            if (d == System.DateTime.MinValue)
            {
                return "";
            }
            else if (lUseLongTime == true)
            {
                return d.ToShortDateString() + " " + d.ToLongTimeString();
            }
            else
            {
                return d.ToShortDateString() + " " + d.ToShortTimeString();
            }
        }
        public static string FormatIntegerString(Vulcan.__Usual uVal)
        {
            string FormatIntegerString;
            // Formats with the UI culture, not the formatting culture used by
            // DateTimePickerPattern. "D" gives plain digits with a minus sign and no grouping, so
            // 1234 becomes "1234".
            System.Globalization.CultureInfo oCI = System.Threading.Thread.CurrentThread.CurrentUICulture;
            int iVal = FromDBToInt(uVal);
            string cVal = iVal.ToString("D", oCI);
            if (VulcanRTFuncs.Functions.Empty(cVal))
                cVal = " ";
            FormatIntegerString = cVal;
            return FormatIntegerString;
        }
        public static string FormatNumberString(Vulcan.__Usual uVal)
        {
            string FormatNumberString;
            System.Globalization.CultureInfo oCI = System.Threading.Thread.CurrentThread.CurrentUICulture;
            double iVal = (double)FromDBToFloat(uVal);
            // "N" adds group separators and the culture's default decimal places, so 1234.5
            // becomes "1,234.50" under en-US.
            string cVal = iVal.ToString("N", oCI);
            if (VulcanRTFuncs.Functions.Empty(cVal))
                cVal = " ";
            FormatNumberString = cVal;
            return FormatNumberString;
        }
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "output" })]
        public static Vulcan.__Usual QQOut(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual QQOut;
            Vulcan.__Usual output = default(Vulcan.__Usual);
            if (a != null && a.Length > 0)
            {
                output = a[0];
            }
            // Same as QOut, with a different label for the ?? output command.
            Functions.DebugOutput("Output from ??", output);
            QQOut = Vulcan.__Usual._NIL;
            return QQOut;
        }
        public static string FormatPriceString(Vulcan.__Usual uVal)
        {
            string FormatPriceString;
            System.Globalization.CultureInfo oCI = System.Threading.Thread.CurrentThread.CurrentUICulture;
            double iVal = (double)FromDBToFloat(uVal);
            // "N0" groups digits and rounds to a whole number, so 1234.6 becomes "1,235" under
            // en-US.
            string cVal = iVal.ToString("N0", oCI);
            if (VulcanRTFuncs.Functions.Empty(cVal))
                cVal = " ";
            FormatPriceString = cVal;
            return FormatPriceString;
        }
        /// <summary>
        /// Appends a2's elements to a1 in place, one AAdd at a time; a2 is unchanged.
        /// </summary>
        public static void ArrayAdd(Vulcan.__Array a1, Vulcan.__Array a2)
        {
            int i;
            unsafe
            {
                int aALen2 = (int)VulcanRTFuncs.Functions.ALen(a2);
                for (i = 1; i <= aALen2; i++)
                {
                    VulcanRTFuncs.Functions.AAdd(a1, a2.__GetElement(i - 1));
                }
            }
        }
        public static Vulcan.__Array SplitString(string cString, string cSep)
        {
            Vulcan.__Array SplitString;
            // Split a string using one or more characters
            Vulcan.__Array a = new Vulcan.__Array();
            uint uLen = (uint)cString.Length;
            uint uPointer = 1;

            // A string that is a single character after trimming, and is not the separator itself,
            // is returned at once as a one-element array. For example, " x " gives {"x"}.
            if ((VulcanRTFuncs.Functions.Trim(cString).Length == 1) && (cString != cSep))
            {
                SplitString = new Vulcan.__Array(VulcanRTFuncs.Functions.Trim(cString));
                return SplitString;
            }

            // Each pass takes the text up to the next separator, trims it, and moves the pointer
            // past the whole separator, which may be several characters long. Once no separator is
            // left, the rest of the string becomes the last piece and the loop ends; an empty
            // string gives an empty array.
            while (uPointer <= uLen)
            {
                uint del = VulcanRTFuncs.Functions.At3(cSep, cString, uPointer);
                if (del != 0)
                {
                    VulcanRTFuncs.Functions.AAdd(a, VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.SubStr(cString, uPointer, del - uPointer)));
                    uPointer = del + (uint)cSep.Length;
                }
                else
                {
                    VulcanRTFuncs.Functions.AAdd(a, VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.SubStr(cString, uPointer)));
                    uPointer = uLen + 1;
                }
            }
            SplitString = a;
            return SplitString;
        }
        public static string _GetCallStack()
        {
            string _GetCallStack;
            //Get call stack for debugging purpose.
            uint i;
            uint curProcLine;
            string cRetVal = "";
            i = 2; // 1 is this here
            // ProcLine returns 0 once the level is beyond the call stack, which ends the loop.
            // Each frame adds one "name (Line: n)" line after a leading line break.
            curProcLine = VulcanRTFuncs.Functions.ProcLine(i);
            if (curProcLine != 0)
            {
                cRetVal = "\r\n";
                while (curProcLine != 0)
                {
                    cRetVal += VulcanRTFuncs.Functions.ProcName(i) + " (Line: " +
                                          VulcanRTFuncs.Functions.NTrim(curProcLine) + ")" + "\r\n";
                    i = i + 1;
                    curProcLine = VulcanRTFuncs.Functions.ProcLine(i);
                }
            }
            _GetCallStack = cRetVal;
            return _GetCallStack;
        }
        public static string EscapeAmpersand(string cString)
        {
            string EscapeAmpersand;
            string cNewString;
            // Win32 labels treat a single "&" as a mnemonic marker, so doubling it shows a literal
            // ampersand: "Save & Exit" becomes "Save && Exit".
            cNewString = VulcanRTFuncs.Functions.StrTran(cString, "&", "&&");
            EscapeAmpersand = cNewString;
            return EscapeAmpersand;
        }
        public static void DebugCallStack()
        {
            uint i;
            uint curProcLine;
            i = 2; // 1 is this here
            curProcLine = VulcanRTFuncs.Functions.ProcLine(i);
            if (curProcLine != 0)
            {
                while (curProcLine != 0)
                {
                    Functions.DebugOutput(VulcanRTFuncs.Functions.ProcName(i) + " (Line: " +
                                          VulcanRTFuncs.Functions.NTrim(curProcLine) + ")");
                    i = i + 1;
                    curProcLine = VulcanRTFuncs.Functions.ProcLine(i);
                    // The stop check follows the increment, so levels 2 to 10 are sent at most,
                    // which is nine frames.
                    if (i > 10)
                        break;
                }
            }
        }
        public static Vulcan.__VOFloat FromDBToFloat(Vulcan.__Usual val)
        {
            Vulcan.__VOFloat FromDBToFloat;
            // NIL gives a zero float. A string is first parsed with Val, so "12.5" continues as
            // the number 12.5, and a decimal is converted through double before the float
            // conversion.
            if (val == Vulcan.__Usual._NIL)
                FromDBToFloat = new Vulcan.__VOFloat(0, 0, 0);
            else
            {
                if (VulcanRTFuncs.Functions.IsString(val))
                    val = VulcanRTFuncs.Functions.Val((string)(val));

                if (VulcanRTFuncs.Functions.__InternalSend(val, "GetType") == new Vulcan.__Usual(typeof(decimal)))
                {
                    FromDBToFloat = (Vulcan.__VOFloat)decimal.ToDouble((decimal)Vulcan.__Usual.ToObject(val));
                }
                else
                {
                    FromDBToFloat = (Vulcan.__VOFloat)val;
                }
            }
            return FromDBToFloat;
        }
        public static string StringMerge(string cStr, Vulcan.__Usual uP1)
        {
            string StringMerge;
            // Replaces only the "%1" placeholder; StringMergeArray handles more values.
            cStr = VulcanRTFuncs.Functions.StrTran(cStr, "%1", VulcanRTFuncs.Functions.AsString(uP1));
            StringMerge = cStr;
            return StringMerge;
        }
        public static decimal FromDBToDecimal(Vulcan.__Usual val)
        {
            // Only a value that holds a .NET decimal is returned; NIL and every other type,
            // including a float such as 1.5, give 0.
            if (val == Vulcan.__Usual._NIL)
                return (decimal)0; // as decimal
            else if (VulcanRTFuncs.Functions.__InternalSend(val, "GetType") == new Vulcan.__Usual(typeof(decimal)))
                return (decimal)Vulcan.__Usual.ToObject(val);
            else
                return (decimal)0; // as decimal
        }
        public static void ErrorMsgBox(string cCaption, string cText, Vulcan.VO.Window oWin = null)
        {
            // An empty caption is replaced by the translated error caption, the same fallback
            // OkCancelBox uses.
            if (cCaption == "")
                cCaption = Torvoza.Galtenix.Language.Language.GetLang(@"LANG_ERROR");

            Vulcan.VO.TextBox oXBox = new Vulcan.VO.TextBox(oWin, cCaption,
                                cText);
            // Type 16 shows the error (stop) icon with a single OK button.
            oXBox.TYPE = 16;
            oXBox.Show();
        }
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "cElement", "cSearch" })]
        public static short strComp(params Vulcan.__Usual[] a)
        {
            short strComp;
            Vulcan.__Usual cElement = default(Vulcan.__Usual);
            Vulcan.__Usual cSearch = default(Vulcan.__Usual);
            if (a != null && a.Length > 0)
            {
                cElement = a[0];
                if (a.Length > 1)
                {
                    cSearch = a[1];
                }
            }
            short nRes = (short)0;
            // Compares with the runtime's __Usual operators: 1 when cSearch is greater, -1 when it
            // is smaller, and 0 when neither holds.
            if (cSearch > cElement)
            {
                nRes = (short)1;
            }
            else
                if (cSearch < cElement)
                {
                    nRes = (short)(-1);
                }
            strComp = nRes;
            return strComp;
        }
        public static string Array2String2(Vulcan.__Array a)
        {
            // Joins the non-empty elements with ", " and adds no outer braces or quotes.
            string cReturn = Array2String3(a, ", ");
            return cReturn;
        }
        public static string Array2String3(Vulcan.__Array a, string cDelimeter)
        {
            string Array2String3;
            string cReturn = "";
            cReturn = "";
            unsafe
            {
                int i;
                int aALen = (int)VulcanRTFuncs.Functions.ALen(a);
                for (i = 1; i <= aALen; i++)
                {
                    string cValue = VulcanRTFuncs.Functions.AsString(a.__GetElement(i - 1));
                    // Elements whose text is empty are skipped, and the delimiter is only placed
                    // between kept items, so {"a", "", "b"} with ", " gives "a, b".
                    if (!VulcanRTFuncs.Functions.Empty(cValue))
                    {
                        if (!VulcanRTFuncs.Functions.Empty(cReturn))
                        {
                            cReturn += cDelimeter;
                        }
                        cReturn += cValue;
                    }
                }
                Array2String3 = cReturn;
            }
            return Array2String3;
        }
        /// <summary>
        /// Convert an excel value to int.
        /// </summary>
        /// <param name="uVal">Value to convert</param>
        /// <returns>Function returns the int value</returns>
        /// <example>
        /// Example:<p />
        /// nNumber = FromExcelToInt ( uVal )
        /// </example>
        public static int FromExcelToInt(Vulcan.__Usual uVal)
        {
            int FromExcelToInt;
            int nRet;
            // NIL gives 0 and numbers are rounded to whole values, so 2.6 becomes 3. Strings have
            // all spaces removed before Val, so "1 234" becomes 1234; any other type is reported
            // through DebugOutput and gives 0.
            if (uVal == Vulcan.__Usual._NIL)
                nRet = 0;
            else if (VulcanRTFuncs.Functions.IsNumeric(uVal))
                nRet = (int)VulcanRTFuncs.Functions.Round(uVal, 0);
            else if (VulcanRTFuncs.Functions.IsLong(uVal))
                nRet = (int)(uVal);
            else if (VulcanRTFuncs.Functions.IsString(uVal))
                nRet = (int)VulcanRTFuncs.Functions.Val(VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.StrTran(uVal, " ", "")));
            else
            {
                Functions.DebugOutput("ERROR - unable to get numeric value from: ", uVal, " returning 0");
                nRet = 0;
            }
            FromExcelToInt = nRet;
            return FromExcelToInt;
        }
        /// <summary>
        /// Convert an excel value to string.
        /// </summary>
        /// <param name="uVal">Value to convert</param>
        /// <returns>Function returns the string value</returns>
        /// <example>
        /// Example:<p />
        /// nNumber = FromExcelToString( uVal )
        /// </example>
        public static string FromExcelToString(Vulcan.__Usual uVal)
        {
            string FromExcelToString;
            string cRetVal = "";
            if (uVal == Vulcan.__Usual._NIL)
                cRetVal = "";
            else if (VulcanRTFuncs.Functions.IsFloat(uVal))
            {
                cRetVal = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(uVal));
                // For float values longer than three characters, a trailing ",00" or ".00" is cut
                // off, so "12.00" becomes "12" while "12.50" stays as it is.
                if (cRetVal.Length > 3)
                {
                    if (VulcanRTFuncs.Functions.Right(cRetVal, 3) == ",00" || VulcanRTFuncs.Functions.Right(cRetVal, 3) == ".00")
                    {
                        cRetVal = VulcanRTFuncs.Functions.Left(cRetVal, VulcanRTFuncs.Functions.Len(cRetVal) - 3);
                    }
                }
            }
            else
                cRetVal = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(uVal));
            FromExcelToString = cRetVal;
            return FromExcelToString;
        }
        /// <summary>
        /// Grows or shrinks the array in place by nDiff; a negative nDiff drops elements from the
        /// end.
        /// </summary>
        public static void AResize(Vulcan.__Array a, int nDiff)
        {
            unsafe
            {
                int aALen = (int)VulcanRTFuncs.Functions.ALen(a);
                VulcanRTFuncs.Functions.ASize(a, (uint)(aALen + nDiff));
            }
        }
        /// <summary>
        /// Inserts o at the front: the array is grown by one, AIns shifts everything right (the
        /// shifted-out last slot is the new empty one), and then position 0 is set. {b, c} with o =
        /// a gives {a, b, c}.
        /// </summary>
        public static void APUsh(Vulcan.__Array a, Vulcan.__Usual o)
        {
            Functions.AResize(a, 1);
            VulcanRTFuncs.Functions.AIns(a, 1);
            a.__SetElement(o, 0);
        }
        /// <summary>
        /// Removes the 1-based position iPos: ADel shifts the later elements left and leaves an
        /// empty last slot, which the resize then drops. {a, b, c} with iPos 2 gives {a, c}.
        /// </summary>
        public static void ARemove(Vulcan.__Array a, int iPos)
        {
            unsafe
            {
                VulcanRTFuncs.Functions.ADel(a, (uint)iPos);
                Functions.AResize(a, -1);
            }
        }
        public static int FromDBToInt(Vulcan.__Usual val)
        {
            int FromDBToInt;
            try
            {
                // Any value is first turned into text and parsed with Val, so "42" and 42 both
                // give 42. Any exception during conversion gives 0 instead of reaching the caller.
                FromDBToInt = (int)VulcanRTFuncs.Functions.Val(VulcanRTFuncs.Functions.AsString(val));
            }
            catch (System.Exception)
            {
                FromDBToInt = 0;
            }
            return FromDBToInt;
        }
        /// <summary>
        /// Escape a given text for HTML and convert to format that should be displayed
        /// as is .<p />
        /// This function will take any normal text and convert it to something that can
        /// be displayed as is in the browser.<p />
        /// </summary>
        /// <returns>
        /// Returns the converted string
        /// </returns>
        /// <param name="cText">Text to convert</param>
        public static string Text2Html(string cText)
        {
            string Text2Html;
            string sRetVal = "";

            // CRLF pairs are first reduced to "\n" so that each line break becomes exactly one
            // <br/> later on.
            sRetVal = cText.Replace("\r\n", "\n");

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("<html><body><p>");
            // SecurityElement.Escape replaces &, <, >, quotes and apostrophes with entities, so
            // user text can't inject markup.
            sb.Append(System.Security.SecurityElement.Escape(sRetVal));
            sb.Append("</p></body></html>");

            sRetVal = sb.ToString();
            // Line breaks are turned into <br/> after escaping; the tag would otherwise be escaped
            // as well. "a<b\r\nc" ends up as "<html><body><p>a&lt;b<br/>c</p></body></html>".
            sRetVal = sRetVal.Replace("\n", "<br/>");
            Text2Html = sRetVal;
            return Text2Html;
        }
        /// <summary>
        /// AppendField to cText with comma.
        /// </summary>
        /// <param name="cText">cText</param>
        /// <param name="cAppend">cAppend</param>
        /// <returns>cRetVal</returns>
        /// <example>
        /// Example:<p />
        /// lResult = Functions.AppendTextWithComma("test", "append")
        /// </example>
        public static string AppendTextWithComma(string cText, string cAppend)
        {
            string AppendTextWithComma;
            // The comma is added only when both parts are non-empty: ("a", "b") gives "a, b", ("",
            // "b") gives "b", and ("a", "") gives "a".
            if (VulcanRTFuncs.Functions.Empty(cText) == false && VulcanRTFuncs.Functions.Empty(cAppend) == false)
                cText = cText + ", ";

            string cRetVal = cText + cAppend;
            AppendTextWithComma = cRetVal;
            return AppendTextWithComma;
        }
        /// <summary>
        /// Order-sensitive comparison: the lengths must be equal and each position must compare
        /// equal under the runtime's inexact rules, which differs from the order-free
        /// MatchTwoArrays.
        /// </summary>
        public static bool ArrayCompare(Vulcan.__Array a1, Vulcan.__Array a2)
        {
            bool ArrayCompare;
            int i;
            
            unsafe
            {
                if (VulcanRTFuncs.Functions.ALen(a1) != VulcanRTFuncs.Functions.ALen(a2))
                    return false;
                int aALen = (int)VulcanRTFuncs.Functions.ALen(a1);
                for (i = 1; i <= aALen; i++)
                {
                    if (Vulcan.__Usual.__InexactNotEquals(a1.__GetElement(i - 1), a2.__GetElement(i - 1)))
                    {
                        return false;
                    }
                }
                ArrayCompare = true;
                return ArrayCompare;
            }
        }
        public static bool CompareStringArrays(string[] oArray1, string[] oArray2)
        {
            bool CompareStringArrays = false;

            bool bDiffer = false;
            // Two nulls count as equal and one null against an array counts as different.
            // Otherwise the lengths must match and each pair must pass StrEquals, and the first
            // difference stops the loop.
            if (oArray1 == null && oArray2 == null)
                bDiffer = false;
            else if ((oArray1 == null && oArray2 != null) || (oArray1 != null && oArray2 == null))
                bDiffer = true;
            else if (oArray1.Length != oArray2.Length)
                bDiffer = true;
            else
            {
                int i;
                for (i = 1; i <= oArray1.Length; i++)
                {
                    if (StrEquals(oArray1[i - 1], oArray2[i - 1]) == false)
                    {
                        bDiffer = true;
                        break;
                    }

                }
            }
            CompareStringArrays = bDiffer == false ? true : false;
            return CompareStringArrays;
        }
        public static bool StringArrayContains(string[] oArray, string cValue)
        {
            int i;
                // Uses ordinal == comparison, so the match is case-sensitive; a null entry matches
                // only a null cValue.
                for (i = 1; i <= oArray.Length; i++)
                {
                    if (oArray[i-1] == cValue)
                        return true;
                }
            return false;
        }
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oE", "oObj" })]
        internal static Vulcan.__Usual ApplyTextOnEnter(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual ApplyTextOnEnter;
            Vulcan.__Usual oE = default(Vulcan.__Usual);
            Vulcan.__Usual oObj = default(Vulcan.__Usual);
            if (a != null && a.Length > 0)
            {
                oE = a[0];
                if (a.Length > 1)
                {
                    oObj = a[1];
                }
            }
            // Key code 13 is Enter. On Enter, the object's CurrentText is copied into its Value,
            // so text typed into the control is committed without leaving the field.
            if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oE), "KEYCODE") == 13u)
            {
                VulcanRTFuncs.Functions.IVarPut(Vulcan.__Usual.ToObject(oObj), "Value", VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oObj), "CurrentText"));
            }
            ApplyTextOnEnter = Vulcan.__Usual._NIL;
            return ApplyTextOnEnter;
        }
        internal static unsafe int FastSortListViewCompare(int lParam1, int lParam2, int lHandle)
        {
            int FastSortListViewCompare;
            // The third argument is the list view's window handle, used here to find its
            // FastSortListView object; if no object is found, 0 is returned, so the two rows count
            // as equal.
            FastSortListView oLV = (FastSortListView)VulcanVOGUIClasses.Functions.__WCGetControlByHandle(lHandle);
            if (oLV != null)
            {
                Vulcan.__Usual v1; Vulcan.__Usual v2;

                Vulcan.__Array acVal = oLV.oSortColumn.__ValueList;
                // lParam1 and lParam2 are 1-based row numbers into the sort column's cached value
                // list, so these values come from that list and not from the displayed cells.
                v1 = acVal.__GetElement(lParam1 - 1);
                v2 = acVal.__GetElement(lParam2 - 1);
                // For a column whose Alignment is 1, string values are left-padded with spaces to
                // 50 characters, so shorter text sorts first: "9" then sorts before "10", because
                // a space comes before "1".
                if (oLV.oSortColumn.Alignment == 1u)
                {
                    if (VulcanRTFuncs.Functions.IsString(v1))
                        v1 = VulcanRTFuncs.Functions.PadL(Vulcan.__Usual.ToObject(v1), 50, " ");
                    if (VulcanRTFuncs.Functions.IsString(v2))
                        v2 = VulcanRTFuncs.Functions.PadL(Vulcan.__Usual.ToObject(v2), 50, " ");
                }
                FastSortListViewCompare = (int)oLV.SortRule(new Vulcan.__Usual[] { v1, v2 });
            }
            else
            {
                FastSortListViewCompare = 0;
            }
            return FastSortListViewCompare;
        }
        public static void InformationBox(string cCaption, string cText, Vulcan.VO.Window oWin = null)
        {
            Vulcan.VO.InfoBox oXBox = new Vulcan.VO.InfoBox(oWin, cCaption, cText);
            oXBox.Show();
        }
        /// <summary>
        /// Makes the push button with control ID uCtlID the dialog's default button. If no child
        /// has that ID, or the child isn't a push button, nothing changes.
        /// </summary>
        public static unsafe void DialogWindow_ChangeDefaultPB(Vulcan.VO.DialogWindow oDW, uint uCtlID)
        {
            uint i;
            Vulcan.__Array allChildren = (Vulcan.__Array)oDW.GetAllChildren();
            Vulcan.Codeblock oMatchBlock = new ControlIdBlock(uCtlID);
            // AScan calls ControlIdBlock on each child and returns the 1-based position of the
            // first match, or 0 when none matches.
            i = (uint)VulcanRTFuncs.Functions.AScan(allChildren, (Vulcan.__Usual)oMatchBlock);
            if (i != 0)
            {
                if (VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(allChildren.__GetElement((int)i - 1)), "PUSHBUTTON"))
                {
                    // The current default button is cleared first, so its default look is dropped
                    // before the new one is set.
                    Functions.DialogWindow_RemoveDefaultPB(oDW);

                    // 1025 is DM_SETDEFID (WM_USER + 1), which records uCtlID as the dialog's
                    // default control ID.
                    VulcanVOWin32APILibrary.Functions.SendMessage(oDW.Handle(), 1025u, uCtlID, 0);
                    // Style 1 is BS_DEFPUSHBUTTON; the button is then repainted so it shows the
                    // new default look at once.
                    VulcanRTFuncs.Functions.__InternalSend(allChildren.__GetElement((int)i - 1), "SetStyle", 1u, true);
                    VulcanVOWin32APILibrary.Functions.InvalidateRect((void*)VulcanRTFuncs.Functions.__InternalSend(allChildren.__GetElement((int)i - 1), "Handle"), null, true);
                }
            }
        }
        /// <summary>
        /// Asks the dialog for its default button with DM_GETDEFID (WM_USER) and, if that is a push
        /// button, calls SetStyle on it with 0 and repaints it.
        /// </summary>
        public static unsafe void DialogWindow_RemoveDefaultPB(Vulcan.VO.DialogWindow oDW)
        {
            uint dwResult;
            uint i;
            Vulcan.__Array allChildren = (Vulcan.__Array)oDW.GetAllChildren();
            // Determine if there is an assigned PB
            dwResult = (uint)VulcanVOWin32APILibrary.Functions.SendMessage(oDW.Handle(), 1024u, 0u, 0);
            // Find the CONTROLn in the array of children's windows that matches this control
            if ((VulcanRTFuncs.Functions.HiWord(dwResult) == 21323))
            {
                // A high word equal to DC_HASDEFID means a default is set, and the low word then
                // holds its control ID.
                uint dwThis = VulcanRTFuncs.Functions.LoWord(dwResult);
                Vulcan.Codeblock oMatchBlock = new ControlIdBlock(dwThis);
                i = (uint)VulcanRTFuncs.Functions.AScan(allChildren, (Vulcan.__Usual)oMatchBlock);
                if ((i != 0 && VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(allChildren.__GetElement((int)i - 1)), "PUSHBUTTON")))
                {
                    VulcanRTFuncs.Functions.__InternalSend(allChildren.__GetElement((int)i - 1), "SetStyle", 0u, true);
                    VulcanVOWin32APILibrary.Functions.InvalidateRect((void*)VulcanRTFuncs.Functions.__InternalSend(allChildren.__GetElement((int)i - 1), "Handle"), null, true);
                }
            }
        }
        public static unsafe void DialogWindow_ToggleSysMenu(Vulcan.VO.DialogWindow oDW)
        {
            // SetWindowPos() to recalc control position
            int old_exStyle = VulcanVOWin32APILibrary.Functions.GetWindowLong(oDW.Handle(), -16);

            if ((old_exStyle & 0x00080000) == 0x00080000)
            {
                oDW.SetStyle(0x00080000u, false);
            }
            else
            {
                oDW.SetStyle(0x00080000u, true);
            }

            // Flags 39 combine SWP_NOSIZE, SWP_NOMOVE, SWP_NOZORDER and SWP_FRAMECHANGED. Without
            // the frame-changed flag, the new style wouldn't show until the frame is redrawn for
            // some other reason.
            VulcanVOWin32APILibrary.Functions.SetWindowPos(oDW.Handle(), (void*)((uint)0), 0, 0, 0, 0, 39u);
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oWin", "xPercentFromLeft", "yPercentFromBottom", "xOffset", "yOffset", "uOwner" })]
        public static Vulcan.__Usual CenterWin(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual CenterWin;
            Vulcan.__Usual oWin = default(Vulcan.__Usual);
            Vulcan.__Usual xPercentFromLeft = default(Vulcan.__Usual);
            Vulcan.__Usual yPercentFromBottom = default(Vulcan.__Usual);
            Vulcan.__Usual xOffset = default(Vulcan.__Usual);
            Vulcan.__Usual yOffset = default(Vulcan.__Usual);
            Vulcan.__Usual uOwner = default(Vulcan.__Usual);
            if (a != null && a.Length > 0)
            {
                oWin = a[0];
                if (a.Length > 1)
                {
                    xPercentFromLeft = a[1];
                    if (a.Length > 2)
                    {
                        yPercentFromBottom = a[2];
                        if (a.Length > 3)
                        {
                            xOffset = a[3];
                            if (a.Length > 4)
                            {
                                yOffset = a[4];
                                if (a.Length > 5)
                                {
                                    uOwner = a[5];
                                }
                            }
                        }
                    }
                }
            }
            Vulcan.VO.BoundingBox oArea;
            // Places oWin inside an area at a percentage of the free space, plus optional offsets,
            // and returns true. If neither uOwner nor the window's Owner is a window, it returns
            // false and moves nothing.
            Vulcan.__Usual oOwner = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oWin), "Owner");
            // An explicit owner window uses its WindowArea and keeps its own Origin. Otherwise the
            // Owner's CanvasArea is used, and uOwner is replaced by that area so the origin below
            // is read from it.
            if (VulcanRTFuncs.Functions.IsObject(uOwner) && VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(uOwner), "WINDOW"))
            {
                oOwner = uOwner;
                oArea = (Vulcan.VO.BoundingBox)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oOwner), "WindowArea"));
            }
            else if (VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(oOwner), "WINDOW"))
            {
                oArea = (Vulcan.VO.BoundingBox)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oOwner), "CanvasArea"));
                uOwner = new Vulcan.__Usual(oArea);
            }
            else
            {
                CenterWin = false;
                return CenterWin;
            }
            Vulcan.__VOFloat x;
            Vulcan.__VOFloat y;
            // xDiff and yDiff are the free space left around the window; it can be negative when
            // the window is bigger than the area.
            Vulcan.__VOFloat xDiff = (Vulcan.__VOFloat)(oArea.Width - VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oWin), "Size")), "Width"));
            Vulcan.__VOFloat yDiff = (Vulcan.__VOFloat)(oArea.Height - VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oWin), "Size")), "Height"));
            // Non-numeric percentages, including logic values, start at 50, which centers the
            // window on that axis.
            x = (Vulcan.__VOFloat)((VulcanRTFuncs.Functions.IsNumeric(xPercentFromLeft)) ? xPercentFromLeft : 50);
            y = (Vulcan.__VOFloat)((VulcanRTFuncs.Functions.IsNumeric(yPercentFromBottom)) ? yPercentFromBottom : 50);
            // A logic x with a numeric y ties x to y along the diagonal: x = |yDiff / xDiff * y|.
            // With xDiff 600, yDiff 300 and y 50, x is 25. With false, x becomes -25, which counts
            // from the other side, and a result of 0 becomes 100.
            if (VulcanRTFuncs.Functions.IsLogic(xPercentFromLeft) && !VulcanRTFuncs.Functions.IsLogic(yPercentFromBottom) && xDiff != new Vulcan.__VOFloat(0, 0, 0))
            {
                x = VulcanRTFuncs.Functions.AbsFloat((yDiff / xDiff) * y);
                if (!xPercentFromLeft)
                {
                    x = (x == new Vulcan.__VOFloat(0, 0, 0)) ? new Vulcan.__VOFloat(100, 0, 1) : -x;
                }
            }
            if (VulcanRTFuncs.Functions.IsLogic(yPercentFromBottom) && !VulcanRTFuncs.Functions.IsLogic(xPercentFromLeft) && yDiff != new Vulcan.__VOFloat(0, 0, 0))
            {
                y = VulcanRTFuncs.Functions.AbsFloat((xDiff / yDiff) * x);
                if (!yPercentFromBottom)
                {
                    y = (y == new Vulcan.__VOFloat(0, 0, 0)) ? new Vulcan.__VOFloat(100, 0, 1) : -y;
                }
            }
            // Negative percentages are clamped at -100 and mapped by adding 100, so -25 works like
            // 75, and values above 100 are cut to 100. With origin X 0, xDiff 600 and x 50, nX is
            // 0 + 600 * 50 / 100 = 300, plus any numeric xOffset, truncated by Integer.
            Vulcan.__Usual nX = VulcanRTFuncs.Functions.Integer(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(uOwner), "Origin")), "X") + (Vulcan.__Usual)xDiff * ((x < new Vulcan.__VOFloat(0, 0, 0)) ? VulcanRTFuncs.Functions.Max((Vulcan.__Usual)(-100), (Vulcan.__Usual)x) + 100 : VulcanRTFuncs.Functions.Min((Vulcan.__Usual)x, 100)) / 100 + ((VulcanRTFuncs.Functions.IsNumeric(xOffset)) ? xOffset : 0));
            Vulcan.__Usual nY = VulcanRTFuncs.Functions.Integer(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(uOwner), "Origin")), "Y") + (Vulcan.__Usual)yDiff * ((y < new Vulcan.__VOFloat(0, 0, 0)) ? VulcanRTFuncs.Functions.Max((Vulcan.__Usual)(-100), (Vulcan.__Usual)y) + 100 : VulcanRTFuncs.Functions.Min((Vulcan.__Usual)y, 100)) / 100 + ((VulcanRTFuncs.Functions.IsNumeric(yOffset)) ? yOffset : 0));
            VulcanRTFuncs.Functions.IVarPut(Vulcan.__Usual.ToObject(oWin), "Origin", new Vulcan.__Usual(new Vulcan.VO.Point(nX, nY)));
            CenterWin = true;
            return CenterWin;
        }
        public static bool OkCancelBox(string cCaption, string cText, Vulcan.VO.Window oWin)
        {
            bool OkCancelBox;
            // An empty caption falls back to the translated error caption, as in ErrorMsgBox.
            if (cCaption == "")
                cCaption = Torvoza.Galtenix.Language.Language.GetLang(@"LANG_ERROR");

            Vulcan.VO.TextBox oXBox = new Vulcan.VO.TextBox(oWin, cCaption, cText);

            // Type 33 is 1 (OK/Cancel) combined with 32. Only OK (1, BOXREPLYOK) returns true, so
            // closing the box gives false.
            oXBox.TYPE = 33;
            if (oXBox.Show() == 1)
            {
                OkCancelBox = true;
            }
            else
            {
                OkCancelBox = false;
            }
            return OkCancelBox;
        }
        /// <summary>
        /// Show a Yes/No messagebox with a warning.
        /// </summary>
        public static bool YesNoWarningBox(string cCaption, string cText, Vulcan.VO.Window oWin)
        {
            bool YesNoWarningBox;
            Vulcan.VO.WarningBox oXBox = new Vulcan.VO.WarningBox(oWin, cCaption, cText);

            // Type 52 is the exclamation icon (48) with Yes/No buttons (4); only Yes (6) gives
            // true.
            oXBox.TYPE = 52;
            if (oXBox.Show() == 6)
            {
                YesNoWarningBox = true;
            }
            else
            {
                YesNoWarningBox = false;
            }
            return YesNoWarningBox;
        }

        /// <summary>
        /// A one-argument codeblock for AScan over a dialog's children: Eval gives true only for a
        /// CONTROL whose ControlID equals the ID passed to the constructor, so the dialog
        /// default-button helpers can find a control by its ID.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        private sealed class ControlIdBlock : Vulcan.Codeblock
        {
            private uint uCtlID;
            internal ControlIdBlock(uint uCtlID) : base(1)
            {
                this.uCtlID = uCtlID;
            }
            public override Vulcan.__Usual Eval(params Vulcan.__Usual[] a)
            {
                Vulcan.__Usual x = Vulcan.Codeblock._BlockArg(a, 0);
                return (Vulcan.__Usual)(VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(x), "CONTROL") &&
                    VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(x), "ControlID") == (Vulcan.__Usual)uCtlID);
            }
        }
    }
}
