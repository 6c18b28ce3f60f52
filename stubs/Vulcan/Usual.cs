// Stand-in for the Vulcan.NET runtime (outside library no registry serves): the USUAL type.
// A __Usual holds any value; its VO type (NIL, LONG, FLOAT, STRING, LOGIC, DATE, ARRAY, OBJECT,
// CODEBLOCK, SYMBOL, PTR) comes from the value it holds. default(__Usual) is NIL.
using System;
using System.Globalization;

namespace Vulcan
{
    public struct __Usual : IComparable, IConvertible
    {
        // VO usual type numbers as UsualType() returns them.
        public const int NILTYPE = 0, LONG = 1, DATE = 2, FLOAT = 3, ARRAY = 5, OBJECT = 6, STRING = 7,
            LOGIC = 8, CODEBLOCK = 9, SYMBOL = 10, PTR = 18;

        private readonly object _value;

        public static readonly __Usual _NIL = default(__Usual);
        public static __Usual NIL { get { return default(__Usual); } }

        public __Usual(object o)
        {
            // A __Usual handed in as object is unwrapped, so it never nests.
            if (o is __Usual) o = ((__Usual)o)._value;
            // A database NULL (DBNull) is NIL, as the runtime gives it to the FromDB* functions.
            if (o is DBNull) o = null;
            _value = o;
        }

        public object Value { get { return _value; } }
        public bool IsNil { get { return _value == null; } }

        public int UsualType
        {
            get
            {
                object v = _value;
                if (v == null) return NILTYPE;
                if (v is int || v is long || v is short || v is byte || v is sbyte || v is ushort || v is uint || v is ulong) return LONG;
                if (v is double || v is float || v is decimal || v is __VOFloat) return FLOAT;
                if (v is string) return STRING;
                if (v is bool) return LOGIC;
                if (v is __VODate || v is DateTime) return DATE;
                if (v is __Array) return ARRAY;
                if (v is Codeblock) return CODEBLOCK;
                if (v is __Symbol) return SYMBOL;
                if (v is IntPtr || v is __Psz) return PTR;
                return OBJECT;
            }
        }

        public bool IsNumeric { get { int t = UsualType; return t == LONG || t == FLOAT; } }

        // The decompiled code calls the conversion into USUAL by its name; C# cannot call an
        // operator so, hence this plain method of that name.
        public static __Usual op_Implicit(object o) { return new __Usual(o); }

        public static object ToObject(__Usual u) { return u._value; }
        public static bool ToLogic(__Usual u) { return (bool)u; }
        public static int ToInt32(__Usual u) { return (int)u; }

        internal double AsDouble()
        {
            if (_value == null) return 0;
            if (_value is __VOFloat) return ((__VOFloat)_value).Value;
            if (_value is IConvertible && !(_value is string)) return Convert.ToDouble(_value, CultureInfo.InvariantCulture);
            throw new InvalidCastException("USUAL of type " + UsualType + " is not numeric");
        }

        internal long AsLong()
        {
            if (_value == null) return 0;
            int t = UsualType;
            if (t == FLOAT) return (long)Math.Truncate(AsDouble());
            if (t == LOGIC) return (bool)_value ? 1 : 0;
            if (_value is IConvertible && !(_value is string)) return Convert.ToInt64(_value, CultureInfo.InvariantCulture);
            if (_value is IntPtr) return ((IntPtr)_value).ToInt64();
            throw new InvalidCastException("USUAL of type " + UsualType + " is not numeric");
        }

        // conversions into USUAL
        public static implicit operator __Usual(int v) { return new __Usual(v); }
        public static implicit operator __Usual(uint v) { return new __Usual(v); }
        public static implicit operator __Usual(long v) { return new __Usual(v); }
        public static implicit operator __Usual(short v) { return new __Usual(v); }
        public static implicit operator __Usual(ushort v) { return new __Usual(v); }
        public static implicit operator __Usual(byte v) { return new __Usual(v); }
        public static implicit operator __Usual(double v) { return new __Usual(v); }
        public static implicit operator __Usual(float v) { return new __Usual((double)v); }
        public static implicit operator __Usual(decimal v) { return new __Usual(v); }
        public static implicit operator __Usual(string v) { return new __Usual(v); }
        public static implicit operator __Usual(bool v) { return new __Usual(v); }
        public static implicit operator __Usual(DateTime v) { return new __Usual(v); }
        public static implicit operator __Usual(__Array v) { return new __Usual(v); }
        public static implicit operator __Usual(__Symbol v) { return new __Usual(v); }
        public static implicit operator __Usual(__VOFloat v) { return new __Usual(v); }
        public static implicit operator __Usual(__VODate v) { return new __Usual(v); }
        public static implicit operator __Usual(__Psz v) { return new __Usual(v); }
        public static implicit operator __Usual(IntPtr v) { return new __Usual(v); }
        public static implicit operator __Usual(Codeblock v) { return new __Usual(v); }
        public static implicit operator __Usual(Vulcan.VO.VObject v) { return new __Usual(v); }
        public static implicit operator __Usual(System.Windows.Forms.Control v) { return new __Usual(v); }
        public static implicit operator __Usual(Exception v) { return new __Usual(v); }
        public static implicit operator __Usual(Type v) { return new __Usual(v); }

        // conversions out of USUAL
        public static explicit operator int(__Usual u) { return checked((int)u.AsLong()); }
        public static explicit operator uint(__Usual u) { return unchecked((uint)u.AsLong()); }
        public static explicit operator long(__Usual u) { return u.AsLong(); }
        public static explicit operator ulong(__Usual u) { return unchecked((ulong)u.AsLong()); }
        public static explicit operator short(__Usual u) { return checked((short)u.AsLong()); }
        public static explicit operator ushort(__Usual u) { return unchecked((ushort)u.AsLong()); }
        public static explicit operator byte(__Usual u) { return unchecked((byte)u.AsLong()); }
        public static explicit operator double(__Usual u) { return u.AsDouble(); }
        public static explicit operator float(__Usual u) { return (float)u.AsDouble(); }
        public static explicit operator decimal(__Usual u)
        {
            if (u._value is decimal) return (decimal)u._value;
            return (decimal)u.AsDouble();
        }
        public static explicit operator __VOFloat(__Usual u)
        {
            if (u._value is __VOFloat) return (__VOFloat)u._value;
            return new __VOFloat(u.AsDouble(), 0, -1);
        }
        public static explicit operator string(__Usual u)
        {
            object v = u._value;
            if (v == null) return null;
            if (v is string) return (string)v;
            if (v is __Symbol) return ((__Symbol)v).ToString();
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
        public static explicit operator bool(__Usual u)
        {
            object v = u._value;
            if (v == null) return false;
            if (v is bool) return (bool)v;
            if (u.IsNumeric) return u.AsDouble() != 0;
            throw new InvalidCastException("USUAL of type " + u.UsualType + " is not LOGIC");
        }
        public static explicit operator DateTime(__Usual u)
        {
            object v = u._value;
            if (v == null) return DateTime.MinValue;
            if (v is DateTime) return (DateTime)v;
            if (v is __VODate) return (DateTime)(__VODate)v;
            throw new InvalidCastException("USUAL of type " + u.UsualType + " is not DATE");
        }
        public static explicit operator __VODate(__Usual u)
        {
            object v = u._value;
            if (v == null) return default(__VODate);
            if (v is __VODate) return (__VODate)v;
            if (v is DateTime) return new __VODate((DateTime)v);
            throw new InvalidCastException("USUAL of type " + u.UsualType + " is not DATE");
        }
        public static explicit operator __Array(__Usual u)
        {
            if (u._value == null) return null;
            if (u._value is __Array) return (__Array)u._value;
            throw new InvalidCastException("USUAL of type " + u.UsualType + " is not ARRAY");
        }
        public static explicit operator __Symbol(__Usual u)
        {
            if (u._value == null) return default(__Symbol);
            if (u._value is __Symbol) return (__Symbol)u._value;
            if (u._value is string) return new __Symbol((string)u._value);
            throw new InvalidCastException("USUAL of type " + u.UsualType + " is not SYMBOL");
        }
        public static explicit operator Codeblock(__Usual u) { return (Codeblock)u._value; }
        public static explicit operator __Psz(__Usual u)
        {
            if (u._value is __Psz) return (__Psz)u._value;
            if (u._value is string) return new __Psz((string)u._value);
            return new __Psz(u._value == null ? IntPtr.Zero : (IntPtr)u.AsLong());
        }
        public static explicit operator IntPtr(__Usual u)
        {
            if (u._value == null) return IntPtr.Zero;
            if (u._value is IntPtr) return (IntPtr)u._value;
            if (u._value is __Psz) return ((__Psz)u._value).Address;
            return new IntPtr(u.AsLong());
        }
        public static unsafe explicit operator void*(__Usual u) { return ((IntPtr)u).ToPointer(); }
        public static explicit operator Vulcan.VO.VObject(__Usual u) { return (Vulcan.VO.VObject)u._value; }

        // logic operators
        public static bool operator true(__Usual u) { return (bool)u; }
        public static bool operator false(__Usual u) { return !(bool)u; }
        public static __Usual operator !(__Usual u) { return !(bool)u; }
        public static __Usual operator &(__Usual a, __Usual b) { return (bool)a && (bool)b; }
        public static __Usual operator |(__Usual a, __Usual b) { return (bool)a || (bool)b; }

        // comparison: == is exact, __InexactEquals follows SetExact() for strings (VO "=")
        public static bool operator ==(__Usual a, __Usual b) { return ExactEquals(a, b); }
        public static bool operator !=(__Usual a, __Usual b) { return !ExactEquals(a, b); }

        internal static bool ExactEquals(__Usual a, __Usual b)
        {
            object x = a._value, y = b._value;
            if (x == null || y == null) return x == null && y == null;
            if (a.IsNumeric && b.IsNumeric) return a.AsDouble() == b.AsDouble();
            if (x is string && y is string) return string.Equals((string)x, (string)y, StringComparison.Ordinal);
            if ((x is __Symbol || y is __Symbol) && (x is __Symbol || x is string) && (y is __Symbol || y is string))
                return string.Equals(x.ToString(), y.ToString(), StringComparison.OrdinalIgnoreCase);
            if (a.UsualType == DATE && b.UsualType == DATE) return ((__VODate)a).Equals((__VODate)b);
            return x.Equals(y);
        }

        public static bool __InexactEquals(__Usual a, __Usual b)
        {
            if (a._value is string && b._value is string)
                return VulcanRTFuncs.Functions.__StringEquals((string)a._value, (string)b._value);
            return ExactEquals(a, b);
        }
        public static bool __InexactNotEquals(__Usual a, __Usual b)
        {
            if (a._value is string && b._value is string)
                return VulcanRTFuncs.Functions.__StringNotEquals((string)a._value, (string)b._value);
            return !ExactEquals(a, b);
        }

        public int CompareTo(object obj) { return Compare(this, new __Usual(obj)); }

        internal static int Compare(__Usual a, __Usual b)
        {
            object x = a._value, y = b._value;
            if (x == null || y == null) return (x == null ? 0 : 1) - (y == null ? 0 : 1);
            if (a.IsNumeric && b.IsNumeric) return a.AsDouble().CompareTo(b.AsDouble());
            // In this stub, strings and symbols are always ordered by ordinal character codes,
            // whatever the collation setting. The Vulcan runtime orders USUAL strings by its
            // collation setting, so a sort that follows the stub's order can differ from the real
            // runtime's.
            if ((x is string || x is __Symbol) && (y is string || y is __Symbol)) return string.CompareOrdinal(x.ToString(), y.ToString());
            if (x is bool && y is bool) return ((bool)x).CompareTo((bool)y);
            if (a.UsualType == DATE && b.UsualType == DATE) return ((DateTime)a).CompareTo((DateTime)b);
            if (x is IComparable && x.GetType() == y.GetType()) return ((IComparable)x).CompareTo(y);
            throw new ArgumentException("USUAL values of types " + a.UsualType + " and " + b.UsualType + " cannot be compared");
        }
        public static bool operator <(__Usual a, __Usual b) { return Compare(a, b) < 0; }
        public static bool operator >(__Usual a, __Usual b) { return Compare(a, b) > 0; }
        public static bool operator <=(__Usual a, __Usual b) { return Compare(a, b) <= 0; }
        public static bool operator >=(__Usual a, __Usual b) { return Compare(a, b) >= 0; }

        // arithmetic: LONG op LONG stays LONG where the result is whole, else FLOAT
        private static __Usual Number(double d, bool bothLong)
        {
            if (bothLong && d == Math.Floor(d) && d >= int.MinValue && d <= int.MaxValue) return (int)d;
            return d;
        }
        private bool IsLong { get { return UsualType == LONG; } }

        public static __Usual operator +(__Usual a, __Usual b)
        {
            if (a._value is string || b._value is string)
                return VulcanRTFuncs.Functions.AsString(a) + VulcanRTFuncs.Functions.AsString(b);
            if (a.UsualType == DATE && b.IsNumeric) return new __VODate(((DateTime)a).AddDays(b.AsDouble()));
            if (b.UsualType == DATE && a.IsNumeric) return new __VODate(((DateTime)b).AddDays(a.AsDouble()));
            return Number(a.AsDouble() + b.AsDouble(), a.IsLong && b.IsLong);
        }
        public static __Usual operator -(__Usual a, __Usual b)
        {
            // VO string minus: trailing blanks of the left string move to the end of the result
            if (a._value is string && b._value is string)
            {
                string l = (string)a._value;
                string t = l.TrimEnd(' ');
                return t + (string)b._value + new string(' ', l.Length - t.Length);
            }
            if (a.UsualType == DATE && b.UsualType == DATE) return (int)((DateTime)a - (DateTime)b).TotalDays;
            if (a.UsualType == DATE && b.IsNumeric) return new __VODate(((DateTime)a).AddDays(-b.AsDouble()));
            return Number(a.AsDouble() - b.AsDouble(), a.IsLong && b.IsLong);
        }
        public static __Usual operator *(__Usual a, __Usual b) { return Number(a.AsDouble() * b.AsDouble(), a.IsLong && b.IsLong); }
        public static __Usual operator /(__Usual a, __Usual b) { return Number(a.AsDouble() / b.AsDouble(), a.IsLong && b.IsLong); }
        public static __Usual operator %(__Usual a, __Usual b) { return Number(a.AsDouble() % b.AsDouble(), a.IsLong && b.IsLong); }
        public static __Usual operator -(__Usual a) { return Number(-a.AsDouble(), a.IsLong); }
        public static __Usual operator ++(__Usual a) { return a + 1; }
        public static __Usual operator --(__Usual a) { return a - 1; }

        public override bool Equals(object obj) { return ExactEquals(this, new __Usual(obj)); }
        public override int GetHashCode() { return _value == null ? 0 : _value.GetHashCode(); }
        public override string ToString() { return VulcanRTFuncs.Functions.AsString(this); }

        // IConvertible, so that System.Convert takes a USUAL handed in as object as the runtime's USUAL does.
        TypeCode IConvertible.GetTypeCode() { return TypeCode.Object; }
        bool IConvertible.ToBoolean(IFormatProvider p) { return (bool)this; }
        char IConvertible.ToChar(IFormatProvider p) { return Convert.ToChar(_value, p); }
        sbyte IConvertible.ToSByte(IFormatProvider p) { return checked((sbyte)AsLong()); }
        byte IConvertible.ToByte(IFormatProvider p) { return (byte)this; }
        short IConvertible.ToInt16(IFormatProvider p) { return (short)this; }
        ushort IConvertible.ToUInt16(IFormatProvider p) { return (ushort)this; }
        int IConvertible.ToInt32(IFormatProvider p) { return (int)this; }
        uint IConvertible.ToUInt32(IFormatProvider p) { return (uint)this; }
        long IConvertible.ToInt64(IFormatProvider p) { return (long)this; }
        ulong IConvertible.ToUInt64(IFormatProvider p) { return (ulong)this; }
        float IConvertible.ToSingle(IFormatProvider p) { return (float)this; }
        double IConvertible.ToDouble(IFormatProvider p) { return (double)this; }
        decimal IConvertible.ToDecimal(IFormatProvider p) { return (decimal)this; }
        DateTime IConvertible.ToDateTime(IFormatProvider p) { return (DateTime)this; }
        string IConvertible.ToString(IFormatProvider p) { return (string)this; }
        object IConvertible.ToType(Type t, IFormatProvider p) { return _value == null ? null : Convert.ChangeType(_value, t, p); }
    }
}
