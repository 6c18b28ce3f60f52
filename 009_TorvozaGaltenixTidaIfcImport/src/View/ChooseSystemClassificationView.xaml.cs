/*
 * Dialog that loads the project's system classifications, links them into a tree and lets the user
 * pick one leaf. The constructor reads one row per classification, then attaches each one to the
 * item whose ID matches its ParentID. Items whose Parent is null form the tree's top level. Only a
 * classification without children can be confirmed.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Tida.IfcImport.View
{
    /// <summary>
    /// Interaction logic for ChooseSystemClassificationView.xaml
    /// </summary>
    public partial class ChooseSystemClassificationView : Window
    {
        public ChooseSystemClassificationView(Project project)
        {
            InitializeComponent();
            // The window is its own data context, so the XAML binds straight to Classifications
            // and TopClassifications.
            this.DataContext = this;

            // Load classifications

            TdbSystemClassificationLevelItemFactory levelItemFactory = new TdbSystemClassificationLevelItemFactory();
            SQLQuery sysClassQuery = SQLQuery.ExecuteQuery(project.Connection, levelItemFactory.Query, new object[] { project.Number }, false);
            if (sysClassQuery.Success)
            {
                Classifications = new ObservableCollection<TdbSystemClassification>();
                // Each pass builds one classification from the current row and then moves the
                // cursor on by one row.
                while (!sysClassQuery.EOF)
                {
                    var clas = (TdbSystemClassification)levelItemFactory.Create(sysClassQuery, project);
                    clas.Load(sysClassQuery);

                    Classifications.Add(clas);
                    sysClassQuery.Skip(1);
                }
            }
            sysClassQuery.Close();

            // assign parents

            foreach (var level in Classifications)
            {
                // Example: a level with ParentID 5 is appended to the item with ID 5; if no item
                // has that ID, it is attached to nothing.
                var parent = Classifications.FirstOrDefault(l => l.ID == level.ParentID);
                if (parent != null)
                    parent.AppendChild(level);
            }

        }
        public ObservableCollection<TdbSystemClassification> Classifications { get; private set; }

        public TdbSystemClassification ChoosenClassification { get; private set; }

        public System.Collections.Generic.IEnumerable<TdbSystemClassification> TopClassifications
        {
            get
            {
                return Classifications.Where(c => c.Parent == null);
            }
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var classification = e.NewValue as TdbSystemClassification;
            // Picking a classification that has children, or anything that is not a
            // classification, disables OK and clears the choice. ChoosenClassification is
            // therefore either a leaf or null.
            if (classification != null && !classification.HasChildren)
            {
                this.btnOK.IsEnabled = true;
                this.ChoosenClassification = classification;
            }
            else
            {
                this.btnOK.IsEnabled = false;
                this.ChoosenClassification = null;
            }
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

    }
}
