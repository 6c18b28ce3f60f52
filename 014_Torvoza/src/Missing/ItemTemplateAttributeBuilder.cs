namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Attributes of the item templates (standard_room rows of template_type 'E'): those of the
    /// standard room templates, under the export prefix the exporter sets.
    /// </summary>
    public class ItemTemplateAttributeBuilder : StandardRoomAttributeBuilder
    {
        public ItemTemplateAttributeBuilder(Project oProject) : base(oProject)
        {
        }
    }
}
