using Torvoza.Galtenix.Tida.IfcImport.Model;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using Npgsql;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Tida.IfcImport.ViewModel
{
    public class ComponentPropertiesViewModel : PropertiesViewModel
    {
        private ComponentViewModel component;
        public ComponentViewModel Component
        {
            get { return component; }
            // Setting the component refreshes the properties at once; a null value clears the
            // label and leaves BuildProperties to handle the missing component.
            set
            {
                component = value;
                this.PropertiesInfo = this.component?.Label;

                this.UpdateProperties();
            }
        }

        /// <summary>
        /// Returns an empty list for no component, so UpdateProperties always gets a list to build
        /// a view over.
        /// </summary>
        protected override List<PropertyViewModel> BuildProperties()
        {
            
            if (Component == null)
                return new List<PropertyViewModel>();

            return Component.GetProperties(GetInstanceProperties, false);
        }
    }
}
