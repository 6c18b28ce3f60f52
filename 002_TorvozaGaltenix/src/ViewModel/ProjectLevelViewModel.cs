/*
 * Tree node whose label is read from the current project's name each time it is asked for.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.ViewModel
{
    
    public class ProjectLevelViewModel : TreeViewItemViewModel
    {
        public override string Label {
            get
            {
                return CSProject.CurrentInstance.Name;
            }
        }
    }
}
