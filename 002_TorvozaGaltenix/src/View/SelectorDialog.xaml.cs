/*
 * Modal picker that lists Items using DisplayMemberPath. OK is enabled only while SelectedItem is
 * non-null and sets DialogResult to true. Cancel clears the selection and closes. The static Show
 * wraps a typed list and returns the chosen item, or null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// Interaction logic for SelectorDialog.xaml
    /// </summary>
    public partial class SelectorDialog
    {
        public SelectorDialog(List<object> items, string displaymemberpath) : this()
        {
            Items = items;
            DisplayMemberPath = displaymemberpath;
            // DataContext is already this from the private constructor, so it is cleared first to
            // make the bindings re-read Items and DisplayMemberPath, which were assigned
            // afterwards.
            DataContext = null;
            DataContext = this;
        }

        private SelectorDialog()
        {
            this.InitializeComponent();

            this.DataContext = this;

            OKCommand = new DelegateCommand(
                o => {
                DialogResult = true;

                Close();
            },
                p => SelectedItem != null);

            CancelCommand = new DelegateCommand(o =>
            {
                SelectedItem = null;
                Close();
            });
        }

        public List<object> Items { get; set; }
        private object selectedItem;
        public object SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                // Every assignment re-evaluates whether OK is enabled.
                OKCommand.RaiseCanExecuteChanged();
            }
        }
        public string DisplayMemberPath { get; set; }

        public DelegateCommand OKCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }

        public static T Show<T>(string title, List<T> items, string displaymemberpath ) where T : class 
        {
            // Uses the private constructor and sets the properties afterwards, so DataContext is
            // reassigned before ShowDialog for the bindings to pick them up.
            var selector = new SelectorDialog { Items = items.Cast<object>().ToList(), DisplayMemberPath = displaymemberpath, Title = title };
            selector.DataContext = null;
            selector.DataContext = selector;
            selector.ShowDialog();

            // DialogResult is true only after OK; Cancel or closing the window leaves it false,
            // which gives null.
            return selector.DialogResult == true ? (T)selector.SelectedItem : null;
        }

    }
}
