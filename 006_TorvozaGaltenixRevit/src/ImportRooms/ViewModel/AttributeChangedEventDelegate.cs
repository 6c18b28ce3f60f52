/*
 * Handler signature reporting a switch from one attribute definition to another.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
    using Torvoza.Galtenix.Addins.Classes;

    public delegate void AttributeChangedEventDelegate(IExternalAttributeDefinition from, IExternalAttributeDefinition to);   
}
