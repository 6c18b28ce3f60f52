/*
 * Supplies the fixed list of object groups a configuration can map. Each group pairs a
 * ConfigurationElementType with a localized display name and the IFC entity whose path template
 * applies. Groups compare and hash by element type only, and ToString gives the display name for
 * lists.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    public class GaltenixGroupViewModel : Torvoza.MVVM.ViewModelBase, IEquatable<GaltenixGroupViewModel>
    {
        /// <summary>
        /// Private, so groups come only from GetGaltenixGroups.
        /// </summary>
        private GaltenixGroupViewModel(ConfigurationElementType objectName, string galtenixName, string ifcEntity)
        {
            this.GaltenixName = galtenixName;
            this.IfcEntityName = ifcEntity;
            this.ObjectName = objectName;
        }

        public string GaltenixName { get; private set; }

        public string IfcEntityName { get; private set; }

        public ConfigurationElementType ObjectName { get; private set; }

        /// <summary>
        /// Builds a fresh list on each call, reading display names in the current language. Two
        /// groups share IfcProduct and two share IfcTypeProduct, while IfcTask has no entry in
        /// ExpressQueryViewModel.PsetPathFormats.
        /// </summary>
        public static List<GaltenixGroupViewModel> GetGaltenixGroups()
        {
            return new List<GaltenixGroupViewModel>()
            {
                new GaltenixGroupViewModel(ConfigurationElementType.IfcSpace, Language.Language.GetLang("LANG_ROOM"), "IfcSpace"),
                new GaltenixGroupViewModel(ConfigurationElementType.IfcElementType, Language.Language.GetLang("LANG_ARTICLE"), "IfcTypeProduct"),
                new GaltenixGroupViewModel(ConfigurationElementType.IfcElement, "{0} ({1})".FormatWith(Language.Language.GetLang("LANG_EQUIPMENT"), Language.Language.GetLang("LANG_OCCURRENCES").ToLower()), "IfcProduct"),
                new GaltenixGroupViewModel(ConfigurationElementType.TidaSystem, Language.Language.GetLang("LANG_TIDA_SYSTEM"), "IfcSystem"),
                new GaltenixGroupViewModel(ConfigurationElementType.TidaComponent, Language.Language.GetLang("LANG_TIDA_COMPONENT"), "IfcProduct"),
                new GaltenixGroupViewModel(ConfigurationElementType.TidaComponentType, Language.Language.GetLang("LANG_TIDA_COMPONENT_TYPE"), "IfcTypeProduct"),
                new GaltenixGroupViewModel(ConfigurationElementType.TidaMaintenance, Language.Language.GetLang("LANG_TIDA_MAINTENANCE"), "IfcTask"),
            };
        }

        public override string ToString()
        {
            return this.GaltenixName;
        }

        public override int GetHashCode()
        {
            // Matches Equals, which compares ObjectName alone, so groups of the same type are
            // equal whatever their names.
            return this.ObjectName.GetHashCode();
        }

        public bool Equals(GaltenixGroupViewModel other)
        {
            return this.ObjectName.Equals(other.ObjectName);
        }
    }
}
