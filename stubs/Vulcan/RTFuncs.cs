// Stand-in for the Vulcan.NET runtime function library VulcanRTFuncs (outside library no
// registry serves): the VO/Clipper functions the project calls, with VO semantics (positions
// count from 1, AScan gives 0 when nothing matches, Empty is true for NIL, "", 0, false, {}).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Vulcan;

namespace VulcanRTFuncs
{
    public sealed class Functions
    {
        private Functions() { }

        // ---- runtime settings (SET ...) ----
        internal static char DecimalSep = '.';
        internal static char ThousandSep = ',';
        internal static int Digits = 10;
        internal static int Decimals = 2;
        internal static bool Exact = false;
        internal static string International = "CLIPPER";
        internal static string DateFormat = "dd.MM.yyyy";
        internal static Type MacroCompiler;

        /// <summary>Init routine of the runtime library: puts the SET state to its defaults.</summary>
        public static void __n9f7b49565799606c48825301()
        {
            DecimalSep = '.';
            ThousandSep = ',';
            Digits = 10;
            Decimals = 2;
            Exact = false;
            International = "CLIPPER";
            DateFormat = "dd.MM.yyyy";
        }

        public static uint SetDecimalSep(__Usual nAscii) { uint old = DecimalSep; if (!nAscii.IsNil) DecimalSep = (char)(uint)nAscii; return old; }
        public static uint SetThousandSep(__Usual nAscii) { uint old = ThousandSep; if (!nAscii.IsNil) ThousandSep = (char)(uint)nAscii; return old; }
        public static uint SetDigit(__Usual nDigits) { uint old = (uint)Digits; if (!nDigits.IsNil) Digits = (int)nDigits; return old; }
        public static uint SetDecimal(__Usual nDecimals) { uint old = (uint)Decimals; if (!nDecimals.IsNil) Decimals = (int)nDecimals; return old; }
        public static bool SetExact(__Usual lExact) { bool old = Exact; if (!lExact.IsNil) Exact = (bool)lExact; return old; }
        /// <summary>"WINDOWS" takes date format and separators from the current culture; "CLIPPER" the fixed ones.</summary>
        public static string SetInternational(__Usual cMode)
        {
            string old = International;
            if (cMode.IsNil) return old;
            International = ((string)cMode).ToUpperInvariant();
            if (International == "WINDOWS")
            {
                NumberFormatInfo nf = CultureInfo.CurrentCulture.NumberFormat;
                DecimalSep = nf.NumberDecimalSeparator.Length > 0 ? nf.NumberDecimalSeparator[0] : '.';
                ThousandSep = nf.NumberGroupSeparator.Length > 0 ? nf.NumberGroupSeparator[0] : ',';
                DateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            }
            else
            {
                DecimalSep = '.'; ThousandSep = ','; DateFormat = "MM/dd/yy";
            }
            return old;
        }
        public static Type SetMacroCompiler(Type t) { Type old = MacroCompiler; MacroCompiler = t; return old; }

        // ---- types ----
        public static uint UsualType(__Usual u) { return (uint)u.UsualType; }
        public static string ValType(__Usual u)
        {
            switch (u.UsualType)
            {
                case __Usual.NILTYPE: return "U";
                case __Usual.LONG: case __Usual.FLOAT: return "N";
                case __Usual.DATE: return "D";
                case __Usual.ARRAY: return "A";
                case __Usual.STRING: return "C";
                case __Usual.LOGIC: return "L";
                case __Usual.CODEBLOCK: return "B";
                case __Usual.SYMBOL: return "#";
                case __Usual.PTR: return "-";
                default: return "O";
            }
        }
        public static bool IsNil(__Usual u) { return u.IsNil; }
        public static bool IsNil(object o) { return new __Usual(o).IsNil; }
        public static bool IsString(__Usual u) { return u.UsualType == __Usual.STRING; }
        public static bool IsNumeric(__Usual u) { return u.IsNumeric; }
        public static bool IsLong(__Usual u) { return u.UsualType == __Usual.LONG; }
        public static bool IsFloat(__Usual u) { return u.UsualType == __Usual.FLOAT; }
        public static bool IsLogic(__Usual u) { return u.UsualType == __Usual.LOGIC; }
        public static bool IsDate(__Usual u) { return u.UsualType == __Usual.DATE; }
        public static bool IsArray(__Usual u) { return u.UsualType == __Usual.ARRAY; }
        public static bool IsSymbol(__Usual u) { return u.UsualType == __Usual.SYMBOL; }
        public static bool IsObject(__Usual u) { return u.UsualType == __Usual.OBJECT; }
        public static bool IsObject(object o) { return IsObject(new __Usual(o)); }

        /// <summary>True for NIL, "" and blanks, 0, false, the empty date, {} and a null or DBNull object.</summary>
        public static bool Empty(__Usual u)
        {
            object v = __Usual.ToObject(u);
            switch (u.UsualType)
            {
                case __Usual.NILTYPE: return true;
                case __Usual.LONG: case __Usual.FLOAT: return ((double)u) == 0;
                case __Usual.STRING: return ((string)v).Trim(' ', '\t', '\r', '\n').Length == 0;
                case __Usual.LOGIC: return !(bool)v;
                case __Usual.DATE: return ((__VODate)u).IsEmpty;
                case __Usual.ARRAY: return ((__Array)v).Length == 0;
                case __Usual.SYMBOL: return ((__Symbol)v).ToString().Length == 0;
                case __Usual.PTR: return ((IntPtr)u) == IntPtr.Zero;
                default: return v is DBNull;
            }
        }
        public static bool Empty(object o) { return Empty(new __Usual(o)); }

        // ---- classes, late binding ----
        private static IEnumerable<Type> TypeAndBases(Type t) { for (; t != null; t = t.BaseType) yield return t; }

        /// <summary>True when the object's class or one of its base classes has the given name (any case).</summary>
        public static bool IsInstanceOf(object o, string cClassName)
        {
            if (o is __Usual) o = __Usual.ToObject((__Usual)o);
            if (o == null || cClassName == null) return false;
            return TypeAndBases(o.GetType()).Any(t => string.Equals(t.Name, cClassName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(t.FullName, cClassName, StringComparison.OrdinalIgnoreCase));
        }
        public static bool IsInstanceOfUsual(__Usual u, string cClassName) { return IsInstanceOf(__Usual.ToObject(u), cClassName); }
        public static __Symbol ClassName(object o)
        {
            if (o is __Usual) o = __Usual.ToObject((__Usual)o);
            return o == null ? default(__Symbol) : new __Symbol(o.GetType().Name);
        }

        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase | BindingFlags.FlattenHierarchy;

        private static PropertyInfo FindProperty(Type t, string name)
        {
            foreach (Type b in TypeAndBases(t))
            {
                PropertyInfo p = b.GetProperties(Any | BindingFlags.DeclaredOnly).FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase) && x.GetIndexParameters().Length == 0);
                if (p != null) return p;
            }
            return null;
        }
        private static FieldInfo FindField(Type t, string name)
        {
            foreach (Type b in TypeAndBases(t))
            {
                FieldInfo f = b.GetFields(Any | BindingFlags.DeclaredOnly).FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                if (f != null) return f;
            }
            return null;
        }
        private static string NameOf(__Usual name) { return (string)name; }

        internal static unsafe __Usual ToUsual(object o)
        {
            // a PTR result of a late-bound call comes back boxed as Reflection.Pointer
            if (o is Pointer) return new IntPtr(Pointer.Unbox(o));
            return new __Usual(o);
        }
        internal static object FromUsual(__Usual u, Type t)
        {
            if (t == typeof(__Usual)) return u;
            object v = __Usual.ToObject(u);
            if (t == typeof(object)) return v;
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(v)) return v;
            if (t == typeof(string)) return (string)u;
            if (t == typeof(bool)) return (bool)u;
            if (t == typeof(__VOFloat)) return (__VOFloat)u;
            if (t == typeof(__VODate)) return (__VODate)u;
            if (t == typeof(DateTime)) return (DateTime)u;
            if (t == typeof(__Symbol)) return (__Symbol)u;
            if (t == typeof(IntPtr)) return (IntPtr)u;
            if (t.IsEnum) return Enum.ToObject(t, (long)u);
            if (v is __VOFloat && (t.IsPrimitive || t == typeof(decimal))) return Convert.ChangeType((double)u, t, CultureInfo.InvariantCulture);
            if (v is IConvertible) return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            return v;
        }

        /// <summary>Reads an exported variable or ACCESS (property or field, any case) by name.</summary>
        public static __Usual IVarGet(object o, __Usual cName)
        {
            if (o is __Usual) o = __Usual.ToObject((__Usual)o);
            if (o == null) throw new ArgumentNullException("o", "IVarGet " + NameOf(cName) + " on NIL");
            string name = NameOf(cName);
            PropertyInfo p = FindProperty(o.GetType(), name);
            if (p != null && p.CanRead) return ToUsual(p.GetValue(o, null));
            FieldInfo f = FindField(o.GetType(), name);
            if (f != null) return ToUsual(f.GetValue(o));
            throw new MissingMemberException(o.GetType().Name, name);
        }
        /// <summary>Writes an exported variable or ASSIGN by name.</summary>
        public static __Usual IVarPut(object o, __Usual cName, __Usual uValue)
        {
            if (o is __Usual) o = __Usual.ToObject((__Usual)o);
            if (o == null) throw new ArgumentNullException("o", "IVarPut " + NameOf(cName) + " on NIL");
            string name = NameOf(cName);
            PropertyInfo p = FindProperty(o.GetType(), name);
            if (p != null && p.CanWrite) { p.SetValue(o, FromUsual(uValue, p.PropertyType), null); return uValue; }
            FieldInfo f = FindField(o.GetType(), name);
            if (f != null) { f.SetValue(o, FromUsual(uValue, f.FieldType)); return uValue; }
            throw new MissingMemberException(o.GetType().Name, name);
        }
        public static bool IsAccess(object o, __Usual cName)
        {
            if (o is __Usual) o = __Usual.ToObject((__Usual)o);
            if (o == null) return false;
            PropertyInfo p = FindProperty(o.GetType(), NameOf(cName));
            return p != null && p.CanRead;
        }
        public static bool IsAssign(object o, __Usual cName)
        {
            if (o is __Usual) o = __Usual.ToObject((__Usual)o);
            if (o == null) return false;
            PropertyInfo p = FindProperty(o.GetType(), NameOf(cName));
            return p != null && p.CanWrite;
        }
        public static bool IsMethod(object o, __Usual cName)
        {
            if (o is __Usual) o = __Usual.ToObject((__Usual)o);
            if (o == null) return false;
            string name = NameOf(cName);
            return o.GetType().GetMethods(Any).Any(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Calls a method by name (any case) with VO arguments; CLIPPER methods get them as one array.</summary>
        public static __Usual __InternalSend(__Usual oObject, string cMethod, params __Usual[] args)
        {
            object o = __Usual.ToObject(oObject);
            if (o == null) throw new ArgumentNullException("oObject", "Send " + cMethod + " to NIL");
            args = args ?? new __Usual[0];
            MethodInfo[] methods = o.GetType().GetMethods(Any).Where(m => string.Equals(m.Name, cMethod, StringComparison.OrdinalIgnoreCase)).ToArray();
            foreach (MethodInfo m in methods.OrderBy(m => m.GetParameters().Length == args.Length ? 0 : 1))
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] callArgs;
                if (ps.Length == 1 && ps[0].ParameterType == typeof(__Usual[]))
                    callArgs = new object[] { args };
                else if (ps.Length >= args.Length && ps.Skip(args.Length).All(p => p.IsOptional) || ps.Length == args.Length)
                {
                    callArgs = new object[ps.Length];
                    try
                    {
                        for (int i = 0; i < ps.Length; i++)
                            callArgs[i] = i < args.Length ? FromUsual(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
                    }
                    catch (Exception e) when (e is InvalidCastException || e is FormatException) { continue; }
                    // An overload whose parameters do not take these objects is not the one called.
                    if (callArgs.Where((c, i) => c != null && !ps[i].ParameterType.IsInstanceOfType(c) && !ps[i].ParameterType.IsByRef).Any()) continue;
                }
                else continue;
                try
                {
                    return ToUsual(m.Invoke(o, callArgs));
                }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            }
            // an ACCESS called like a method
            if (args.Length == 0)
            {
                PropertyInfo p = FindProperty(o.GetType(), cMethod);
                if (p != null) return ToUsual(p.GetValue(o, null));
            }
            throw new MissingMethodException(o.GetType().Name, cMethod);
        }
        /// <summary>Send(oObject, #Method, args...): the CLIPPER form of __InternalSend.</summary>
        public static __Usual Send(params __Usual[] a)
        {
            __Usual[] rest = a.Skip(2).ToArray();
            return __InternalSend(a[0], (string)a[1], rest);
        }
        public static __Symbol String2Symbol(string c) { return new __Symbol(c); }
        public static string Symbol2String(__Symbol s) { return s.ToString(); }
        /// <summary>Sends the method to every object of the array with the same arguments; returns the array.</summary>
        public static __Array ASend(__Array a, string cMethod, params __Usual[] args)
        {
            if (a == null) return null;
            foreach (__Usual u in a.ToList())
                if (!u.IsNil) __InternalSend(u, cMethod, args ?? new __Usual[0]);
            return a;
        }
        /// <summary>A copy of the string in unmanaged memory (free it with MemFree).</summary>
        public static __Psz StringAlloc(string c) { return new __Psz(System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(c ?? "")); }
        public static unsafe bool MemFree(void* p) { if (p != null) System.Runtime.InteropServices.Marshal.FreeHGlobal((IntPtr)p); return true; }
        /// <summary>The symbol of a name, kept as written (String2Symbol makes it upper case).</summary>
        public static __Symbol String2Atom(string c) { return new __Symbol(c, false); }

        // ---- arrays (positions from 1) ----
        public static uint ALen(__Array a) { return a == null ? 0u : (uint)a.Length; }
        public static uint ALen(__Usual a) { return ALen((__Array)a); }
        public static uint ALen(object o) { return ALen(new __Usual(o)); }
        public static __Usual AAdd(__Array a, __Usual u) { a._items.Add(u); return u; }
        public static __Usual AAdd(__Array a, object o) { return AAdd(a, new __Usual(o)); }
        public static __Array ArrayCreate(__Usual nLen) { return new __Array((uint)Math.Max(0, (int)nLen)); }
        public static __Array ArrayNew(params __Usual[] dims) { return __Array.__ArrayNew(dims.Select(d => (int)d).ToArray()); }
        public static __Array ASize(__Array a, __Usual nLen)
        {
            int n = (int)nLen;
            while (a._items.Count > n) a._items.RemoveAt(a._items.Count - 1);
            while (a._items.Count < n) a._items.Add(__Usual._NIL);
            return a;
        }
        /// <summary>Removes element n and puts NIL at the end; the length stays.</summary>
        public static __Array ADel(__Array a, __Usual nPos)
        {
            int i = (int)nPos - 1;
            if (i >= 0 && i < a._items.Count) { a._items.RemoveAt(i); a._items.Add(__Usual._NIL); }
            return a;
        }
        /// <summary>Inserts NIL at n and drops the last element; the length stays.</summary>
        public static __Array AIns(__Array a, __Usual nPos)
        {
            int i = (int)nPos - 1;
            if (i >= 0 && i < a._items.Count) { a._items.Insert(i, __Usual._NIL); a._items.RemoveAt(a._items.Count - 1); }
            return a;
        }
        public static __Array AFill(__Usual a, __Usual uValue)
        {
            __Array arr = (__Array)a;
            for (int i = 0; i < arr.Length; i++) arr._items[i] = uValue;
            return arr;
        }
        public static __Array AClone(__Array a)
        {
            if (a == null) return null;
            return new __Array(a._items.Select(u => u.UsualType == __Usual.ARRAY ? (__Usual)AClone((__Array)u) : u));
        }
        public static __Array ACloneShallow(__Array a) { return a == null ? null : new __Array(a._items); }

        private static bool Matches(__Usual element, __Usual search, bool exact)
        {
            Codeblock cb = __Usual.ToObject(search) as Codeblock;
            if (cb != null) return (bool)cb.Eval(element);
            if (element.UsualType != search.UsualType && !(element.IsNumeric && search.IsNumeric)) return false;
            return exact ? element == search : __Usual.__InexactEquals(element, search);
        }
        private static uint Scan(__Array a, __Usual search, __Usual nStart, __Usual nCount, bool exact)
        {
            if (a == null) return 0;
            int start = nStart.IsNil ? 1 : Math.Max(1, (int)nStart);
            int end = nCount.IsNil ? a.Length : Math.Min(a.Length, start - 1 + (int)nCount);
            for (int i = start; i <= end; i++)
                if (Matches(a._items[i - 1], search, exact)) return (uint)i;
            return 0;
        }
        /// <summary>Position (from 1) of the first element equal to the value or for which the block gives true; 0 if none.</summary>
        public static uint AScan(__Array a, __Usual uSearch) { return Scan(a, uSearch, __Usual._NIL, __Usual._NIL, false); }
        public static uint AScan(__Array a, object oSearch) { return AScan(a, new __Usual(oSearch)); }
        public static uint AScan(__Array a, __Usual uSearch, __Usual nStart) { return Scan(a, uSearch, nStart, __Usual._NIL, false); }
        public static uint AScan(__Array a, __Usual uSearch, __Usual nStart, __Usual nCount) { return Scan(a, uSearch, nStart, nCount, false); }
        public static uint AScan(params __Usual[] a)
        {
            return Scan((__Array)a[0], a[1], a.Length > 2 ? a[2] : __Usual._NIL, a.Length > 3 ? a[3] : __Usual._NIL, false);
        }
        public static uint AScanExact(__Array a, __Usual uSearch) { return Scan(a, uSearch, __Usual._NIL, __Usual._NIL, true); }
        public static uint AScanExact(__Array a, object oSearch) { return AScanExact(a, new __Usual(oSearch)); }
        public static uint AScanExact(params __Usual[] a)
        {
            return Scan((__Array)a[0], a[1], a.Length > 2 ? a[2] : __Usual._NIL, a.Length > 3 ? a[3] : __Usual._NIL, true);
        }
        /// <summary>Binary search in a sorted array; position from 1, 0 if absent. A block gives, for an element, 0 when it
        /// is the one sought, less than 0 when the one sought lies before it, more than 0 when after (the first such found).</summary>
        public static uint AScanBinExact(__Array a, __Usual uSearch)
        {
            Codeblock cb = __Usual.ToObject(uSearch) as Codeblock;
            int lo = 0, hi = a.Length - 1;
            while (lo <= hi)
            {
                int mid = (lo + hi) / 2;
                if (cb != null)
                {
                    int r = (int)cb.Eval(a._items[mid]);
                    if (r == 0)
                    {
                        while (mid > lo && (int)cb.Eval(a._items[mid - 1]) == 0) mid--;
                        return (uint)(mid + 1);
                    }
                    if (r > 0) lo = mid + 1; else hi = mid - 1;
                    continue;
                }
                int c = __Usual.Compare(a._items[mid], uSearch);
                if (c == 0 && a._items[mid] == uSearch) return (uint)(mid + 1);
                if (c < 0) lo = mid + 1; else hi = mid - 1;
            }
            return 0;
        }
        /// <summary>Sorts ascending, or by the block {|a,b| a before b}.</summary>
        public static __Array ASort(__Array a, object nStart = null, object nCount = null, object cbOrder = null)
        {
            __Usual s = new __Usual(nStart), n = new __Usual(nCount);
            Codeblock cb = new __Usual(cbOrder).Value as Codeblock;
            int start = s.IsNil ? 1 : Math.Max(1, (int)s);
            int count = n.IsNil ? a.Length - start + 1 : Math.Min((int)n, a.Length - start + 1);
            if (count <= 1) return a;
            List<__Usual> part = a._items.GetRange(start - 1, count);
            Comparison<__Usual> cmp = cb == null ? (Comparison<__Usual>)__Usual.Compare
                : (x, y) => (bool)cb.Eval(x, y) ? -1 : ((bool)cb.Eval(y, x) ? 1 : 0);
            // stable merge sort so equal elements keep their order
            List<__Usual> sorted = part.Select((u, i) => new KeyValuePair<int, __Usual>(i, u))
                .OrderBy(k => k, Comparer<KeyValuePair<int, __Usual>>.Create((p, q) => { int c = cmp(p.Value, q.Value); return c != 0 ? c : p.Key.CompareTo(q.Key); }))
                .Select(k => k.Value).ToList();
            for (int i = 0; i < count; i++) a._items[start - 1 + i] = sorted[i];
            return a;
        }
        public static __Array AEval(__Array a, Codeblock cb, __Usual nStart = default(__Usual), __Usual nCount = default(__Usual))
        {
            int start = nStart.IsNil ? 1 : (int)nStart;
            int end = nCount.IsNil ? a.Length : Math.Min(a.Length, start - 1 + (int)nCount);
            for (int i = start; i <= end; i++) cb.Eval(a._items[i - 1], (int)i);
            return a;
        }
        /// <summary>Like AEval, but each element is replaced by the block's result.</summary>
        public static __Array AEvalA(__Array a, Codeblock cb)
        {
            for (int i = 1; i <= a.Length; i++) a._items[i - 1] = cb.Eval(a._items[i - 1], i);
            return a;
        }

        // ---- strings (positions from 1) ----
        public static uint Len(__Usual u)
        {
            if (u.UsualType == __Usual.ARRAY) return ALen((__Array)u);
            string s = (string)u;
            return s == null ? 0u : (uint)s.Length;
        }
        public static string Upper(string c) { return c == null ? null : c.ToUpper(); }
        public static string Lower(string c) { return c == null ? null : c.ToLower(); }
        public static string AllTrim(string c) { return c == null ? null : c.Trim(' '); }
        public static string Trim(string c) { return c == null ? null : c.TrimEnd(' '); }
        public static string RTrim(string c) { return Trim(c); }
        public static string LTrim(string c) { return c == null ? null : c.TrimStart(' '); }
        public static string Left(string c, __Usual n)
        {
            if (c == null) return null;
            long l = (long)n;
            return l >= c.Length ? c : (l <= 0 ? "" : c.Substring(0, (int)l));
        }
        public static string Right(string c, __Usual n)
        {
            if (c == null) return null;
            long l = (long)n;
            return l >= c.Length ? c : (l <= 0 ? "" : c.Substring(c.Length - (int)l));
        }
        /// <summary>SubStr(c, nStart [, nLen]): nStart from 1 (0 counts as 1, negative from the right).</summary>
        public static string SubStr(params __Usual[] a)
        {
            string c = (string)a[0];
            if (c == null) return null;
            int start = a.Length > 1 && !a[1].IsNil ? (int)(long)a[1] : 1;
            if (start < 0) start = c.Length + start + 1;
            if (start == 0) start = 1;
            if (start < 1) start = 1;
            if (start > c.Length) return "";
            int len = a.Length > 2 && !a[2].IsNil ? (int)Math.Max(0, (long)a[2]) : c.Length - start + 1;
            len = Math.Min(len, c.Length - start + 1);
            return c.Substring(start - 1, len);
        }
        /// <summary>Position (from 1) of cSearch in cTarget, 0 if absent.</summary>
        public static uint At(string cSearch, string cTarget)
        {
            if (string.IsNullOrEmpty(cSearch) || cTarget == null) return 0;
            return (uint)(cTarget.IndexOf(cSearch, StringComparison.Ordinal) + 1);
        }
        /// <summary>At, starting the search at position nOffset (from 1).</summary>
        public static uint At3(string cSearch, string cTarget, __Usual nOffset)
        {
            if (string.IsNullOrEmpty(cSearch) || cTarget == null) return 0;
            int from = Math.Max(0, (int)nOffset - 1);
            if (from >= cTarget.Length) return 0;
            return (uint)(cTarget.IndexOf(cSearch, from, StringComparison.Ordinal) + 1);
        }
        public static uint RAt(string cSearch, string cTarget)
        {
            if (string.IsNullOrEmpty(cSearch) || cTarget == null) return 0;
            return (uint)(cTarget.LastIndexOf(cSearch, StringComparison.Ordinal) + 1);
        }
        /// <summary>True when cSearch occurs in cTarget (the $ operator).</summary>
        public static bool InStr(string cSearch, string cTarget) { return At(cSearch, cTarget) > 0; }
        /// <summary>StrTran(c, cSearch [, cReplace [, nStart [, nCount]]]): replaces occurrences (nStart counts occurrences from 1).</summary>
        public static string StrTran(params __Usual[] a)
        {
            string c = (string)a[0], search = (string)a[1];
            string repl = a.Length > 2 && !a[2].IsNil ? (string)a[2] : "";
            int first = a.Length > 3 && !a[3].IsNil ? (int)a[3] : 1;
            int count = a.Length > 4 && !a[4].IsNil ? (int)a[4] : int.MaxValue;
            if (c == null || string.IsNullOrEmpty(search)) return c;
            StringBuilder sb = new StringBuilder();
            int pos = 0, found = 0, done = 0;
            while (true)
            {
                int i = c.IndexOf(search, pos, StringComparison.Ordinal);
                if (i < 0) break;
                found++;
                if (found >= first && done < count)
                {
                    sb.Append(c, pos, i - pos).Append(repl);
                    done++;
                }
                else sb.Append(c, pos, i - pos + search.Length);
                pos = i + search.Length;
            }
            sb.Append(c.Substring(pos));
            return sb.ToString();
        }
        /// <summary>How often cSearch occurs in cTarget, counted without overlaps; 0 for an empty cSearch.</summary>
        public static uint Occurs(string cSearch, string cTarget) { return Occurs3(cSearch, cTarget, 0); }
        public static uint Occurs3(string cSearch, string cTarget, __Usual nOffset)
        {
            if (string.IsNullOrEmpty(cSearch) || cTarget == null) return 0;
            uint n = 0;
            int pos = nOffset.IsNil ? 0 : Math.Max(0, (int)nOffset);
            while (pos < cTarget.Length && (pos = cTarget.IndexOf(cSearch, pos, StringComparison.Ordinal)) >= 0)
            {
                n++;
                pos += cSearch.Length;
            }
            return n;
        }
        public static string Replicate(string c, __Usual n) { int k = (int)(long)n; return k <= 0 ? "" : string.Concat(Enumerable.Repeat(c, k)); }
        public static string Space(__Usual n) { return Replicate(" ", n); }
        public static string PadL(object o, __Usual n, string cFill = " ")
        {
            string s = AsString(new __Usual(o)); int l = (int)n;
            return s.Length >= l ? s.Substring(0, l) : new string(cFill[0], l - s.Length) + s;
        }
        public static string PadR(object o, __Usual n, string cFill = " ")
        {
            string s = AsString(new __Usual(o)); int l = (int)n;
            return s.Length >= l ? s.Substring(0, l) : s + new string(cFill[0], l - s.Length);
        }
        public static uint Asc(string c) { return string.IsNullOrEmpty(c) ? 0u : (uint)c[0]; }
        public static string Chr(uint n) { return ((char)n).ToString(); }
        public static bool IsAlNum(string c) { return !string.IsNullOrEmpty(c) && char.IsLetterOrDigit(c[0]); }
        public static bool IsDigit(string c) { return !string.IsNullOrEmpty(c) && char.IsDigit(c[0]); }
        public static bool IsUpper(string c) { return !string.IsNullOrEmpty(c) && char.IsUpper(c[0]); }
        public static bool IsLower(string c) { return !string.IsNullOrEmpty(c) && char.IsLower(c[0]); }

        /// <summary>VO "=" for strings: without SetExact(true), a equals b when a begins with b ("" matches all).</summary>
        public static bool __StringEquals(string a, string b)
        {
            if (a == null || b == null) return a == b;
            if (Exact) return string.Equals(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.Ordinal);
            return b.Length == 0 || a.StartsWith(b, StringComparison.Ordinal);
        }
        public static bool __StringNotEquals(string a, string b) { return !__StringEquals(a, b); }

        // ---- numbers ----
        private static string FormatNumber(double d, int decimals, bool thousands)
        {
            NumberFormatInfo nf = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            nf.NumberDecimalSeparator = DecimalSep.ToString();
            nf.NumberGroupSeparator = ThousandSep.ToString();
            return d.ToString((thousands ? "N" : "F") + Math.Max(0, decimals), nf);
        }
        private static int DecimalsOf(__Usual u)
        {
            if (u.UsualType == __Usual.LONG) return 0;
            object v = __Usual.ToObject(u);
            if (v is __VOFloat && ((__VOFloat)v).Decimals >= 0) return ((__VOFloat)v).Decimals;
            return Decimals;
        }
        /// <summary>Str(n [, nLen [, nDec]]): right-aligned in nLen (default SetDigit plus decimals), with the decimal separator set.</summary>
        public static string Str(__Usual n, __Usual nLen = default(__Usual), __Usual nDec = default(__Usual))
        {
            int dec = nDec.IsNil ? DecimalsOf(n) : (int)nDec;
            string s = FormatNumber((double)n, dec, false);
            int len = nLen.IsNil ? Digits + (dec > 0 ? dec + 1 : 0) : (int)nLen;
            if (s.Length > len) return new string('*', len);
            return s.PadLeft(len);
        }
        public static string NTrim(__Usual n) { return n.UsualType == __Usual.LONG ? ((long)n).ToString(CultureInfo.InvariantCulture) : Str(n).Trim(); }
        /// <summary>Number value of a string (leading blanks skipped, the decimal separator set or '.'); 0 if none.</summary>
        public static __Usual Val(string c)
        {
            if (c == null) return 0;
            string s = c.Trim();
            int i = 0;
            StringBuilder sb = new StringBuilder();
            if (i < s.Length && (s[i] == '-' || s[i] == '+')) sb.Append(s[i++]);
            bool dot = false;
            for (; i < s.Length; i++)
            {
                char ch = s[i];
                if (char.IsDigit(ch)) sb.Append(ch);
                else if (!dot && (ch == '.' || ch == DecimalSep)) { dot = true; sb.Append('.'); }
                else break;
            }
            string num = sb.ToString().TrimEnd('.');
            if (num.Length == 0 || num == "-" || num == "+") return 0;
            if (!dot)
            {
                long l;
                if (long.TryParse(num, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
                    return l >= int.MinValue && l <= int.MaxValue ? (__Usual)(int)l : (__Usual)(double)l;
            }
            return new __VOFloat(double.Parse(num, CultureInfo.InvariantCulture), 0, num.Contains(".") ? num.Length - num.IndexOf('.') - 1 : 0);
        }
        /// <summary>Transform(n, "999,999.99"): a numeric picture, ',' for the thousand and '.' for the decimal separator set.</summary>
        public static string Transform(__Usual u, string cPicture)
        {
            // A non-numeric value ignores the picture here, so Transform("abc", "@!") gives "abc"
            // rather than VO's "ABC". For numbers, only the picture length, the digits after '.'
            // and whether ',' occurs are used, and function codes such as @Z are not applied. For
            // example, Transform(1234.5, "999,999.99") formats with "N2" as "1,234.50" and pads it
            // to 10 as "  1,234.50".
            if (!u.IsNumeric) return AsString(u);
            string pic = cPicture ?? "";
            int dot = pic.IndexOf('.');
            int dec = dot < 0 ? 0 : pic.Length - dot - 1;
            bool groups = pic.Contains(",");
            string s = FormatNumber((double)u, dec, groups);
            if (s.Length > pic.Length && pic.Length > 0) return new string('*', pic.Length);
            return s.PadLeft(pic.Length);
        }
        public static __VOFloat FloatFormat(__Usual f, __Usual nLen, __Usual nDec)
        {
            return new __VOFloat((double)f, (int)nLen, (int)nDec);
        }
        public static __Usual Round(__Usual n, __Usual nDec)
        {
            int dec = (int)nDec;
            // Math.Max(0, dec) turns negative decimals into 0, so Round(1234, -2) gives 1234 here.
            // VO and Clipper round to tens or hundreds instead, and give 1200.
            double r = Math.Round((double)n, Math.Max(0, dec), MidpointRounding.AwayFromZero);
            if (dec <= 0) return (long)r >= int.MinValue && (long)r <= int.MaxValue ? (__Usual)(int)r : (__Usual)r;
            return new __VOFloat(r, 0, dec);
        }
        public static __Usual Integer(__Usual n)
        {
            double d = Math.Truncate((double)n);
            return d >= int.MinValue && d <= int.MaxValue ? (__Usual)(int)d : (__Usual)d;
        }
        public static __Usual Floor(__Usual n)
        {
            double d = Math.Floor((double)n);
            return d >= int.MinValue && d <= int.MaxValue ? (__Usual)(int)d : (__Usual)d;
        }
        public static __VOFloat AbsFloat(__VOFloat f) { return new __VOFloat(Math.Abs(f.Value), f.Digits, f.Decimals); }
        public static __Usual Max(__Usual a, __Usual b) { return a >= b ? a : b; }
        public static __Usual Min(__Usual a, __Usual b) { return a <= b ? a : b; }
        public static uint HiWord(uint n) { return n >> 16; }
        public static uint LoWord(uint n) { return n & 0xFFFF; }
        public static void Default(ref __Usual u, __Usual uDefault) { if (u.IsNil) u = uDefault; }

        // ---- dates ----
        public static __VODate Today() { return new __VODate(DateTime.Today); }
        public static string Time() { return DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture); }
        public static string DToS(__VODate d) { return d.IsEmpty ? "        " : ((DateTime)d).ToString("yyyyMMdd", CultureInfo.InvariantCulture); }
        public static __VODate SToD(string c)
        {
            DateTime d;
            if (c != null && DateTime.TryParseExact(c.Trim(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return new __VODate(d);
            return default(__VODate);
        }
        public static uint Year(__VODate d) { return d.IsEmpty ? 0u : (uint)((DateTime)d).Year; }
        public static uint Month(__VODate d) { return d.IsEmpty ? 0u : (uint)((DateTime)d).Month; }
        public static uint Day(__VODate d) { return d.IsEmpty ? 0u : (uint)((DateTime)d).Day; }
        /// <summary>Name of the month in the current language; "" for an empty date.</summary>
        public static string CMonth(__VODate d) { return d.IsEmpty ? "" : ((DateTime)d).ToString("MMMM", CultureInfo.CurrentCulture); }
        public static string DToC(__VODate d) { return d.IsEmpty ? "" : ((DateTime)d).ToString(DateFormat, CultureInfo.InvariantCulture); }

        /// <summary>Text of any value: strings as they are, numbers trimmed with the decimal separator set, dates as DToC, logic as .T./.F., NIL as "NIL".</summary>
        public static string AsString(__Usual u)
        {
            object v = __Usual.ToObject(u);
            switch (u.UsualType)
            {
                case __Usual.NILTYPE: return "NIL";
                case __Usual.STRING: return (string)v;
                case __Usual.LONG: return ((long)u).ToString(CultureInfo.InvariantCulture);
                case __Usual.FLOAT: return FormatNumber((double)u, DecimalsOf(u), false);
                case __Usual.LOGIC: return (bool)v ? ".T." : ".F.";
                case __Usual.DATE: return v is DateTime ? ((DateTime)v).ToString(CultureInfo.CurrentCulture) : DToC((__VODate)u);
                case __Usual.SYMBOL: return v.ToString();
                case __Usual.ARRAY: return v.ToString();
                default: return v.ToString();
            }
        }
        public static string AsString(object o) { return AsString(new __Usual(o)); }

        // ---- files and errors ----
        private static uint _ferror;
        public static uint FError() { return _ferror; }
        public static bool FErase(string cFile)
        {
            // File.Delete does nothing when the file does not exist, so a missing file gives true
            // with FError 0 here, where VO reports failure with DOS error 2. A missing directory
            // is an IOException and gives 32, not 3.
            try { File.Delete(cFile); _ferror = 0; return true; }
            catch (IOException) { _ferror = 32; return false; }
            catch (UnauthorizedAccessException) { _ferror = 5; return false; }
        }
        // Low-level file handles (FOpen2/FClose): a handle is a number standing for an open
        // FileStream; F_ERROR is PTR(0xFFFFFFFF) as in VO.
        private static readonly Dictionary<long, FileStream> _handles = new Dictionary<long, FileStream>();
        private static long _nextHandle = 16;
        public static readonly unsafe void* F_ERROR = (void*)0xFFFFFFFFu;
        private static void SetFError(Exception e)
        {
            if (e is FileNotFoundException) _ferror = 2;
            else if (e is DirectoryNotFoundException) _ferror = 3;
            else if (e is UnauthorizedAccessException) _ferror = 5;
            else _ferror = 32;
        }
        /// <summary>Opens an existing file; mode bits 0-1: FO_READ 0, FO_WRITE 1, FO_READWRITE 2;
        /// the share bits FO_EXCLUSIVE 0x10, FO_DENYWRITE 0x20, FO_DENYREAD 0x30, FO_DENYNONE 0x40.</summary>
        public static unsafe void* FOpen2(string cFile, uint kMode)
        {
            FileAccess access = (kMode & 3) == 1 ? FileAccess.Write : (kMode & 3) == 2 ? FileAccess.ReadWrite : FileAccess.Read;
            FileShare share;
            switch (kMode & 0x70)
            {
                case 0x10: share = FileShare.None; break;
                case 0x20: share = FileShare.Read; break;
                case 0x30: share = FileShare.Write; break;
                default: share = FileShare.ReadWrite; break;
            }
            try
            {
                FileStream fs = new FileStream(cFile, FileMode.Open, access, share);
                lock (_handles) { long h = _nextHandle++; _handles[h] = fs; _ferror = 0; return (void*)h; }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                SetFError(e);
                return F_ERROR;
            }
        }
        public static unsafe bool FClose(void* pHandle)
        {
            FileStream fs;
            lock (_handles)
            {
                if (!_handles.TryGetValue((long)pHandle, out fs)) { _ferror = 6; return false; }
                _handles.Remove((long)pHandle);
            }
            fs.Dispose();
            _ferror = 0;
            return true;
        }
        /// <summary>Copies a file, overwriting the target; false (and FError) when it fails.</summary>
        public static bool FCopy(string cSource, string cTarget)
        {
            try { File.Copy(cSource, cTarget, true); _ferror = 0; return true; }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                SetFError(e);
                return false;
            }
        }

        /// <summary>
        /// Only codes 0, 2, 3, 5 and 32 have a text here. VO describes the other DOS error codes
        /// too, while this gives "DOS error" followed by the number.
        /// </summary>
        public static string DosErrString(uint n)
        {
            switch (n)
            {
                case 0: return "";
                case 2: return "File not found";
                case 3: return "Path not found";
                case 5: return "Access denied";
                case 32: return "Sharing violation";
                default: return "DOS error " + n;
            }
        }
        /// <summary>Directory(cPath, nAttr): {name, size, date, time, attributes} per entry; attribute 16 adds directories.</summary>
        public static __Array Directory(string cPath, __Usual nAttr = default(__Usual))
        {
            __Array a = new __Array();
            string dir = Path.GetDirectoryName(cPath);
            string pattern = Path.GetFileName(cPath);
            if (string.IsNullOrEmpty(dir)) dir = ".";
            if (string.IsNullOrEmpty(pattern)) pattern = "*";
            if (!System.IO.Directory.Exists(dir)) return a;
            bool dirs = !nAttr.IsNil && (((uint)nAttr) & 16) != 0;
            DirectoryInfo di = new DirectoryInfo(dir);
            IEnumerable<FileSystemInfo> items = dirs ? di.GetFileSystemInfos(pattern) : (IEnumerable<FileSystemInfo>)di.GetFiles(pattern);
            foreach (FileSystemInfo fi in items)
            {
                bool isDir = fi is DirectoryInfo;
                // The attribute column is always "A" for a file and "D" for a directory, whatever
                // the entry's real attributes. VO reports attributes such as R, H or S, and lists
                // hidden and system files only when nAttr asks for them; here GetFiles returns
                // them without being asked.
                a.Add(new __Array(new __Usual[] { fi.Name, isDir ? 0 : (__Usual)(double)((FileInfo)fi).Length,
                    new __VODate(fi.LastWriteTime), fi.LastWriteTime.ToString("HH:mm:ss"), isDir ? "D" : "A" }));
            }
            return a;
        }
        public static void ErrorDialog(object oError)
        {
            // Besides the message box, the text always goes to the debug output. When dialogs are
            // suppressed or the process is not interactive, no box is shown at all, where VO's
            // ErrorDialog always shows its error box.
            string text = oError == null ? "Unknown error" : oError.ToString();
            Debug.WriteLine(text);
            if (Environment.UserInteractive && !VulcanVOGUIClasses.Functions.SuppressDialogs)
                System.Windows.Forms.MessageBox.Show(text, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            else
                Console.Error.WriteLine(text);   // no dialog can be shown: the error goes to stderr
        }
        public static string ProcName(__Usual nLevel = default(__Usual))
        {
            StackFrame f = new StackTrace(1 + (nLevel.IsNil ? 0 : (int)nLevel), false).GetFrame(0);
            MethodBase m = f == null ? null : f.GetMethod();
            return m == null ? "" : (m.DeclaringType == null ? "" : m.DeclaringType.Name.ToUpperInvariant() + ":") + m.Name.ToUpperInvariant();
        }
        public static uint ProcLine(__Usual nLevel = default(__Usual))
        {
            StackFrame f = new StackTrace(1 + (nLevel.IsNil ? 0 : (int)nLevel), true).GetFrame(0);
            return f == null ? 0u : (uint)Math.Max(0, f.GetFileLineNumber());
        }
        public static void QOut(params __Usual[] a)
        {
            // Clipper and VO QOut write the line break before the values. This stub writes it
            // after them, with the values joined by single spaces.
            Console.WriteLine(string.Join(" ", (a ?? new __Usual[0]).Select(u => AsString(u))));
        }
    }
}
