// Stand-in for the FabRegistry VO library (outside library no registry serves): reads and writes
// values under one registry key through Microsoft.Win32.Registry (under Mono its file store).
// Sections are sub keys of that key; "" is the key itself.
using System;
using System.Linq;
using Microsoft.Win32;
using Vulcan;

public unsafe class FabRegistry
{
    public static void* HK_USER { get { return (void*)0x80000001u; } }
    public static void* HK_LOCAL_MACHINE { get { return (void*)0x80000002u; } }

    private readonly RegistryKey oRoot;
    private readonly string cKey;

    public FabRegistry(string cKey) : this(cKey, (void*)0x80000001u) { }

    public FabRegistry(string cKey, void* hRoot)
    {
        long n = (long)(ulong)new UIntPtr(hRoot).ToUInt64();
        oRoot = (n & 0xFFFFFFFF) == 0x80000002 ? Registry.LocalMachine : Registry.CurrentUser;
        this.cKey = Normalize(cKey);
    }

    private static string Normalize(string c)
    {
        string[] parts = (c ?? "").Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
        return string.Join("\\", parts);
    }

    private string Path(string cSection)
    {
        string s = Normalize(cSection);
        return s.Length == 0 ? cKey : (cKey.Length == 0 ? s : cKey + "\\" + s);
    }

    private object Read(string cSection, string cName)
    {
        using (RegistryKey k = oRoot.OpenSubKey(Path(cSection)))
            return k == null ? null : k.GetValue(cName);
    }

    private void Write(string cSection, string cName, object oValue, RegistryValueKind kind)
    {
        using (RegistryKey k = oRoot.CreateSubKey(Path(cSection)))
            k.SetValue(cName, oValue, kind);
    }

    public int GetInt(string cSection, string cName, int nDefault)
    {
        object o = Read(cSection, cName);
        if (o is int) return (int)o;
        int n;
        return o != null && int.TryParse(o.ToString(), out n) ? n : nDefault;
    }

    public int GetInt(string cSection, string cName) { return GetInt(cSection, cName, 0); }

    public bool WriteInt(string cSection, string cName, int nValue)
    {
        Write(cSection, cName, nValue, RegistryValueKind.DWord);
        return true;
    }

    public string GetString(string cSection, string cName, string cDefault)
    {
        object o = Read(cSection, cName);
        return o == null ? cDefault : o.ToString();
    }

    public string GetString(string cSection, string cName) { return GetString(cSection, cName, ""); }

    /// <summary>Writes the value as text (NIL as "").</summary>
    public bool WriteString(string cSection, string cName, __Usual uValue)
    {
        string c = uValue.IsNil ? "" : (uValue.UsualType == __Usual.STRING ? (string)uValue : VulcanRTFuncs.Functions.AsString(uValue));
        Write(cSection, cName, c, RegistryValueKind.String);
        return true;
    }

    /// <summary>A multi-string value as an array of strings; aDefault when it is missing.</summary>
    public __Array GetStringArray(string cSection, string cName, __Array aDefault)
    {
        object o = Read(cSection, cName);
        string[] a = o as string[];
        if (a == null && o is string) a = new[] { (string)o };
        return a == null ? (aDefault ?? new __Array()) : new __Array(a.Select(s => (__Usual)s).ToArray());
    }

    public bool WriteStringArray(string cSection, string cName, __Array aValues)
    {
        string[] a = aValues == null ? new string[0] : aValues.Select(u => (string)u ?? "").ToArray();
        Write(cSection, cName, a, RegistryValueKind.MultiString);
        return true;
    }

    /// <summary>True when the section holds a value of that name.</summary>
    public bool EntryExist(string cSection, string cName) { return Read(cSection, cName) != null; }

    /// <summary>
    /// All values of the section as an array of {name, value, type}, type as the Win32 REG_ number
    /// (1 text, 3 binary, 4 number, 7 text list as an array of strings); an empty array when the
    /// section is missing.
    /// </summary>
    public __Array GetSection(string cSection)
    {
        __Array aResult = new __Array();
        using (RegistryKey k = oRoot.OpenSubKey(Path(cSection)))
        {
            if (k == null) return aResult;
            foreach (string cName in k.GetValueNames())
            {
                object o = k.GetValue(cName);
                RegistryValueKind kind = k.GetValueKind(cName);
                __Usual uValue = o is string[] ? (__Usual)new __Array(((string[])o).Select(c => (__Usual)c).ToArray()) : new __Usual(o);
                int nType = kind == RegistryValueKind.DWord ? 4 : kind == RegistryValueKind.MultiString ? 7 : kind == RegistryValueKind.Binary ? 3 : kind == RegistryValueKind.QWord ? 11 : kind == RegistryValueKind.ExpandString ? 2 : 1;
                aResult.Add(new __Array(new __Usual[] { cName, uValue, nType }));
            }
        }
        return aResult;
    }

    public bool KeyExist(string cSection)
    {
        using (RegistryKey k = oRoot.OpenSubKey(Path(cSection)))
            return k != null;
    }

    /// <summary>Deletes the section with its sub keys; "" deletes the whole key.</summary>
    public bool DeleteSection(string cSection)
    {
        string p = Path(cSection);
        if (!KeyExist(cSection)) return false;
        oRoot.DeleteSubKeyTree(p, false);
        return true;
    }

    public bool DeleteValue(string cSection, string cName)
    {
        using (RegistryKey k = oRoot.OpenSubKey(Path(cSection), true))
        {
            if (k == null || k.GetValue(cName) == null) return false;
            k.DeleteValue(cName, false);
            return true;
        }
    }
}
