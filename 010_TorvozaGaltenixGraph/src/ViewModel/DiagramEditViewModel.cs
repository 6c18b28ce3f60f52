/*
 * Runs the dialog for creating, editing, saving and deleting the diagrams of one owner. Selecting
 * a diagram copies its name, description and scale into editable string properties; Save writes
 * them back to the diagram and persists it. New and Delete change the shared Diagrams collection
 * and adjust the owner's diagram count through EditorContext by +1 or -1. On delete, the main view
 * model's tree is also refreshed and its selection is moved when needed.
 */
using System;
using System.Collections.ObjectModel;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    public class DiagramEditViewModel : ViewModelBase
    {
        #region fields
        private Project project;
        private MainViewModel mainVM;
        private EditorContext editorContext;
        private Model.Diagram selectedDiagram;
        #endregion

        public DiagramEditViewModel(
            Project p, MainViewModel mainVM, EditorContext editorContext, string ownerName, ObservableCollection<Model.Diagram> diagrams)
        {
            this.project = p;
            this.mainVM = mainVM;
            this.editorContext = editorContext;

            this.DiagramOwnerName = ownerName;
            this.Diagrams = diagrams;
            // The collection must not be empty here, or indexing at 0 throws.
            this.SelectedDiagram = this.Diagrams[0];

            this.CloseCommand = new DelegateCommand(Close);
            this.DeleteCommand = new DelegateCommand(DeleteDiagram);
            this.NewCommand = new DelegateCommand(CreateDiagram);
            this.SaveCommand = new DelegateCommand(SaveDiagram);
        }

        #region properties
        public string DiagramOwnerName { get; private set; }

        public ObservableCollection<Model.Diagram> Diagrams { get; private set; }

        public Model.Diagram SelectedDiagram
        {
            get { return selectedDiagram; }
            set
            {
                // The fields below are edit buffers: changes typed into them do not reach the
                // diagram until SaveDiagram runs. A null selection clears all three.
                selectedDiagram = value;
                if (selectedDiagram == null)
                {
                    this.SelectedDiagramName = null;
                    this.SelectedDiagramDescription = null;
                    this.SelectedDiagramScale = null;
                }
                else
                {
                    this.SelectedDiagramName = selectedDiagram.Name;
                    this.SelectedDiagramDescription = selectedDiagram.Description;
                    // Scale is held as text so the box can contain anything; SaveDiagram parses it
                    // back.
                    this.SelectedDiagramScale = selectedDiagram.Scale.ToString();
                }
                this.OnPropertyChanged("SelectedDiagram");
                this.OnPropertyChanged("SelectedDiagramName");
                this.OnPropertyChanged("SelectedDiagramDescription");
                this.OnPropertyChanged("SelectedDiagramScale");
            }
        }
        public string SelectedDiagramDescription { get; set; }

        public string SelectedDiagramName { get; set; }

        public string SelectedDiagramScale { get; set; }
        #endregion

        #region commands
        public DelegateCommand CloseCommand { get; private set; }

        public DelegateCommand DeleteCommand { get; private set; }

        public DelegateCommand NewCommand { get; private set; }
        public DelegateCommand SaveCommand { get; private set; }
        /// <summary>
        /// The object parameter only matches the command signature; the call goes to the
        /// parameterless Close overload.
        /// </summary>
        private void Close(object param)
        {
            this.Close();
        }

        private void CreateDiagram(object param)
        {
            // The new diagram is saved at once and counted before it is added and selected, so the
            // edit fields show its values.
            var newDiagram = this.editorContext.CreateDiagram(this.project);
            newDiagram.Save();
            this.editorContext.ChangeDiagramCountForCurrentObject(1);

            this.Diagrams.Add(newDiagram);
            this.SelectedDiagram = newDiagram;
        }

        private void DeleteDiagram(object param)
        {
            if (this.SelectedDiagram == null)
            { return; }

            // only one diagram and a new diagram, no need to delete
            if (this.Diagrams.Count == 1 && this.SelectedDiagram.IsNew)
            { return; }

            var toDelete = this.SelectedDiagram;
            // Clearing the selection first blanks the edit fields and stops the binding from
            // pointing at a removed item.
            this.SelectedDiagram = null;

            // This is checked before removal, so the main view's selection is known to be the
            // deleted diagram.
            bool currentDiagramDeleted = this.mainVM.SelectedDiagram == toDelete;
            this.Diagrams.Remove(toDelete);

            toDelete.Delete();
            toDelete.Save();

            this.editorContext.ChangeDiagramCountForCurrentObject(-1);
            this.mainVM.TreeViewVM.RootItem.ResetPropertiesOnContextChange();

            // Only when the main view was showing the deleted diagram does it move to the first
            // remaining one; if none remain, its selection is left untouched.
            if (currentDiagramDeleted && this.mainVM.CurrentDiagrams.Count > 0)
            {
                this.mainVM.SelectedDiagram = this.mainVM.CurrentDiagrams[0];
            }
        }

        private void SaveDiagram(object param)
        {
            if (this.SelectedDiagram == null)
            { return; }

            this.SelectedDiagram.Name = this.SelectedDiagramName;
            this.SelectedDiagram.Description = this.SelectedDiagramDescription;

            int value;
            // Worked values: "150" gives 150; "0", empty, null or "abc" give 100. A negative
            // number such as "-5" parses and is kept as -5.
            if (Int32.TryParse(this.SelectedDiagramScale, out value))
            {
                this.SelectedDiagram.Scale = value == 0 ? 100 : value;
            }
            else
            {
                this.SelectedDiagram.Scale = 100;
            }
            this.SelectedDiagram.Save();
        }
        #endregion
    }
}
