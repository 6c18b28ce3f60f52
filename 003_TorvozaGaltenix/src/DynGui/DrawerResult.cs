/*
 * Holds what was drawn for a dynamic GUI: its elements, flag results and root element. The root
 * element's resources become one merged theme dictionary, which SetTheme swaps, and OnFlagDrawn
 * raises FlagDrawn for each flag reported.
 */
using System.Collections.Generic;
using System.Windows;

namespace Torvoza.Galtenix.DynGui
{
    public class DrawerResult
    {
        public List<GuiElements.GuiElement> GuiElements { get; internal set; }

        public List<FlagDrawerResult> FlagResults { get; internal set; }

        public DrawerResult(FrameworkElement contentElement)
        {
            FlagResults = new List<FlagDrawerResult>();

            ContentElement = contentElement;

            // Replaces any resources already on the element; the default theme becomes merged
            // dictionary 0, the slot SetTheme overwrites.
            var res = new ResourceDictionary();
            res.MergedDictionaries.Add(new ResourceDictionary { Source = new  System.Uri("pack://application:,,,/CsProjectLibrary;component/DynGui/Themes/Default.xaml") });
            ContentElement.Resources = res;
        }

        public event FlagDrawnEventHandler FlagDrawn;

        public virtual void OnFlagDrawn(FlagDrawnEventArgs e)
        {
            FlagDrawnEventHandler handler = FlagDrawn;
            handler?.Invoke(this, e);
        }
        public FrameworkElement ContentElement { get; private set; }

        public void SetTheme(string name)
        {
            string uri = string.Format("pack://application:,,,/CsProjectLibrary;component/DynGui/Themes/{0}.xaml", name);

            ResourceDictionary dict = new ResourceDictionary();
            dict.Source = new System.Uri(uri);

            // Expects the current theme at index 0; with no merged dictionaries RemoveAt throws.
            ContentElement.Resources.MergedDictionaries.RemoveAt(0);
            ContentElement.Resources.MergedDictionaries.Insert(0, dict);
        }
    }
}
