using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.DynGui.GuiElements;

namespace Torvoza.Galtenix.DynGui
{
    /// <summary>
    /// Draws the fields of one group element side by side into the element's panel: for each field
    /// its label (unless the control shows it itself) and its data control, the last one filling
    /// the rest of the row.
    /// </summary>
    public class FieldsDrawer
    {
        private readonly GroupElementCache cache;

        public FieldsDrawer(GroupElementCache cache)
        {
            this.cache = cache;
        }

        public List<FieldDrawerResult> Draw(DockPanel panel)
        {
            var results = new List<FieldDrawerResult>();
            foreach (var field in cache.FieldsAsArray.Cast<FieldCache>())
            {
                var result = new FieldDrawerResult { Cache = field };
                GuiElement data;
                if (field.Type == "l")
                {
                    data = new GuiElementCheckBox(field);
                }
                else
                {
                    // A field's own label is drawn when the element has more than one field or
                    // no label of its own.
                    if (!string.IsNullOrEmpty(field.Label) && (cache.FieldsAsArray.Length > 1 || string.IsNullOrEmpty(cache.Label)))
                    {
                        var label = new GuiElementLabel(field);
                        result.LableElements.Add(label);
                        DockPanel.SetDock(label.Control, Dock.Left);
                        panel.Children.Add(label.Control);
                    }
                    data = field.Type == "X" || field.Type == "D" ? (GuiElement)new GuiElementMemo(field) : new GuiElementText(field);
                }
                result.DataElement = data;
                DockPanel.SetDock(data.Control, Dock.Left);
                panel.Children.Add(data.Control);
                results.Add(result);
            }
            return results;
        }
    }
}
