/*
 * Supplies the property panel for a selected system. Setting System updates the header text with
 * its label and IFC class and then calls UpdateProperties. BuildProperties returns the IFC
 * system's extended properties that have something to display, and returns an empty list when no
 * IFC system is present.
 */
using System.Collections.Generic;
using Torvoza.Edm.IfcClasses;

namespace Torvoza.Galtenix.Tida.IfcImport.ViewModel
{
    public class SystemPropertiesViewModel : PropertiesViewModel
    {
        private SystemViewModel system;

        public SystemViewModel System
        {
            get { return system; }
            set
            {
                system = value;
                if (system != null && system.IfcSystem != null)
                    this.PropertiesInfo = "{0} ({1})".FormatWith(system.Label, ((IfcSystem) system.IfcSystem).ClassName);
                else
                    this.PropertiesInfo = string.Empty;
                UpdateProperties();
            }
        }

        protected override List<PropertyViewModel> BuildProperties()
        {
            if (this.System == null || this.System.IfcSystem == null)
                return new List<PropertyViewModel>();

            var properties = new List<PropertyViewModel>();

            foreach (var propertyPair in this.System.IfcSystem.AllExProperties)
            {
                var displayStr = propertyPair.Value.ToString();
                // Values whose text is empty or a lone dash are treated as unset and left out of
                // the panel.
                if (!string.IsNullOrEmpty(displayStr) && displayStr != "-")
                    properties.Add(new PropertyViewModel(null, this.System.IfcSystem, propertyPair.Key, propertyPair.Value.Value));
            }
            return properties;
        }
    }
}
