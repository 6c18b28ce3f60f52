/*
 * Edits the four logo images of one project row. Reload reads the row, builds one
 * ImageEditViewModel per column mapped to that column's name, and notifies ImageViews; the view's
 * Undo calls Reload, which discards unsaved edits by replacing the whole dictionary. SaveChanges
 * writes each dirty image back with its own UPDATE, then clears its dirty flag. IsDirty is true
 * while any image is dirty.
 */
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Settings.View;
using Torvoza.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class LogoEditDetailViewModel : ViewModelBase<LogoEditDetailView>, IDetail
    {
        private readonly cSQLConnection connection;
        private readonly string projectId;
        /// <summary>
        /// Key is the image's view model, value the project column it is read from and written to;
        /// the values only come from the fixed names in Reload and are formatted into the UPDATE
        /// text.
        /// </summary>
        private IDictionary<ImageEditViewModel, string> images = new Dictionary<ImageEditViewModel, string>();

        public LogoEditDetailViewModel(LogoEditDetailView view, cSQLConnection connection, string projectId)
            : base(view)
        {
            this.connection = connection;
            this.projectId = projectId;

            this.View.Save += this.SaveChanges;
            this.View.Close += () => this.Close();
            this.View.Undo += this.Reload;

            // Loading here fills the images before the view first binds to ImageViews.
            this.Reload();
        }

        public event Action Close;

        public IEnumerable<ImageEditView> ImageViews
        {
            get
            {
                return this.images.Keys.Select(x => x.View);
            }
        }

        public bool IsDirty
        {
            get
            {
                return this.images.Any(x => x.Key.IsDirty);
            }
        }

        public void SaveChanges()
        {
            foreach(var image in this.images.Keys)
            {
                if(image.IsDirty)
                {
                    // For image_large this gives "UPDATE project SET image_large = ? WHERE id =
                    // ?", with the bytes and project id passed as parameters.
                    var query = string.Format("UPDATE project SET {0} = ? WHERE id = ?", this.images[image]);
                    SQLQuery.ExecuteNoneQuery(this.connection, query, new object[] {image.ImageData, this.projectId}, false);
                    // Resetting after the write makes IsDirty false again and drops the image's
                    // bold/red styling.
                    image.IsDirty = false;
                }
            }
        }

        private void Reload()
        {
            var query = "SELECT image_small, image_small2, image_large, image_large_print FROM project WHERE id = ?";

            using (var reader = SQLQuery.ExecuteQuery(this.connection, query, new object[] { this.projectId }, false))
            {
                // Each pass replaces the dictionary, so with several rows the last one wins, and
                // with none the previous images stay.
                while (!reader.EOF)
                {
                    // Maximum heights are 100, 100 and 250; the print logo uses the default of
                    // 100000.
                    this.images = new Dictionary<ImageEditViewModel, string>
                    {
                        {
                            new ImageEditViewModel(new ImageEditView(), reader.FieldGetBinaryByName("image_small"), "LANG_CHANGE_SMALL_LOGO", 100),
                            "image_small"
                        },
                        {
                            new ImageEditViewModel(new ImageEditView(), reader.FieldGetBinaryByName("image_small2"), "LANG_LOGO_SMALL_ALTERNATE", 100),
                            "image_small2"
                        },
                        {
                            new ImageEditViewModel(new ImageEditView(), reader.FieldGetBinaryByName("image_large"), "LANG_CHANGE_BIG_LOGO", 250),
                            "image_large"
                        },
                        {
                            new ImageEditViewModel(new ImageEditView(), reader.FieldGetBinaryByName("image_large_print"), "LANG_LOGO_PRINTING"),
                            "image_large_print"
                        },
                    };

                    reader.Skip(1);
                }
            }

            // The dictionary is a new object, so the view must be told to re-read ImageViews.
            this.Notify(() => this.ImageViews);
        }
    }
}
