using System;

namespace Torvoza.Galtenix.Classes.Item
{
    /// <summary>
    /// Text is zero, so a default-initialized value reads as Text.
    /// </summary>
    public enum AttributeStorageType { Text = 0, Int, Decimal, Boolean, Array };
    public enum AttributeUnitType { Text = 0, ID, ForeignKeyID, Area, Length, Integer, Numeric, Logic, Date, DateTime, Hidden,
        /// <summary>Names of Text and Logic used by the TIDA import.</summary>
        String = Text, Boolean = Logic }
}
