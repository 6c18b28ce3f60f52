/*
 * Base for property panels that edit an object selected within a project. Derived classes override
 * the two hooks to react when CurrentObject is replaced. Views bind read-only state through
 * IsReadOnly or its negation IsNotReadOnly.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Graph.ViewModel
{
	public abstract class PropertiesViewModel : ViewModelBase
	{
		/// <summary>
		/// current Project
		/// </summary>
		protected Project _project;
		
		#region Constructors
		
		protected PropertiesViewModel(Project p, bool isReadOnly)
		{
			_project = p;
			_isReadOnly = isReadOnly;
		}
		
		#endregion
		
		/// <summary>
		/// current selected object
		/// </summary>
		protected object _currentObject;
		
		public object CurrentObject
		{
			get { return _currentObject; }
			// Order matters: the changing hook sees old and new values before assignment, then
			// bindings are notified, then the changed hook runs for a non-null object only. There
			// is no equality check, so assigning the same object runs every step again, and
			// assigning null runs only the changing hook and the notification.
			set
			{
				OnCurrentObjectChanging(_currentObject, value);
				_currentObject = value;
				
				OnPropertyChanged("CurrentObject");

				if (_currentObject != null) {
					OnCurrentObjectChanged();
				}
			}
		}
		
		protected bool _isReadOnly;
		
		#region IsNotReadOnly
		/// <summary>
		/// Inverse of IsReadOnly; the flag is fixed in the constructor, and neither property raises
		/// change notifications.
		/// </summary>
		public bool IsNotReadOnly
		{
			get { return !_isReadOnly; }
		}
		#endregion
		
		
		#region IsReadOnly
		public bool IsReadOnly
		{
			get { return _isReadOnly; }
		}
		#endregion
		
		protected virtual void OnCurrentObjectChanged()
		{
		}
		
		/// <summary>
		/// Is called before the CurrentObject is changed
		/// </summary>
		/// <param name="oldObject">previous CurrentObject</param>
		/// <param name="newObject">new CurrentObject</param>
		protected virtual void OnCurrentObjectChanging(object oldObject, object newObject)
		{
		}
	}
}
