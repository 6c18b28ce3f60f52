/*
 * Base class for the sync result notes. Each note owns a new ExceptionNoteView and tracks whether
 * its details are expanded. Subclasses supply the text and the exception check.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Torvoza.Galtenix.Addins.OccurrenceSync.View;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel
{
    public abstract class ExceptionNote : ViewModelBase<ExceptionNoteView>
    {
        private bool isDetailedDescriptionVisible;

        protected ExceptionNote() : base(new ExceptionNoteView())
        {
            // The view's hyperlinks drive IsDetailedDescriptionVisible through this handler, so
            // the expansion state lives in the view model.
            View.ToggleDetailsVisibility += (isExpanded => IsDetailedDescriptionVisible = isExpanded);
        }


        public abstract bool HasExceptions { get; }
        /// <summary>
        /// Subclasses check this to leave room names out of their text.
        /// </summary>
        public bool HideRoomInfo { get; set; }
        public bool IsDetailedDescriptionVisible
        {
            get { return isDetailedDescriptionVisible; }
            set
            {
                isDetailedDescriptionVisible = value;
                Notify(() => IsDetailedDescriptionVisible);
            }
        }
        public abstract IEnumerable<Inline> ShortDescription { get; }
        public abstract string DetailedDescriptionText { get; }

        protected ImageSource ToImageSource(System.Drawing.Icon icon)
        {
            // Wraps the GDI icon's handle as a WPF BitmapSource; Int32Rect.Empty takes the whole
            // icon.
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
