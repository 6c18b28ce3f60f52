/*
 * Manages list field data for components. It creates component field data from query rows and
 * answers each value request from either the unique or the standard component manager, depending
 * on whether the component is unique, standard or neither.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using static VulcanRTFuncs.Functions;
using Vulcan;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class
    ListWindowComponentFieldDataManager : ListWindowFieldDataManager
{

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject", "oUniqueManager", "oStdManager" })]
    public ListWindowComponentFieldDataManager(params __Usual[] a) : base(a)
    {
        // The second and third constructor arguments supply the two managers; a missing or
        // mistyped argument leaves them null, and Get uses them without checking.
        this.oUniqueManager = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as ListWindowUniqueComponentFieldDataManager : null;
        this.oStdManager = a != null && a.Length > 2 ? __Usual.ToObject(a[2]) as ListWindowStandardComponentFieldDataManager : null;
    }

    protected ListWindowUniqueComponentFieldDataManager oUniqueManager;

    protected ListWindowStandardComponentFieldDataManager oStdManager;

    /// <summary>
    /// Builds the row's component from its component_id column and wraps it with the query row.
    /// </summary>
    public override DynamicFieldData Create(SQLQuery oIn)
    {
        return (DynamicFieldData)new TdbComponentFieldData(oIn, oProject,
            (DBItem)new TdbComponent(((int)oIn.FieldGetByName("component_id")), this.oProject));
    } // Create


    /// <summary>
    /// Non-components get "" and a debug message. Unique components are read from the unique
    /// manager, and standard ones from the standard manager by StandardComponentId. Any other
    /// component uses its own unique value when HasValue finds one, and otherwise falls back to the
    /// value of its standard component.
    /// </summary>
    public override __Usual
        Get(string cFieldId, DBItem oForItem)
    {
        if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oForItem), "TDBCOMPONENT"))
        {
            Library.Functions.DebugOutput((__Usual)"Error: Trying to get data for non component", new __Usual(oForItem));
            return ((__Usual)"");
        }
        var loComp = (TdbComponent)oForItem;
        if (loComp.IsUnique)
        {
            return this.oUniqueManager.Get(cFieldId, oForItem);
        }
        else // if standard or uniquely modified standard item
        if (loComp.IsStandard)
        {
            return this.oStdManager.GetUsingId(cFieldId, loComp.StandardComponentId);
        }
        else
        {
            if (this.oUniqueManager.HasValue(cFieldId, oForItem))
            {
                return this.oUniqueManager.Get(cFieldId, oForItem);
            }
            else
            {
                return this.oStdManager.GetUsingId(cFieldId, loComp.StandardComponentId);
            }
        }
    }

} /* End of Class Definition */
