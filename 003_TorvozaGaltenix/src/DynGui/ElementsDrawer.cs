/*
 * Lays out a group's elements as rows of a two-column grid, labels on the left and field panels on
 * the right. It returns one ElementDrawerResult per element, in cache order. Fill elements instead
 * get one cell spanning both columns, with the label stacked above the fields. FieldsDrawer builds
 * the field controls into each element's DockPanel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.DynGui.GuiElements;

namespace Torvoza.Galtenix.DynGui
{
    public class ElementsDrawer : AbstractDynamicElementsDrawer
    {
        private readonly List<GroupElementCache> cacheElements;

        public ElementsDrawer(GroupCache cache) : base(cache)
        {
            Cache = cache;
            // Cast throws InvalidCastException while the list is built if any element is not a
            // GroupElementCache.
            cacheElements = cache.ElementsAsArray.Cast<GroupElementCache>().ToList();
        }

        internal override List<ElementDrawerResult> Draw(Grid groupGrid)
        {
            var drawerResults = new List<ElementDrawerResult>();

            // The shared size group lets label columns line up across grids in one size scope; the
            // second column takes the remaining width.
            groupGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Auto, SharedSizeGroup = "ElementLabelWidth"});
            groupGrid.ColumnDefinitions.Add(new ColumnDefinition());

            for (int elementIndex = 0; elementIndex < cacheElements.Count; elementIndex++)
            {
                var elementCache = cacheElements[elementIndex];
                var elementResult = new ElementDrawerResult(elementCache);

                groupGrid.RowDefinitions.Add(new RowDefinition());

                // A fill element needs a first field of type "X" or "D" that either has GuiLogic
                // set or sits in an element whose label is null or empty; type "D" with label
                // "Size" and GuiLogic false stays a normal two-column row.
                bool isFillElement = false;
                StackPanel labelAndDataElement = null;
                var firstField = elementCache.FieldsAsArray.Cast<FieldCache>().ToList().FirstOrDefault();

                if (firstField != null)
                {
                    if (firstField.Type == "X" || firstField.Type == "D")
                    {
                        if (firstField.GuiLogic || String.IsNullOrEmpty(elementCache.Label))
                        {
                            isFillElement = true;
                        }
                    }
                }

                //draw the element label element
                if (elementCache.Label != String.Empty)
                {
                    var labelElement = new TextBlock
                    {
                        Text = elementCache.Label,
                    };

                    labelElement.SetResourceReference(FrameworkElement.StyleProperty, "ElementLabel");

                    elementResult.LabelElement = labelElement;

                    // The vertical StackPanel puts the label above the data panel instead of in
                    // column 0.
                    if (isFillElement)
                    {
                        labelAndDataElement = new StackPanel();
                        labelAndDataElement.Children.Add(labelElement);
                    }
                    else
                    {
                        //place that element
                        Grid.SetRow(labelElement, elementIndex);
                        Grid.SetColumn(labelElement, 0);

                        groupGrid.Children.Add(labelElement);
                    }
                }

                var dataElementPanel = new DockPanel();
                Panel panelToUse = dataElementPanel;
                if (labelAndDataElement != null)
                {
                    labelAndDataElement.Children.Add(dataElementPanel);
                    panelToUse = labelAndDataElement;
                }

                //place that element
                Grid.SetRow(panelToUse, elementIndex);

                if (isFillElement)
                {
                    //place it in first coloumn, fills both cells
                    Grid.SetColumn(panelToUse, 0);
                    Grid.SetColumnSpan(panelToUse, 2);
                }
                else
                {
                    Grid.SetColumn(panelToUse, 1);
                }

                groupGrid.Children.Add(panelToUse);

                // For fill elements this is the outer StackPanel, not the DockPanel the fields are
                // drawn into.
                elementResult.FieldsPanel = panelToUse;

                //draw fields
                var fieldsDrawer = new FieldsDrawer(elementCache);
                // Fields always go into the DockPanel, even when it is nested in the StackPanel.
                var fieldDrawenResults = fieldsDrawer.Draw(dataElementPanel);

                elementResult.FieldDrawerResults.AddRangeUnique(fieldDrawenResults);

                drawerResults.Add(elementResult);
            }

            return drawerResults;
        } 
    }
}
