/*
 * Manages list field data for systems; the only thing it overrides is how field data is created
 * from a query row.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using static VulcanRTFuncs.Functions;
using Vulcan;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class
    ListWindowSystemFieldDataManager : ListWindowFieldDataManager
{

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
    public ListWindowSystemFieldDataManager(params __Usual[] a) : base(a)
    {
    }

    /// <summary>
    /// Builds the system from the row's system_id column, with an empty string as its second
    /// argument and the project as its third.
    /// </summary>
    public override DynamicFieldData Create(SQLQuery oIn)
    {
        return (DynamicFieldData)new TdbSystemFieldData(oIn, this.oProject,
            (DBItem)new TdbSystem(((__Usual)oIn.FieldGetByName("system_id")), (__Usual)"", new __Usual(this.oProject)));
    } // Create

} /* End of Class Definition */
