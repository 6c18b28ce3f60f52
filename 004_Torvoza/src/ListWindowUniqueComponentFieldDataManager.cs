/*
 * Manages list field data for unique components, which the component manager uses for unique
 * values and for overrides of modified standard components.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using static VulcanRTFuncs.Functions;
using Vulcan;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class
    ListWindowUniqueComponentFieldDataManager : ListWindowFieldDataManager
{

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
    public ListWindowUniqueComponentFieldDataManager(params __Usual[] a) : base(a)
    {
    }

    /// <summary>
    /// Builds the component from the row's component_id column, the same way the component manager
    /// does.
    /// </summary>
    public override DynamicFieldData Create(SQLQuery oIn)
    {
        return (DynamicFieldData)new TdbComponentFieldData(oIn, oProject,
            (DBItem)new TdbComponent(((int)oIn.FieldGetByName("component_id")), this.oProject));
    } // Create
} /* End of Class Definition */
