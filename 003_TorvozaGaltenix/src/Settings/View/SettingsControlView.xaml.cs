/*
 * Forwards the delete, add and edit clicks as the parameterless Delete, Add and Edit events, and
 * the owner does the actual work. Each event needs a subscriber before its button is clicked,
 * since Invoke on an event with no handlers throws NullReferenceException.
 */
using Torvoza.Galtenix.MVVM;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// Interaction logic for SettingsControlView.xaml
    /// </summary>
    public partial class SettingsControlView : UserControl, IView
    {
        public SettingsControlView()
        {
            InitializeComponent();
        }

        public event Action Delete;
        public event Action Add;
        public event Action Edit;

        private void Delete_OnClick(object sender, RoutedEventArgs e)
        {
            Delete.Invoke();
        }

        private void Add_OnClick(object sender, RoutedEventArgs e)
        {
            Add.Invoke();
        }

        private void Edit_OnClick(object sender, RoutedEventArgs e)
        {
            Edit.Invoke();
        }

        object IView.DataContext { set => DataContext = value; }
    }
}
