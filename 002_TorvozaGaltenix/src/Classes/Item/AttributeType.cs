/*
 * Pairs a display unit type with the storage type that selects the attribute's value slot. The
 * one-argument constructor derives storage from the unit: text-like units store as Text, Logic as
 * Boolean, measures as Decimal with precision 2, and identifiers as Int. The two-argument
 * constructor takes both as given and leaves the precision at 0.
 */
namespace Torvoza.Galtenix.Classes.Item
{
    public class AttributeType
    {

        public AttributeType(AttributeUnitType formatType)
        {
            UnitType = formatType;

            // Units not listed, such as Hidden, keep the enum's default StorageType.
            switch (UnitType)
            {
                case AttributeUnitType.Text:
                case AttributeUnitType.Date:
                case AttributeUnitType.DateTime:
                    StorageType = AttributeStorageType.Text;
                    break;
                case AttributeUnitType.Logic:
                    StorageType = AttributeStorageType.Boolean;
                    break;
                case AttributeUnitType.Area:
                case AttributeUnitType.Length:
                case AttributeUnitType.Numeric:
                    StorageType = AttributeStorageType.Decimal;
                    //set default precision to 2
                    DecimalPrecision = 2;
                    break;
                case AttributeUnitType.ID:
                case AttributeUnitType.ForeignKeyID:
                case AttributeUnitType.Integer:
                    StorageType = AttributeStorageType.Int;
                    break;
            }
        }
        public AttributeType(AttributeStorageType idAttributeStorageType, AttributeUnitType idType)
        {
            UnitType = idType;

            StorageType = idAttributeStorageType;
        }

        public AttributeStorageType StorageType { get; protected set; }
        /// <summary>
        /// Used by the attribute setter to round decimals; it can be changed after construction,
        /// for example by a dynamic field's GuiChar.
        /// </summary>
        public int DecimalPrecision { get; set; }
        public bool IsInternal
        {
            // Hidden and foreign-key units count as internal.
            get { return UnitType == AttributeUnitType.Hidden || UnitType == AttributeUnitType.ForeignKeyID; }
        }

        public AttributeUnitType UnitType { get; protected set; }
    }
}
