/*
 * Represents one stored mapping row that links an internal attribute definition to an external
 * attribute definition, with a direction read from the row's "direction" attribute. Assigning
 * either definition property also writes that definition's id and a composed label into the row,
 * which keeps the stored values in step with the in-memory definitions. When a definition is
 * missing, the label getters fall back to the stored label text and mark it as an error, or, on
 * the external side, as "will be created" when ExternalSystemSupportsAttributeCreation is set.
 * Validate runs these same checks and uses a caller-supplied name set to reject duplicate external
 * ids.
 */
namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// One row of an attribute mapping, stored in the "external_app_configuration_element"
    /// relation, pairing a galteNix attribute with a model attribute and a sync direction.
    /// </summary>
    public class AttributeConfigurationElement : Torvoza.Galtenix.Classes.Item.DbItem
    {
        private Torvoza.Galtenix.Classes.Item.DbAttributeDefinition galtenixAttributeDef;
        private IExternalAttributeDefinition externalAttributeDef;

        /// <summary>
        /// Reads the stored external id, written either by the ExternalAttributeDefinition setter
        /// or by LoadValue as in DefaultAttributeConfiguration.AddElement; ExternalAttributeId
        /// returns this same value.
        /// </summary>
        public string Name
        {
            get
            {
                return (string)this.GetValue("external_attribute_id");
            }
        }

        public string ExternalAttributeId
        {
            get
            {
                return this.Name;
            }
        }

        public bool IsReadOnly { get; set; }

        public virtual Torvoza.Galtenix.Classes.Item.DbAttributeDefinition GaltenixAttributeDefinition
        {
            get
            {
                return this.galtenixAttributeDef;
            }

            set
            {
                // The field is assigned before the label is read, so GaltenixAttributeLabel
                // returns the "Group: Label" form rather than the error text.
                this.galtenixAttributeDef = value;
                this.SetValue("galtenix_attribute_id", this.galtenixAttributeDef.StringId);
                this.SetValue("galtenix_attribute_label", this.GaltenixAttributeLabel);
            }
        }

        public IExternalAttributeDefinition ExternalAttributeDefinition
        {
            get
            {
                return this.externalAttributeDef;
            }

            set
            {
                // Null is rejected with an ApplicationException before anything is assigned, so
                // the row keeps its previous external id and label.
                if (value == null)
                {
                    throw new System.ApplicationException("The AttributeConfigurationElement.ExternalAttributeDefinition parameter should not be set to NULL.");
                }

                this.externalAttributeDef = value;
                this.SetValue("external_attribute_id", this.externalAttributeDef.StringId);
                this.SetValue("external_attribute_label", this.ExternalAttributeLabel);
            }
        }

        public bool IsSelected { get; set; }

        public string GaltenixAttributeLabel
        {
            get
            {
                // Example: a definition with group "Dimensions" and label "Width" yields
                // "Dimensions: Width"; without a definition, the stored label is wrapped as
                // "ERROR: ... does not exist".
                if (this.galtenixAttributeDef != null)
                {
                    return this.galtenixAttributeDef.GroupLabel + ": " + this.galtenixAttributeDef.Label;
                }

                return "ERROR: " + this.GetValue("galtenix_attribute_label") + " does not exist";
            }
        }

        public string ExternalAttributeLabel
        {
            get
            {
                if (this.externalAttributeDef != null)
                {
                    return this.externalAttributeDef.GroupLabel + ": " + this.externalAttributeDef.Label;
                }

                // A missing external definition is shown as an error only when the external system
                // cannot create attributes; otherwise the label says the attribute will be
                // created.
                if (this.ExternalSystemSupportsAttributeCreation)
                {
                    return this.GetValue("external_attribute_label") + " (does not exist, but will be created)";
                }

                return "ERROR: " + this.GetValue("external_attribute_label") + " does not exist";
            }
        }

        public string SyncDirection
        {
            get
            {
                // Maps the direction to a short display arrow: Key gives "==",
                // ToExternalApplication gives "-->", ToGaltenix gives "<--", and any other value
                // gives "NA".
                switch ((AttributeConfigurationElementDirection)this.Direction)
                {
                    case AttributeConfigurationElementDirection.Key: return "==";
                    case AttributeConfigurationElementDirection.ToExternalApplication: return "-->";
                    case AttributeConfigurationElementDirection.ToGaltenix: return "<--";
                    default: return "NA";
                }
            }
        }

        public string SyncDirectionLabel
        {
            get
            {
                switch ((AttributeConfigurationElementDirection)this.Direction)
                {
                    case AttributeConfigurationElementDirection.Key: return "Key attribute used for comparing";
                    case AttributeConfigurationElementDirection.ToExternalApplication: return "Write data to Model";
                    case AttributeConfigurationElementDirection.ToGaltenix: return "Write data to galteNix";
                    default: return "NA";
                }
            }
        }

        public AttributeConfigurationElementDirection Direction
        {
            get
            {
                // Casts the raw value of the "direction" attribute; ToString checks
                // HasAttribute("direction") before it reaches this property through SyncDirection.
                return (AttributeConfigurationElementDirection)this.GetAttribute("direction").Value;
            }
        }

        public override bool IsEditable
        {
            get
            {
                // Only a current user whose AdmRights equals exactly 1 gets true; any other value
                // returns false.
                return Torvoza.Galtenix.Classes.CSProject.CurrentInstance.CurrentUser.AdmRights == 1;
            }
        }

        internal bool ExternalSystemSupportsAttributeCreation { get; set; }

        protected override string DbRelationName
        {
            get { return "external_app_configuration_element"; }
        }

        /// <summary>The element builder's queries name the relation "conf".</summary>
        protected override string DbRelationAlias
        {
            get { return "conf"; }
        }

        public override string ToString()
        {
            return string.Format("galteNix attribute: '{0}' {1} Model parameter: '{2}'", this.GaltenixAttributeLabel,
                this.HasAttribute("direction") ? this.SyncDirection : "NO DIRECTION", this.ExternalAttributeLabel);
        }

        /// <summary>
        /// Appends each problem to errorMsg and returns true only when no message was produced.
        /// Because uniqueNames is also updated here, calling this for several elements with the
        /// same set rejects every later element that repeats an external id already seen.
        /// </summary>
        internal bool Validate(System.Collections.Generic.HashSet<string> uniqueNames, out string errorMsg)
        {
            errorMsg = string.Empty;
            // Without a galteNix definition the remaining checks cannot run, so validation stops
            // here.
            if (this.GaltenixAttributeDefinition == null)
            {
                if (this.GaltenixAttributeDefinition == null)
                {
                    errorMsg += "ERROR: galteNix attribute '" + this.GetValue("galtenix_attribute_label") + "' does not exist" + System.Environment.NewLine;
                }

                return false;
            }

            // A missing external definition is tolerated when the external system can create
            // attributes, which matches the wording of ExternalAttributeLabel.
            if (this.ExternalAttributeDefinition == null && !this.ExternalSystemSupportsAttributeCreation)
            {
                errorMsg += "ERROR: Model attribute '" + this.GetValue("external_attribute_label") + "' does not exist" + System.Environment.NewLine;
            }

            // A ToGaltenix row writes into the internal attribute, so that attribute must not be
            // read-only; the check below does the same for ToExternalApplication on the external
            // side and is skipped when there is no external definition.
            if (this.Direction == AttributeConfigurationElementDirection.ToGaltenix && this.GaltenixAttributeDefinition.IsReadOnly)
            {
                errorMsg +=
                    string.Format(
                        "ERROR: \"{0}\" is set to be overwritten with data, but it is marked as read only.", this.GaltenixAttributeLabel);
            }

            if (this.Direction == AttributeConfigurationElementDirection.ToExternalApplication && this.ExternalAttributeDefinition != null &&
                this.ExternalAttributeDefinition.IsReadOnly)
            {
                errorMsg +=
                    string.Format(
                        "ERROR: \"{0}\" is set to be overwritten with data, but it is marked as read only.", this.ExternalAttributeLabel);
            }

            // The id is read from the stored row, not from ExternalAttributeDefinition, so the
            // duplicate check still runs when the external definition is missing.
            var extAttrId = (string)this.GetValue("external_attribute_id");
            if (uniqueNames.Contains(extAttrId))
            {
                errorMsg += string.Format(
                        "ERROR: \"{0}\" parameter name is not unique. Only unique attribute names can be used in configuration.",
                        this.ExternalAttributeLabel);
            }
            else
            {
                uniqueNames.Add(extAttrId);
            }

            return string.IsNullOrEmpty(errorMsg);
        }
    }
}
