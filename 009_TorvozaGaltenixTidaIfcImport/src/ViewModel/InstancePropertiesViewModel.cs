/*
 * Shows the extended properties of one selected component, and refreshes the caption and the list
 * whenever a new ComponentInstanceViewModel is assigned.
 */
using Torvoza.Galtenix.Tida.IfcImport.Model;
using System;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Tida.IfcImport.ViewModel
{
    public class InstancePropertiesViewModel : PropertiesViewModel
    {
        private ComponentInstanceViewModel instance;

        public ComponentInstanceViewModel Instance
        {
            get { return instance; }
            set
            {
                // The value must be non-null, because its names are read at once to build the
                // caption.
                instance = value;
                PropertiesInfo = instance.InstanceName + " " + instance.InstanceClass;
                UpdateProperties();
            }
        }

        protected override List<PropertyViewModel> BuildProperties()
        {
            if (Instance != null && ImportConfiguration != null)
            {
                // Passing true makes GetProperties read instance properties even when the
                // configuration maps no instance attributes.
                var componentConfiguration = ImportConfiguration.GetComponentConfiguration(instance.Type, instance.Instance);

                // Instance-Props einlesen
                return Instance.GetProperties(componentConfiguration, true);
            }

            return new List<PropertyViewModel>();
        }
    }
}
