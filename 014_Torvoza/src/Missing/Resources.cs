using Vulcan;
using Vulcan.VO;

/// <summary>
/// The client's icon resources (VO resource classes named after their resource id). The image
/// files are not in the sources, so an Icon made of one shows the default icon.
/// </summary>
public class Resource_IDT_IFC : ResourceID
{
    public Resource_IDT_IFC() : base(new __Usual[] { "IDT_IFC" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_IFC o)
    {
        return new __Usual((object)o);
    }
}

/// <summary>The hour glass icon of the progress dialogs (see Resource_IDT_IFC).</summary>
public class Resource_IDT_HOUR_GLASS : ResourceID
{
    public Resource_IDT_HOUR_GLASS() : base(new __Usual[] { "IDT_HOUR_GLASS" })
    {
    }

    public static implicit operator __Usual(Resource_IDT_HOUR_GLASS o)
    {
        return new __Usual((object)o);
    }
}
