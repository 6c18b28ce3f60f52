/*
 * Edits an EXPRESS query path either as raw text or as a property name plus an optional property
 * set name. Setting Path parses the text back into the two names; setting either name rebuilds the
 * path from a per-entity template. QueryFormat is derived from which of the three values are
 * filled. Shortcut turns that format into a short display label.
 */
using Torvoza.Galtenix.Classes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Torvoza.MVVM;
using System.Windows.Forms;
using Torvoza.Galtenix.Library;
using System.Xml.Serialization;
using Torvoza.Galtenix.Language;

using Torvoza.Edm;

namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    using System.Collections.Generic;


    public class ExpressQueryViewModel : Torvoza.MVVM.ViewModelBase
    {
        private QueryDefinitionType definitionType = QueryDefinitionType.PropertyName;

        private string propertyName = string.Empty;

        private string propertySetName = string.Empty;

        private string path = string.Empty;

        /// <summary>
        /// Templates keyed by target IFC entity, with {0} for the property name and {1} for the
        /// property set name. BuildPath and ParseCustomPath index this table by TargetIfcEntity, so
        /// the entity must be a key whenever a set-based path is built or a path that is not a bare
        /// name is parsed.
        /// </summary>
        public static readonly Dictionary<string, string> PsetPathFormats = new Dictionary<string, string>()
            {
                { "IfcSpace", @"IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''{1}''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''{0}''')].NominalValue" },
                { "IfcSystem", @"IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''{1}''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''{0}''')].NominalValue" },
                { "IfcProduct", @"IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''{1}''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''{0}''')].NominalValue" },
                { "IfcTypeProduct", @"HasPropertySets[xpfIndex('Name=''{1}''')].HasProperties[xpfIndex('Name=''{0}''')].NominalValue" }
            };

        /// <summary>
        /// TargetIfcEntity is assigned first because the Path setter parses with that entity's
        /// template; the Path setter then leaves IsModified true.
        /// </summary>
        public ExpressQueryViewModel(string query, string targetIfcEntity)
        {
            this.TargetIfcEntity = targetIfcEntity;
            this.IsModified = false;
            this.Path = query;
        }

        public string PropertyName
        {
            get { return this.propertyName; }
            set
            {
                if (this.propertyName != value)
                {
                    // The format is read before the name changes. While a custom path is shown, a
                    // blank name leaves it alone, but a real name replaces it, e.g. a custom path
                    // plus name "Area" with no set gives path "Area".
                    QueryDefinitionType previousFormat = this.QueryFormat;
                    this.propertyName = value;
                    if (previousFormat != QueryDefinitionType.Custom || !string.IsNullOrWhiteSpace(value))
                    {
                        this.BuildPath();
                        this.IsModified = true;
                    }
                }
            }
        }

        public string PropertySetName
        {
            get { return this.propertySetName; }
            set
            {
                if (this.propertySetName != value)
                {
                    this.propertySetName = value;
                    // Here the format is read after the change, so a blank set name on a custom
                    // query also leaves the path as it is.
                    if (this.QueryFormat != QueryDefinitionType.Custom || !string.IsNullOrWhiteSpace(value))
                    {
                        this.BuildPath();
                        this.IsModified = true;
                    }
                }
            }
        }

        public string Path
        {
            get { return this.path; }
            set
            {
                this.path = value;
                // Parsing writes the name fields directly, so every derived property is announced
                // afterwards.
                this.ParseCustomPath(this.path);
                this.OnPropertyChanged("QueryFormat");
                this.OnPropertyChanged("PropertyName");
                this.OnPropertyChanged("PropertySetName");
                this.OnPropertyChanged("Path");
                this.OnPropertyChanged("Shortcut");
                this.IsModified = true;
            }
        }

        public string TargetIfcEntity { get; set; }

        public bool IsModified { get; set; }

        public QueryDefinitionType DefinitionType
        {
            get
            {
                return this.definitionType;
            }

            set
            {
                // Choosing plain-name mode drops the set name through its setter, which rebuilds
                // the path; e.g. set "Pset_SpaceCommon" with name "Category" becomes path
                // "Category".
                if (value == QueryDefinitionType.PropertyName)
                {
                    this.PropertySetName = string.Empty;
                    this.OnPropertyChanged("PropertySetName");
                }

                this.definitionType = value;
            }
        }

        public QueryDefinitionType QueryFormat
        {
            get
            {
                // A set name wins; otherwise a non-blank path with a blank name is custom;
                // anything else, including all values blank, counts as a plain property name.
                if (!string.IsNullOrWhiteSpace(this.propertySetName))
                {
                    return QueryDefinitionType.PropertySet;
                }

                if (string.IsNullOrWhiteSpace(this.propertyName) && !string.IsNullOrWhiteSpace(this.path))
                {
                    return QueryDefinitionType.Custom;
                }

                return QueryDefinitionType.PropertyName;
            }
        }

        public string Shortcut
        {
            get
            {
                switch (this.QueryFormat)
                {
                    case QueryDefinitionType.PropertyName:
                        return this.propertyName;
                    case QueryDefinitionType.PropertySet:
                        return "{0}.{1}".FormatWith(this.propertySetName, this.propertyName);
                    default:
                        // A custom query shows a localized label instead of its full path text.
                        if (!string.IsNullOrWhiteSpace(this.path))
                        {
                            return Torvoza.Galtenix.Language.Language.GetLang("LANG_CUSTOM_QUERY");
                        }

                        return this.path;
                }
            }
        }

        private void BuildPath()
        {
            // Writes the field rather than Path, so the result is not parsed again. A set name
            // with no property name gives an empty path; e.g. IfcTypeProduct with name "Tag" and
            // set "P" gives
            // HasPropertySets[xpfIndex('Name=''P''')].HasProperties[xpfIndex('Name=''Tag''')].NominalValue.
            if (string.IsNullOrWhiteSpace(this.propertySetName))
            {
                this.path = this.propertyName;
            }
            else
            {
                this.path = string.IsNullOrWhiteSpace(this.propertyName)
                            ? string.Empty
                            : PsetPathFormats[this.TargetIfcEntity].FormatWith(this.propertyName, this.propertySetName);
            }
            this.OnPropertyChanged("QueryFormat");
            this.OnPropertyChanged("Path");
        }

        private bool ParseCustomPath(string pathToParse)
        {
            // A path made only of word characters and spaces, including the empty path, is taken
            // as a plain property name.
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(pathToParse, @"^[\s]*([\w ]*)[\s]*$");
            if (match.Success && match.Groups.Count == 2)
            {
                this.propertyName = match.Groups[1].Value;
                this.propertySetName = string.Empty;
                return true;
            }

            // Turns the entity's template into a pattern by escaping brackets, parentheses and
            // dots and placing a capture group where each name goes. The set name comes first in
            // every template, so group 1 is the set and group 2 is the property.
            string withPsetFormat = PsetPathFormats[this.TargetIfcEntity].Replace("]", @"\]").Replace("[", @"\[").Replace(")", @"\)").Replace("(", @"\(").Replace(".", @"\.").FormatWith(@"[\s]*([\w ]*)[\s]*", @"[\s]*([\w ]*)[\s]*");
            match = System.Text.RegularExpressions.Regex.Match(pathToParse, withPsetFormat, System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (match.Success && match.Groups.Count == 3)
            {
                this.propertySetName = match.Groups[1].Value;
                this.propertyName = match.Groups[2].Value;
                return true;
            }

            // Neither form matched, so both names are cleared and QueryFormat reports Custom for
            // any non-blank path.
            this.propertyName = string.Empty;
            this.propertySetName = string.Empty;
            return false;
        }
    }
}
