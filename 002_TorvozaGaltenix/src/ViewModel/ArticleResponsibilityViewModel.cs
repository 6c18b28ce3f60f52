/*
 * Holds one responsibility with its display label and a selection flag; only changes to Selected
 * are announced through OnPropertyChanged, so a bound view refreshes for that property alone.
 */
using Torvoza.MVVM;

namespace Torvoza.Galtenix.ViewModel
{
   public class ArticleResponsibilityViewModel : ViewModelBase
   {
      private bool selected;
      public bool Selected
      {
         get { return selected; }
         set
         {
            selected = value;
            OnPropertyChanged("Selected");
         }
      }
      public string Responsibility { get; set; }
      public string Label { get; set; }
   }
}
