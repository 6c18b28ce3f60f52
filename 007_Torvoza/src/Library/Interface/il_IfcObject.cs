namespace Library.Interface
{
    /// <summary>
    /// An object of an IFC model as the client's business objects hold it (a room level keeps the
    /// IFC zone it is linked to). Library does not know the IFC classes, so it names them by this
    /// interface.
    /// </summary>
    public interface il_IfcObject
    {
    }
}
