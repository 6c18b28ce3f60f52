namespace Torvoza.Galtenix
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Small helpers shared by the parts: temporary files, MD5 text, typed lists from object arrays.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// A new, not yet existing file name in the temp folder with the given extension.
        /// </summary>
        public static string TempFile(string cExtension)
        {
            string cExt = (cExtension ?? "").TrimStart('.');
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + (cExt.Length > 0 ? "." + cExt : ""));
        }

        /// <summary>
        /// MD5 of the UTF-8 text as 32 lower-case hex digits.
        /// </summary>
        public static string MD5(string cText)
        {
            using (var oMd5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] aHash = oMd5.ComputeHash(Encoding.UTF8.GetBytes(cText ?? ""));
                StringBuilder oSb = new StringBuilder();
                foreach (byte b in aHash)
                    oSb.Append(b.ToString("x2"));
                return oSb.ToString();
            }
        }

        /// <summary>
        /// The elements of aObjects that are T, in order; null gives an empty list.
        /// </summary>
        public static List<T> ObjectArrayToList<T>(object[] aObjects)
        {
            List<T> aList = new List<T>();
            if (aObjects != null)
                foreach (object o in aObjects)
                    if (o is T)
                        aList.Add((T)o);
            return aList;
        }
    }
}
