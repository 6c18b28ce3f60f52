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

        /// <summary>
        /// Total size in bytes of the files in the folder and its subfolders.
        /// </summary>
        public static long GetDirectorySize(string cPath)
        {
            long nSize = 0;
            foreach (string cFile in Directory.GetFiles(cPath, "*", SearchOption.AllDirectories))
                nSize += new FileInfo(cFile).Length;
            return nSize;
        }

        /// <summary>
        /// A byte count as Explorer shows it: "532 bytes", else three significant digits (cut, not
        /// rounded) in KB, MB, GB or TB, e.g. 1536 gives "1.50 KB".
        /// </summary>
        public static string FormatByteSize(long nBytes)
        {
            if (nBytes < 1024)
                return nBytes.ToString(System.Globalization.CultureInfo.CurrentCulture) + " bytes";
            string[] aUnits = { "KB", "MB", "GB", "TB", "PB" };
            double nValue = nBytes / 1024.0;
            int nUnit = 0;
            while (nValue >= 1000 && nUnit < aUnits.Length - 1)
            {
                nValue /= 1024.0;
                nUnit++;
            }
            int nDecimals = nValue < 10 ? 2 : nValue < 100 ? 1 : 0;
            double nFactor = Math.Pow(10, nDecimals);
            nValue = Math.Floor(nValue * nFactor) / nFactor;
            return nValue.ToString("F" + nDecimals, System.Globalization.CultureInfo.CurrentCulture) + " " + aUnits[nUnit];
        }

        /// <summary>
        /// The name with every character Windows refuses in a file name (control characters and
        /// &lt; &gt; : " / \ | ? *) replaced by '_'.
        /// </summary>
        public static string GetValidFileName(string cName)
        {
            StringBuilder oSb = new StringBuilder(cName ?? "");
            for (int i = 0; i < oSb.Length; i++)
                if (oSb[i] < ' ' || "<>:\"/\\|?*".IndexOf(oSb[i]) >= 0)
                    oSb[i] = '_';
            return oSb.ToString();
        }

        /// <summary>
        /// The program's own folder in the temp folder (downloaded files go there; it is deleted
        /// when the program closes). It is created when missing.
        /// </summary>
        public static string GetdRofusTempPath()
        {
            string cPath = Path.Combine(Path.GetTempPath(), "galteNix");
            Directory.CreateDirectory(cPath);
            return cPath;
        }

        /// <summary>
        /// Deletes the folder with all it holds, read-only files included; a missing folder is no error.
        /// </summary>
        public static void ForceDeleteDirectory(string cPath)
        {
            if (!Directory.Exists(cPath))
                return;
            foreach (string cFile in Directory.GetFiles(cPath, "*", SearchOption.AllDirectories))
                File.SetAttributes(cFile, FileAttributes.Normal);
            Directory.Delete(cPath, true);
        }

        /// <summary>
        /// A string array as one text in braces: {"a","b"}, each element quoted, quotes doubled.
        /// StringToStringArray reads it back.
        /// </summary>
        public static string StringArrayToString(string[] aStrings)
        {
            StringBuilder oSb = new StringBuilder("{");
            for (int i = 0; i < (aStrings == null ? 0 : aStrings.Length); i++)
            {
                if (i > 0)
                    oSb.Append(',');
                oSb.Append('"').Append((aStrings[i] ?? "").Replace("\"", "\"\"")).Append('"');
            }
            return oSb.Append('}').ToString();
        }

        /// <summary>
        /// Reads the text StringArrayToString writes; an unquoted element is taken trimmed.
        /// </summary>
        public static string[] StringToStringArray(string cText)
        {
            List<string> aList = new List<string>();
            string c = (cText ?? "").Trim();
            if (c.StartsWith("{") && c.EndsWith("}"))
                c = c.Substring(1, c.Length - 2);
            if (c.Trim().Length == 0)
                return aList.ToArray();
            int i = 0;
            while (true)
            {
                while (i < c.Length && c[i] == ' ')
                    i++;
                StringBuilder oItem = new StringBuilder();
                if (i < c.Length && c[i] == '"')
                {
                    for (i++; i < c.Length; i++)
                    {
                        if (c[i] == '"' && i + 1 < c.Length && c[i + 1] == '"') { oItem.Append('"'); i++; }
                        else if (c[i] == '"') { i++; break; }
                        else oItem.Append(c[i]);
                    }
                    while (i < c.Length && c[i] != ',')
                        i++;
                }
                else
                {
                    int nEnd = c.IndexOf(',', i);
                    if (nEnd < 0) nEnd = c.Length;
                    oItem.Append(c.Substring(i, nEnd - i).Trim());
                    i = nEnd;
                }
                aList.Add(oItem.ToString());
                if (i >= c.Length)
                    break;
                i++;
            }
            return aList.ToArray();
        }
    }
}
