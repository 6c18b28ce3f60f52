/*
 * Hands a bound list of tree nodes back as its default collection view, sorted by Label ascending,
 * so the child nodes display in label order.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace Torvoza.Galtenix.Graph.ViewModel
{
	public class SortLevelsConverter : IValueConverter
	{
		
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null) { return null; }
			
			ObservableCollection<TreeViewItemViewModel> children = (ObservableCollection<TreeViewItemViewModel>) value;
			
			// The default view is shared per collection, so this sort also applies to other
			// bindings on the same view. The value must be an
			// ObservableCollection<TreeViewItemViewModel>, or the cast throws.
			ListCollectionView cv = (ListCollectionView)CollectionViewSource.GetDefaultView(children);
        	cv.SortDescriptions.Add(
        		new SortDescription("Label", ListSortDirection.Ascending));
			 
			 
			return cv;
	    }
	
	    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	    {
	        // One-way only: converting back throws NotImplementedException.
	        throw new NotImplementedException();
	    }

	    
	}
}
