using System;
using System.IO;
using Microsoft.Win32;
using SD = System.Drawing;

namespace Library
{
    /// <summary>
    /// File type helpers of the library (what the Windows shell tells about a file: type name,
    /// executable kind, icon), read from the file itself and the registered file types.
    /// </summary>
    public sealed partial class Functions
    {
        /// <summary>
        /// The registered ProgID of an extension ("txt" or ".txt"), or null.
        /// </summary>
        private static string _ProgIdOf(string cExt)
        {
            try
            {
                using (RegistryKey oKey = Registry.ClassesRoot.OpenSubKey("." + cExt.TrimStart('.')))
                    return oKey == null ? null : oKey.GetValue("") as string;
            }
            catch (Exception e) when (e is System.Security.SecurityException || e is UnauthorizedAccessException || e is IOException)
            {
                return null;
            }
        }

        private static string _ClassValue(string cProgId, string cSubKey)
        {
            if (string.IsNullOrEmpty(cProgId))
                return null;
            try
            {
                using (RegistryKey oKey = Registry.ClassesRoot.OpenSubKey(cProgId + cSubKey))
                    return oKey == null ? null : oKey.GetValue("") as string;
            }
            catch (Exception e) when (e is System.Security.SecurityException || e is UnauthorizedAccessException || e is IOException)
            {
                return null;
            }
        }

        /// <summary>
        /// The type name the shell shows for a file name, e.g. "Text Document"; an unregistered
        /// extension gives "PDF File" (extension upper case + " File"), no extension "File".
        /// </summary>
        public static string GetFileType(string cFileName)
        {
            string cExt = Path.GetExtension(cFileName ?? "").TrimStart('.');
            if (cExt.Length == 0)
                return "File";
            string cName = _ClassValue(_ProgIdOf(cExt), "");
            return string.IsNullOrEmpty(cName) ? cExt.ToUpperInvariant() + " File" : cName;
        }

        /// <summary>
        /// Non-zero when the file is a program, as SHGetFileInfo(SHGFI_EXETYPE) answers: 0x5A4D
        /// ("MZ") for MS-DOS programs and .com/.bat/.cmd files, 0x4550 ("PE") for console programs,
        /// 0x4550 with the subsystem version in the high word for Windows programs; 0 otherwise.
        /// A .exe that cannot be read counts as an MS-DOS program.
        /// </summary>
        public static uint GetFileExecutableType(string cFileName)
        {
            string cExt = Path.GetExtension(cFileName ?? "").ToLowerInvariant();
            if (cExt == ".com" || cExt == ".bat" || cExt == ".cmd")
                return 0x5A4D;
            if (cExt != ".exe")
                return 0;
            try
            {
                using (BinaryReader oReader = new BinaryReader(File.OpenRead(cFileName)))
                {
                    if (oReader.BaseStream.Length < 0x40 || oReader.ReadUInt16() != 0x5A4D)
                        return 0;
                    oReader.BaseStream.Position = 0x3C;
                    long nPe = oReader.ReadUInt32();
                    if (nPe + 0x60 > oReader.BaseStream.Length)
                        return 0x5A4D;
                    oReader.BaseStream.Position = nPe;
                    if (oReader.ReadUInt32() != 0x4550)
                        return 0x5A4D;
                    // optional header: subsystem version at +48, subsystem at +68
                    oReader.BaseStream.Position = nPe + 24 + 48;
                    uint nMajor = oReader.ReadUInt16();
                    uint nMinor = oReader.ReadUInt16();
                    oReader.BaseStream.Position = nPe + 24 + 68;
                    uint nSubsystem = oReader.ReadUInt16();
                    if (nSubsystem == 3)
                        return 0x4550;
                    return 0x4550 | ((nMajor << 8 | nMinor) << 16);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return 0x5A4D;
            }
        }

        /// <summary>
        /// The icon registered for a file pattern like "*.pdf" (large 32x32 or small 16x16): the
        /// file named by the type's DefaultIcon, else the plain document icon.
        /// </summary>
        public static Vulcan.VO.Icon GetAssociatedIcon(string cPattern, bool lLarge)
        {
            int nSize = lLarge ? 32 : 16;
            SD.Icon oIcon = null;
            string cIconFile = _ClassValue(_ProgIdOf(Path.GetExtension(cPattern ?? "")), "\\DefaultIcon");
            if (!string.IsNullOrEmpty(cIconFile))
            {
                cIconFile = cIconFile.Split(',')[0].Trim('"', ' ');
                if (File.Exists(cIconFile))
                {
                    try { oIcon = SD.Icon.ExtractAssociatedIcon(cIconFile); }
                    catch (Exception e) when (e is ArgumentException || e is IOException) { oIcon = null; }
                }
            }
            if (oIcon == null)
                oIcon = SD.SystemIcons.WinLogo;
            return new Vulcan.VO.Icon(new Vulcan.__Usual(new SD.Icon(oIcon, nSize, nSize)));
        }
    }
}
