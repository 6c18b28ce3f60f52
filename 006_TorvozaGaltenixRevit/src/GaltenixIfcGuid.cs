using System;
using System.Globalization;

namespace Torvoza.Galtenix
{
    /// <summary>
    /// IFC global ids of Revit elements. Revit's UniqueId is the 36 character episode GUID, a dash and the
    /// element id as 8 hex digits; the element's GUID is the episode GUID with its last 8 hex digits XOR the
    /// element id, written in the 22 character IFC base-64 form.
    /// </summary>
    public static class IfcGuid
    {
        const string Base64Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

        public static string RevitElementUniqueIdToIfcGuid(string uniqueId)
        {
            if (uniqueId == null || uniqueId.Length != 45 || uniqueId[36] != '-')
                throw new ArgumentException("Not a Revit UniqueId: " + uniqueId, "uniqueId");

            string hex = uniqueId.Substring(0, 36).Replace("-", "");
            uint elementId = uint.Parse(uniqueId.Substring(37, 8), NumberStyles.HexNumber);
            uint last = uint.Parse(hex.Substring(24, 8), NumberStyles.HexNumber) ^ elementId;
            hex = hex.Substring(0, 24) + last.ToString("x8");

            // 128 bits with 4 zero bits in front make 22 digits of 6 bits, most significant first.
            var chars = new char[22];
            int bitPos = -4;
            for (int i = 0; i < 22; i++, bitPos += 6)
            {
                int value = 0;
                for (int b = bitPos; b < bitPos + 6; b++)
                {
                    int bit = b < 0 ? 0 : (Convert.ToInt32(hex[b / 4].ToString(), 16) >> (3 - b % 4)) & 1;
                    value = (value << 1) | bit;
                }
                chars[i] = Base64Chars[value];
            }
            return new string(chars);
        }
    }
}
