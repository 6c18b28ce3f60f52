/*
 * Represents one mapping row that links a Galtenix attribute to an IFC attribute path for a given
 * object group. The path is held as an ExpressQueryViewModel built for the group's IFC entity. The
 * row counts as modified when either its own flag or that query's flag is set. OpenExtraProperties
 * opens a dialog for the row with save and close commands. Equality treats rows with the same
 * attribute and object type as the same mapping.
 */
using Torvoza.Galtenix.Classes;
using System;
using System.Windows;
using Torvoza.MVVM;
using System.Windows.Forms;
using Torvoza.Galtenix.Library;
using System.Xml.Serialization;
using Torvoza.Galtenix.Language;

using Torvoza.Edm;

namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    public class ConfigurationItemViewModel : Torvoza.MVVM.ViewModelBase, IEquatable<ConfigurationItemViewModel>
    {
        private GaltenixAttributeViewModel galtenixAttribute;

        private bool isUpdateDb = false;

        private bool isModified = false;

        /// <summary>
        /// Order matters: GaltenixAttribute is set before IsUpdateDb because that setter reads
        /// IsReadOnly. IsModified is set last, so the caller's value overrides the true left by the
        /// IsUpdateDb setter and by the query's Path setter; passing false clears both flags.
        /// </summary>
        public ConfigurationItemViewModel(GaltenixGroupViewModel ifcObjectType, GaltenixAttributeViewModel galtenixAttribute, string path, bool isUpdateDb, bool isChangeable, bool isModified = true)
        {
            this.IsChangeable = isChangeable;
            this.IfcObjectType = ifcObjectType.ObjectName;
            this.GaltenixAttribute = galtenixAttribute;
            this.IfcAttributePath = new ExpressQueryViewModel(path, ifcObjectType.IfcEntityName);
            this.IsUpdateDb = isUpdateDb;
            this.IsModified = isModified;
        }

        public GaltenixAttributeViewModel GaltenixAttribute
        {
            get
            {
                return this.galtenixAttribute;
            }

            set
            {
                this.galtenixAttribute = value;
                this.OnPropertyChanged("GaltenixAttribute");
            }
        }

        public ExpressQueryViewModel IfcAttributePath { get; set; }

        public bool IsUpdateDb
        {
            get
            {
                return this.isUpdateDb;
            }

            set
            {
                // For a read-only attribute the new value is ignored, but the change is still
                // announced so listeners re-read the unchanged value.
                if (!this.GaltenixAttribute.IsReadOnly)
                {
                    this.isUpdateDb = value;
                    this.IsModified = true;
                }

                this.OnPropertyChanged("IsUpdateDb");
            }
        }

        public bool IsChangeable { get; private set; }

        public bool IsDirectionChangeable
        {
            get { return this.IsChangeable && !this.GaltenixAttribute.IsReadOnly; }
        }

        public bool IsModified
        {
            get
            {
                return this.isModified || this.IfcAttributePath.IsModified;
            }

            set
            {
                this.isModified = value;
                // Setting true marks only this row; setting false also resets the query's flag,
                // otherwise the getter would keep reporting true.
                if (!value)
                {
                    this.IfcAttributePath.IsModified = false;
                }

                this.OnPropertyChanged("IsModified");
            }
        }

        public ConfigurationElementType IfcObjectType { get; private set; }

        public DelegateCommand SaveCommand { get; private set; }

        public DelegateCommand CloseCommand { get; private set; }

        public void OpenExtraProperties(ViewModelBase parentView, Action<object> someAction)
        {
            // Both commands are built before the dialog opens. Each announces IfcAttributePath so
            // views re-read the edited query, then passes the command parameter to the supplied
            // callback.
            this.SaveCommand = new DelegateCommand(o =>
            {
                this.Close();
                this.OnPropertyChanged("IfcAttributePath");
                someAction(o);
            });

            this.CloseCommand = new DelegateCommand(o =>
            {
                this.OnPropertyChanged("IfcAttributePath");
                someAction(o);
            });

            // Starts the dialog's mode on the format the current path actually has, e.g.
            // PropertySet when a property set name was parsed.
            this.IfcAttributePath.DefinitionType = this.IfcAttributePath.QueryFormat;
            DialogServiceBase.CommonDialogService.ShowDialog<IfcConfigurationExtraView>(parentView, this);
        }

        public bool Equals(ConfigurationItemViewModel other)
        {
            // Rows match when both attribute and object type are equal; the hash uses only the
            // attribute, which stays consistent because equal rows share it.
            if (this.GaltenixAttribute.Attribute.Equals(other.GaltenixAttribute.Attribute))
            {
                return this.IfcObjectType.Equals(other.IfcObjectType);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return this.GaltenixAttribute.Attribute.GetHashCode();
        }
    }
}
