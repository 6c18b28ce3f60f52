/*
 * Base for multi-line GUI field elements, which are always resizable and default to a width of
 * 140. SetCommonProperties applies the MultilineField style and sizes the control from the field
 * cache.
 */
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.Classes;
using FontStyle = System.Windows.FontStyle;

namespace Torvoza.Galtenix.DynGui.GuiElements
{
    // ReSharper disable once InconsistentNaming
    public abstract class GuiElementMultiLine : GuiElement
    {
        protected GuiElementMultiLine(FieldCache field) : base(field)
        {
        }

        public override bool IsResizable => true;

        protected override double DefaultWith => 140;

        protected void SetCommonProperties(FieldCache field)
        {
            Control.SetResourceReference(FrameworkElement.StyleProperty, "MultilineField");

            // GuiNum 1 leaves both sizes as NaN so layout decides them. Otherwise height is 25 per
            // Height unit, so Height 4 gives 100.
            if (field.GuiNum == 1)
            {
                Control.Width = double.NaN;

                Control.Height = double.NaN;
            }
            else
            {
                Control.Height = field.Height * 25;

                // A Width of zero or less falls back to automatic width.
                Control.Width = field.Width > 0 ? field.Width : double.NaN;
            }

            Control.MaxWidth = 300;

            Control.MaxWidth = double.PositiveInfinity;
        }
    }
}
