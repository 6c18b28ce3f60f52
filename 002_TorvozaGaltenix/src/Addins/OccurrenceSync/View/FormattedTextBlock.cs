/*
 * Text block that shows a sequence of inlines behind a leading run of spaces. Changing either the
 * inlines or the indent rebuilds all of its content.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.View
{
    public class FormattedTextBlock : TextBlock
    {
        public static readonly DependencyProperty FormatLinesProperty = DependencyProperty.Register(
            "FormatLines", typeof(IEnumerable<Inline>), typeof(FormattedTextBlock),
            new UIPropertyMetadata(Enumerable.Empty<Inline>(), OnPropertyChanged)
        );

        public static readonly DependencyProperty IndentationProperty = DependencyProperty.Register(
            "Indentation", typeof(int), typeof(FormattedTextBlock),
            new UIPropertyMetadata(0, OnPropertyChanged)
        );

        public IEnumerable<Inline> FormatLines
        {
            get { return (IEnumerable<Inline>)GetValue(FormatLinesProperty); }
            set { SetValue(FormatLinesProperty, value); }
        }

        public int Indentation
        {
            get { return (int)GetValue(IndentationProperty); }
            set { SetValue(IndentationProperty, value); }
        }

        /// <summary>
        /// Both properties share this handler. It clears Inlines, adds Indentation spaces and then
        /// appends each FormatLines inline, so with Indentation 3 the text starts with three
        /// spaces.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = (FormattedTextBlock)sender;
            textBlock.Inlines.Clear();
            // A negative Indentation makes the string constructor throw.
            textBlock.Inlines.Add(new Run(new string(' ', textBlock.Indentation)));
            textBlock.FormatLines.ForEach(x => textBlock.Inlines.Add(x));
        }
    }
}
