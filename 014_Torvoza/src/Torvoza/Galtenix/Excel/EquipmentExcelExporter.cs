/*
 * Drives an equipment export to Excel that joins the item's own columns with three other sources:
 * dynamic-data columns built from a window cache, a room exporter, and an offered-article
 * exporter. PerformExport builds and configures the attributes, has both sub-exporters build their
 * spec parameters and item-table queries, then creates temporary tables for rooms, articles, their
 * dynamic data and the occurrence dynamic data. A subclass then joins these into one combined
 * table, and the header and data are written from it. All temp table names share the RandomSeed
 * suffix. A failed step runs CleanUpAfterExport and quits Excel. A finished export cleans up
 * without quitting.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Wpf.Controls;
using System;
using Vulcan;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Excel
{
    public abstract class EquipmentExcelExporter : ExcelExporter
    {
        /// <summary>
        /// Passed to ConfigureExportAttributes as the columns ticked by default. This class never
        /// assigns it.
        /// </summary>
        protected string[] DEFAULT_INCLUDED_COLUMNS;
        private WindowCache oDynDataCache;
        /// <summary>
        /// DynamicExportAttribute items built from oDynDataCache with cTablePrefix. They are filled
        /// by the first BuildExportAttributes call only.
        /// </summary>
        private __Array aDynDataAttributes;
        /// <summary>
        /// Guards the one-time dynamic-attribute build, so later BuildExportAttributes calls keep
        /// the same attribute objects and their settings.
        /// </summary>
        protected bool lDynDataAttributesBuilt = false;
        private bool lDynDataRestriction = false;
        /// <summary>
        /// Becomes true in CheckIfIncludeDynData once any dynamic attribute is ticked. Only
        /// CleanUpAfterExport resets it, so every export starts from false.
        /// </summary>
        protected bool lIncludeDynData = false;
        protected OfferedArticleExcelExporter oArticleExporter;
        protected DynamicDataExcelExporter oRoomExporter;
        /// <summary>
        /// Makes the merged ConfigureExportAttributes pass over item, article and room attributes
        /// run only once per instance.
        /// </summary>
        private bool lExportAttributesConfigured = false;
        protected string cTablePrefix = "";
        private string cDynDataGroupName = "";
        private string cQueryCreateFlatDynGUI = "";
        private string cQueryFillDynGuiFunc = "";
        protected string cResultOrderClause = "";
        
        

        /// <summary>
        /// The room exporter is supplied by the caller, but the offered-article exporter is created
        /// here on the same project and Excel wrapper. The prefix "aod" is the one handed to
        /// DynamicExportAttributeBuilder for this class's dynamic columns.
        /// </summary>
        public EquipmentExcelExporter(Project oProject, IExcelWrapper oExcel, WindowCache oDynDataCache, DynamicDataExcelExporter oRoomExporter)
            : base(oProject, oExcel)
        {
            this.oDynDataCache = oDynDataCache;
            this.lDynDataAttributesBuilt = false;
            this.oArticleExporter = new OfferedArticleExcelExporter(oProject, oExcel);
            this.oArticleExporter.IgnoreSomeAttributes = true;
            this.oRoomExporter = oRoomExporter;
            this.cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'article_field', 'i')";
            this.cQueryFillDynGuiFunc = "fill_flat_article_temp_table(id, ?, ?) ";
            this.cTablePrefix = "aod";
            this.cDynDataGroupName = Language.Language.GetLang("LANG_OCCURRENCE_SPECIFICATION");
            this.cItemColumnModuleName = Language.Language.GetLang("LANG_EQUIPMENT");
        }

        /// <summary>
        /// Column order in oCollection follows the call order: base attributes, then dynamic-data
        /// attributes, then room attributes, then article attributes. Dictionary.Add throws if a
        /// SelectName is already a key, so names must not repeat across the four sources.
        /// </summary>
        public sealed override void FillExportAttributeCollectionAndDictionary(System.Collections.ObjectModel.ObservableCollection<IAttributeDefinition> oCollection, System.Collections.Generic.Dictionary<string, ExportAttribute> oDictionary)
        {
            base.FillExportAttributeCollectionAndDictionary(oCollection, oDictionary);
            if (!Functions.Empty(aDynDataAttributes))
            {
                System.Collections.ObjectModel.ObservableCollection<IAttributeDefinition> aDynDataAttributesTemp = new System.Collections.ObjectModel.ObservableCollection<IAttributeDefinition>();
                for (int i = 1; i <= aDynDataAttributes.Count; i++)
                {
                    DynamicExportAttribute oExportAttribut = (DynamicExportAttribute)__Usual.ToObject(aDynDataAttributes[i - 1]);
                    if (!Functions.Empty(cDynDataGroupName))
                    {
                        // The group name becomes, e.g., "<group>: " here, and the next line
                        // appends the cache group's label, giving "<group>: <label>". With an
                        // empty cDynDataGroupName, the label is appended to whatever GroupName the
                        // attribute already had.
                        oExportAttribut.GroupName = cDynDataGroupName + ": ";
                    }
                    oExportAttribut.GroupName = oExportAttribut.GroupName + ((WindowCacheObject)oExportAttribut.FieldCache.GroupElement.Group.Flag).Label;
                    aDynDataAttributesTemp.Add(oExportAttribut);
                    oDictionary.Add(oExportAttribut.SelectName, oExportAttribut);
                }
                // Added only after the dictionary loop has finished, keeping the dynamic
                // attributes together and in cache order.
                for (int i = 0; i <= (aDynDataAttributesTemp.Count - 1); i++)
                {
                    oCollection.Add(aDynDataAttributesTemp[i]);
                }
            }
            oRoomExporter.FillExportAttributeCollectionAndDictionary(oCollection, oDictionary);
            this.oArticleExporter.FillExportAttributeCollectionAndDictionary(oCollection, oDictionary);
        }

        /// <summary>
        /// Dropping RandomSeed would give every exporter the same temp table name.
        /// </summary>
        protected virtual string TEMP_ROOM_DYN_DATA_TABLE
        {
            get { return "TmpFlatRoomDynTable" + this.RandomSeed; }
        }

        public sealed override void PerformExport(ExportConfiguration oConfig, IProgress oProgress)
        {
            this.oProgress = oProgress;
            this.ProgressInitialize(0, 100, 9);
            this.ProgressAdvance(Language.Language.GetLang("LANG_GATHERING_DATA"));
            // Attributes and export columns are set up before the CheckIfIncludeDynData calls,
            // which read the attributes' IsIncluded flags.
            BuildExportAttributes();
            this.oRoomExporter.BuildSpecificationParams(oConfig);
            this.oArticleExporter.BuildSpecificationParams(oConfig);
            this.ProgressAdvance(Language.Language.GetLang("LANG_GATHERING_DATA"));
            CreateExportColumns(oConfig);
            CheckIfIncludeDynData();
            this.oRoomExporter.CheckIfIncludeDynData();
            oArticleExporter.CheckIfIncludeDynData();
            this.ProgressAdvance(Language.Language.GetLang("LANG_GATHERING_DATA"));
            this.oRoomExporter.BuildItemTableQuery(TEMP_ROOM_TABLE, oConfig);
            this.oArticleExporter.BuildItemTableQuery(this.TEMP_ARTICLE_TABLE, oConfig);
            this.ProgressAdvance(Language.Language.GetLang("LANG_GATHERING_DATA"));
            // The room item table is created before the article table. Each failure from here on
            // cleans up the sub-exporters and the base, quits Excel, and returns without writing
            // data.
            if (!this.oRoomExporter.CreateItemTable(TEMP_ROOM_TABLE))
            {
                CleanUpAfterExport();
                this.oExcel.Quit();
                return;
            }
            this.ProgressAdvance(Language.Language.GetLang("LANG_GATHERING_DATA"));
            if (!this.oArticleExporter.CreateItemTable(this.TEMP_ARTICLE_TABLE))
            {
                CleanUpAfterExport();
                this.oExcel.Quit();
                return;
            }
            this.ProgressAdvance(Language.Language.GetLang("LANG_GATHERING_DATA"));
        	// The room dynamic-data table is needed only when room dynamic data restricts the rows
        	// or is exported as columns. Otherwise its name is still passed on but the table is
        	// never created.
        	if (this.oRoomExporter.DynDataRestriction || this.oRoomExporter.IncludeDynData)
        	{            
                if (!this.oRoomExporter.CreateDynDataTable(TEMP_ROOM_TABLE, TEMP_ROOM_DYN_DATA_TABLE))
        		{
        			this.CleanUpAfterExport();
                    this.oExcel.Quit();
            		return;	
        		}
        	}
            this.ProgressAdvance(Language.Language.GetLang("LANG_GATHERING_DATA"));
            if (this.oArticleExporter.DynDataRestriction || this.oArticleExporter.IncludeDynData)
            {
                if (!this.oArticleExporter.CreateDynDataTable(TEMP_ARTICLE_TABLE, TEMP_ARTICLE_DYN_DATA_TABLE))
                {
                    CleanUpAfterExport();
                    this.oExcel.Quit();
                    return;
                }
                // The database function fills the flat article dynamic table named in the literal.
                // The query is closed on both the failure and the success path.
                SQLQuery oSQLQuery = new SQLQuery(this.oProject.Connection, "SELECT fill_flat_offered_article_temp_table(NULL, '" + TEMP_ARTICLE_DYN_DATA_TABLE + "', TRUE)", __Usual._NIL, false);
                if (!oSQLQuery.Success)
                {
                    oSQLQuery.Close();
                    CleanUpAfterExport();
                    this.oExcel.Quit();
                    return;
                }
                oSQLQuery.Close();
            }
            this.ProgressAdvance(Language.Language.GetLang("LANG_GATHERING_DATA"));
            // The occurrence table depends only on this class's own dynamic attributes, via the
            // flag set by CheckIfIncludeDynData.
            if (this.lIncludeDynData)
            {
                if (!this.CreateOccurrenceDynDataTable(TEMP_OCCURRENCE_DYN_DATA_TABLE))
                {
                    CleanUpAfterExport();
                    this.oExcel.Quit();
                    return;
                }
            }
            this.ProgressAdvance(Language.Language.GetLang("LANG_GATHERING_DATA"));
            // All six table names are passed whether or not the optional dynamic tables were
            // created. The subclass decides which to join.
            if (!this.CreateCombinedTempTable(oConfig, TEMP_ROOM_TABLE, TEMP_ROOM_DYN_DATA_TABLE, this.TEMP_ARTICLE_TABLE, TEMP_ARTICLE_DYN_DATA_TABLE, TEMP_OCCURRENCE_DYN_DATA_TABLE, TEMP_COMBINED_TABLE))
            {
                CleanUpAfterExport();
                this.oExcel.Quit();
                return;
            }            
            this.ProgressAdvance(Language.Language.GetLang("LANG_GATHERING_DATA"));
            // With project headers skipped, the column header row moves up to row 1.
            if (oConfig.SkipWritingProjectHeaders)
            {
                this.oExcel.HeaderRowStart = 1;
            }            
            int nDataStartRow;
            // Without column headers, data begins in row 1. Otherwise FillHeader writes the styled
            // header row and returns the row where data starts.
            if (oConfig.SkipWritingColumnHeaders)
            {
                nDataStartRow = 1;
            }
            else
            {
                ExportHeaderConfiguration oHeaderConfiguration = new ExportHeaderConfiguration();
                oHeaderConfiguration.AddAutoFilter = true;
                oHeaderConfiguration.Bold = true;
                oHeaderConfiguration.Italic = true;
                oHeaderConfiguration.WrapText = false;
                oHeaderConfiguration.BorderColorIndex = 1;
                oHeaderConfiguration.InteriorColorIndex = 2;
                oHeaderConfiguration.RowHeight = 26;
                nDataStartRow = this.FillHeader(oConfig, oHeaderConfiguration);
            }
            this.ProgressAdvance(Language.Language.GetLang("LANG_GATHERING_DATA"));
            // cResultOrderClause is empty unless a subclass sets it.
            if (!this.GetData(oConfig, TEMP_COMBINED_TABLE, this.cResultOrderClause, nDataStartRow))
            {
                CleanUpAfterExport();
                this.oExcel.Quit();
                return;
            }
            // On success the temp tables are cleaned up, but Excel is left open for the user.
            CleanUpAfterExport();
        }

        protected virtual string TEMP_ARTICLE_TABLE
        {
            get { return "TmpArticleExcelTable" + this.RandomSeed; }
        }

        protected virtual string TEMP_COMBINED_TABLE
        {
            get { return "TmpToExcelTable" + this.RandomSeed; }
        }

        protected abstract override void BuildItemExportAttributes();

        /// <summary>
        /// The base attributes are rebuilt on every call. The dynamic attributes are built and
        /// configured against aItemAttributes only on the first call. Both sub-exporters rebuild
        /// their attributes each time.
        /// </summary>
        public sealed override void BuildExportAttributes()
        {
            base.BuildExportAttributes();
            if (!lDynDataAttributesBuilt)
            {
                BuildDynDataExportAttributes();
                lDynDataAttributesBuilt = true;
                ConfigureExportAttributes(this.aItemAttributes, this.DEFAULT_INCLUDED_COLUMNS);
            }
            this.oRoomExporter.BuildExportAttributes();
            this.oArticleExporter.BuildExportAttributes();
            // If either sub-exporter cannot run, this exporter is marked as unable to run too.
            if (this.oRoomExporter.ExporterCanNotRun || this.oArticleExporter.ExporterCanNotRun)
            {
                this.lExporterCanNotRun = true;
            }
            if (!lExportAttributesConfigured)
            {
                lExportAttributesConfigured = true;
                // Merge order is item, article, room. The merged array is configured once with
                // DEFAULT_INCLUDED_COLUMNS, so the defaults can tick columns from all three
                // sources.
                __Array aTmp = global::Library.Functions.ArrayMerge(this.aItemAttributes, this.oArticleExporter.ItemAttributes);
                aTmp = global::Library.Functions.ArrayMerge(aTmp, this.oRoomExporter.ItemAttributes);
                ConfigureExportAttributes(aTmp, this.DEFAULT_INCLUDED_COLUMNS);
            }
        }

        private void BuildDynDataExportAttributes()
        {
            this.aDynDataAttributes = DynamicExportAttributeBuilder.Build(this.oDynDataCache, this.cTablePrefix);
        }

        protected abstract bool CreateCombinedTempTable(ExportConfiguration oConfig, string cRoomTmpTable, string cRoomDynFlatTable, string cArticleTmpTable, string cArticleDynFlatTable, string cOccurrenceDynFlatTable, string cTmpDataToExcelTable);

        /// <summary>
        /// Stops at the first ticked attribute. It never sets the flag back to false.
        /// </summary>
        private void CheckIfIncludeDynData()
        {
            if (!Functions.Empty(aDynDataAttributes))
            {
                for (int i = 1; i <= aDynDataAttributes.Count; i++)
                {
                    DynamicExportAttribute oDynDataAttribute = (DynamicExportAttribute)__Usual.ToObject(aDynDataAttributes[i - 1]);
                    if (oDynDataAttribute.IsIncluded)
                    {
                        this.lIncludeDynData = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sub-exporters are cleaned before the base. Resetting lIncludeDynData lets the next
        /// PerformExport decide again.
        /// </summary>
        public sealed override void CleanUpAfterExport()
        {
            this.oRoomExporter.CleanUpAfterExport();
            this.oArticleExporter.CleanUpAfterExport();
            base.CleanUpAfterExport();
            this.lIncludeDynData = false;
        }

        protected abstract bool CreateOccurrenceDynDataTable(string cTmpOccurrenceDynDataTableName);

        protected virtual string TEMP_ROOM_TABLE
        {
            get { return "TmpRoomExcelTable" + this.RandomSeed; }
        }

        protected virtual string TEMP_ARTICLE_DYN_DATA_TABLE
        {
            get { return "TmpFlatArticleDynTable" + this.RandomSeed; }
        }

        protected virtual string TEMP_OCCURRENCE_DYN_DATA_TABLE
        {
            get { return "TmpFlatOccurrenceDynTable" + this.RandomSeed; }
        }
    }
}
