namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Autodesk.Revit.DB;

    /// <summary>
    /// Defintion of an equipment viewmodel.
    /// </summary>
    /// <typeparam name="TEquipmentRow"></typeparam>
    public interface IEquipmentViewModel<out TEquipmentRow>
        where TEquipmentRow : class
    {
        /// <summary>
        /// Clones this <see cref="TEquipmentRow"/> over to a new instance.
        /// </summary>
        /// <param name="revitRoom"></param>
        /// <returns></returns>
        TEquipmentRow Clone(SpatialElement revitRoom);
    }
}
