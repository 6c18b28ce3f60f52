namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Marks entity classes that may stand in an IFC SELECT type.</summary>
    public interface ISelectClass
    {
    }

    /// <summary>Marks value types that may stand in an IFC SELECT type.</summary>
    public interface ISelectValueType
    {
    }

    /// <summary>Marks measure values that stand in both value and measure SELECT types.</summary>
    public interface ISelectBoth
    {
    }
}
