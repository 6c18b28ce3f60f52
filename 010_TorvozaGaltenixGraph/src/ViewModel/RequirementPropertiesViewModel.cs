/*
 * Backs the property panel for a requirement link. When the current object changes, it takes the
 * link's Requirement and lists the definitions whose type matches that requirement's definition.
 * It then selects the entry that matches both the requirement's definition and its inverse flag.
 * Picking an entry writes its definition and inverse flag straight back to the requirement, so
 * selection and model stay in step. The shared definitions collection is only re-read when
 * NotifyRequirementDefinitionsChanged is called, because no collection event is watched here.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Torvoza.MVVM;
using Torvoza.Galtenix.Graph.Model;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    class RequirementPropertiesViewModel : PropertiesViewModel
    {
        /// <summary>
        /// Shared list of all definitions, held by reference and only read; each reload filters it
        /// again.
        /// </summary>
        private ObservableCollection<RequirementDefinition> _definitions;
        private Requirement _currentRequirement;
        /// <summary>
        /// Type of the current requirement's definition; only definitions of this type are offered
        /// in the list.
        /// </summary>
        private string _definitionType;
        private ObservableCollection<DefinitionItem> _definitionItems;
        private DefinitionItem _selectedDefinitionItem;

        public RequirementPropertiesViewModel(Classes.Project p, ObservableCollection<RequirementDefinition> definitions, bool isReadOnly)
            :base(p, isReadOnly)
        {
            _definitions = definitions;
        }

        public Requirement CurrentRequirement
        {
            get { return _currentRequirement; }
        }

        public string DefinitionType
        {
            get  { return _definitionType;  }
            private set
            {
                _definitionType = value;
                OnPropertyChanged("DefinitionType");
            }
        }

        public ObservableCollection<DefinitionItem> DefinitionItems
        {
            get  { return _definitionItems;  }
            private set
            {
                _definitionItems = value;
                OnPropertyChanged("DefinitionItems");
            }
        }

        /// <summary>
        /// Shows the level label when the requirement starts at a level, otherwise the full name of
        /// its starting room.
        /// </summary>
        public string FromLabel
        {
            get
            { 
                if (_currentRequirement.FromLevel != null)
                {
                    return _currentRequirement.FromLevel.Label;
                }
                else
                {
                    return _currentRequirement.FromRoom.FullName;
                }
            }
        }

        public DefinitionItem SelectedDefinitionItem
        {
            get { return _selectedDefinitionItem; }
            // Setting an item writes its Definition and Inverse onto the current requirement, so
            // selecting changes the model at once. Setting null only clears the selection and
            // leaves the requirement as it was.
            set
            {
                _selectedDefinitionItem = value;
                OnPropertyChanged("SelectedDefinitionItem");

                if (_selectedDefinitionItem != null)
                {
                    _currentRequirement.Definition = _selectedDefinitionItem.Definition;
                    _currentRequirement.Inverse = _selectedDefinitionItem.Inverse;
                }
            }
        }

        public string ToLabel
        {
            get
            {
                if (_currentRequirement.ToLevel != null)
                {
                    return _currentRequirement.ToLevel.Label;
                }
                else
                {
                    return _currentRequirement.ToRoom.FullName;
                }
            }
        }

        /// <summary>
        /// Re-reads DefinitionType only when asked to and a requirement is loaded. It then rebuilds
        /// the list, which also reselects the matching entry.
        /// </summary>
        public void NotifyRequirementDefinitionsChanged(bool requirementTypeChanged)
        {
            if (requirementTypeChanged &&
                _currentRequirement != null)
            {
                DefinitionType = _currentRequirement.Definition.Type;
            }

            ReloadDefinitionItems();
        }

        protected override void OnCurrentObjectChanged()
        {
            if (_currentRequirement != null)
            {
                _currentRequirement.PropertyChanged -= RequirementPropertiesViewModel_PropertyChanged;
            }

            // The current object is expected to be a RequirementLink. The handler is removed from
            // the previous requirement first, so that requirement no longer triggers label
            // updates.
            _currentRequirement = ((RequirementLink)_currentObject).Requirement;
            _currentRequirement.PropertyChanged += RequirementPropertiesViewModel_PropertyChanged;

            // DefinitionType must be set before the reload, because the reload filters on it.
            DefinitionType = _currentRequirement.Definition.Type;
            ReloadDefinitionItems();

            OnPropertyChanged("FromLabel");
            OnPropertyChanged("ToLabel");

            // If the requirement's definition and inverse pair is not among the items, the first
            // item is selected. That also overwrites the requirement's definition through the
            // SelectedDefinitionItem setter.
            DefinitionItem defItem = FindDefinitionItem(_currentRequirement.Definition, _currentRequirement.Inverse);
            if (defItem == null)
            {
                defItem = DefinitionItems[0];
            }

            SelectedDefinitionItem = defItem;
        }

        /// <summary>
        /// The existing collection is cleared and refilled rather than replaced, so views bound to
        /// it keep the same instance. The field is used directly, so the change is announced by
        /// hand below.
        /// </summary>
        private void ReloadDefinitionItems()
        {
            if (_definitionItems == null)
            {
                _definitionItems = new ObservableCollection<DefinitionItem>();
            }
            else
            {
                _definitionItems.Clear();
            }

            // Plain entries for every definition of the current type come first, then a negated
            // entry for each one that can be inverted. Example: with A (invertible) and B of the
            // current type, the items are A, B, then the negated A.
            foreach (RequirementDefinition definition in _definitions)
            {
                if (definition.Type.Equals(DefinitionType))
                {
                    _definitionItems.Add(new DefinitionItem(definition, false));
                }
            }

            foreach (RequirementDefinition definition in _definitions)
            {
                if (definition.Type.Equals(DefinitionType) &&
                    definition.CanInvert)
                {
                    _definitionItems.Add(new DefinitionItem(definition, true));
                }
            }

            OnPropertyChanged("DefinitionItems");

            if (_currentRequirement != null)
            {
                DefinitionItem defItem = FindDefinitionItem(_currentRequirement.Definition, _currentRequirement.Inverse);
                if (defItem == null)
                {
                    defItem = DefinitionItems[0];
                }

                SelectedDefinitionItem = defItem;
            }
        }

        /// <summary>
        /// Any change on the requirement re-announces both end labels, since its ends may have been
        /// replaced.
        /// </summary>
        private void RequirementPropertiesViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("FromLabel");
            OnPropertyChanged("ToLabel");
        }

        /// <summary>
        /// Returns the first item whose definition and inverse flag both match, or null when none
        /// does.
        /// </summary>
        private DefinitionItem FindDefinitionItem(RequirementDefinition definition, bool inverse)
        {
            foreach (DefinitionItem item in DefinitionItems)
            {
                if (item.Definition == definition &&
                    item.Inverse == inverse)
                {
                    return item;
                }
            }

            return null;
        }
    }


    /// <summary>
    /// One selectable entry, pairing a definition with a flag that says whether it is used negated.
    /// </summary>
    public class DefinitionItem
    {
        public DefinitionItem(RequirementDefinition definition, bool inverse)
        {
            Definition = definition;
            Inverse = inverse;

            // Negated entries are labelled with the localized LANG_NOT text, a space and the
            // definition name in lower case; plain entries use the name unchanged.
            if (Inverse)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(Language.Language.GetLang("LANG_NOT"));
                builder.Append(" ");
                builder.Append(definition.Name.ToLower());
                Label = builder.ToString();
            }
            else
            {
                Label = definition.Name;
            }
        }

        public RequirementDefinition Definition { get; private set; }
        public bool Inverse { get; private set; }
        public string Label { get; private set; }
    }
}
