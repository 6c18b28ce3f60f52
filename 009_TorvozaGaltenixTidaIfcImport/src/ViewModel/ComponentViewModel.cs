using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Tida.IfcImport.Model;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using Torvoza.Edm.MdSchema;
using IfcObject = Torvoza.Edm.IfcClasses.IfcObject;
using Torvoza.MVVM;
using Torvoza.Wpf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Torvoza.Galtenix.Tida.IfcImport.ViewModel
{
    /// <summary>
    /// A top-level preview node for one component. Derived values such as Label, State,
    /// ImportElementCount and ExistingComponents are computed on every read from the fields below.
    /// They stay current in bindings only when the matching property-changed events are raised by
    /// the members that change those fields.
    /// </summary>
    public class ComponentViewModel : PreviewElementViewModel
    {
        /// <summary>
        /// Occurrences grouped into this component, each paired with its IFC type. The constructor
        /// adds the first one, so index 0 exists from construction on, which
        /// RefreshCachedProperties, SetValues and Import rely on.
        /// </summary>
        private readonly List<ComponentInstanceViewModel> instances;

        /// <summary>
        /// Database component this view model is linked to. It is null while the component is new,
        /// set when the user links an existing one through the TdbComponent setter or when Import
        /// creates one, and cleared by SetImportStatus after a failed import.
        /// </summary>
        private TdbComponent tdbComponent;

        /// <summary>
        /// Backing value for IsIncluded. It defaults to false, so CanChooseExisting stays false
        /// until the component is included.
        /// </summary>
        private bool isIncluded;

        /// <summary>
        /// Merged property rows built by RefreshCachedProperties; null means not built yet, or
        /// invalidated by HandleComponentMoved.
        /// </summary>
        private List<PropertyViewModel> cachedProperties;

        /// <summary>
        /// Records whether cachedProperties was built with occurrence-level properties, so
        /// GetProperties can tell when the cache no longer matches a request.
        /// </summary>
        private bool cachedPropertiesHasInstanceInfo;

        /// <summary>
        /// GlobalID row of the first occurrence, kept beside the cache so GetProperties can append
        /// it to a list built without occurrence properties.
        /// </summary>
        private PropertyViewModel instanceGlobalIDProperty;

        /// <summary>
        /// True only for a component created by the current Import call. SetImportStatus reads and
        /// resets it to decide whether a failed import must unlink the component.
        /// </summary>
        private bool isImportedInCurrentTransaction;

        /// <summary>
        /// Chosen classification record. The TdbComponent setter writes this field directly and
        /// raises the change events itself after its other updates.
        /// </summary>
        private TdbComponentClassificationRecord classification;

        /// <summary>
        /// Setting this also raises ExistingComponents, because the existing components offered for
        /// linking are filtered by this classification's id.
        /// </summary>
        public TdbComponentClassificationRecord Classification
        {
            get
            {
                return this.classification;
            }

            set
            {
                this.classification = value;
                this.OnPropertyChanged("ExistingComponents");
                this.OnPropertyChanged("Classification");
            }
        }

        /// <summary>
        /// Candidate classifications offered to the user. The constructor fills it from the rule
        /// chain, linking a component replaces it with that component's own classification, and
        /// ChooseClassification appends user picks. Its count drives State.
        /// </summary>
        public ObservableCollection<TdbComponentClassificationRecord> ClassificationSuggestions { get; private set; }

        /// <summary>
        /// Returns a fresh empty collection on each read, so this node offers no context-menu
        /// entries.
        /// </summary>
        public override ObservableCollection<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                return new ObservableCollection<ContextMenuItemViewModel>();
            }
        }

        public override ImageSource Icon
        {
            get
            {
                return VOIcons.GetIcon("IDT_COMPONENT", 24).ToImageSource();
            }
        }

        /// <summary>
        /// Counts grouped occurrences, so a component covering five IFC objects reports 5.
        /// </summary>
        public override int ImportElementCount
        {
            get
            {
                return this.ImportInstances.Count;
            }
        }

        public List<ComponentInstanceViewModel> ImportInstances
        {
            get
            {
                return this.instances;
            }
        }

        public SystemViewModel ImportSystem { get; set; }

        /// <summary>
        /// Always false, so the node reports itself as not expanded.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return false;
            }
        }

        public override bool IsIncluded
        {
            get
            {
                return this.isIncluded;
            }

            set
            {
                this.isIncluded = value;
                this.OnPropertyChanged("IsIncluded");
                this.OnPropertyChanged("IsNotIncluded");
                // Only inclusion propagates: setting true also includes the parent system through
                // SetIncluded, while setting false leaves the system as it is. Without a system,
                // nothing propagates.
                if (this.isIncluded && this.ImportSystem != null)
                {
                    this.ImportSystem.SetIncluded();
                }
            }
        }

        public override HorizontalAlignment IconHorizontalAlignment
        {
            get { return HorizontalAlignment.Right; }
        }

        /// <summary>
        /// Combines the name with the occurrence count and, once linked, the database number behind
        /// the localized LANG_TIDA_SHORT text. For example, name "Pump", 3 occurrences and number
        /// 12 give "Pump (3) [&lt;short text&gt;: 12]"; an unlinked component shows just "Pump
        /// (3)".
        /// </summary>
        public override string Label
        {
            get
            {
                var lbl = string.Format("{0} ({1})", this.Name, this.instances.Count);
                if (this.tdbComponent != null)
                {
                    lbl += string.Format(" [{0}: {1}]", Language.Language.GetLang("LANG_TIDA_SHORT"), this.tdbComponent.Number);
                }

                return lbl;
            }
        }

        public override int Level
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Colour code for classification status. It is white once imported, green when exactly one
        /// suggestion exists and orange for two or more. It is red for none, for example when the
        /// scheme is not handled or no rule matched.
        /// </summary>
        public SolidColorBrush State
        {
            get
            {
                if (this.IsAlreadyImported)
                {
                    return Brushes.White;
                }
                else if (this.ClassificationSuggestions.Count == 1)
                {
                    return Brushes.Green;
                }
                else if (this.ClassificationSuggestions.Count > 1)
                {
                    return Brushes.Orange;
                }

                return Brushes.Red;
            }
        }

        /// <summary>
        /// Building-part code chosen by one of the Set_..._SystemClassificationSuggestion methods.
        /// It stays null when no rule set one or the scheme was not handled.
        /// </summary>
        public string SystemClassificationSuggestion { get; private set; }

        public TdbComponent TdbComponent
        {
            get
            {
                return this.tdbComponent;
            }

            set
            {
                // Assigning the same reference returns early, so no events fire and siblings are
                // not refreshed.
                if (this.tdbComponent == value)
                {
                    return;
                }

                this.tdbComponent = value;
                // IsExisting follows the link, so clearing the link marks the component as new
                // again.
                this.IsExisting = value != null;

                // Linking adopts the database component's number and name as "Number - Name" and
                // makes its classification the sole suggestion. Clearing the link keeps the
                // previous name, classification and suggestions.
                if (this.tdbComponent != null)
                {
                    Name = string.Format("{0} - {1}", this.tdbComponent.Number, this.tdbComponent.Name);

                    // The linked component's ClassificationId is resolved through the manager's
                    // classification hashtable; an id missing from it yields null from the
                    // Hashtable indexer.
                    var fastClassifications = ((TdbManager)this.Project.TdbManager).GetComponentClassificationRecordsHashTable();
                    this.classification = (TdbComponentClassificationRecord)fastClassifications[this.tdbComponent.ClassificationId];
                    this.ClassificationSuggestions = new ObservableCollection<TdbComponentClassificationRecord>
                    {
                        Classification
                    };
                }

                // Siblings in the same system exclude components linked by others from their
                // selectable lists, so they must re-read ExistingComponents and CanChooseExisting
                // after this link changes.
                if (this.ImportSystem != null && this.ImportSystem.ImportComponents != null)
                {
                    this.ImportSystem.ImportComponents.Where(c => c != this).ForEach(c => { c.RefreshExisting(); });
                }

                // Events are raised only after all state is updated, so bindings read the finished
                // name, classification and existing flag together.
                this.OnPropertyChanged("Classification");
                this.OnPropertyChanged("Name");
                this.OnPropertyChanged("IsExisting");
                this.OnPropertyChanged("IsNew");
            }
        }

        /// <summary>
        /// Returns null when no classification is chosen or the system has no database system, so
        /// no existing components are offered.
        /// </summary>
        public CompositeCollection ExistingComponents
        {
            get
            {
                CompositeCollection ccoll = null;

                if (Classification != null && ImportSystem.TdbSystem != null)
                {
                    var comps = GetSelectableExistingComponents();
                    // The empty string is the first entry, giving the choice list a blank item
                    // ahead of the matching components.
                    ccoll = new CompositeCollection    
                    {
                        string.Empty,
                        new CollectionContainer()
                        {
                            Collection = comps
                        }
                    };    
                }
                
                // Reading this list also raises CanChooseExisting, which depends on the same
                // filter.
                this.OnPropertyChanged("CanChooseExisting");

                return ccoll;
            }
        }

        /// <summary>
        /// Requires inclusion, a classification, a database system and at least one selectable
        /// component. The checks run left to right and stop at the first false one, so the filter
        /// query runs only when the cheaper conditions hold.
        /// </summary>
        public override bool CanChooseExisting
        {
            get
            {
                return this.IsIncluded && this.Classification != null && ImportSystem.TdbSystem != null && GetSelectableExistingComponents().Any();
            }
        }

        internal TdbImportComponentConfiguration ImportConfiguration { get; set; }

        /// <summary>
        /// Used on siblings by the TdbComponent setter, so their selectable lists drop or regain
        /// the component just linked or unlinked.
        /// </summary>
        public void RefreshExisting()
        {
            this.OnPropertyChanged("CanChooseExisting");
            this.OnPropertyChanged("ExistingComponents");
        }

        /// <summary>
        /// Notifies bindings of the occurrence list, since AddInstance raises no event itself.
        /// </summary>
        public void RefreshInstanceCount()
        {
            this.OnPropertyChanged("ImportInstances");
        }

        /// <summary>
        /// Opens the type dialog for the system's database system. On a non-null, non-empty answer,
        /// it resolves the result through the same classification hashtable used by the
        /// TdbComponent setter; a cancelled or empty answer changes nothing.
        /// </summary>
        public override void ChooseClassification(object param)
        {
            var classification = TdbDialogs.ShowTypeDialog(this.Project, this.ImportSystem.TdbSystem);
            if (classification != null && !classification.IsEmpty())
            {
                Hashtable fastClassification = ((TdbManager)this.Project.TdbManager).GetComponentClassificationRecordsHashTable();
                this.Classification = (TdbComponentClassificationRecord)fastClassification[classification];
                // A pick outside the current suggestions is appended, which changes the count and
                // so State. For example, one suggestion becoming two turns green into orange,
                // hence the State event.
                if (!this.ClassificationSuggestions.Contains(this.Classification))
                {
                    this.ClassificationSuggestions.Add(this.Classification);
                    this.OnPropertyChanged("State");
                }

                this.OnPropertyChanged("Classification");
            }
        }

        /// <summary>
        /// Rebinds the component to another system and its import configuration. Dropping
        /// cachedProperties forces the next GetProperties call to rebuild with the new
        /// configuration; no events are raised here.
        /// </summary>
        public void HandleComponentMoved(SystemViewModel newSystemVM, TdbImportComponentConfiguration newImportConfiguration)
        {
            ImportConfiguration = newImportConfiguration;
            ImportSystem = newSystemVM;
            cachedProperties = null;
        }


        /// <summary>
        /// Pairs an occurrence with its type. Nothing is invalidated here: cachedProperties keeps
        /// its old rows until rebuilt, and no event is raised.
        /// </summary>
        internal void AddInstance(IfcTypeObject type, IfcObject o)
        {
            this.instances.Add(new ComponentInstanceViewModel(o, type));
        }

        /// <summary>
        /// Shorthand that does not request the GlobalID row.
        /// </summary>
        internal List<PropertyViewModel> GetProperties(bool getInstanceProperties, bool returnCachedProperties)
        {
            return GetProperties(getInstanceProperties, returnCachedProperties, false);
        }

        /// <summary>
        /// Returns merged property rows, rebuilding the cache when needed. The cache is also
        /// rebuilt whenever the caller asks not to use it.
        /// </summary>
        internal List<PropertyViewModel> GetProperties(bool getInstanceProperties, bool returnCachedProperties, bool alwaysReturnInstanceGlobalIDProperty)
        {
            // A cache is reused only when the caller allows it and it was built with the same
            // instance-properties flag. For example, a cache built with false and a request with
            // true triggers a rebuild.
            if ((cachedProperties != null) && returnCachedProperties)
            {
                if (cachedPropertiesHasInstanceInfo != getInstanceProperties)
                {
                    RefreshCachedProperties(getInstanceProperties);
                }
            }
            else
            {
                RefreshCachedProperties(getInstanceProperties);
            }

            // When the caller needs the GlobalID row but the cache lacks occurrence properties, a
            // copy with that row appended is returned, so the cached list itself stays unchanged.
            // A cache of 8 rows gives a 9-row result.
            if (alwaysReturnInstanceGlobalIDProperty && !cachedPropertiesHasInstanceInfo)
            {
                return new List<PropertyViewModel>(cachedProperties) { instanceGlobalIDProperty };
            }
            // Otherwise the cached list itself is returned, so all callers share the same list
            // instance.
            return cachedProperties;

        }

        /// <summary>
        /// Holds the classification codes chosen by one rule, plus the building-part code set
        /// afterwards, and resolves the codes to records.
        /// </summary>
        private class ClassificationSuggestion
        {
            public ClassificationSuggestion(string classificationCode)
            {
                this.ClassificationCodes = new string[] { classificationCode };
            }

            public ClassificationSuggestion(string[] classificationCodes)
            {
                this.ClassificationCodes = classificationCodes;
            }

            /// <summary>
            /// Only this class reads the codes, but the outer class can replace them, as the slab
            /// rule does to narrow its default pair.
            /// </summary>
            public string[] ClassificationCodes { private get; set; }

            /// <summary>
            /// Filled by the Set_..._SystemClassificationSuggestion methods after the codes are
            /// chosen.
            /// </summary>
            public string SystemClassificationSuggestion { get; set; }

            /// <summary>
            /// Resolves codes in order, one output slot per code. A code absent from the hashtable
            /// leaves a null slot and logs a warning, so codes {"CK","VD"} with only "CK" loaded
            /// give [record, null].
            /// </summary>
            public TdbComponentClassificationRecord[] GetClassificationRecords(Project project, SystemAndComponentBuilder logger)
            {
                Hashtable fastClassification = ((TdbManager)project.TdbManager).GetComponentClassificationRecordsHashTable();
                TdbComponentClassificationRecord[] res = new TdbComponentClassificationRecord[this.ClassificationCodes.Length];

                for (int i = 0; i < this.ClassificationCodes.Length; i++)
                {
                    if (fastClassification.ContainsKey(ClassificationCodes[i]))
                    {
                        res[i] = (TdbComponentClassificationRecord)fastClassification[ClassificationCodes[i]];
                    }
                    else
                    {
                        logger.LogBuildWarning("Unable to get component classification from suggested code: '{0}'. Is the correct classification structure loaded in TIDA?".FormatWith(ClassificationCodes[i]));
                    }
                }

                return res;
            }
        }

        internal ComponentViewModel(IfcTypeObject ifcType, IfcObject ifcInstance, TdbImportComponentConfiguration config, Project project, string classificationType, SystemAndComponentBuilder logger)
        {
            // The list must exist before AddInstance adds the first occurrence.
            this.instances = new List<ComponentInstanceViewModel>();
            this.AddInstance(ifcType, ifcInstance);
            this.Project = project;
            this.ImportConfiguration = config;
            this.ClassificationSuggestions = new ObservableCollection<TdbComponentClassificationRecord>();
            // A new view model starts as not yet imported.
            this.IsNotAlreadyImported = true;

            // Suggestions are computed only for an empty scheme name or "TFM 3451:2009". Any other
            // scheme leaves the suggestions empty and Classification null, so State reports red.
            if (string.IsNullOrEmpty(classificationType) || classificationType == "TFM 3451:2009")
            {
                var suggestion = this.GetTFMComponentClassificationSuggestion(ifcType, ifcInstance, config, logger);

                if (suggestion != null)
                {
                    // The scheme picks the building-part table: "TFM 3451:2009" uses the dedicated
                    // variant, and an empty scheme uses the general one. Both write to the same
                    // suggestion object.
                    if (classificationType == "TFM 3451:2009")
                    {
                        this.Set_TFM_3451_2009_SystemClassificationSuggestion(suggestion, ifcType, ifcInstance, config, logger);
                    }
                    else
                    {
                        this.Set_TFM_SystemClassificationSuggestion(suggestion, ifcType, ifcInstance, config, logger);
                    }

                    // Codes are turned into records only after the building-part code is set.
                    // Entry 0 of the suggestion list then becomes the initial Classification;
                    // setting it through the property raises the ExistingComponents and
                    // Classification events.
                    this.ClassificationSuggestions.AddRangeUnique(suggestion.GetClassificationRecords(this.Project, logger));

                    this.Classification = this.ClassificationSuggestions[0];
                    this.SystemClassificationSuggestion = suggestion.SystemClassificationSuggestion;
                }
            }
        }

        /// <summary>
        /// Maps the IFC type, and for building parts also the occurrence class, to candidate
        /// classification codes. Checks run top to bottom and the first rule that returns wins; a
        /// switch that hits break falls through to later checks, and null is returned when nothing
        /// matches. A covering with WRAPPING or an unlisted predefined type returns null at once
        /// and skips all later rules.
        /// </summary>
        private ClassificationSuggestion GetTFMComponentClassificationSuggestion(IfcTypeObject ifcType, IfcObject ifcInstance, TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger)
        {
            // Alarm names are upper-cased before matching. "MANUELL" gives one code, "RØYK" or
            // "GASS" another, and any other name gets all five candidates.
            if (ifcType is IfcAlarmType)
            {
                if (ifcType.Name.ToString().ToUpper().Contains("MANUELL"))
                {
                    return new ClassificationSuggestion("XS");
                }
                else if (ifcType.Name.ToString().ToUpper().Contains("RØYK") || ifcType.Name.ToString().ToUpper().Contains("GASS"))
                {
                    return new ClassificationSuggestion("RY");
                }
                else
                {
                    return new ClassificationSuggestion(new string[] { "RY", "XS", "RZ", "RB", "XH" });
                }
            }

            if (ifcType is IfcCableCarrierFittingType)
            {
                return new ClassificationSuggestion(new string[]{ "CR", "KK", "KR" });
            }

            // Only the three listed segment kinds give a code; other predefined types fall through
            // to the remaining checks.
            if (ifcType is IfcCableCarrierSegmentType)
            {
                switch (((IfcCableCarrierSegmentType)ifcType).PredefinedType)
                {
                    case IfcCableCarrierSegmentTypeEnum.CABLELADDERSEGMENT:
                        return new ClassificationSuggestion("CR");
                    case IfcCableCarrierSegmentTypeEnum.CABLETRAYSEGMENT:
                        return new ClassificationSuggestion("KK");
                    case IfcCableCarrierSegmentTypeEnum.CONDUITSEGMENT:
                        return new ClassificationSuggestion("KR");
                    default:
                        break;
                }

            }

            if (ifcType is IfcCableSegmentType)
            {
                return new ClassificationSuggestion(new string[] { "KV", "KW", "KX" });
            }

            // Each listed predefined kind maps to one code. For NOTDEFINED or an unlisted kind,
            // only a name containing "HØYTTALER" yields a code; otherwise the chain continues.
            if (ifcType is IfcElectricApplianceType)
            {
                IfcElectricApplianceType eat = ifcType as IfcElectricApplianceType;

                switch (eat.PredefinedType)
                {
                    case IfcElectricApplianceTypeEnum.COMPUTER:
                        return new ClassificationSuggestion("OD");
                    case IfcElectricApplianceTypeEnum.DIRECTWATERHEATER:
                        return new ClassificationSuggestion("LH");
                    case IfcElectricApplianceTypeEnum.DISHWASHER:
                        return new ClassificationSuggestion("GV");
                    case IfcElectricApplianceTypeEnum.ELECTRICCOOKER:
                        return new ClassificationSuggestion("GA");
                    case IfcElectricApplianceTypeEnum.ELECTRICHEATER:
                        return new ClassificationSuggestion("LH");
                    case IfcElectricApplianceTypeEnum.FREEZER:
                        return new ClassificationSuggestion("GF");
                    case IfcElectricApplianceTypeEnum.FRIDGE_FREEZER:
                        return new ClassificationSuggestion("GK");
                    case IfcElectricApplianceTypeEnum.INDIRECTWATERHEATER:
                        return new ClassificationSuggestion("LH");
                    case IfcElectricApplianceTypeEnum.MICROWAVE:
                        return new ClassificationSuggestion("GM");
                    case IfcElectricApplianceTypeEnum.PRINTER:
                        return new ClassificationSuggestion("UJ");
                    case IfcElectricApplianceTypeEnum.REFRIGERATOR:
                        return new ClassificationSuggestion("GK");
                    case IfcElectricApplianceTypeEnum.RADIANTHEATER:
                        return new ClassificationSuggestion("LH");
                    case IfcElectricApplianceTypeEnum.TELEPHONE:
                        return new ClassificationSuggestion("OT");
                    case IfcElectricApplianceTypeEnum.WASHINGMACHINE:
                        return new ClassificationSuggestion("GV");
                    case IfcElectricApplianceTypeEnum.WATERHEATER:
                        return new ClassificationSuggestion("LH");
                    case IfcElectricApplianceTypeEnum.NOTDEFINED:
                    default:
                        if (eat.Name.ToString().ToUpper().Contains("HØYTTALER"))
                        {
                            return new ClassificationSuggestion("UH");
                        }
                        break;
                }
            }

            if (ifcType is IfcElectricFlowStorageDeviceType)
            {
                return new ClassificationSuggestion("NB");
            }

            if (ifcType is IfcElectricHeaterType)
            {
                return new ClassificationSuggestion("LH");
            }

            if (ifcType is IfcElectricMotorType)
            {
                return new ClassificationSuggestion("XM");
            }

            if (ifcType is IfcJunctionBoxType)
            {
                return new ClassificationSuggestion("UX");
            }

            if (ifcType is IfcLampType)
            {
                return new ClassificationSuggestion("UP");
            }

            if (ifcType is IfcLightFixtureType)
            {
                return new ClassificationSuggestion("UP");
            }

            // Audio-visual and communication outlets get two candidates each and power outlets
            // one; other kinds continue down the chain.
            if (ifcType is IfcOutletType)
            {
                switch (((IfcOutletType)ifcType).PredefinedType)
                {
                    case IfcOutletTypeEnum.AUDIOVISUALOUTLET:
                        return new ClassificationSuggestion(new string[] { "UR", "UY" });
                    case IfcOutletTypeEnum.COMMUNICATIONSOUTLET:
                        return new ClassificationSuggestion(new string[] { "UD", "UT" });
                    case IfcOutletTypeEnum.POWEROUTLET:
                        return new ClassificationSuggestion("UE");
                    default:
                        break;
                }
            }
            
            // Only circuit breakers and earth-failure devices return here; other protective
            // devices continue down the chain.
            if (ifcType is IfcProtectiveDeviceType)
            {
                switch (((IfcProtectiveDeviceType)ifcType).PredefinedType)
                {
                    case IfcProtectiveDeviceTypeEnum.CIRCUITBREAKER:
                        return new ClassificationSuggestion("XQ");
                    case IfcProtectiveDeviceTypeEnum.EARTHFAILUREDEVICE:
                        return new ClassificationSuggestion("QE");
                    default:
                        break;
                }
            }

            if (ifcType is IfcSwitchingDeviceType)
            {
                return new ClassificationSuggestion("XS");
            }

            if (ifcType is IfcTransformerType)
            {
                return new ClassificationSuggestion("XT");
            }

            //5. 3451 Mediastrømmer
            if (ifcType is IfcDuctSegmentType || ifcType is IfcDuctFittingType)
            {
                return new ClassificationSuggestion("KK");
            }

            if (ifcType is IfcDuctSilencerType)
            {
                return new ClassificationSuggestion("QL");
            }

            // Every pipe segment kind yields "KR", since the RIGIDSEGMENT case and the default
            // return the same code.
            if (ifcType is IfcPipeSegmentType)
            {
                switch (((IfcPipeSegmentType)ifcType).PredefinedType)
                {
                    case IfcPipeSegmentTypeEnum.RIGIDSEGMENT:
                        return new ClassificationSuggestion("KR");
                    default:
                        return new ClassificationSuggestion("KR");
                }
            }
            
            if (ifcType is IfcPipeFittingType)
            {
                return new ClassificationSuggestion("KR");
            }            
            
            //6. 3454 AIRTERMINAL
            if (ifcType is IfcAirTerminalType)
            {
                // Both Name and ApplicableOccurrence are checked for null before being
                // upper-cased. "AVTREKK" or "FRALUFT" is tested first, so text holding one of
                // those and also "TILLUFT" gets "SF". Text with none of the keywords gets both
                // codes, "ST" first.
                var tp = ifcType as IfcAirTerminalType;
                if ((tp.Name != null && (tp.Name.ToString().ToUpper().Contains("AVTREKK") || tp.Name.ToString().ToUpper().Contains("FRALUFT"))) || (tp.ApplicableOccurrence != null && (tp.ApplicableOccurrence.ToString().ToUpper().Contains("AVTREKK") || tp.ApplicableOccurrence.ToString().ToUpper().Contains("FRALUFT"))))
                {
                    return new ClassificationSuggestion(new string[] { "SF" });
                }
                else if ((tp.Name != null && tp.Name.ToString().ToUpper().Contains("TILLUFT")) || (tp.ApplicableOccurrence != null && tp.ApplicableOccurrence.ToString().ToUpper().Contains("TILLUFT")))
                {
                    return new ClassificationSuggestion(new string[] { "ST" });
                }
                return new ClassificationSuggestion(new string[] { "ST", "SF" });
            }

            // 7. TFM Håndbok 3451:2011.1 Bygningskonstruksjoner
            if (ifcInstance is IfcBeam || ifcType is IfcBeamType)
            {
                // From here on, rules also match on the occurrence class, so a building part
                // without a type object can still get a suggestion.
                return new ClassificationSuggestion("AB");
            }

            if (ifcType is IfcColumnType || ifcInstance is IfcColumn)
            {
                return new ClassificationSuggestion("AS");
            }

            if (ifcInstance is IfcCurtainWall)
            {
                return new ClassificationSuggestion("AV");
            }

            // Whether fire rating and external flag come from the type or the occurrence is
            // decided by GetTypeOrInstanceBasedOnConfig. A non-empty fire rating wins over the
            // external test; an external flag or a name containing "YTTER" gives two candidates,
            // and any other door gets four.
            if (ifcInstance is IfcDoor || ifcType is IfcDoorStyle)
            {
                var doorTyp = this.GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, new List<string>() { "Pset_DoorCommon.FireRating", "Pset_DoorCommon.IsExternal" }, importConfiguration, logger);
                if (!string.IsNullOrEmpty(doorTyp.GetExPropertyStringValue("Pset_DoorCommon.FireRating")))
                {
                    return new ClassificationSuggestion(new string[] { "DB", "DI", "DU" });
                }
                else if (doorTyp.GetExPropertyBoolValue("Pset_DoorCommon.IsExternal") || doorTyp.Name.ToString().ToUpper().Contains("YTTER") )
                {
                    return new ClassificationSuggestion(new string[] { "DU", "DB" });
                }

                return new ClassificationSuggestion(new string[] { "DI", "DB", "DF", "DU" });
            }

            // A plate whose type is a curtain panel gets two codes. A plate occurrence without a
            // type object skips that test and gets "AP".
            if (ifcInstance is IfcPlate || ifcType is IfcPlateType)
            {
                if (ifcType != null && ((IfcPlateType)ifcType).PredefinedType == IfcPlateTypeEnum.CURTAIN_PANEL)
                {
                    return new ClassificationSuggestion(new string[] { "AG", "DV" });
                }

                return new ClassificationSuggestion("AP");
            }

            if (ifcInstance is IfcRailing || ifcType is IfcRailingType)
            {
                return new ClassificationSuggestion(new string[] { "QM", "VM" });
            }

            // Starts with two candidates and narrows to "CK" for FLOOR or ROOF. LANDING, BASESLAB
            // and other kinds keep both.
            if ((ifcInstance is IfcSlab || ifcType is IfcSlabType))
            {
                var slabTyp = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "PredefinedType", importConfiguration, logger);
                ClassificationSuggestion suggestion = new ClassificationSuggestion(new string[] { "CK", "VD" });

                if (slabTyp != null)
                {
                    // The occurrence's predefined type is used only when the lookup returned the
                    // occurrence itself; otherwise the type's value is read.
                    switch (slabTyp == ifcInstance ? ((IfcSlab)ifcInstance).PredefinedType : ((IfcSlabType)ifcType).PredefinedType)
                    {
                        case IfcSlabTypeEnum.FLOOR:
                        case IfcSlabTypeEnum.ROOF:
                            suggestion.ClassificationCodes = new string[] { "CK" };
                            break;
                        case IfcSlabTypeEnum.LANDING:
                        case IfcSlabTypeEnum.BASESLAB:
                            break;
                        default:
                            break;
                    }
                }

                return suggestion;
            }

            if (ifcInstance is IfcWall || ifcType is IfcWallType)
            {
                return new ClassificationSuggestion("AV");
            }

            if (ifcInstance is IfcWindow || ifcType is IfcWindowStyle)
            {
                return new ClassificationSuggestion("DV");
            }

            if (ifcInstance is IfcStair)
            {
                return new ClassificationSuggestion("CT");
            }

            if (ifcInstance is IfcRoof)
            {
                return new ClassificationSuggestion("AK");
            }

            if (ifcInstance is IfcFooting)
            {
                return new ClassificationSuggestion("AK");
            }

            // Furnishing matches several classes and offers a long candidate list, so State shows
            // orange until one is chosen.
            if (ifcType is IfcFurnitureType || ifcType is IfcFurnishingElementType || ifcInstance is IfcFurnishingElement)
            {
                return new ClassificationSuggestion(new string[] { "AK", "FB", "FD", "FH", "FO", "FS", "FT", "FX", "GA", "GB", "GF", "GG", "GH", "GK", "GM", "GO", "GP", "GS", "GV", "GX", "HB", "IK", "IS", "QZ", "UP", "VS", "XM", "NW", "NX", "NY", "NM" });
            }

            // 8. TFM Håndbok 3456:2012.1 VVS
            if (ifcInstance is IfcCovering || ifcType is IfcCoveringType)
            {
                // With no type object, the occurrence's predefined type is used without consulting
                // the configuration.
                switch (ifcType == null || this.GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "PredefinedType", importConfiguration, logger) == ifcInstance ? ((IfcCovering)ifcInstance).PredefinedType : ((IfcCoveringType)ifcType).PredefinedType)
                {
                    case IfcCoveringTypeEnum.CEILING:
                        return new ClassificationSuggestion(new string[] { "EB", "LD", "LH" });
                    case IfcCoveringTypeEnum.FLOORING:
                        return new ClassificationSuggestion(new string[] { "AP", "EB" });
                    case IfcCoveringTypeEnum.CLADDING:
                        return new ClassificationSuggestion(new string[] { "BB", "MM" });
                    case IfcCoveringTypeEnum.ROOFING:
                        return new ClassificationSuggestion("EB");
                    case IfcCoveringTypeEnum.SKIRTINGBOARD:
                        return new ClassificationSuggestion(new string[] { "BB", "MM" });
                    case IfcCoveringTypeEnum.WRAPPING:
                    default:
                        return null;
                }
            }

            // Only BALANCINGDAMPER returns a code; every other kind, although listed, continues
            // down the chain.
            if (ifcType is IfcDamperType)
            {
                switch (((IfcDamperType)ifcType).PredefinedType)
                {
                    case IfcDamperTypeEnum.CONTROLDAMPER:
                    case IfcDamperTypeEnum.FIREDAMPER:
                    case IfcDamperTypeEnum.SMOKEDAMPER:
                    case IfcDamperTypeEnum.FIRESMOKEDAMPER:
                    case IfcDamperTypeEnum.BACKDRAFTDAMPER:
                    case IfcDamperTypeEnum.RELIEFDAMPER:
                    case IfcDamperTypeEnum.BLASTDAMPER:
                    case IfcDamperTypeEnum.GRAVITYDAMPER:
                    case IfcDamperTypeEnum.GRAVITYRELIEFDAMPER:
                    case IfcDamperTypeEnum.FUMEHOODEXHAUST:
                    case IfcDamperTypeEnum.USERDEFINED:
                    case IfcDamperTypeEnum.NOTDEFINED:
                        break;
                    case IfcDamperTypeEnum.BALANCINGDAMPER:
                        return new ClassificationSuggestion("SR");
                    default:
                        break;
                }
            }

            if (ifcType is IfcValveType)
            {
                return new ClassificationSuggestion(new string[] { "SA", "SB", "SV", "SM" });
            }

            if (ifcType is IfcSpaceHeaterType)
            {
                return new ClassificationSuggestion("LH");
            }

            if (ifcType is IfcHeatExchangerType)
            {
                return new ClassificationSuggestion("LV");
            }

            if (ifcType is IfcChillerType)
            {
                return new ClassificationSuggestion("LK");
            }

            // Expansion tanks and pressure vessels get one code; every other tank kind gets three
            // candidates.
            if (ifcType is IfcTankType)
            {
                switch (((IfcTankType)ifcType).PredefinedType)
                {
                    case IfcTankTypeEnum.EXPANSION:
                    case IfcTankTypeEnum.PRESSUREVESSEL:
                        return new ClassificationSuggestion("NT");
                    case IfcTankTypeEnum.PREFORMED:
                    case IfcTankTypeEnum.NOTDEFINED:
                    default:
                        return new ClassificationSuggestion(new string[] { "NT", "NU", "NO" });
                }
            }

            if (ifcType is IfcPumpType)
            {
                return new ClassificationSuggestion(new string[] { "JP", "JQ" });
            }

            if (ifcType is IfcUnitaryEquipmentType)
            {
                switch (((IfcUnitaryEquipmentType)ifcType).PredefinedType)
                {
                    case IfcUnitaryEquipmentTypeEnum.AIRHANDLER:
                        return new ClassificationSuggestion("IV");
                    case IfcUnitaryEquipmentTypeEnum.AIRCONDITIONINGUNIT:
                        return new ClassificationSuggestion("IK");
                    default:
                        break;
                }
            }

            // Every listed kind returns, with USERDEFINED and NOTDEFINED sharing the same six
            // candidates; only an unlisted value would continue.
            if (ifcType is IfcSanitaryTerminalType)
            {
                switch (((IfcSanitaryTerminalType)ifcType).PredefinedType)
                {
                    case IfcSanitaryTerminalTypeEnum.BATH:
                        return new ClassificationSuggestion("NM");
                    case IfcSanitaryTerminalTypeEnum.BIDET:
                        return new ClassificationSuggestion("NM");
                    case IfcSanitaryTerminalTypeEnum.CISTERN:
                        return new ClassificationSuggestion("NU");
                    case IfcSanitaryTerminalTypeEnum.SHOWER:
                        return new ClassificationSuggestion("FI");
                    case IfcSanitaryTerminalTypeEnum.SINK:
                        return new ClassificationSuggestion("NY");
                    case IfcSanitaryTerminalTypeEnum.SANITARYFOUNTAIN:
                        return new ClassificationSuggestion("NY");
                    case IfcSanitaryTerminalTypeEnum.TOILETPAN:
                        return new ClassificationSuggestion("NX");
                    case IfcSanitaryTerminalTypeEnum.URINAL:
                        return new ClassificationSuggestion("NX");
                    case IfcSanitaryTerminalTypeEnum.WASHHANDBASIN:
                        return new ClassificationSuggestion("NY");
                    case IfcSanitaryTerminalTypeEnum.WCSEAT:
                        return new ClassificationSuggestion(new string[] { "NX", "FO" });
                    case IfcSanitaryTerminalTypeEnum.USERDEFINED:
                        return new ClassificationSuggestion(new string[] { "NM", "NU", "NY", "FI", "FO", "NX" });
                    case IfcSanitaryTerminalTypeEnum.NOTDEFINED:
                        return new ClassificationSuggestion(new string[] { "NM", "NU", "NY", "FI", "FO", "NX" });

                    default:
                        break;
                }
            }

            // Floor and gully drains, interceptors and roof drains return codes; disposal units,
            // traps and undefined kinds continue down the chain.
            if (ifcType is IfcWasteTerminalType)
            {
                IfcWasteTerminalType iwt = ifcType as IfcWasteTerminalType;

                switch (iwt.PredefinedType)
                {
                    case IfcWasteTerminalTypeEnum.FLOORTRAP:
                    case IfcWasteTerminalTypeEnum.FLOORWASTE:
                    case IfcWasteTerminalTypeEnum.GULLYSUMP:
                    case IfcWasteTerminalTypeEnum.GULLYTRAP:
                        return new ClassificationSuggestion("KN");
                    case IfcWasteTerminalTypeEnum.GREASEINTERCEPTOR:
                    case IfcWasteTerminalTypeEnum.OILINTERCEPTOR:
                    case IfcWasteTerminalTypeEnum.PETROLINTERCEPTOR:
                        return new ClassificationSuggestion("MO");
                    case IfcWasteTerminalTypeEnum.ROOFDRAIN:
                        return new ClassificationSuggestion("KQ");
                    case IfcWasteTerminalTypeEnum.WASTEDISPOSALUNIT:
                    case IfcWasteTerminalTypeEnum.WASTETRAP:
                    case IfcWasteTerminalTypeEnum.USERDEFINED:
                    case IfcWasteTerminalTypeEnum.NOTDEFINED:
                    default:
                        break;
                }
            }

            // Air and water filters get three candidates each, and an undefined filter gets ten;
            // other kinds continue.
            if (ifcType is IfcFilterType)
            {
                switch (((IfcFilterType)ifcType).PredefinedType)
                {
                    case IfcFilterTypeEnum.AIRPARTICLEFILTER:
                        return new ClassificationSuggestion(new string[] { "MF", "MM", "MA" });
                    case IfcFilterTypeEnum.WATERFILTER:
                        return new ClassificationSuggestion(new string[] { "MV", "MA", "MG" });
                    case IfcFilterTypeEnum.NOTDEFINED:
                        return new ClassificationSuggestion(new string[] { "MF", "MM", "MA", "MG", "MB", "MC", "MT", "MU", "MV", "MX" });
                    default:
                        break;
                }
            }

            // Sprinklers and undefined terminals get "UZ"; breeching inlets, hydrants and hose
            // reels continue.
            if (ifcType is IfcFireSuppressionTerminalType)
            {
                switch (((IfcFireSuppressionTerminalType)ifcType).PredefinedType)
                {
                    case IfcFireSuppressionTerminalTypeEnum.BREECHINGINLET:
                    case IfcFireSuppressionTerminalTypeEnum.FIREHYDRANT:
                    case IfcFireSuppressionTerminalTypeEnum.HOSEREEL:
                        break;
                    case IfcFireSuppressionTerminalTypeEnum.SPRINKLER:
                        return new ClassificationSuggestion("UZ");
                    case IfcFireSuppressionTerminalTypeEnum.NOTDEFINED:
                        return new ClassificationSuggestion("UZ");
                    default:
                        break;
                }
            }

            // Electric meters get "OE", and flow and water meters share "RF"; user-defined and
            // undefined meters continue.
            if (ifcType is IfcFlowMeterType)
            {
                switch (((IfcFlowMeterType)ifcType).PredefinedType)
                {
                    case IfcFlowMeterTypeEnum.USERDEFINED:
                    case IfcFlowMeterTypeEnum.NOTDEFINED:
                        break;
                    case IfcFlowMeterTypeEnum.ELECTRICMETER:
                        return new ClassificationSuggestion("OE");
                    case IfcFlowMeterTypeEnum.FLOWMETER:
                        return new ClassificationSuggestion("RF");
                    case IfcFlowMeterTypeEnum.WATERMETER:
                        return new ClassificationSuggestion("RF");
                    default:
                        break;
                }
            }

            if (ifcType is IfcTransportElementType)
            {
                return new ClassificationSuggestion("KH");
            }

            // No rule matched, so the constructor leaves the suggestions empty.
            return null;
        }

        /// <summary>
        /// Single-property form of the lookup below.
        /// </summary>
        private IfcObjectDefinition GetTypeOrInstanceBasedOnConfig(IfcTypeObject ifcType, IfcObject ifcInstance, string propertyValueToGet, TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger)
        {
            return GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, new List<string>() { propertyValueToGet }, importConfiguration, logger);
        }

        /// <summary>
        /// Decides whether properties should be read from the IFC type or from the occurrence, by
        /// where the import configuration maps each requested property. If a property is missing
        /// from the configuration, or the properties are split between type and occurrence, the
        /// lookup falls back: it logs warnings unless the configuration is a runtime one, and
        /// returns the type when present. For example, a door whose fire rating is a type attribute
        /// and whose external flag is an instance attribute gets a warning and the type.
        /// </summary>
        private IfcObjectDefinition GetTypeOrInstanceBasedOnConfig(IfcTypeObject ifcType, IfcObject ifcInstance, IList<string> propertyValuesToGet, TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger)
        {
            bool isConfigOk = true;

            List<TdbImportComponentAttributeConfiguration> configurations = new List<TdbImportComponentAttributeConfiguration>();

            // Builds "<type class> or <occurrence class>" for warnings, dropping the absent side
            // and the " or " when either object is null.
            string readableClassNames = string.Empty;

            if (ifcType != null)
            {
                readableClassNames += ifcType.ClassName;
            }

            if (ifcType != null && ifcInstance != null)
            {
                readableClassNames += " or ";
            }

            if (ifcInstance != null)
            {
                readableClassNames += ifcInstance.ClassName;
            }

            foreach (string propertyValueToGet in propertyValuesToGet)
            {
                // Each property is looked up by the same string the rules pass, such as
                // "Pset_DoorCommon.IsExternal" or "PredefinedType".
                var attConfig = importConfiguration.GetAttributeConfiguration(propertyValueToGet);

                if (attConfig == null)
                {
                    isConfigOk = false;

                    if (!importConfiguration.IsRuntimeConfiguration)
                    {
                        logger.LogBuildWarning("Property '{0}' must be part of configuration for '{1}' in order to classify correct.".FormatWith(propertyValueToGet, readableClassNames));
                    }
                }
                else
                {
                    configurations.Add(attConfig);
                }
            }

            // With two or more configured properties, all must share the first entry's attribute
            // type; a single property cannot conflict.
            if (configurations.Count > 1)
            {
                var firstType = configurations[0].Type;

                if (configurations.Any(a => a.Type != firstType))
                {
                    if (!importConfiguration.IsRuntimeConfiguration)
                    {
                        logger.LogBuildWarning("All required propertes '{0}' must be part of configuration for either '{1}' in order to classify correct.".FormatWith(string.Join(", ", propertyValuesToGet), readableClassNames));
                    }

                    isConfigOk = false;
                }
            }

            // Falls back to the type when present. With no type, the occurrence is returned, so
            // callers that pass a null type always get the occurrence.
            if (!isConfigOk)
            {
                if (ifcType != null)
                {
                    return ifcType;
                }

                return ifcInstance;
            }

            // Type is returned only when every requested property is configured as a type
            // attribute; any instance-level entry, or a missing type, sends the lookup to the
            // instance.
            if (configurations.All(a => a.Type == TdbImportComponentAttributeConfiguration.ConfigurationAttributeType.Type))
            {
                // When every property is type-level but no type object exists, the occurrence is
                // returned instead.
                return ifcType ?? (IfcObjectDefinition)ifcInstance;
            }

            return ifcInstance;
        }

        /// <summary>
        /// Sets only the building-part code on an already chosen suggestion. Rules are checked in
        /// order and each matching rule returns. A match that sets nothing, such as a non-panel
        /// plate type or a LANDING slab, leaves the code null.
        /// </summary>
        private void Set_TFM_SystemClassificationSuggestion(ClassificationSuggestion res, IfcTypeObject ifcType, IfcObject ifcInstance, TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger)
        {
            //10. TFM Håndbok 3450:2013 Byggteknikk
            if (ifcType is IfcLampType)
            {
                res.SystemClassificationSuggestion = "442";
                return;
            }

            if (ifcType is IfcLightFixtureType)
            {
                res.SystemClassificationSuggestion = "442";
                return;
            }

            if (ifcInstance is IfcBeam || ifcType is IfcBeamType)
            {
                res.SystemClassificationSuggestion = "223";
                return;
            }

            if (ifcType is IfcColumnType || ifcInstance is IfcColumn)
            {
                res.SystemClassificationSuggestion = "222";
                return;
            }

            if (ifcInstance is IfcCurtainWall)
            {
                // Curtain walls pass a null type, so the lookup always resolves to the occurrence;
                // its external flag chooses between "232" and "292".
                if (this.GetTypeOrInstanceBasedOnConfig(null, ifcInstance, "Pset_CurtainWallCommon.IsExternal", importConfiguration, logger).GetExPropertyBoolValue("Pset_CurtainWallCommon.IsExternal"))
                {
                    res.SystemClassificationSuggestion = "232";
                }
                else
                {
                    res.SystemClassificationSuggestion = "292";
                }

                return;
            }
            
            // Only a plate type counts here; a plate occurrence without a type continues down the
            // list and matches no later rule.
            if (ifcType is IfcPlateType)
            {
                if ((ifcType as IfcPlateType).PredefinedType == IfcPlateTypeEnum.CURTAIN_PANEL)
                {
                    res.SystemClassificationSuggestion = "233";
                }
                return;
            }

            if (ifcInstance is IfcDoor || ifcType is IfcDoorStyle)
            {
                // Uses the same two-property lookup as the code rule. A fire-rated door and a
                // plain interior door both get "294", while external doors get "235".
                var doorTyp = this.GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, new List<string>() { "Pset_DoorCommon.FireRating", "Pset_DoorCommon.IsExternal" }, importConfiguration, logger);
                if (!string.IsNullOrEmpty(doorTyp.GetExPropertyStringValue("Pset_DoorCommon.FireRating")))
                {
                    res.SystemClassificationSuggestion = "294";
                }
                else if (doorTyp.GetExPropertyBoolValue("Pset_DoorCommon.IsExternal") || doorTyp.Name.ToString().ToUpper().Contains("YTTER") )
                {
                    res.SystemClassificationSuggestion = "235";
                }
                else
                {
                    res.SystemClassificationSuggestion = "294";
                }

                return;
            }

            // FLOOR and ROOF share "225", BASESLAB gets "213", and LANDING or other kinds set
            // nothing. The type's value is read whenever the lookup did not return the occurrence.
            if ((ifcInstance is IfcSlab || ifcType is IfcSlabType)) // Gulv/Tak
            {
                var slabTyp = this.GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "PredefinedType", importConfiguration, logger);

                switch (slabTyp == ifcInstance ? ((IfcSlab)ifcInstance).PredefinedType : ((IfcSlabType)ifcType).PredefinedType)
                {
                    case IfcSlabTypeEnum.FLOOR:
                    case IfcSlabTypeEnum.ROOF:
                        res.SystemClassificationSuggestion = "225";
                        break;
                    case IfcSlabTypeEnum.BASESLAB:
                        res.SystemClassificationSuggestion = "213";
                        break;
                    case IfcSlabTypeEnum.LANDING:
                        break;
                    default:
                        break;
                }

                return;
            }

            // Also matches IfcWallStandardCase occurrences; the external flag alone decides
            // between "232" and "292".
            if (ifcInstance is IfcWall || ifcType is IfcWallType || ifcInstance is IfcWallStandardCase)
            {
                if (this.GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "Pset_WallCommon.IsExternal", importConfiguration, logger).GetExPropertyBoolValue("Pset_WallCommon.IsExternal"))
                {
                    res.SystemClassificationSuggestion = "232";
                }
                else
                {
                    res.SystemClassificationSuggestion = "292";
                }

                return;
            }

            if (ifcInstance is IfcWindow || ifcType is IfcWindowStyle)
            {
                if (this.GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "Pset_WindowCommon.IsExternal", importConfiguration, logger).GetExPropertyBoolValue("Pset_WindowCommon.IsExternal"))
                {
                    res.SystemClassificationSuggestion = "233";
                }
                else
                {
                    res.SystemClassificationSuggestion = "293";
                }

                return;
            }

            // Stairs are judged on the occurrence only, since a null type makes the lookup return
            // it.
            if (ifcInstance is IfcStair)
            {
                if (this.GetTypeOrInstanceBasedOnConfig(null, ifcInstance, "Pset_StairCommon.IsExternal", importConfiguration, logger).GetExPropertyBoolValue("Pset_StairCommon.IsExternal"))
                {
                    res.SystemClassificationSuggestion = "237";
                }
                else
                {
                    res.SystemClassificationSuggestion = "297";
                }

                return;
            }

            if (ifcInstance is IfcFooting)
            {
                res.SystemClassificationSuggestion = "214";
                return;
            }

            if (ifcType is IfcFurnitureType || ifcType is IfcFurnishingElementType || ifcInstance is IfcFurnishingElement)
            {
                res.SystemClassificationSuggestion = "286";
                return;
            }
            
            // 11. TFM Håndbok 3452:2009.1 Innredning, Installasjoner
            if (ifcType is IfcSanitaryTerminalType)
            {
                res.SystemClassificationSuggestion = "318";
                return;
            }

            if (ifcType is IfcTransportElementType)
            {
                switch ((ifcType as IfcTransportElementType).PredefinedType)
                {
                    case IfcTransportElementTypeEnum.ELEVATOR:
                        res.SystemClassificationSuggestion = "621";
                        break;
                    case IfcTransportElementTypeEnum.ESCALATOR:
                        res.SystemClassificationSuggestion = "633";
                        break;
                    case IfcTransportElementTypeEnum.MOVINGWALKWAY:
                        res.SystemClassificationSuggestion = "633";
                        break;
                    case IfcTransportElementTypeEnum.USERDEFINED:
                    case IfcTransportElementTypeEnum.NOTDEFINED:
                    default:
                        break;
                }

                return;
            }
        }

        /// <summary>
        /// Variant for the "TFM 3451:2009" scheme. It follows a similar rule order to the general
        /// variant but uses different codes, a four-way wall split, name-based furniture codes, and
        /// extra rules for coverings and roofs.
        /// </summary>
        private void Set_TFM_3451_2009_SystemClassificationSuggestion(ClassificationSuggestion res, IfcTypeObject ifcType, IfcObject ifcInstance, TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger)
        {
            //10. TFM Håndbok 3450:2013 Byggteknikk
            if (ifcType is IfcLampType || ifcType is IfcLightFixtureType)
            {
                res.SystemClassificationSuggestion = "442";
                return;
            }

            if (ifcInstance is IfcBeam || ifcType is IfcBeamType)
            {
                res.SystemClassificationSuggestion = "223";
                return;
            }

            if (ifcType is IfcColumnType || ifcInstance is IfcColumn)
            {
                res.SystemClassificationSuggestion = "222";
                return;
            }

            if (ifcInstance is IfcCurtainWall)
            {
                // External curtain walls get "233" here, and internal ones "243".
                if (this.GetTypeOrInstanceBasedOnConfig(null, ifcInstance, "Pset_CurtainWallCommon.IsExternal", importConfiguration, logger).GetExPropertyBoolValue("Pset_CurtainWallCommon.IsExternal"))
                {
                    res.SystemClassificationSuggestion = "233";
                }
                else
                {
                    res.SystemClassificationSuggestion = "243";
                }

                return;
            }

            if (ifcInstance is IfcDoor || ifcType is IfcDoorStyle)
            {
                // Unlike the general variant, fire rating is not consulted; only the external flag
                // or a name containing "YTTER" yields "234", and everything else gets "244".
                var doorTyp = this.GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "Pset_DoorCommon.IsExternal", importConfiguration, logger);
                if (doorTyp.GetExPropertyBoolValue("Pset_DoorCommon.IsExternal") || doorTyp.Name.ToString().ToUpper().Contains("YTTER") )
                {
                    res.SystemClassificationSuggestion = "234";
                }
                else
                {
                    res.SystemClassificationSuggestion = "244";
                }

                return;
            }

            if ((ifcInstance is IfcSlab || ifcType is IfcSlabType)) // Gulv/Tak
            {
                var slabTyp = this.GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "PredefinedType", importConfiguration, logger);

                // Each slab kind gets its own code. The type's value is read only when a type
                // object exists and the lookup did not return the occurrence.
                switch (slabTyp == ifcInstance || ifcType == null ? ((IfcSlab)ifcInstance).PredefinedType : ((IfcSlabType)ifcType).PredefinedType)
                {
                    case IfcSlabTypeEnum.FLOOR:
                        res.SystemClassificationSuggestion = "251";
                        break;
                    case IfcSlabTypeEnum.ROOF:
                        res.SystemClassificationSuggestion = "261";
                        break;
                    case IfcSlabTypeEnum.LANDING:
                        res.SystemClassificationSuggestion = "281";
                        break;
                    case IfcSlabTypeEnum.BASESLAB:
                        res.SystemClassificationSuggestion = "252";
                        break;
                    default:
                        break;
                }

                return;
            }

            if (ifcInstance is IfcWall || ifcType is IfcWallType || ifcInstance is IfcWallStandardCase)
            {
                // Both flags are looked up together so they come from the same object. For
                // example, external and not load-bearing gives "232", while internal and
                // load-bearing gives "241".
                var wallTyp = this.GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, new List<string> { "Pset_WallCommon.IsExternal", "Pset_WallCommon.LoadBearing" }, importConfiguration, logger);

                if (wallTyp.GetExPropertyBoolValue("Pset_WallCommon.IsExternal"))
                {
                    if (wallTyp.GetExPropertyBoolValue("Pset_WallCommon.LoadBearing"))
                    {
                        res.SystemClassificationSuggestion = "231";
                    }
                    else
                    {
                        res.SystemClassificationSuggestion = "232";
                    }
                }
                else
                {
                    if (wallTyp.GetExPropertyBoolValue("Pset_WallCommon.LoadBearing"))
                    {
                        res.SystemClassificationSuggestion = "241";
                    }
                    else
                    {
                        res.SystemClassificationSuggestion = "242";
                    }
                }

                return;
            }

            if (ifcInstance is IfcWindow || ifcType is IfcWindowStyle)
            {
                var windowTyp = this.GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "Pset_WindowCommon.IsExternal", importConfiguration, logger);

                if (windowTyp.GetExPropertyBoolValue("Pset_WindowCommon.IsExternal"))
                {
                    res.SystemClassificationSuggestion = "234";
                }
                else
                {
                    res.SystemClassificationSuggestion = "244";
                }

                return;
            }

            if (ifcInstance is IfcStair)
            {
                var stairTyp = this.GetTypeOrInstanceBasedOnConfig(null, ifcInstance, "Pset_StairCommon.IsExternal", importConfiguration, logger);

                if (stairTyp.GetExPropertyBoolValue("Pset_StairCommon.IsExternal"))
                {
                    res.SystemClassificationSuggestion = "282";
                }
                else
                {
                    res.SystemClassificationSuggestion = "281";
                }

                return;
            }

            if (ifcInstance is IfcFooting)
            {
                res.SystemClassificationSuggestion = "216";
                return;
            }

            // Lower-cased name tests run first in a fixed order, then property-set tests, then a
            // catch-all "279". For example, "Kitchen Oven" gives "272", because the oven test
            // comes before the kitchen test.
            if (ifcType is IfcFurnitureType || ifcType is IfcFurnishingElementType || ifcInstance is IfcFurnishingElement)
            {
                // Name also goes through the configuration lookup, so it is read from whichever
                // object the configuration maps Name to.
                var typ = this.GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "Name", importConfiguration, logger);
                var typName = typ.Name.ToString().ToLower();
                if (typName.Contains("fire") || typName.Contains("oven"))
                {
                    res.SystemClassificationSuggestion = "272";

                }
                else if (typName.Contains("kitchen"))
                {
                    res.SystemClassificationSuggestion = "273";
                }
                else if (typName.Contains("bath") || typName.Contains("bathroom") || typName.Contains("toilet") || typName.Contains("wc") || typName.Contains("hcwc") || typName.Contains("shower") || typName.Contains("toalett") || typName.Contains("dusj") || typName.Contains("baderom"))
                {
                    res.SystemClassificationSuggestion = "274"; // Bad
                }
                else if (typ.HasPropertySet("Pset_FurnitureTypeFileCabinet"))
                {
                    res.SystemClassificationSuggestion = "275"; // Skap
                }
                else if (typ.HasPropertySet("Pset_FurnitureTypeChair") || typ.HasPropertySet("Pset_FurnitureTypeDesk") || typ.HasPropertySet("Pset_FurnitureTypeTable"))
                {
                    res.SystemClassificationSuggestion = "276";
                }
                else if (typName.Contains("sign") || typName.Contains("skilt"))
                {
                    res.SystemClassificationSuggestion = "277";
                }
                else
                {
                    res.SystemClassificationSuggestion = "279";
                }

                return;
            }

            // 11. TFM Håndbok 3452:2009.1 Innredning, Installasjoner
            if (ifcType is IfcSanitaryTerminalType)
            {
                // Every sanitary terminal type gets "310" regardless of its predefined kind.
                res.SystemClassificationSuggestion = "310";
                return;
            }

            if (ifcType is IfcTransportElementType)
            {
                // Elevators, escalators and moving walkways each get their own code; user-defined
                // and undefined kinds set nothing.
                switch ((ifcType as IfcTransportElementType).PredefinedType)
                {
                    case IfcTransportElementTypeEnum.ELEVATOR:
                        res.SystemClassificationSuggestion = "621";
                        break;
                    case IfcTransportElementTypeEnum.ESCALATOR:
                        res.SystemClassificationSuggestion = "622";
                        break;
                    case IfcTransportElementTypeEnum.MOVINGWALKWAY:
                        res.SystemClassificationSuggestion = "623";
                        break;
                    case IfcTransportElementTypeEnum.USERDEFINED:
                    case IfcTransportElementTypeEnum.NOTDEFINED:
                    default:
                        break;
                }

                return;
            }

            // Only ceilings and floorings set a code; other covering kinds leave it null.
            if ((ifcInstance is IfcCovering || ifcType is IfcCoveringType))
            {
                switch (this.GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "PredefinedType", importConfiguration, logger) == ifcInstance ? ((IfcCovering)ifcInstance).PredefinedType : ((IfcCoveringType)ifcType).PredefinedType)
                {
                    case IfcCoveringTypeEnum.CEILING:
                        res.SystemClassificationSuggestion = "257";
                        break;
                    case IfcCoveringTypeEnum.FLOORING:
                        res.SystemClassificationSuggestion = "255";
                        break;
                    default:
                        break;
                }

                return;
            }

            // Roof occurrences share "261" with roof slabs.
            if (ifcInstance is IfcRoof)
            {
                res.SystemClassificationSuggestion = "261";
                return;
            }
        }

        /// <summary>
        /// Merges per-occurrence property rows into one row per label. The first occurrence's row
        /// is kept, and values of later rows with the same label go to AddValue on it. For example,
        /// three occurrences each with "Height" yield one "Height" row, with the later two values
        /// added.
        /// </summary>
        private void RefreshCachedProperties(bool getInstanceProperties)
        {
            TdbImportComponentConfiguration config = ImportConfiguration;
            Dictionary<string, PropertyViewModel> propertyLookup = new Dictionary<string, PropertyViewModel>();
            foreach (ComponentInstanceViewModel instance in ImportInstances)
            {

                // Each occurrence builds its rows from the current import configuration, with or
                // without occurrence-level properties.
                List<PropertyViewModel> instanceProperties = instance.GetProperties(config, getInstanceProperties);

                foreach (PropertyViewModel prpToAdd in instanceProperties)
                {
                    if (propertyLookup.ContainsKey(prpToAdd.Label))
                    {
                        propertyLookup[prpToAdd.Label].AddValue(prpToAdd.Value);
                        continue;
                    }
                    propertyLookup.Add(prpToAdd.Label, prpToAdd);
                }
            }

            // The GlobalID row always comes from the first occurrence, whatever the flag.
            instanceGlobalIDProperty = ImportInstances[0].GetInstanceProperty("GlobalID", config);
            cachedProperties = propertyLookup.Values.ToList();
            // The flag is stored so GetProperties can detect a later request of the other kind.
            cachedPropertiesHasInstanceInfo = getInstanceProperties;
        }

        /// <summary>
        /// Creates the database component when none is linked, otherwise updates the linked one,
        /// counting each case on the logger. Returns false when creation fails; otherwise it
        /// returns the result of saving together with the occurrence GUIDs.
        /// </summary>
        internal bool Import(TidaImportLogger logger)
        {
            if (this.tdbComponent == null)
            {
                TdbSystemLevelItemFactory factory = new TdbSystemLevelItemFactory();

                // The new component is created under the system's database system with the current
                // classification and name.
                this.tdbComponent = factory.CreateChildComponent(this.ImportSystem.TdbSystem, this.Project, this.Classification, this.Name);

                // A null from the factory is logged with the component and system names and stops
                // this component's import before any counter changes.
                if (this.tdbComponent == null)
                {
                    logger.LogErr("Error creating component: {0} in system: {1}".FormatWith(this.Name,this.ImportSystem.TdbSystem.Name));
                    return false;
                }

                logger.NoComponentsImported++;
                // Marks the creation so SetImportStatus can unlink it if the overall import fails.
                this.isImportedInCurrentTransaction = true;
            }
            else
            {
                // Counts an already linked component as updated, whether or not its values later
                // change.
                logger.NoComponentsUpdated++;
            }
            
            // Several occurrences are stored as one type-unique component with their count as
            // quantity, so four doors give quantity 4. A single occurrence gives quantity 1 with
            // IsTypeUnique false.
            if (this.ImportInstances.Count > 1)
            {
                this.tdbComponent.IsTypeUnique = true;
                this.tdbComponent.Quantity = this.ImportInstances.Count;
            }
            else
            {
                this.tdbComponent.IsTypeUnique = false;
                this.tdbComponent.Quantity = 1;
            }

            // NAME is excluded, so configured attributes cannot overwrite the name passed to the
            // factory or held by the linked component.
            this.SetValues(logger, new List<string>() { "NAME" });

            // The classification is applied after the attribute values, so the linked component
            // takes the currently chosen classification.
            this.tdbComponent.ClassificationRec = this.Classification;

            // Every occurrence's GlobalId is passed, so the saved component records all grouped
            // objects.
            string[] additionalGuids = this.ImportInstances.Select((instance) => instance.Instance.GlobalId.ToString()).ToArray();

            return this.tdbComponent.SaveAndUpdateGuids(additionalGuids);
        }

        /// <summary>
        /// Writes configured attributes onto the database component through the configuration's
        /// field manager. Values come only from the first occurrence and its type, so other grouped
        /// occurrences contribute nothing here. Returns true when the save reported changes.
        /// </summary>
        private bool SetValues(TidaImportLogger logger, List<string> exludeAttribs)
        {
            // The field manager must point at this component before ImportDataValue and
            // SaveOptimized run.
            this.ImportConfiguration.FieldManager.Item = this.tdbComponent;
            foreach (TdbImportComponentAttributeConfiguration config in this.ImportConfiguration.InstanceAttributes)
            {
                // Exclusions are compared with the upper-cased attribute id, so entries in
                // exludeAttribs must be upper case, as "NAME" is.
                if (config.ImportAttribute != null && !exludeAttribs.Contains(config.ImportAttribute.AttributeStringId.ToUpper()))
                {
                    ExProperty prp = this.instances[0].Instance.GetExProperty(config.IfcAttribute);
                    // Each attribute importer gets the logger before importing, so its messages
                    // reach this import's log.
                    config.ImportAttribute.Logger = logger;
                    config.ImportAttribute.ImportDataValue(this.tdbComponent, prp.Value, prp.UnitType, prp.UnitName, prp.UnitPrefix);
                }
            }

            // Type attributes are skipped entirely when the first occurrence has no type object.
            if (instances[0].Type != null)
            {
                foreach (TdbImportComponentAttributeConfiguration config in this.ImportConfiguration.TypeAttributes)
                {
                    if (config.ImportAttribute != null && !exludeAttribs.Contains(config.ImportAttribute.AttributeStringId.ToUpper()))
                    {
                        ExProperty prp = this.instances[0].Type.GetExProperty(config.IfcAttribute);
                        config.ImportAttribute.Logger = logger;
                        config.ImportAttribute.ImportDataValue(this.tdbComponent, prp.Value, prp.UnitType, prp.UnitName, prp.UnitPrefix);
                    }
                }
            }


            // Any save result other than NO_CHANGES counts as a change.
            return this.ImportConfiguration.FieldManager.SaveOptimized() != SaveResult.NO_CHANGES;
        }

        /// <summary>
        /// Offers existing components of the system that share this classification id, are editable
        /// and are not already linked by another sibling. The ID list is deferred, so it reflects
        /// sibling links at the moment the result is enumerated.
        /// </summary>
        private IEnumerable<TdbComponent> GetSelectableExistingComponents()
        {
            IEnumerable<int> choosenComponents = this.ImportSystem.ImportComponents.Where(vm => vm != this && vm.TdbComponent != null).Select(vm => vm.TdbComponent.ID);
            return this.ImportSystem.ExistingComponents.Where(c => c.ClassificationId == this.Classification.Classification && !choosenComponents.Contains(c.ID) && c.Editable);
        }

        /// <summary>
        /// Runs after the surrounding import finishes and affects only a component created by that
        /// import, clearing its flag. On failure, the component is unlinked; components that were
        /// linked before the import stay linked either way.
        /// </summary>
        internal void SetImportStatus(bool success)
        {
            if (this.isImportedInCurrentTransaction)
            {
                this.isImportedInCurrentTransaction = false;

                if (!success)
                {
                    // Goes through the property rather than the field, so IsExisting, the change
                    // events and the sibling refresh all run.
                    this.TdbComponent = null;
                }
            }
        }

        /// <summary>
        /// Picks a name by priority: first the configured Name property of the first occurrence
        /// that has one. If Name is still empty, it uses the first non-empty type name, else the
        /// first non-empty occurrence name. If all are empty, Name stays as it was.
        /// </summary>
        internal void LoadNameFromInstance()
        {
            // GetTdbProperty is evaluated per occurrence until one returns a non-empty name, then
            // once more to fetch that name.
            var namePropertyWithValue = this.instances.FirstOrDefault(i => !string.IsNullOrEmpty(i.GetTdbProperty("Name", this.ImportConfiguration)));

            if (namePropertyWithValue != null)
            {
                this.Name = namePropertyWithValue.GetTdbProperty("Name", this.ImportConfiguration);
            }
            
            // Name may already be set from earlier, in which case type and occurrence names are
            // not consulted.
            if (string.IsNullOrEmpty(Name))
            {
                var typeName = this.instances.Where(i => i.Type != null && !string.IsNullOrEmpty(i.TypeName)).Select(i => i.TypeName);

                // Only occurrences carrying a type object and a non-empty type name are considered
                // here.
                if (typeName.Count() > 0)
                {
                    this.Name = typeName.First();
                }
                else
                {
                    var instanceName = this.instances.Where(i => !string.IsNullOrEmpty(i.InstanceName)).Select(i => i.InstanceName);

                    if (instanceName.Count() > 0)
                    {
                        this.Name = instanceName.First();
                    }
                }
            }

            // Raised even when no source supplied a new name.
            this.OnPropertyChanged("Name");
        }
    }
}
