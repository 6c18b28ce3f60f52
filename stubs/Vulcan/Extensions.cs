// Stand-in for the Vulcan.NET runtime (outside library no registry serves): the runtime
// functions in the method form the C# files of the project call them in (x.Empty(), a.ALen(),
// a.AAdd(u), "name".String2Symbol(), o.Send(#Method, args)), with the same rules as the
// functions of VulcanRTFuncs.Functions.
using RT = VulcanRTFuncs.Functions;

namespace Vulcan
{
    public static class VulcanExtensions
    {
        /// <summary>Empty(): NIL, null, blank string, 0, false, empty date, {}.</summary>
        public static bool Empty(this object o) { return RT.Empty(new __Usual(o)); }
        public static bool Empty(this __Usual u) { return RT.Empty(u); }
        /// <summary>ALen(): number of elements; 0 for NIL.</summary>
        public static uint ALen(this __Array a) { return RT.ALen(a); }
        public static uint ALen(this object o) { return RT.ALen(new __Usual(o)); }
        public static __Usual AAdd(this __Array a, __Usual u) { return RT.AAdd(a, u); }
        public static __Usual AAdd(this __Array a, object o) { return RT.AAdd(a, new __Usual(o)); }
        /// <summary>Position (from 1) of the first element exactly equal to the value; 0 when none.</summary>
        public static uint AScanExact(this __Array a, __Usual u) { return RT.AScanExact(a, u); }
        public static uint AScanExact(this __Array a, object o) { return RT.AScanExact(a, new __Usual(o)); }
        public static __Symbol String2Symbol(this string c) { return RT.String2Symbol(c); }
        public static __Symbol ClassName(this object o) { return RT.ClassName(o); }
        /// <summary>Late-bound call of the object's method named by the symbol.</summary>
        public static __Usual Send(this __Usual oObject, __Symbol symMethod, params object[] args)
        {
            __Usual[] a = new __Usual[args == null ? 0 : args.Length];
            for (int i = 0; i < a.Length; i++) a[i] = new __Usual(args[i]);
            return RT.__InternalSend(oObject, symMethod.ToString(), a);
        }
    }
}
