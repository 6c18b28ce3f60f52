/*
 * Used for elements whose Galtenix definition is a dynamic attribute definition. Setting that
 * definition also writes its flag, group, group element and field numbers into extra text columns
 * of the element.
 */
using System.Windows;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class AttributeConfigurationDynElement : AttributeConfigurationElement
    {
        public override DbAttributeDefinition GaltenixAttributeDefinition
        {
            get { return base.GaltenixAttributeDefinition; }
            set
            {
                base.GaltenixAttributeDefinition = value;

                // The value must be a DbDynamicAttributeDefinition; any other type throws
                // InvalidCastException after the base setter has already stored it.
                var dynGaltenixDefinition = (DbDynamicAttributeDefinition) value;

                // New column definitions are created on every assignment, and CreateAttribute
                // binds each to this element before its value is set.
                var definitionFlagNo = new DbValueAttributeDefinition("FlagNo", "conf", "flag_no", attrType: new AttributeType(AttributeUnitType.Text));
                definitionFlagNo.CreateAttribute(this).Value = dynGaltenixDefinition.FlagNo;

                var definitionGroupNo = new DbValueAttributeDefinition("GroupNo", "conf", "group_no", attrType: new AttributeType(AttributeUnitType.Text));
                definitionGroupNo.CreateAttribute(this).Value = dynGaltenixDefinition.GroupNo;

                var definitionGroupElementNo = new DbValueAttributeDefinition("GroupElementNo", "conf", "group_element_no", attrType: new AttributeType(AttributeUnitType.Text));
                definitionGroupElementNo.CreateAttribute(this).Value = dynGaltenixDefinition.GroupElementNo;

                var definitionFieldNo = new DbValueAttributeDefinition("FieldNo", "conf", "field_no", attrType: new AttributeType(AttributeUnitType.Text));
                definitionFieldNo.CreateAttribute(this).Value = dynGaltenixDefinition.FieldNo;
            }
        }
    }
}
