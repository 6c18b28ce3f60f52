/*
 * Backs an editor for a project's requirement definitions. The user picks a definition from a
 * sorted list and edits its name and type in buffer fields. The Add, Remove and Save commands push
 * those edits to the definition objects, persist them with Save, and report the change to
 * MainViewModel. Switching the selection while edits are unsaved offers to save them first. The
 * file also holds the dash-style mapping and two value converters that turn a DashStyle into its
 * key text and back.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;
using Torvoza.Galtenix.Language;
using Torvoza.MVVM;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Torvoza.Galtenix.Graph.ViewModel
{
	public class RequirementDefinitionViewModel : ViewModelBase
	{
		#region Fields
		/// <summary>
		/// Static, so all instances share it; each constructor call replaces it with a fresh list
		/// whose StyleName keys match those of DashStyleToStringConverter.
		/// </summary>
		public static System.Collections.ObjectModel.Collection<DashStyleMapping> _dashStyleMappings;
		
		private MainViewModel _mainVM;
		private Project _project;
		/// <summary>
		/// Definition being edited; _definitionName and _definitionType are edit buffers, compared
		/// against it to detect unsaved changes.
		/// </summary>
		private RequirementDefinition _selectedDefinition;
		private string _definitionName;
		private string _definitionType;
		#endregion
		
		/// <summary>
		/// The definitions collection is kept by reference, so Add and Remove here change the
		/// caller's collection.
		/// </summary>
		public RequirementDefinitionViewModel(MainViewModel mainVM, Project p, ObservableCollection<RequirementDefinition> definitions)
		{
			_mainVM = mainVM;
			_project = p;
			this.Definitions = definitions;
			// Sorts only the default collection view, by Type and then Name; the order of the
			// collection itself stays as given.
			SortDefinitions();
			
			AddCommand = new DelegateCommand(AddDefinition);
			// Remove may run only for a user-defined definition, and Save only when
			// CanSaveDefinition passes; both are re-queried when the selection or the buffers
			// change.
			RemoveCommand = new DelegateCommand(RemoveDefinition, IsSelectedDefinitionUserDefined);
			SaveCommand = new DelegateCommand(SaveDefinition, CanSaveDefinition);
			
			_dashStyleMappings = new Collection<DashStyleMapping>();
			_dashStyleMappings.Add(new DashStyleMapping("Dash", Language.Language.GetLang("LANG_DASH_STYLE_DASH"), DashStyles.Dash));
			_dashStyleMappings.Add(new DashStyleMapping("Dot", Language.Language.GetLang("LANG_DASH_STYLE_DOT"), DashStyles.Dot));
			_dashStyleMappings.Add(new DashStyleMapping("Solid", Language.Language.GetLang("LANG_DASH_STYLE_SOLID"), DashStyles.Solid));
		}
		
		#region Properties
		
		#region CanInvertSelectedDefinition
		public bool CanInvertSelectedDefinition
		{
			get {
				if (_selectedDefinition == null) { return false; }
				return _selectedDefinition.CanInvert;
			}
			set {
				if (_selectedDefinition == null) { return; }
				// Clearing the flag is refused with a message while MainViewModel reports the
				// inverse in use; the definition is then left unchanged and no notification is
				// raised.
				if (_selectedDefinition.CanInvert == value) { return; }
                else if (!value && _mainVM.IsInverseRequirementDefinitionInUse(_selectedDefinition))
                {
                    MessageBox.Show(Language.Language.GetLang("LANG_INVERSE_REQUIREMENT_DEFINITION_IN_USE"), Language.Language.GetLang("LANG_SAVE"), MessageBoxButton.OK);
                    return;
                }
				// The flag is written to the definition object at once, without Save, and
				// MainViewModel is notified with false.
				_selectedDefinition.CanInvert = value;
				OnPropertyChanged("CanInvertSelectedDefinition");
				_mainVM.NotifyRequirementDefinitionsChanged(false);
			}
		}
		#endregion
		#region DashStyles
		public System.Collections.Generic.ICollection<DashStyleMapping> DashStyleMappings
		{
			get { return _dashStyleMappings; }
		}
		#endregion
		#region DefinitionName
		public string DefinitionName
		{
			get { return _definitionName; }
			// Each buffer change re-evaluates whether Save can run.
			set {
				if (_definitionName == value) { return; }
				_definitionName = value;
				OnPropertyChanged("DefinitionName");
				SaveCommand.RaiseCanExecuteChanged();
			}
		}
		#endregion
		#region DefinitionType
		public string DefinitionType
		{
			get { return _definitionType; }
			set {
				if (_definitionType == value) { return; }
				_definitionType = value;
				OnPropertyChanged("DefinitionType");
				SaveCommand.RaiseCanExecuteChanged();
			}
		}
		#endregion
		#region Definitions
		public ObservableCollection<RequirementDefinition> Definitions
		{
			get;
			private set;
		}
		#endregion
		#region SelectedDefinition
		public RequirementDefinition SelectedDefinition
		{
			get { return _selectedDefinition; }
			set {
				if (_selectedDefinition == value) { return; }
				if (_selectedDefinition != null) {
					// Buffers that differ from the outgoing definition count as unsaved edits. On
					// Yes, SaveDefinition runs while _selectedDefinition still points at the
					// outgoing definition, so the edits go to it. On No, the edits are lost when
					// the buffers are reloaded below.
					if (_definitionName != _selectedDefinition.Name || _definitionType != _selectedDefinition.Type) {
						MessageBoxResult result = MessageBox.Show(Language.Language.GetLang("LANG_CONFIRM_SAVE_REQUIREMENT_DEFINITION"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question);
						if (result == MessageBoxResult.Yes) {
							SaveDefinition(null);
						}
					}
				}
				_selectedDefinition = value;
				OnPropertyChanged("SelectedDefinition");
				OnPropertyChanged("CanInvertSelectedDefinition");
				OnPropertyChanged("UserDefined");
				RemoveCommand.RaiseCanExecuteChanged();
				SaveCommand.RaiseCanExecuteChanged();
				// Buffers are reloaded only for a non-null selection; selecting null leaves the
				// previous text in them.
				if (_selectedDefinition != null) {
					DefinitionName = _selectedDefinition.Name;
					DefinitionType = _selectedDefinition.Type;
				}
			}
		}
		#endregion
		#region Type
		public System.Collections.Generic.IEnumerable<string> Types
		{
			// Computed on each read from the current definitions, giving each type once in
			// first-seen order; no change notification is raised for it.
			get { return Definitions.Select(s => s.Type).Distinct(); }
		}
		#endregion
		#region UserDefined
		public bool UserDefined
		{
			get {
				if (_selectedDefinition == null) { return false; }
				return _selectedDefinition.UserDefined;
			}
		}
		#endregion
		
		#region AddCommand
		public DelegateCommand AddCommand
		{
			get;
			set;
		}
		#endregion
		#region RemoveCommand
		public DelegateCommand RemoveCommand
		{
			get;
			set;
		}
		#endregion
		#region SaveCommand
		public DelegateCommand SaveCommand
		{
			get;
			set;
		}
		#endregion
		
		#endregion
		#region CommandActions
		private void AddDefinition(object param)
		{
			// The new definition takes the current buffer text and is selected at once, but it is
			// not saved here. Selecting it can raise the unsaved-changes prompt for the previously
			// selected definition if the buffers differ from that one.
			RequirementDefinition d = new RequirementDefinition(_project);
			d.Name = _definitionName;
			d.Type = _definitionType;
			this.Definitions.Add(d);
			SortDefinitions();
			SelectedDefinition = d;
		}
		#endregion
		#region CanCommandExecute Methods
		private bool CanSaveDefinition(object param)
		{
			// Requires a selection plus a non-empty name and type; text made only of whitespace
			// still passes.
			if (_selectedDefinition == null) { return false; }
			if (string.IsNullOrEmpty(_definitionName)) { return false; }
			if (string.IsNullOrEmpty(_definitionType)) { return false; }
			return true;
		}
		
		private bool IsSelectedDefinitionUserDefined(object param)
		{
			return _selectedDefinition != null && _selectedDefinition.UserDefined;
		}
		#endregion
		private void RemoveDefinition(object param)
		{
			// Delete marks the removal and Save persists it. If Save fails, the definition stays
			// in the list and MainViewModel is not notified.
			RequirementDefinition d = _selectedDefinition;
			d.Delete();
			if (!_selectedDefinition.Save()) {
				MessageBox.Show(Language.Language.GetLang("LANG_DELETING_SELECTED_REQUIREMENT_DEFINITION_FAILED"), Language.Language.GetLang("LANG_DELETION_OF_REQUIREMENT_DEFINITION"), MessageBoxButton.OK);
				return;
			}
			this.Definitions.Remove(d);
			if (_selectedDefinition == null) {
				SelectedDefinition = this.Definitions.First();
			}
			// MainViewModel is told with false and the type of the removed definition.
			_mainVM.NotifyDefinitionsCollectionsChanged(false, d.Type);
		}
		private void SortDefinitions()
		{
			// The cast relies on the default view being a ListCollectionView, which WPF supplies
			// for an ObservableCollection.
			ListCollectionView cv = (ListCollectionView) CollectionViewSource.GetDefaultView(this.Definitions);
			cv.SortDescriptions.Add(new SortDescription("Type", ListSortDirection.Ascending));
			cv.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
		}
		
		private void SaveDefinition(object param)
		{
			// Rejects a name and type pair already used by another definition (one with a
			// different ID), compared without regard to case; definitions with a null name or type
			// never clash. E.g. an existing "Door"/"Access" blocks saving "door"/"ACCESS".
			if (this.Definitions.Where(d => d.ID != _selectedDefinition.ID && d.Name != null && d.Type != null && d.Name.Equals(_definitionName, System.StringComparison.OrdinalIgnoreCase) && d.Type.Equals(_definitionType, System.StringComparison.OrdinalIgnoreCase)).ToList().Count > 0) {
				MessageBox.Show(Language.Language.GetLang("LANG_COMBINATION_OF_REQUIREMENT_DEFINITION_AND_REQUIREMENT_ALREADY_EXISTS"), Language.Language.GetLang("LANG_SAVING_REQUIREMENT_DEFINITION"), MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}
			// The old values are kept so the object can be rolled back if Save fails.
			string oldName = _selectedDefinition.Name;
			string oldType = _selectedDefinition.Type;
			_selectedDefinition.Name = _definitionName;
			_selectedDefinition.Type = _definitionType;
			// IsNew is read before Save, so the check below uses the state before persisting.
			bool isNew = _selectedDefinition.IsNew;
			if (!_selectedDefinition.Save()) {
				_selectedDefinition.Name = oldName;
				_selectedDefinition.Type = oldType;
				return;
			}
			// A first save reports a collection change with true and the type. A type change,
			// compared case-sensitively, also reports that requirement definitions changed.
			if (isNew) {
				_mainVM.NotifyDefinitionsCollectionsChanged(true, _selectedDefinition.Type);
			}
			if (oldType != _selectedDefinition.Type) {
				_mainVM.NotifyRequirementDefinitionsChanged(true);
			}
		}
	}
	
	/// <summary>
	/// Maps the three stored DashStyle instances to their key text, and back again.
	/// </summary>
	[ValueConversion(typeof(DashStyle), typeof(string))]
	public class DashStyleToStringConverter : System.Windows.Data.IValueConverter
	{
		private System.Collections.Generic.Dictionary<string, DashStyle> _strokeDashStyles;
		
		public DashStyleToStringConverter()
		{
			_strokeDashStyles = new System.Collections.Generic.Dictionary<string, System.Windows.Media.DashStyle>();
			_strokeDashStyles.Add("Solid", DashStyles.Solid);
			_strokeDashStyles.Add("Dash", DashStyles.Dash);
			_strokeDashStyles.Add("Dot", DashStyles.Dot);
		}
		
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null) { return string.Empty; }
			// Matches by reference against the instances stored in the constructor; First throws
			// InvalidOperationException when no entry is the same object.
			return _strokeDashStyles.Where(e => (object) e.Value == value).First().Key;
		}
		
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Null falls back to Solid. An unknown key throws KeyNotFoundException from the
			// dictionary indexer, and a non-string value fails the cast.
			if (value == null) { return DashStyles.Solid; }
			return _strokeDashStyles[(string) value];
		}
	}
	
	/// <summary>
	/// Reverses DashStyleToStringConverter by swapping its two directions, so its null and
	/// unknown-key rules carry over mirrored.
	/// </summary>
	[ValueConversion(typeof(string), typeof(DashStyle))]
	public class StringToDashStyleConverter : System.Windows.Data.IValueConverter
	{
		private DashStyleToStringConverter converter;
		
		public StringToDashStyleConverter()
		{
			converter = new DashStyleToStringConverter();
		}
		
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return converter.ConvertBack(value, targetType, parameter, culture);
		}
		
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return converter.Convert(value, targetType, parameter, culture);
		}
	}
	
	/// <summary>
	/// Pairs a key used by the converters with its localized display text and its DashStyle.
	/// </summary>
	public class DashStyleMapping
	{
		#region StyleName
		public string StyleName
		{
			get;
			private set;
		}
		#endregion
		
		#region VisibleStyleName
		public string VisibleStyleName
		{
			get;
			private set;
		}
		#endregion
		
		#region DashStyle
		public DashStyle DashStyle
		{
			get;
			private set;
		}
		#endregion
		
		#region DashStyleMapping Constructor
		public DashStyleMapping(string styleName, string visibleStyleName, DashStyle dashStyle)
		{
			this.StyleName = styleName;
			this.VisibleStyleName = visibleStyleName;
			this.DashStyle = dashStyle;
		}
		#endregion
	}
}
