/*
 * Manages list field data for standard components; the only thing it overrides is how field data
 * is created from a query row.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using static VulcanRTFuncs.Functions;
using Vulcan;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class
    ListWindowStandardComponentFieldDataManager : ListWindowFieldDataManager
{

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
    public ListWindowStandardComponentFieldDataManager(params __Usual[] a) : base(a)
    {
    }

    /// <summary>
    /// Loads the standard component named by the row's standard_component_id column and pairs it
    /// with the row's field data.
    /// </summary>
    public override DynamicFieldData Create(SQLQuery oIn)
    {
        return (DynamicFieldData)new TdbStandardComponentFieldData(oIn, oProject,
            (DBItem)new TdbStandardComponent(((int)oIn.FieldGetByName("standard_component_id")), this.oProject));
    } // Create

} /* End of Class Definition */
