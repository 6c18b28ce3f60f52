/*
 * Holds one field value for a TdbComponent, built from a query row with the project's
 * TidaWindowCache or from a FieldCache. When _CheckItem accepts the item as TDBCOMPONENT,
 * InitializeSettings keys the value by component_id in tdb_data_component. It marks the value
 * derived whenever the component's IsStandard is true, and Revert does nothing.
 */
namespace Torvoza.Galtenix.Classes
{
    using System.Windows.Forms;
    using System.Runtime.InteropServices;

    using VulcanRT;

    using VulcanVOSystemClasses;

    using VulcanVOGUIClasses;

    using VulcanRTFuncs;

    using Vulcan;

    using Library; // Functions
    
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TdbComponentFieldData : DynamicDerivedFieldData
    {
        public TdbComponentFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : 
                base(oQuery, oProject, oItem, oProject.TidaWindowCache)
        {
            return;
        }

        public TdbComponentFieldData(FieldCache oFC, Project oProject, DBItem oItem) : 
                base(oFC, oProject, oItem)
        {
            return;
        }

        public override void InitializeSettings(DBItem oItem)
        {
            if (this._CheckItem(oItem, new __Symbol("TDBCOMPONENT")))
            {
                TdbComponent oTdbComponent = ((TdbComponent)(oItem));
                this.aIdParams = new __Array(new __Usual[] { "component_id" });
                this.aIdValues = new __Array(new __Usual[] { oItem.ID });
                this.cDataTable = "tdb_data_component";
                // A component whose IsStandard is false yields lIsDerived false.
                this.lIsDerived = oTdbComponent.IsStandard;
            }
            return;
        }

        /// <summary>
        /// This override skips the base Revert entirely.
        /// </summary>
        public override void Revert()
        {
            return;
        }
    }
}
