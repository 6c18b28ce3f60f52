/*
 * Base for selection GUI elements with a default width of 140, resizable only while the field's
 * Width is 0.
 */
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.DynGui.GuiElements
{
    // ReSharper disable once InconsistentNaming
    public abstract class GuiElementSelection : GuiElement
    {
        protected GuiElementSelection(FieldCache field) : base(field)
        {
        }

        public override bool IsResizable => Field.Width == 0;

        protected override double DefaultWith => 140;
    }
    
}
