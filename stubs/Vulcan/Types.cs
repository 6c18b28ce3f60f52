// Stand-in for the Vulcan.NET runtime (outside library no registry serves): ARRAY, SYMBOL,
// FLOAT, DATE, PSZ, CODEBLOCK, the compiler attributes and the runtime state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Vulcan
{
    /// <summary>VO dynamic array. The element accessors are zero-based; the VO functions
    /// (ALen, AScan, ...) count from 1.</summary>
    public class __Array : IEnumerable<__Usual>
    {
        internal readonly List<__Usual> _items;

        public __Array() { _items = new List<__Usual>(); }
        // Only a DWORD makes an array of that many NILs (as in Vulcan): new __Array(nID) with an
        // INT variable is the one-element array {nID} through the params constructor.
        public __Array(uint nLen) { _items = new List<__Usual>(new __Usual[(int)nLen]); }
        public __Array(params __Usual[] elements) { _items = new List<__Usual>(elements ?? new __Usual[0]); }
        public __Array(IEnumerable<__Usual> elements) { _items = new List<__Usual>(elements); }
        public __Array(object[] elements)
        {
            _items = new List<__Usual>();
            if (elements != null) foreach (object o in elements) _items.Add(new __Usual(o));
        }

        /// <summary>Multi-dimensional array: every level gets the next dimension's size.</summary>
        public static __Array __ArrayNew(params int[] dims)
        {
            if (dims == null || dims.Length == 0) return new __Array();
            __Array a = new __Array((uint)Math.Max(0, dims[0]));
            if (dims.Length > 1)
            {
                int[] rest = new int[dims.Length - 1];
                Array.Copy(dims, 1, rest, 0, rest.Length);
                for (int i = 0; i < dims[0]; i++) a._items[i] = __ArrayNew(rest);
            }
            return a;
        }

        public int Length { get { return _items.Count; } }

        public __Usual __GetElement(int index) { return _items[index]; }
        public __Usual __GetElement(params int[] index)
        {
            __Usual u = _items[index[0]];
            for (int i = 1; i < index.Length; i++) u = ((__Array)u)._items[index[i]];
            return u;
        }
        public __Usual __SetElement(__Usual value, int index) { _items[index] = value; return value; }
        public __Usual __SetElement(__Usual value, params int[] index)
        {
            __Array a = this;
            for (int i = 0; i < index.Length - 1; i++) a = (__Array)a._items[index[i]];
            a._items[index[index.Length - 1]] = value;
            return value;
        }

        public __Usual this[int index] { get { return __GetElement(index); } set { __SetElement(value, index); } }
        public __Usual this[int index, int index2] { get { return __GetElement(index, index2); } set { __SetElement(value, index, index2); } }

        // Add serves the collection initializers the decompiled code writes ({ a, b, c }); any
        // object goes in as a USUAL holding it (null as NIL).
        public void Add(__Usual u) { _items.Add(u); }
        public void Add(object o) { _items.Add(new __Usual(o)); }
        public void __Add(__Usual u) { _items.Add(u); }
        public int Count { get { return _items.Count; } }
        /// <summary>The decompiled code casts an argument list to an array: {a, b, …}.</summary>
        public static explicit operator __Array(__Usual[] a) { return new __Array(a); }

        public IEnumerator<__Usual> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }
        public override string ToString() { return "{[" + _items.Count.ToString("0000") + "]}"; }
    }

    /// <summary>VO symbol: an upper-case name, equal to strings without regard to case.</summary>
    public struct __Symbol
    {
        private readonly string _name;
        public __Symbol(string name) { _name = name == null ? null : name.ToUpperInvariant(); }
        public __Symbol(string name, bool upper) { _name = upper && name != null ? name.ToUpperInvariant() : name; }
        public static bool operator ==(__Symbol a, __Symbol b) { return string.Equals(a._name, b._name, StringComparison.OrdinalIgnoreCase); }
        public static bool operator !=(__Symbol a, __Symbol b) { return !(a == b); }
        public static bool operator ==(__Symbol a, string b) { return string.Equals(a._name, b, StringComparison.OrdinalIgnoreCase); }
        public static bool operator !=(__Symbol a, string b) { return !(a == b); }
        public static explicit operator string(__Symbol s) { return s._name; }
        // VO symbols are atoms: each name gets one number for the run, handed out in order.
        private static readonly Dictionary<string, uint> _atoms = new Dictionary<string, uint>();
        public static explicit operator uint(__Symbol s)
        {
            if (s._name == null) return 0;
            lock (_atoms)
            {
                uint n;
                if (!_atoms.TryGetValue(s._name, out n)) { n = (uint)_atoms.Count + 1; _atoms[s._name] = n; }
                return n;
            }
        }
        public static explicit operator __Symbol(string s) { return new __Symbol(s); }
        public override bool Equals(object obj)
        {
            if (obj is __Symbol) return this == (__Symbol)obj;
            if (obj is string) return this == (string)obj;
            return false;
        }
        public override int GetHashCode() { return _name == null ? 0 : _name.GetHashCode(); }
        public override string ToString() { return _name ?? ""; }
    }

    /// <summary>VO FLOAT: a double with the display width (digits) and decimals it carries.</summary>
    public struct __VOFloat : IComparable
    {
        public readonly double Value;
        public readonly int Digits;
        public readonly int Decimals;
        public __VOFloat(double value, int digits, int decimals) { Value = value; Digits = digits; Decimals = decimals; }
        public __VOFloat(double value) : this(value, 0, -1) { }
        public static implicit operator double(__VOFloat f) { return f.Value; }
        public static implicit operator __VOFloat(double d) { return new __VOFloat(d, 0, -1); }
        public static implicit operator __VOFloat(int d) { return new __VOFloat(d, 0, -1); }
        public static explicit operator int(__VOFloat f) { return (int)f.Value; }
        public static explicit operator decimal(__VOFloat f) { return (decimal)f.Value; }
        private static int Dec(__VOFloat a, __VOFloat b) { return Math.Max(a.Decimals, b.Decimals); }
        public static __VOFloat operator +(__VOFloat a, __VOFloat b) { return new __VOFloat(a.Value + b.Value, 0, Dec(a, b)); }
        public static __VOFloat operator -(__VOFloat a, __VOFloat b) { return new __VOFloat(a.Value - b.Value, 0, Dec(a, b)); }
        public static __VOFloat operator *(__VOFloat a, __VOFloat b) { return new __VOFloat(a.Value * b.Value, 0, a.Decimals < 0 || b.Decimals < 0 ? -1 : a.Decimals + b.Decimals); }
        public static __VOFloat operator /(__VOFloat a, __VOFloat b) { return new __VOFloat(a.Value / b.Value, 0, -1); }
        public static __VOFloat operator %(__VOFloat a, __VOFloat b) { return new __VOFloat(a.Value % b.Value, 0, Dec(a, b)); }
        public static __VOFloat operator -(__VOFloat a) { return new __VOFloat(-a.Value, a.Digits, a.Decimals); }
        public static bool operator ==(__VOFloat a, __VOFloat b) { return a.Value == b.Value; }
        public static bool operator !=(__VOFloat a, __VOFloat b) { return a.Value != b.Value; }
        public static bool operator <(__VOFloat a, __VOFloat b) { return a.Value < b.Value; }
        public static bool operator >(__VOFloat a, __VOFloat b) { return a.Value > b.Value; }
        public static bool operator <=(__VOFloat a, __VOFloat b) { return a.Value <= b.Value; }
        public static bool operator >=(__VOFloat a, __VOFloat b) { return a.Value >= b.Value; }
        public int CompareTo(object obj) { return Value.CompareTo(obj is __VOFloat ? ((__VOFloat)obj).Value : Convert.ToDouble(obj)); }
        public override bool Equals(object obj) { return obj is __VOFloat && ((__VOFloat)obj).Value == Value; }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>VO DATE: a calendar day, or the empty (null) date.</summary>
    public struct __VODate : IComparable
    {
        private readonly DateTime? _date;
        public __VODate(DateTime d) { _date = d == DateTime.MinValue ? (DateTime?)null : d.Date; }
        /// <summary>0 is the empty date; other values are the day's ticks.</summary>
        public __VODate(long ticks) { _date = ticks == 0 ? (DateTime?)null : new DateTime(ticks).Date; }
        public __VODate(int year, int month, int day) { _date = new DateTime(year, month, day); }
        public bool IsEmpty { get { return _date == null; } }
        public static explicit operator DateTime(__VODate d) { return d._date ?? DateTime.MinValue; }
        public static implicit operator __VODate(DateTime d) { return new __VODate(d); }
        public static bool operator ==(__VODate a, __VODate b) { return a._date == b._date; }
        public static bool operator !=(__VODate a, __VODate b) { return a._date != b._date; }
        public static bool operator <(__VODate a, __VODate b) { return (DateTime)a < (DateTime)b; }
        public static bool operator >(__VODate a, __VODate b) { return (DateTime)a > (DateTime)b; }
        public static bool operator <=(__VODate a, __VODate b) { return (DateTime)a <= (DateTime)b; }
        public static bool operator >=(__VODate a, __VODate b) { return (DateTime)a >= (DateTime)b; }
        public static __VODate operator +(__VODate a, int days) { return new __VODate(((DateTime)a).AddDays(days)); }
        public static __VODate operator -(__VODate a, int days) { return new __VODate(((DateTime)a).AddDays(-days)); }
        public static int operator -(__VODate a, __VODate b) { return (int)((DateTime)a - (DateTime)b).TotalDays; }
        public int CompareTo(object obj) { return ((DateTime)this).CompareTo((DateTime)(obj is __VODate ? (__VODate)obj : new __VODate((DateTime)obj))); }
        public override bool Equals(object obj) { return obj is __VODate && (__VODate)obj == this; }
        public override int GetHashCode() { return _date.GetHashCode(); }
        public override string ToString() { return VulcanRTFuncs.Functions.DToC(this); }
    }

    /// <summary>VO PSZ: a pointer to a zero-terminated ANSI string in unmanaged memory.</summary>
    public unsafe struct __Psz
    {
        private readonly IntPtr _p;
        public __Psz(IntPtr p) { _p = p; }
        public __Psz(void* p) { _p = (IntPtr)p; }
        public __Psz(string s) { _p = s == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(s); }
        public IntPtr Address { get { return _p; } }
        public static explicit operator __Psz(void* p) { return new __Psz(p); }
        public static implicit operator void*(__Psz p) { return p._p.ToPointer(); }
        public static explicit operator __Psz(IntPtr p) { return new __Psz(p); }
        public static implicit operator IntPtr(__Psz p) { return p._p; }
        public static explicit operator int(__Psz p) { return unchecked((int)p._p.ToInt64()); }
        /// <summary>Small numbers are resource ids (MAKEINTRESOURCE), not strings.</summary>
        public bool IsResourceId { get { return (ulong)_p.ToInt64() < 0x10000; } }
        public override string ToString() { return _p == IntPtr.Zero || IsResourceId ? "" : Marshal.PtrToStringAnsi(_p); }
    }

    /// <summary>What a code block offers: evaluation and its parameter count.</summary>
    public interface ICodeblock
    {
        __Usual Eval(params __Usual[] args);
        int PCount();
    }

    /// <summary>Compiled code block; subclasses implement Eval.</summary>
    public abstract class Codeblock : ICodeblock
    {
        private readonly int _pcount;
        protected Codeblock(int pcount) { _pcount = pcount; }
        protected Codeblock() : this(0) { }
        public virtual int PCount() { return _pcount; }
        public abstract __Usual Eval(params __Usual[] args);
        /// <summary>Argument i of a block call, NIL where the caller passed fewer.</summary>
        public static __Usual _BlockArg(__Usual[] args, int i)
        {
            return args != null && i < args.Length ? args[i] : __Usual._NIL;
        }
        public override string ToString() { return "{|| ... }"; }
    }

    /// <summary>Delegate-backed code block for runtime helpers.</summary>
    public sealed class _Codeblock : Codeblock
    {
        private readonly Func<__Usual[], __Usual> _f;
        public _Codeblock(Func<__Usual[], __Usual> f, int pcount) : base(pcount) { _f = f; }
        public override __Usual Eval(params __Usual[] args) { return _f(args); }
    }
}

namespace Vulcan.Internal
{
    /// <summary>Marks a CLIPPER method (params __Usual[]) and names its parameters.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ClipperCallingConventionAttribute : Attribute
    {
        public ClipperCallingConventionAttribute(params string[] parameterNames) { ParameterNames = parameterNames; }
        public string[] ParameterNames { get; private set; }
    }

    /// <summary>Default value of an optional parameter (nType 0: the value as given).</summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class DefaultParameterValueAttribute : Attribute
    {
        public DefaultParameterValueAttribute(object value, int type) { Value = value; Type = type; }
        public object Value { get; private set; }
        public int Type { get; private set; }
    }

    public static class CompilerServices
    {
        /// <summary>Copies a string to unmanaged memory; the copy is listed in aPsz for release.</summary>
        public static IntPtr String2Psz(string s, List<IntPtr> aPsz)
        {
            IntPtr p = s == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(s);
            if (aPsz != null && p != IntPtr.Zero) aPsz.Add(p);
            return p;
        }
        public static void String2PszRelease(List<IntPtr> aPsz)
        {
            if (aPsz == null) return;
            foreach (IntPtr p in aPsz) Marshal.FreeHGlobal(p);
            aPsz.Clear();
        }
    }
}

namespace Vulcan.Runtime
{
    /// <summary>Global runtime settings the executable fills at start.</summary>
    public static class State
    {
        public static System.Reflection.Module AppModule { get; set; }
        public static bool CompilerOptionVO11 { get; set; }
    }

    /// <summary>Compiles macro text to a code block; SetMacroCompiler names the implementing class.</summary>
    public interface IMacroCompiler
    {
        ICodeblock Compile(string cMacro, bool lOldStyle, System.Reflection.Module module, ref bool lIsBlock);
    }
}
