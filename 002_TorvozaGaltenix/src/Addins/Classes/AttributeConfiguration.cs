/*
 * Represents one stored attribute mapping configuration from external_app_configuration and, once
 * built, its elements, each pairing a Galtenix attribute definition with an external attribute
 * definition. GaltenixAttributeManager must be assigned and BuildAndValidateElements called before
 * the element lists, the key definitions or GetDbAttributesWithKey are used; until then they throw
 * InvalidOperationException. A build loads the element rows through the nested ElementBuilder,
 * which is scoped to this configuration's id. It then resolves each row's stored ids against both
 * sides' definitions, each extended with two date/time entries, collects the definitions no
 * element uses, picks the single key element and gathers validation messages. ReBuild drops the
 * flag and the builder so the next build reads everything again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Npgsql;
using Exception = System.Exception;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class AttributeConfiguration : DbItem
    {
        /// <summary>
        /// Element rows from the most recent build; null until the first build.
        /// </summary>
        private IList<AttributeConfigurationElement> configElements;
        private ElementBuilder elementBuilder;
        /// <summary>
        /// Set only as the last step of BuildAndValidateElements; every guarded member checks it.
        /// </summary>
        private bool elementsBuild;
        /// <summary>
        /// Null when the build found zero or more than one element with Key direction.
        /// </summary>
        private AttributeConfigurationElement keyConfigElement;
        /// <summary>
        /// Galtenix definitions, including the two added date entries, that no built element refers
        /// to.
        /// </summary>
        private List<DbAttributeDefinition> notLinkedGaltenixElements;
        private List<IExternalAttributeDefinition> notLinkedModelElements;

        public string Name
        {
            get { return (string) GetValue("name"); }
        }

        public string Type
        {
            get { return (string) GetValue("config_type"); }
        }

        public virtual bool IsAvailableToUsers
        {
            get { return (bool) GetValue("available_to_users"); }
            set
            {
                SetValue("available_to_users", value);
                OnPropertyChanged("IsAvailableToUsers");
            }
        }

        public virtual bool IsDefault
        {
            get { return (bool) GetValue("is_default"); }
            set
            {
                SetValue("is_default", value);
                OnPropertyChanged("IsDefault");
            }
        }

        public bool IsReadOnly { get; set; }

        public IDbAttributeManager GaltenixAttributeManager { get; set; }

        public IList<AttributeConfigurationElement> Elements
        {
            get
            {
                if (!elementsBuild) throw new InvalidOperationException("AttributeConfiguration must be built before using it");

                return configElements;
            }
        }

        public List<DbAttributeDefinition> NotLinkedGaltenixElements
        {
            get
            {
                if (!elementsBuild) throw new InvalidOperationException("AttributeConfiguration must be built before using it");

                return notLinkedGaltenixElements;
            }
        }

        public List<IExternalAttributeDefinition> NotLinkedModelElements
        {
            get
            {
                if (!elementsBuild) throw new InvalidOperationException("AttributeConfiguration must be built before using it");

                return notLinkedModelElements;
            }
        }


        public AttributeConfigurationElement KeyAttributeDefinition
        {
            get
            {
                if (!elementsBuild) throw new InvalidOperationException("AttributeConfiguration must be built before using it");

                return keyConfigElement;
            }
        }

        /// <summary>
        /// Goes through KeyAttributeDefinition, so it throws before a build and returns null when
        /// there is no single key element.
        /// </summary>
        public DbAttributeDefinition GaltenixAttributeKeyDefinition
        {
            get
            {
                if (KeyAttributeDefinition == null)
                    return null;
                else
                    return KeyAttributeDefinition.GaltenixAttributeDefinition;
            }
        }

        public IExternalAttributeDefinition ExternalAttributeKeyDefinition
        {
            get
            {
                if (KeyAttributeDefinition == null)
                    return null;
                else
                    return KeyAttributeDefinition.ExternalAttributeDefinition;
            }
        }

        /// <summary>
        /// Starts from the mapped Galtenix definitions in element order and passes every available
        /// definition whose unit type is ID through AddUnique. The available list is fetched from
        /// the manager again here rather than taken from the build's extended copy.
        /// </summary>
        public List<DbAttributeDefinition> AllGaltenixAttributes
        {
            get
            {
                if (!elementsBuild) throw new InvalidOperationException("AttributeConfiguration must be built before using it");

                var Attributes = configElements.Select(e => e.GaltenixAttributeDefinition).ToList();

                foreach (DbAttributeDefinition modelDefinition in AvailableGaltenixAttributeDefinitions.Where(a => a.AttributeType.UnitType == AttributeUnitType.ID))
                    Attributes.AddUnique(modelDefinition);

                return Attributes;
            }
        }

        public string ValidateErrorMsgs { get; private set; }

        /// <summary>
        /// Before a build ValidateErrorMsgs is still unset, so the built flag alone decides;
        /// afterwards any collected message makes the configuration invalid.
        /// </summary>
        public bool IsValid
        {
            get { return elementsBuild && string.IsNullOrEmpty(ValidateErrorMsgs); }
        }

        /// <summary>
        /// Only users whose AdmRights value is exactly 1 can edit.
        /// </summary>
        public override bool IsEditable
        {
            get { return CSProject.CurrentInstance.CurrentUser.AdmRights == 1; }
        }

        protected override string DbRelationName
        {
            get { return "external_app_configuration"; }
        }

        /// <summary>The builder's queries name the relation "conf".</summary>
        protected override string DbRelationAlias
        {
            get { return "conf"; }
        }

        /// <summary>
        /// Queried from GaltenixAttributeManager on every read, so the manager must be assigned
        /// first.
        /// </summary>
        protected List<DbAttributeDefinition> AvailableGaltenixAttributeDefinitions
        {
            get { return GaltenixAttributeManager.GetAllAttributeDefinitions(); }
        }

        /// <summary>
        /// Resolves each id in the given order through the manager, then appends the key definition
        /// unless the list already holds it. For example, ids ["a","b"] with key "k" give [a,b,k],
        /// while key "a" gives [a,b].
        /// </summary>
        public List<DbAttributeDefinition> GetDbAttributesWithKey(string[] attributeIds)
        {
            if (!elementsBuild) throw new InvalidOperationException("AttributeConfiguration must be built before using it");

            var attributes = new List<DbAttributeDefinition>();
            foreach (string key in attributeIds)
                attributes.Add(GaltenixAttributeManager.GetAttributeDefinition(key));

            if (!attributes.Contains(GaltenixAttributeKeyDefinition))
                attributes.Add(GaltenixAttributeKeyDefinition);

            return attributes;
        }

        public AttributeConfigurationElement CreateNewElement()
        {
            return CreateNewElement(null);
        }

        /// <summary>
        /// The element subclass follows the runtime type of the given definition:
        /// RfpAttributeDefinition gives an Rds element, ArticleSpecificationAttributeDefinition
        /// gives an article element, and anything else, null included, gives a plain element. The
        /// builder's AfterNewCreated stamps the configuration id on it.
        /// </summary>
        public AttributeConfigurationElement CreateNewElement(DbAttributeDefinition forGaltenixAttribute)
        {
            if (elementBuilder == null) elementBuilder = new ElementBuilder(this);

            AttributeConfigurationElement element;
            if (forGaltenixAttribute is RfpAttributeDefinition)
                element = elementBuilder.CreateNewSubclassItem<AttributeConfigurationRdsElement>();
            else if (forGaltenixAttribute is ArticleSpecificationAttributeDefinition)
                element = elementBuilder.CreateNewSubclassItem<AttributeConfigurationArticleElement>();
            else
                element = elementBuilder.CreateNewItem();

            // Assigned after creation so that subclass setters, such as the dynamic element's
            // copying of its number columns, run on a finished item.
            if (forGaltenixAttribute != null)
                element.GaltenixAttributeDefinition = forGaltenixAttribute;

            return element;
        }

        /// <summary>
        /// Each copy is saved right away, one at a time; Elements keeps its old list until ReBuild
        /// runs.
        /// </summary>
        public void CopyElementsFrom(IList<AttributeConfigurationElement> elements)
        {
            if (elementBuilder == null) elementBuilder = new ElementBuilder(this);
            foreach (var element in elements)
                elementBuilder.CopyItem(element).Save();
        }

        public void ReBuild(IExternalAttributeManager manager)
        {
            elementsBuild = false;
            elementBuilder = null;
            BuildAndValidateElements(manager);
        }

        /// <summary>
        /// A second call returns at once even with another manager; use ReBuild to apply a new one.
        /// </summary>
        public void BuildAndValidateElements(IExternalAttributeManager manager)
        {
            if (elementsBuild)
                return;

            ValidateErrorMsgs = string.Empty;

            //Make a copy of the definition
            List<DbAttributeDefinition> attributeDefinitions = AvailableGaltenixAttributeDefinitions.Select(o => o).ToList();

            // An existing definition with this id is reused; otherwise one is made that selects
            // now() from the database as text.
            DbAttributeDefinition currentGaltenixDateTimeDefinition =
                attributeDefinitions.FirstOrDefault(attb => attb.StringId == "current-datetime-fromdb");

            if (currentGaltenixDateTimeDefinition == null)
            {
                currentGaltenixDateTimeDefinition =
                    new DbSelectAttributeDefinition("current-datetime-fromdb", "now()", "current_datetime",
                        new AttributeType(AttributeUnitType.Text));
                currentGaltenixDateTimeDefinition.Label = "Last syncronized date and time";
                currentGaltenixDateTimeDefinition.LabelDescription =
                    "Gets current date and time when the syncronization is performed";
                currentGaltenixDateTimeDefinition.AttributeGroup = new AttributeDefinitionGroup("Static values");
            }

            DbAttributeDefinition currentGaltenixDateTimeAttb = currentGaltenixDateTimeDefinition;
            attributeDefinitions.Add(currentGaltenixDateTimeAttb);

            DbAttributeDefinition currentGaltenixDateDefinition =
                attributeDefinitions.FirstOrDefault(attb => attb.StringId == "current-date-fromdb");

            if (currentGaltenixDateDefinition == null)
            {
                currentGaltenixDateDefinition = new DbSelectAttributeDefinition("current-date-fromdb", "now()::date",
                    "current_date", new AttributeType(AttributeUnitType.Date));
                currentGaltenixDateDefinition.Label = "Last syncronized date";
                currentGaltenixDateDefinition.LabelDescription =
                    "Gets current date when the syncronization is performed";
                currentGaltenixDateDefinition.AttributeGroup = new AttributeDefinitionGroup("Static values");
            }

            DbAttributeDefinition currentGaltenixDateAttb = currentGaltenixDateDefinition;
            attributeDefinitions.Add(currentGaltenixDateAttb);

            // The external side gets its own copy plus two custom entries evaluated on the local
            // clock; the date entry is formatted with the current culture's short date pattern.
            List<IExternalAttributeDefinition> externalAttributeDefinition =
                manager.GetAllExternalAttributeDefinitions().Select(o => o).ToList();

            externalAttributeDefinition.Add(
                new CustomAttributeDefinition("current-datetime-fromrevit", "Current date and time", "Static values",
                    "Gets the current date and time when the syncronization is performed", o => DateTime.Now));

            externalAttributeDefinition.Add(new CustomAttributeDefinition("current-date-fromrevit", "Current date",
                "Static values", "Gets the current date when the syncronization is performed",
                o => DateTime.Now.ToShortDateString()));

            // Rows are read through the virtual LoadConfigElements, so a subclass can supply them
            // another way.
            configElements = LoadConfigElements();
            foreach (AttributeConfigurationElement element in configElements)
            {
                element.ExternalSystemSupportsAttributeCreation = manager.SupportsAttributeCreation;

                // Matched by StringId against the stored galtenix_attribute_id; when nothing
                // matches, the element's Galtenix definition is left unset.
                var attrDefinition = attributeDefinitions.Find(attr => attr.StringId == element.GetAttribute("galtenix_attribute_id").StrValue);
                if (attrDefinition != null)
                    element.GaltenixAttributeDefinition = attrDefinition;
                var modelDefinition =
                    externalAttributeDefinition.Find(
                        attr => attr.StringId == element.GetAttribute("external_attribute_id").StrValue);
                // Only an unmatched external id is passed to the manager's
                // HandleNotFoundExternalAttribute; an unmatched Galtenix id is not reported.
                if (modelDefinition != null)
                    element.ExternalAttributeDefinition = modelDefinition;
                else
                    manager.HandleNotFoundExternalAttribute(element);
            }

            // Unlinked lists compare each definition with every element's definition using ==, so
            // the cost grows with definitions times elements.
            notLinkedGaltenixElements =
                attributeDefinitions.Where(
                    attribute => configElements.FirstOrDefault(elem => elem.GaltenixAttributeDefinition == attribute) == null)
                    .ToList();

            notLinkedModelElements =
                externalAttributeDefinition.Where(
                    attribute => configElements.FirstOrDefault(elem => elem.ExternalAttributeDefinition == attribute) == null)
                    .ToList();

            // Exactly one Key element is required. With two, or none, an error line is added and
            // KeyAttributeDefinition is null.
            AttributeConfigurationElement[] keyElements =
                configElements.Where(elem => elem.Direction == AttributeConfigurationElementDirection.Key).ToArray();

            if (keyElements.Count() != 1)
            {
                ValidateErrorMsgs += "ERROR: The configuration must have one and only one key item" + Environment.NewLine;
                keyConfigElement = null;
            }
            else
            {
                keyConfigElement = keyElements.First();
            }

            // One set is shared by every element's Validate call, made in element order, and each
            // failing element's messages are appended.
            var AttributesBeingUsed = new HashSet<string>();

            foreach (AttributeConfigurationElement element in configElements)
            {
                string errMsgs;
                if (!element.Validate(AttributesBeingUsed, out errMsgs))
                    ValidateErrorMsgs = ValidateErrorMsgs + errMsgs;
            }

            // Set last, so if any step above throws, the configuration stays unbuilt and a later
            // call builds again.
            elementsBuild = true;
        }

        protected virtual IList<AttributeConfigurationElement> LoadConfigElements()
        {
            if (elementBuilder == null) elementBuilder = new ElementBuilder(this);

            return elementBuilder.GetAllItems();
        }

        #region Nested type: ElementBuilder

        /// <summary>
        /// Reads and creates rows of external_app_configuration_element that belong to one
        /// configuration.
        /// </summary>
        private class ElementBuilder : DbItemBuilder<AttributeConfigurationElement>
        {
            private readonly int configuration;

            public ElementBuilder(AttributeConfiguration config)
                : base(config.Project)
            {
                // The id is captured when the builder is made; ReBuild discards the builder so a
                // fresh one reads it again.
                configuration = (int) config.GetValue("id");
            }

            /// <summary>
            /// Column definitions use the alias "conf" to match the FROM clause in DoGetItems.
            /// </summary>
            protected override List<DbAttributeDefinition> BuildAttributes()
            {
                var attributes = new List<DbAttributeDefinition>
                {
                    new DbSerialAttributeDefinition("ID", "conf", "id"),
                    new DbValueAttributeDefinition("ConfigurationId", "conf", "configuration", isUnmodifiable: true, attrType: new AttributeType(AttributeUnitType.ForeignKeyID)),
                    new DbValueAttributeDefinition("galteNix attribute id", "conf", "galtenix_attribute_id", attrType:new AttributeType(AttributeUnitType.Text)),
                    new DbValueAttributeDefinition("galteNix attribute label", "conf", "galtenix_attribute_label", attrType:new AttributeType(AttributeUnitType.Text)),
                    new DbValueAttributeDefinition("External attribute id", "conf", "external_attribute_id", attrType:new AttributeType(AttributeUnitType.Text)),
                    new DbValueAttributeDefinition("External attribute label", "conf", "external_attribute_label", attrType:new AttributeType(AttributeUnitType.Text)),
                    new DbValueAttributeDefinition("Direction", "conf", "direction", attrType:new AttributeType(AttributeUnitType.Integer)),
                };

                return attributes;
            }

            /// <summary>
            /// Rows are restricted to this configuration through the :configuration parameter.
            /// </summary>
            protected override void DoGetItems(IList<AttributeConfigurationElement> listToPopulate, ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter)
            {
                GetItemsHelper(listToPopulate, attributesToLoad, " FROM external_app_configuration_element conf ",
                    " WHERE conf.configuration = :configuration", filter, GetAttributeDefinition("configuration"),
                    new NpgsqlParameter("configuration", configuration));
            }

            /// <summary>
            /// Every new element gets the owning configuration's id before it is used.
            /// </summary>
            protected override void AfterNewCreated(AttributeConfigurationElement onItem)
            {
                onItem.LoadValue("configuration", configuration);
            }
        }

        #endregion
    }
}
