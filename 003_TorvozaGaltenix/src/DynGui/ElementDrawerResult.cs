/*
 * Collects the output of drawing one group element: its label, the panel holding its fields, and
 * one result per field. Callers flatten the field elements through the two list properties.
 * MarkField and RemoveMarks show or clear red asterisks beside chosen fields inside FieldsPanel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.DynGui.GuiElements;

namespace Torvoza.Galtenix.DynGui
{
    public class ElementDrawerResult
    {
        public FrameworkElement LabelElement { get; internal set; }
        public Panel FieldsPanel { get; internal set; }
        public GroupElementCache Cache { get; internal set; }

        public List<FieldDrawerResult> FieldDrawerResults { get; private set; }

        public ElementDrawerResult(GroupElementCache cache)
        {
            FieldDrawerResults = new List<FieldDrawerResult>();
            Cache = cache;
        }

        public List<GuiElement> GuiElements
        {
            get
            {
                var result = new List<GuiElement>();

                FieldDrawerResults.ForEach(drawerResult => result.AddRange(drawerResult.GuiElements));
                return result;
            }
        } 
        public List<GuiElement> DataElements
        {
            get
            {
                var result = new List<GuiElement>();

                FieldDrawerResults.ForEach(drawerResult => result.Add(drawerResult.DataElement));
                return result;
            }
        }

        /// <summary>
        /// Finds the result whose cache is the given field and inserts a red asterisk one slot
        /// before that field's control in FieldsPanel. For example, a control at index 3 puts the
        /// mark at 2; index 0, or a control not directly in the panel (IndexOf gives -1), puts it
        /// at 0. Unknown fields are ignored.
        /// </summary>
        public void MarkField(FieldCache fieldCache)
        {
            //find field
            var fieldResult = FieldDrawerResults.FirstOrDefault(f => f.Cache == fieldCache);
            if (fieldResult == null)
                return;

            //get data element
            var dataElement = fieldResult.DataElement.Control;

            //find index of data element
            var dataElementIndex = FieldsPanel.Children.IndexOf(dataElement);

            //create 'red mark'
            var markElement = new TextBlock { Text = "*", Foreground = Brushes.Red };

            //insert field mark
            FieldsPanel.Children.Insert(System.Math.Max(dataElementIndex - 1, 0), markElement);

            //save mark as part of field marker result
            fieldResult.MarkElements.Add(markElement);
        }

        /// <summary>
        /// Takes every asterisk added by MarkField back out of FieldsPanel.
        /// </summary>
        public void RemoveMarks()
        {
            foreach (var f in FieldDrawerResults)
            {
                foreach (var textBlock in f.MarkElements)
                {
                    FieldsPanel.Children.Remove(textBlock);
                }
            }
        }
    }
}
