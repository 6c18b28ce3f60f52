// Stand-in for the Vulcan.NET runtime (part of stubs/Vulcan): array helpers the C# pieces of the
// client call in method form: AEvalA with a lambda instead of a code block, Clone, AsString, AllTrim.
using System;

namespace Vulcan
{
    public static class VulcanArrayExtensions
    {
        /// <summary>Like AEvalA with a code block: each element is replaced by f's result; returns the array.</summary>
        public static __Array AEvalA(this __Array a, Func<__Usual, __Usual> f)
        {
            for (int i = 1; i <= a.Length; i++)
                a[i - 1] = f(a[i - 1]);
            return a;
        }

        /// <summary>A copy of the array (sub arrays copied too, as AClone does).</summary>
        public static __Array Clone(this __Array a)
        {
            return VulcanRTFuncs.Functions.AClone(a);
        }

        /// <summary>AsString(u): the value as text.</summary>
        public static string AsString(this __Usual u)
        {
            return VulcanRTFuncs.Functions.AsString(u);
        }

        /// <summary>AllTrim(c): the text without leading and trailing blanks.</summary>
        public static string AllTrim(this string c)
        {
            return VulcanRTFuncs.Functions.AllTrim(c);
        }
    }
}
