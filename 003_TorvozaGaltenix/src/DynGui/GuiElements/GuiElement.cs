using System.Windows;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.DynGui.GuiElements
{
    /// <summary>
    /// One WPF control drawn for a field of the dynamic GUI (its data control or its label).
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public abstract class GuiElement
    {
        protected GuiElement(FieldCache field)
        {
            Field = field;
        }

        public FieldCache Field { get; private set; }

        public FrameworkElement Control { get; protected set; }

        /// <summary>True when the user may resize the control.</summary>
        public abstract bool IsResizable { get; }

        /// <summary>Width of the control when the field gives none.</summary>
        protected abstract double DefaultWith { get; }
    }
}
