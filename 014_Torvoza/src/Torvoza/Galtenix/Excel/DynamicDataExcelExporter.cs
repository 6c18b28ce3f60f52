/*
 * Exports project items to Excel together with optional dynamic data, staging everything in
 * database temporary tables before the rows are written out. PerformExport runs a fixed sequence:
 * build the attributes, read the specification option, turn the chosen columns into export
 * columns, let the subclass build the item query, create the item temp table, optionally fill a
 * flat dynamic-data table from it in batches, and join both into one final table that GetData
 * reads. The steps pass results through shared fields rather than return values. Flags such as
 * lIncludeDynData and lDynDataRestriction, and strings such as cResultOrderClause, must therefore
 * be set by earlier steps before later ones read them. All temp tables share the RandomSeed
 * suffix, and CleanUpAfterExport resets the per-export state so the same instance can export
 * again.
 */
namespace Torvoza.Galtenix.Excel {
    using Torvoza.Galtenix;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Classes.Excel;
    using Torvoza.Galtenix.Language;
    using Torvoza.Wpf.Controls;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Vulcan;
    using Vulcan.VO;
    using VulcanRTFuncs;
    
    /// <summary>
    /// Subclasses supply the item query through BuildItemTableQuery and the default columns through
    /// DefaultIncludedColumns, while the sealed overrides keep the dynamic-data steps in one fixed
    /// order.
    /// </summary>
    public abstract class DynamicDataExcelExporter : ExcelExporter {
        
        /// <summary>
        /// Source for the dynamic attributes; when it is null the constructor marks them as already
        /// built, so BuildDynDataExportAttributes never runs and aDynDataAttributes stays unset.
        /// </summary>
        private WindowCache oDynDataCache;
        
        /// <summary>
        /// Built once from oDynDataCache; each element is read back as a DynamicExportAttribute,
        /// and every loop over it counts from 1 and subtracts 1 for the zero-based __GetElement
        /// index.
        /// </summary>
        protected __Array aDynDataAttributes;
        
        /// <summary>
        /// Guards BuildExportAttributes so the dynamic attributes and the default column
        /// configuration are set up only on the first call; CleanUpAfterExport leaves it untouched.
        /// </summary>
        protected bool lDynDataAttributesBuilt;
        
        /// <summary>
        /// Set when a Specification option for this exporter is found; together with
        /// lIncludeDynData it decides whether the dynamic-data table is built and joined.
        /// </summary>
        protected bool lDynDataRestriction;
        
        /// <summary>
        /// Set by CheckIfIncludeDynData when at least one dynamic attribute is included, and reset
        /// only by CleanUpAfterExport.
        /// </summary>
        protected bool lIncludeDynData;
        
        /// <summary>
        /// Optional prefix for dynamic attribute group names; when it is not empty, the group shown
        /// is this text, a colon and the flag label.
        /// </summary>
        protected string cDynDataGroupName;
        
        /// <summary>
        /// Appended unchanged after the id subquery of the batch fill in CreateDynDataTable, so
        /// when it is not empty it has to be SQL that can directly follow that WHERE condition.
        /// </summary>
        protected string cDynRestriction;
        
        /// <summary>
        /// Columns that CreateDynDataTable indexes on the flat dynamic-data table, with one index
        /// per entry.
        /// </summary>
        protected __Array aDynDataIndexColumnNames;
        
        /// <summary>
        /// Chooses CREATE UNIQUE INDEX over CREATE INDEX for those indexes; it is on by default, so
        /// duplicate values in an indexed column make the index creation fail and stop the export.
        /// </summary>
        protected bool lCreateUniqueIndexOnDynDataTable;
        
        /// <summary>
        /// When false, CreateItemTable skips the unique index on the item table's id column.
        /// </summary>
        protected bool lCreateIndexOnTempTable;
        
        /// <summary>
        /// Statement that creates the flat dynamic-data table; it runs with the table name as its
        /// only parameter.
        /// </summary>
        protected string cQueryCreateFlatDynGUI;
        
        /// <summary>
        /// Select-list expression run against the item table in batches to fill the flat table.
        /// </summary>
        protected string cQueryFillDynGuiFunc;
        
        /// <summary>
        /// Set by CreateCombinedTempTable from BuildResultOrderClause and later handed to GetData,
        /// so the row order is only known after the combined table is built.
        /// </summary>
        protected string cResultOrderClause;
        
        /// <summary>
        /// Passed with the cache to DynamicExportAttributeBuilder.Build; it defaults to f.
        /// </summary>
        protected string cTablePrefix;
        
        /// <summary>
        /// Raw SQL taken from the Specification option value and placed after WHERE in the
        /// combined-table query.
        /// </summary>
        private string cSpecificationWhereClause;
        
        /// <summary>
        /// Parameters for the combined-table query; reset to an empty array after each export.
        /// </summary>
        private __Array aSpecificationParams;
        
        /// <summary>
        /// Join condition between the dynamic table alias d and the item table alias s in the
        /// combined query; by default the two are matched on id.
        /// </summary>
        protected string cCombinedTmpTableJoinClause;
        
        /// <summary>
        /// Records whether the last BuildItemWhereClause call produced any condition at all.
        /// </summary>
        protected bool lItemWhereClause;
        
        /// <summary>
        /// The statement CreateItemTable executes to create the item temp table.
        /// </summary>
        protected string cCreateItemTableQueryGetPart;
        
        /// <summary>
        /// Parameters for that statement, placed after aCreateItemTableParamsBuildPart when the two
        /// arrays are merged.
        /// </summary>
        protected __Array aCreateItemTableParamsGetPart;
        
        protected string cCreateItemTableQueryBuildPart;
        
        /// <summary>
        /// Parameters merged ahead of aCreateItemTableParamsGetPart in CreateItemTable.
        /// </summary>
        protected __Array aCreateItemTableParamsBuildPart;
        
        /// <summary>
        /// Column expressions that a level option is tested against; each entry yields one OR
        /// condition in BuildItemWhereClause.
        /// </summary>
        protected __Array aLevels;
        
        /// <summary>
        /// Passed to GetFromLeftJoinClause for every distinct extra join that BuildItemDataQuery
        /// adds.
        /// </summary>
        protected __Array aItemTableQueryParams;
        
        protected string cItemTable;
        
        protected string cItemPrimaryKey;
        
        protected string cItemTableQuery;
        
        /// <summary>
        /// Collects LEFT JOIN clauses from BuildItemDataQuery, which only appends to it and never
        /// clears it.
        /// </summary>
        protected string cFromAndJoinClause;
        
        protected string cStaticFromAndJoinClause;
        
        /// <summary>
        /// PerformExport calls this with the item temp table name right before CreateItemTable,
        /// which then runs cCreateItemTableQueryGetPart with the merged parameter arrays, so those
        /// fields must be ready when this returns.
        /// </summary>
        public abstract void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig);
        
        /// <summary>
        /// Column ids handed, together with aItemAttributes, to ConfigureExportAttributes on the
        /// first BuildExportAttributes call.
        /// </summary>
        public abstract string[] DefaultIncludedColumns { get; }
        
        /// <summary>
        /// Gives the query strings and parameter arrays empty defaults, so the string joins and
        /// array merges in the export steps start from empty values rather than unset fields.
        /// </summary>
        public DynamicDataExcelExporter(Project oProject, IExcelWrapper oExcel, WindowCache oDynDataCache) : 
                base(oProject, oExcel) {
            this.cDynDataGroupName = "";
            this.cDynRestriction = System.String.Empty;
            this.lCreateUniqueIndexOnDynDataTable = true;
            this.lCreateIndexOnTempTable = true;
            this.cQueryCreateFlatDynGUI = "";
            this.cQueryFillDynGuiFunc = "";
            this.cResultOrderClause = "";
            this.cTablePrefix = "f";
            this.cSpecificationWhereClause = "";
            this.cCombinedTmpTableJoinClause = "(d.id=s.id)";
            this.cCreateItemTableQueryGetPart = "";
            this.aCreateItemTableParamsGetPart = new __Array(new __Usual[] {});
            this.cCreateItemTableQueryBuildPart = "";
            this.aCreateItemTableParamsBuildPart = new __Array(new __Usual[] {});
            this.aLevels = new __Array(new __Usual[] {});
            this.cItemTable = "";
            this.cItemPrimaryKey = "";
            this.cItemTableQuery = "";
            this.cFromAndJoinClause = "";
            this.cStaticFromAndJoinClause = "";
            this.oDynDataCache = oDynDataCache;
            // With no cache there is nothing dynamic to build, so the flag starts true and
            // BuildExportAttributes skips both BuildDynDataExportAttributes and
            // ConfigureExportAttributes.
            this.lDynDataAttributesBuilt = (this.oDynDataCache == null);
            this.aSpecificationParams = new __Array(new __Usual[] {});
        }
        
        public bool DynDataRestriction {
            get {
                return this.lDynDataRestriction;
            }
        }
        
        public bool IncludeDynData {
            get {
                return this.lIncludeDynData;
            }
        }
        
        /// <summary>
        /// Adds one column per included dynamic attribute to the base count; for example, 5 base
        /// columns and 3 dynamic attributes of which 2 are included give 7, and with no dynamic
        /// attributes the base count is returned as is.
        /// </summary>
        public override sealed int ExportColumnCount {
            get {
                int nColumnCount = base.ExportColumnCount;
                if (Functions.Empty(this.aDynDataAttributes)) {
                    return nColumnCount;
                }
                else {
                    int loopbound = this.aDynDataAttributes.Count;
                    for (int i = 1; (i <= loopbound); i = (i + 1)) {
                        ExportAttribute oAttribute = ((ExportAttribute)(__Usual.ToObject(this.aDynDataAttributes.__GetElement((i - 1)))));
                        if (oAttribute.IsIncluded) {
                            nColumnCount = (nColumnCount + 1);
                        }
                    }
                    return nColumnCount;
                }
            }
        }
        
        public string SpecificationWhereClause {
            get {
                return this.cSpecificationWhereClause;
            }
        }
        
        /// <summary>
        /// Creates the final temp table that GetData reads. It selects the configured columns and
        /// order keys from the item table, aliased s, joins cItemTable when that is set, and
        /// left-joins the flat dynamic table, aliased d, when dynamic data is included or
        /// restricted.
        /// </summary>
        private bool CreateCombinedTempTable(ExportConfiguration oConfig, string cItemTmpTable, string cItemDynFlatTable, string cTempDataToExcelTable) {
            string cQuery = "";
            string cSUB = "";
            string cWhereClause = "";
            string cCreateTableQuery = "";
            __Array aQueryParams = this.aSpecificationParams;
            cQuery = (("SELECT " + oConfig.BuildSelectClause()) + this.BuildOrderKeysSelectClause());
            cSUB = (" FROM " + (cItemTmpTable + " s "));
            if ((Functions.Empty(this.cItemTable) == false)) {
                cSUB = (cSUB + (" JOIN " + this.cItemTable));
            }
            // The left join keeps every item row even when it has no dynamic data; PerformExport
            // builds the flat table under this same condition, so the table exists whenever it is
            // joined here.
            if ((this.lIncludeDynData || this.lDynDataRestriction)) {
                cSUB = (cSUB + (" LEFT JOIN " + cItemDynFlatTable) + " d ON " + this.cCombinedTmpTableJoinClause);
            }
            // An empty specification leaves the combined table unfiltered.
            if (Functions.Empty(this.cSpecificationWhereClause)) {
                cWhereClause = "";
            }
            else {
                cWhereClause = (" WHERE " + this.cSpecificationWhereClause);
            }
            // PerformExport depends on this side effect, because the order clause computed here is
            // what GetData later sorts by.
            this.cResultOrderClause = this.BuildResultOrderClause(oConfig);
            // With dynamic data included, no cItemTable and no specification, the statement reads
            // CREATE TEMP TABLE TmpToExcelTable<seed> AS SELECT <columns> FROM
            // TmpItemExcelTable<seed> s LEFT JOIN TmpFlatDynTable<seed> d ON (d.id=s.id).
            cCreateTableQuery = ((((("CREATE TEMP TABLE " + cTempDataToExcelTable) + " AS ") + cQuery) + cSUB) + cWhereClause);
            global::SQLQuery oQuery = new global::SQLQuery(this.oProject.Connection, cCreateTableQuery, aQueryParams, false);
            if ((oQuery.Success == false)) {
                global::Library.Functions.DebugOutput("DynamicDataExcelExporter:CreateCombinedTempTable() Unable to create combined tmp table");
                oQuery.Close();
                return false;
            }
            else {
                // The table is added to aTmpTables only after a successful create.
                Functions.AAdd(this.aTmpTables, cTempDataToExcelTable);
                oQuery.Close();
                return true;
            }
        }
        
        public bool ItemWhereClause {
            get {
                return this.lItemWhereClause;
            }
        }
        
        /// <summary>
        /// Runs the create statement the subclass prepared, then optionally adds a unique index on
        /// id named after the table, such as TmpItemExcelTable&lt;seed&gt;Index; a false result
        /// from any step makes PerformExport stop.
        /// </summary>
        public virtual bool CreateItemTable(string cTmpFuncStructureTableName) {
            global::SQLQuery oQuery = default(global::SQLQuery);
            string cTempTableIndex = "";
            cTempTableIndex = ((((("CREATE UNIQUE INDEX " + cTmpFuncStructureTableName) + "Index ON ") + cTmpFuncStructureTableName) + "(id)"));
            // The BuildPart parameters come first in the merged array, so their placeholders have
            // to come before the GetPart ones in the statement.
            oQuery = new global::SQLQuery(this.oProject.Connection, cCreateItemTableQueryGetPart, global::Library.Functions.ArrayMerge(this.aCreateItemTableParamsBuildPart, this.aCreateItemTableParamsGetPart));
            if ((oQuery.Success == false)) {
                global::Library.Functions.DebugOutput("DynamicDataExcelExporter:CreateItemTable() Unable to create tmp flat func structure table - aborting");
                oQuery.Close();
                return false;
            }
            else {
                oQuery.Close();
                // Recorded as soon as the table exists and before indexing, so it is listed in
                // aTmpTables even if the index step fails.
                Functions.AAdd(this.aTmpTables, cTmpFuncStructureTableName);
                // The unique index on id requires each id to appear only once in the item table; a
                // duplicate makes this step fail and stops the export.
                if (this.lCreateIndexOnTempTable) {
                    oQuery = new global::SQLQuery(this.oProject.Connection, cTempTableIndex, new __Array(new __Usual[] {}));
                    if ((oQuery.Success == false)) {
                        global::Library.Functions.DebugOutput("DynamicDataExcelExporter:CreateItemTable() Unable to create index on tmp flat func structure table - aborting");
                        oQuery.Close();
                        return false;
                    }
                    oQuery.Close();
                }
                return true;
            }
        }
        
        public __Array SpecificationParams {
            get {
                return this.aSpecificationParams;
            }
        }
        
        /// <summary>
        /// Base attributes are rebuilt on every call, while the dynamic attributes and the default
        /// column choice are set up only once per instance.
        /// </summary>
        public override sealed void BuildExportAttributes() {
            base.BuildExportAttributes();
            if ((this.lDynDataAttributesBuilt == false)) {
                this.BuildDynDataExportAttributes();
                this.lDynDataAttributesBuilt = true;
                this.ConfigureExportAttributes(this.aItemAttributes, this.DefaultIncludedColumns);
            }
        }
        
        /// <summary>
        /// Scans the options for this exporter type and takes the first Specification option. Its
        /// value becomes the raw WHERE text for the combined table and switches on the dynamic-data
        /// restriction. Without such an option both keep the values CleanUpAfterExport or the
        /// constructor left.
        /// </summary>
        public void BuildSpecificationParams(ExportConfiguration oConfig) {
            System.Collections.Generic.IList<Torvoza.Galtenix.Classes.Excel.ExportOption> oOptions = oConfig.ExportOptions;
            // The Count check matters because Count - 1 on an empty list would wrap around to a
            // huge uint bound.
            if ((oOptions.Count > 0)) {
                ExportOption oOption = default(ExportOption);
                uint loopbound = ((uint)(oOptions.Count - 1));
                for (uint i = 0; (i <= loopbound); i = (i + 1)) {
                    oOption = oOptions[System.Convert.ToInt32(i)];
                    if ((oOption.ExporterType != this.oExporterType)) {
                        continue;
                    }
                    if ((oOption.Label == "Specification")) {
                        this.lDynDataRestriction = true;
                        this.cSpecificationWhereClause = ((string)(oOption.Value));
                        break;
                    }
                    else {
                        continue;
                    }
                }
            }
        }
        
        /// <summary>
        /// Only ever switches lIncludeDynData on and stops at the first included attribute;
        /// PerformExport calls it after CreateExportColumns, and the reset back to false happens in
        /// CleanUpAfterExport.
        /// </summary>
        public void CheckIfIncludeDynData() {
            if ((Functions.Empty(this.aDynDataAttributes) == false)) {
                DynamicExportAttribute oAttribute = default(DynamicExportAttribute);
                int loopbound = this.aDynDataAttributes.Count;
                for (int i = 1; (i <= loopbound); i = (i + 1)) {
                    oAttribute = ((DynamicExportAttribute)(__Usual.ToObject(this.aDynDataAttributes.__GetElement((i - 1)))));
                    if (oAttribute.IsIncluded) {
                        this.lIncludeDynData = true;
                        break;
                    }
                    else {
                        continue;
                    }
                }
            }
        }
        
        /// <summary>
        /// Resets the specification and dynamic-data flags so the next export starts with no
        /// restriction. It keeps lDynDataAttributesBuilt and aDynDataAttributes, which are reused.
        /// </summary>
        public override sealed void CleanUpAfterExport() {
            base.CleanUpAfterExport();
            this.lDynDataRestriction = false;
            this.lIncludeDynData = false;
            this.cSpecificationWhereClause = "";
            this.aSpecificationParams = new __Array(new __Usual[] {});
        }
        
        /// <summary>
        /// Creates the flat dynamic-data table, counts the item rows, fills the flat table in
        /// batches of nWhileIncrement ids taken in id order, then adds the configured indexes. Any
        /// failure returns false, and PerformExport then stops.
        /// </summary>
        public bool CreateDynDataTable(string cTempItemTable, string cTempDynDataFlatTable) {
            string cQuery = "";
            string cIndexQuery = "";
            global::SQLQuery oQuery = default(global::SQLQuery);
            int i = 0;
            int nRecordCount = 0;
            int nNoOfRoomsProcessed = 0;
            int nWhileIncrement = 200;
            oQuery = new global::SQLQuery(this.oProject.Connection, this.cQueryCreateFlatDynGUI, new __Array(new __Usual[] {
                        cTempDynDataFlatTable}));
            if ((oQuery.Success == false)) {
                // A failure to create the table is shown to the user in an ErrorBox, while the
                // later failures are only written to debug output.
                new ErrorBox(__Usual._NIL, "ERROR: Unable to create dyn data tmp table").Show();
                oQuery.Close();
                return false;
            }
            else {
                oQuery.Close();
                // Registered right after creation, so it is listed in aTmpTables even if filling
                // fails.
                Functions.AAdd(this.aTmpTables, cTempDynDataFlatTable);
                cQuery = ("SELECT count(*) FROM " + cTempItemTable);
                oQuery = new global::SQLQuery(this.oProject.Connection, cQuery, new __Array(new __Usual[] {}));
                if ((oQuery.Success == false)) {
                    global::Library.Functions.DebugOutput("ERROR: Unable to find out how many rooms to fill in dyn data tmp table");
                    oQuery.Close();
                    return false;
                }
                else {
                    nRecordCount = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
                    oQuery.Close();
                    // The values are bound in order, so the first two serve placeholders inside
                    // cQueryFillDynGuiFunc and the last two the LIMIT ? OFFSET ? of the id
                    // subquery.
                    __Array aInsertTmpTableParams = new __Array(new __Usual[] {
                                cTempDynDataFlatTable, false, nWhileIncrement, 
                                nNoOfRoomsProcessed});
                    cQuery = ((((("SELECT " + this.cQueryFillDynGuiFunc) + " FROM ") + cTempItemTable) + " WHERE id IN (SELECT id FROM ") + cTempItemTable + " ORDER BY id LIMIT ? OFFSET ?) " + this.cDynRestriction);
                    // Offsets run 0, 200, 400 and so on while they do not exceed the row count.
                    // With 450 rows the passes take rows 1 to 200, 201 to 400 and 401 to 450 in id
                    // order; with 0 rows a single pass at offset 0 runs and selects nothing.
                    for (nNoOfRoomsProcessed = 0; (nNoOfRoomsProcessed <= nRecordCount); nNoOfRoomsProcessed = (nNoOfRoomsProcessed + nWhileIncrement)) {
                        // Slot 3 is the zero-based position of the offset, the last of the four
                        // parameters.
                        aInsertTmpTableParams.__SetElement(nNoOfRoomsProcessed, 3);
                        oQuery = new global::SQLQuery(this.oProject.Connection, cQuery, aInsertTmpTableParams, false);
                        if ((oQuery.Success == false)) {
                            global::Library.Functions.DebugOutput("ERROR: Unable to fill dyn data tmp table");
                            oQuery.Close();
                            return false;
                        }
                        oQuery.Close();
                    }
                    // Each listed column gets its own index, named from the table name, Index and
                    // the 1-based position; the second column, for example, gets
                    // TmpFlatDynTable<seed>Index2.
                    if ((Functions.Empty(this.aDynDataIndexColumnNames) == false)) {
                        int loopbound = ((int)(Functions.ALen(this.aDynDataIndexColumnNames)));
                        for (i = 1; (i <= loopbound); i = (i + 1)) {
                            if (this.lCreateUniqueIndexOnDynDataTable) {
                                cIndexQuery = ("CREATE UNIQUE INDEX " + cTempDynDataFlatTable + "Index" + Functions.AsString(i) + " ON " + cTempDynDataFlatTable + "(" + Functions.AsString(this.aDynDataIndexColumnNames.__GetElement((i - 1))) + ")");
                            }
                            else {
                                cIndexQuery = ("CREATE INDEX " + cTempDynDataFlatTable + "Index" + Functions.AsString(i) + " ON " + cTempDynDataFlatTable + "(" + Functions.AsString(this.aDynDataIndexColumnNames.__GetElement((i - 1))) + ")");
                            }
                            oQuery = new global::SQLQuery(this.oProject.Connection, cIndexQuery, new __Array(new __Usual[] {}));
                            if ((oQuery.Success == false)) {
                                global::Library.Functions.DebugOutput("DynamicDataExcelExporter:CreateItemTable() Unable to create index on tmp dynamic data table - aborting");
                                oQuery.Close();
                                return false;
                            }
                            oQuery.Close();
                        }
                    }
                    return true;
                }
            }
        }
        
        /// <summary>
        /// Turns the configuration's included column ids into export columns in the configuration's
        /// order, skipping ids that are not in the dictionary. Dynamic attributes go through
        /// CreateExportColumnDynGUI, and all others through CreateExportColumnAttribute with
        /// cItemColumnModuleName.
        /// </summary>
        public void CreateExportColumns(ExportConfiguration oConfig, Dictionary<String, ExportAttribute> oDictionary) {
            int i = 0;
            int loopbound = oConfig.IncludedColumns.Length;
            string cExportColumnId = "";
            for (i = 1; (i <= loopbound); i = (i + 1)) {
                cExportColumnId = oConfig.IncludedColumns[(i - 1)];
                if ((oDictionary.ContainsKey(cExportColumnId) == false)) {
                    continue;
                }
                ExportAttribute oAttribute = oDictionary[cExportColumnId];
                // Dynamic attributes share the dictionary with plain ones, so the runtime type
                // picks the column builder.
                if (oAttribute is DynamicExportAttribute) {
                    oConfig.CreateExportColumnDynGUI(((DynamicExportAttribute)(oAttribute)));
                }
                else {
                    oConfig.CreateExportColumnAttribute(oAttribute, this.cItemColumnModuleName);
                }
            }
        }
        
        /// <summary>
        /// After the base attributes, adds each dynamic attribute to the dictionary, keyed by
        /// SelectName, and to the collection. All dynamic entries are placed after the base ones.
        /// </summary>
        public override sealed void FillExportAttributeCollectionAndDictionary(ObservableCollection<IAttributeDefinition> oCollection, Dictionary<String, ExportAttribute> oDictionary) {
            base.FillExportAttributeCollectionAndDictionary(oCollection, oDictionary);
            if ((Functions.Empty(this.aDynDataAttributes) == false)) {
                int loopbound = this.aDynDataAttributes.Count;
                ObservableCollection<IAttributeDefinition> oDynDataAttributeCollection = new ObservableCollection<IAttributeDefinition>();
                for (int i = 1; (i <= loopbound); i = (i + 1)) {
                    DynamicExportAttribute oAttribute = ((DynamicExportAttribute)(__Usual.ToObject(this.aDynDataAttributes.__GetElement((i - 1)))));
                    // With group name G and flag label L the result is G: L; with no group name,
                    // the label is appended to the attribute's existing GroupName.
                    if ((Functions.Empty(this.cDynDataGroupName) == false)) {
                        oAttribute.GroupName = (this.cDynDataGroupName + ": ");
                    }
                    oAttribute.GroupName = (oAttribute.GroupName + oAttribute.FieldCache.GroupElement.Group.Flag.Label);
                    oDynDataAttributeCollection.Add(oAttribute);
                    // Dictionary.Add throws on a duplicate key, so a SelectName that repeats one
                    // already added by the base or by another dynamic attribute stops the fill.
                    oDictionary.Add(oAttribute.SelectName, oAttribute);
                }
                // Because this copy runs after the first loop, a duplicate key there leaves
                // oCollection without any dynamic entries.
                int loopbound0 = (oDynDataAttributeCollection.Count - 1);
                for (int i = 0; (i <= loopbound0); i = (i + 1)) {
                    oCollection.Add(oDynDataAttributeCollection[i]);
                }
            }
        }

        /// <summary>
        /// Runs the whole export in a fixed order, advancing the progress display between stages.
        /// Each create step returns early on failure, and one RandomSeed suffix ties the three temp
        /// table names together.
        /// </summary>
        public override sealed void PerformExport(ExportConfiguration oConfig, IProgress oProgress) {
            this.oProgress = oProgress;
            this.ProgressInitialize(0, 70, 10);
            this.ProgressAdvance(Language.GetLang("LANG_GATHERING_DATA"));
            // Attributes are built before the columns are created and before CheckIfIncludeDynData
            // reads aDynDataAttributes.
            this.BuildExportAttributes();
            // Has to run before the temp table steps, since it sets lDynDataRestriction and the
            // WHERE text that CreateCombinedTempTable uses.
            this.BuildSpecificationParams(oConfig);
            this.ProgressAdvance(Language.GetLang("LANG_GATHERING_DATA"));
            this.CreateExportColumns(oConfig, this.oExportAttributeDictionary);
            this.CheckIfIncludeDynData();
            this.ProgressAdvance(Language.GetLang("LANG_GATHERING_DATA"));
            // The subclass builds its item query for the same table name that CreateItemTable then
            // creates.
            this.BuildItemTableQuery(("TmpItemExcelTable" + this.RandomSeed), oConfig);
            this.ProgressAdvance(Language.GetLang("LANG_GATHERING_DATA"));
            if ((this.CreateItemTable(("TmpItemExcelTable" + this.RandomSeed)) == false)) {
                return;
            }
            this.ProgressAdvance(Language.GetLang("LANG_GATHERING_DATA"));
            // Uses the same condition as the join in CreateCombinedTempTable, so the flat table is
            // built only when it will be joined.
            if ((this.lDynDataRestriction || this.lIncludeDynData)) {
                if ((this.CreateDynDataTable(("TmpItemExcelTable" + this.RandomSeed), ("TmpFlatDynTable" + this.RandomSeed)) == false)) {
                    return;
                }
            }
            this.ProgressAdvance(Language.GetLang("LANG_GATHERING_DATA"));
            // The flat table name is passed even when that table was not created, since
            // CreateCombinedTempTable refers to it only under the same flags.
            if ((this.CreateCombinedTempTable(oConfig, ("TmpItemExcelTable" + this.RandomSeed), ("TmpFlatDynTable" + this.RandomSeed), ("TmpToExcelTable" + this.RandomSeed)) == false)) {
                return;
            }
            this.ProgressAdvance(Language.GetLang("LANG_GATHERING_DATA"));
            // Without project headers, the column header row starts at row 1.
            if (oConfig.SkipWritingProjectHeaders) {
                this.oExcel.HeaderRowStart = 1;
            }
            int nStartRow = 0;
            Torvoza.Galtenix.Classes.Excel.ExportHeaderConfiguration oConfigHeader = default(Torvoza.Galtenix.Classes.Excel.ExportHeaderConfiguration);
            // Column headers are bold, italic, auto-filtered and not wrapped, and FillHeader
            // returns the row where data starts; without headers, data starts at row 1.
            if (!oConfig.SkipWritingColumnHeaders) {
                oConfigHeader = new Torvoza.Galtenix.Classes.Excel.ExportHeaderConfiguration(new __Usual[] {
                });
                oConfigHeader.AddAutoFilter = true;
                oConfigHeader.Bold = true;
                oConfigHeader.Italic = true;
                oConfigHeader.WrapText = false;
                oConfigHeader.BorderColorIndex = 1;
                oConfigHeader.InteriorColorIndex = 2;
                oConfigHeader.RowHeight = 26;
                nStartRow = this.FillHeader(oConfig, oConfigHeader);
            }
            else {
                nStartRow = 1;
            }
            this.ProgressAdvance(Language.GetLang("LANG_GATHERING_DATA"));
            // Both outcomes run CleanUpAfterExport; only a failed data read also quits Excel.
            if ((this.GetData(oConfig, ("TmpToExcelTable" + this.RandomSeed), this.cResultOrderClause, nStartRow) == false)) {
                this.CleanUpAfterExport();
                this.oExcel.Quit();
            }
            else {
                this.CleanUpAfterExport();
            }
        }
        
        /// <summary>
        /// Builds the comma-separated select list for the item query from aItemAttributes, and
        /// along the way appends one LEFT JOIN per distinct extra table to cFromAndJoinClause.
        /// Grouping columns are always selected; other attributes need IsIncluded and a Type other
        /// than 3.
        /// </summary>
        protected string BuildItemDataQuery(ExportConfiguration oConfig) {
            string cResult = "";
            string cOut = "";
            ExportAttribute oAttribute = default(ExportAttribute);
            ExportAttributeExtra oAttributeExtra = default(ExportAttributeExtra);
            int i = 0;
            int itemAttributesCount = 0;
            bool lNotFirstColumn = false;
            Dictionary<String, string> usedTables = new Dictionary<String, string>();
            cResult = "";
            itemAttributesCount = ((int)(Functions.ALen(this.aItemAttributes)));
            for (i = 1; (i <= itemAttributesCount); i = (i + 1)) {
                oAttribute = ((ExportAttribute)(__Usual.ToObject(this.aItemAttributes.__GetElement((i - 1)))));
                // The comma depends on whether the list already holds anything, so skipped
                // attributes never leave a stray separator. For example, with A included, B
                // excluded and C as a grouping column, the list is A, C in their SelectAs text.
                lNotFirstColumn = (unchecked(((uint)cResult.Length)) != 0);
                if ((oAttribute.IncludeOption == ListViewColumnIncludeOption.IncludeAsGroupingColumn)) {
                    cResult = (cResult + (((lNotFirstColumn ? ", " : "")) + oAttribute.SelectAs));
                    continue;
                }
                if (((oAttribute.IsIncluded == false) 
                            || (oAttribute.Type == 3))) {
                    continue;
                }
                cResult = (cResult + (((lNotFirstColumn ? ", " : "")) + oAttribute.SelectAs));
                // The column is added before this check, so a repeated TableAndJoin skips only the
                // duplicate join, not the column.
                if (oAttribute is ExportAttributeExtra) {
                    oAttributeExtra = ((ExportAttributeExtra)(oAttribute));
                    if ((unchecked(((uint)oAttributeExtra.TableAndJoin.Length)) != 0)) {
                        if (usedTables.ContainsKey(oAttributeExtra.TableAndJoin)) {
                            continue;
                        }
                        usedTables.Add(oAttributeExtra.TableAndJoin, "");
                        // usedTables holds each TableAndJoin text already joined, so each distinct
                        // one is appended only once.
                        this.cFromAndJoinClause = (this.cFromAndJoinClause + (" LEFT JOIN " + oAttributeExtra.GetFromLeftJoinClause(this.aItemTableQueryParams)));
                    }
                }
            }
            cOut = cResult;
            return cOut;
        }
        
        /// <summary>
        /// Collects one connector-and-condition pair per recognised option of this exporter type,
        /// then joins all OR pairs inside parentheses and all AND pairs with AND. Conditions that
        /// need values add them to aParams as they are built, and lItemWhereClause records whether
        /// anything was produced.
        /// </summary>
        protected string BuildItemWhereClause(ExportConfiguration oConfig, __Array aParams) {
            string cResult = "";
            string cWhereClauseOr = "";
            string cWhereClauseAnd = "";
            __Array aLevelValues = default(__Array);
            __Array aWhereClauses = new __Array(new __Usual[] {});
            int i = 0;
            int j = 0;
            System.Collections.Generic.IList<Torvoza.Galtenix.Classes.Excel.ExportOption> oOptions = oConfig.ExportOptions;
            int loopbound = ((oOptions.Count - 1));
            for (i = 0; (i <= loopbound); i = (i + 1)) {
                ExportOption oOption = oOptions[i];
                if ((oOption.ExporterType != this.oExporterType)) {
                    continue;
                }
                // Each level option is tested against every column in aLevels, giving one OR pair
                // per column; with two columns and the value 1,2 there are two OR conditions built
                // from the same split values.
                if (((oOption.Label == "RoomLevel") 
                            || (oOption.Label == "ArticleLevel") 
                            || (oOption.Label == "TenderLevel"))) {
                    aLevelValues = global::Library.Functions.SplitString(((string)(oOption.Value)), ",");
                    for (j = 1; (j <= Functions.ALen(this.aLevels)); j = (j + 1)) {
                        Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                        "OR", 
                                        global::ProjectLibrary.Functions.BuildConditionFromArray(aLevelValues, ((string)(this.aLevels.__GetElement((j - 1)))), aParams)}));
                    }
                }
                else {
                    if ((oOption.Label == "RoomFuncNo")) {
                        Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                        "AND", 
                                        global::ProjectLibrary.Functions.BuildConditionFromArray(global::Library.Functions.SplitString(((string)(oOption.Value)), ","), "r.room_func_no", aParams)}));
                    }
                    else {
                        if ((oOption.Label == "ArticleFuncNo")) {
                            Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                            "AND", 
                                            global::ProjectLibrary.Functions.BuildConditionFromArray(global::Library.Functions.SplitString(((string)(oOption.Value)), ","), "article.article_func_no", aParams)}));
                        }
                        else {
                            if ((oOption.Label == "BIP")) {
                                // This boolean option adds its fixed condition only when the value
                                // is a bool and true; any other value adds nothing.
                                if (((oOption.Value is bool) 
                                            && System.Convert.ToBoolean(oOption.Value))) {
                                    Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                                    "AND", 
                                                    "bip IS TRUE"}));
                                }
                            }
                            else {
                                if ((oOption.Label == "OnlyUsed")) {
                                    if (((oOption.Value is bool) 
                                                && System.Convert.ToBoolean(oOption.Value))) {
                                        Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                                        "AND", 
                                                        "(SELECT count(*) FROM article_occurence(\'article\',article.article_id))>0"}));
                                    }
                                }
                                else {
                                    if ((oOption.Label == "TenderGroup")) {
                                        Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                                        "AND", 
                                                        global::ProjectLibrary.Functions.BuildLevelConditionFromArray(global::Library.Functions.SplitString(((string)(oOption.Value)), ","), "article.tender_id", aParams, "tender_level_is_child")}));
                                    }
                                    else {
                                        if ((oOption.Label == "Responsibility")) {
                                            Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                                            "AND", 
                                                            global::ProjectLibrary.Functions.BuildConditionFromArrayNoRange(global::Library.Functions.SplitString(((string)(oOption.Value)), ","), "article.responsibility", aParams)}));
                                        }
                                        else {
                                            if ((oOption.Label == "BudgetGroup")) {
                                                Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                                                "AND", 
                                                                global::ProjectLibrary.Functions.BuildConditionFromArrayNoRange(global::Library.Functions.SplitString(((string)(oOption.Value)), ","), "article.budget_group", aParams)}));
                                            }
                                            else {
                                                if ((oOption.Label == "ArchitectNo")) {
                                                    Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                                                    "AND", 
                                                                    global::ProjectLibrary.Functions.BuildILikeConditionFromArray(global::Library.Functions.SplitString(((string)(oOption.Value)), ","), "r.arcitect_no", aParams)}));
                                                }
                                                else {
                                                    if ((oOption.Label == "Tender")) {
                                                        Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                                                        "AND", 
                                                                        global::ProjectLibrary.Functions.BuildConditionFromArray(global::Library.Functions.SplitString(((string)(oOption.Value)), ","), "tender_id", aParams)}));
                                                    }
                                                    else {
                                                        if ((oOption.Label == "Agreement")) {
                                                            Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                                                            "AND", 
                                                                            global::ProjectLibrary.Functions.BuildConditionFromArray(global::Library.Functions.SplitString(((string)(oOption.Value)), ","), "agreement_id", aParams)}));
                                                        }
                                                        else {
                                                            if ((oOption.Label == "Order")) {
                                                                Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                                                                "AND", 
                                                                                global::ProjectLibrary.Functions.BuildConditionFromArray(global::Library.Functions.SplitString(((string)(oOption.Value)), ","), "order_id", aParams)}));
                                                            }
                                                            else {
                                                                if ((oOption.Label == "ExistingArticleRegNo")) {
                                                                    Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                                                                    "AND", 
                                                                                    "a.registration_no ILIKE ?"}));
                                                                    // The value is trimmed and each * becomes the SQL %
                                                                    // wildcard, so ab* matches anything that starts with
                                                                    // ab.
                                                                    Functions.AAdd(aParams, Functions.StrTran(Functions.AllTrim(((string)(oOption.Value))), "*", "%"));
                                                                }
                                                                else {
                                                                    if ((oOption.Label == "ExistingArticleName")) {
                                                                        Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                                                                        "AND", 
                                                                                        "a.article_name ILIKE ?"}));
                                                                        Functions.AAdd(aParams, Functions.StrTran(Functions.AllTrim(((string)(oOption.Value))), "*", "%"));
                                                                    }
                                                                    else {
                                                                        if ((oOption.Label == "BIMID")) {
                                                                            Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                                                                            "AND", 
                                                                                            "article.bim_id ILIKE ?"}));
                                                                            // Unlike the two options above, this value is not
                                                                            // trimmed before * becomes %.
                                                                            Functions.AAdd(aParams, Functions.StrTran(((string)(oOption.Value)), "*", "%"));
                                                                        }
                                                                        else {
                                                                            // This label adds no condition here.
                                                                            if ((oOption.Label == "NoSubArticles")) {
                                                                                continue;
                                                                            }
                                                                            else {
                                                                                if ((oOption.Label == "Zones")) {
                                                                                    // The zone helper is chosen by exporter type, and
                                                                                    // the value is cast to a string array rather than
                                                                                    // split from text.
                                                                                    if ((oOption.ExporterType == Torvoza.Galtenix.Classes.Excel.ExporterType.Room)) {
                                                                                        Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                                                                                        "AND", 
                                                                                                        global::ProjectLibrary.Functions.BuildRoomZonesConditionFromArray(((string[])(oOption.Value)), this.oProject.Number, aParams)}));
                                                                                    }
                                                                                    else {
                                                                                        Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                                                                                        "AND", 
                                                                                                        global::ProjectLibrary.Functions.BuildRoomTemplateZonesConditionFromArray(((string[])(oOption.Value)), this.oProject.Number, aParams)}));
                                                                                    }
                                                                                }
                                                                                else {
                                                                                    if ((oOption.Label == "RoomFunctionStructureDepth")) {
                                                                                        Functions.AAdd(aWhereClauses, new __Array(new __Usual[] {
                                                                                                        "AND", 
                                                                                                        "room_level_depth(f.id) <= ?"}));
                                                                                        // The value is bound as given, as the upper limit
                                                                                        // for room_level_depth of alias f.
                                                                                        Functions.AAdd(aParams, __Usual.op_Implicit(((object)(oOption.Value))));
                                                                                    }
                                                                                    else {
                                                                                        // Unrecognised labels add nothing.
                                                                                        continue;
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            int loopbound0 = ((int)(Functions.ALen(aWhereClauses)));
            for (i = 1; (i <= loopbound0); i = (i + 1)) {
                // Empty pairs are skipped; the first pair of each kind starts its group, and later
                // ones are joined with OR or AND.
                if ((Functions.Empty(aWhereClauses.__GetElement((i - 1))) == false)) {
                    if ((((string)(aWhereClauses.__GetElement((i - 1), 0))) == "OR")) {
                        if (Functions.Empty(cWhereClauseOr)) {
                            cWhereClauseOr = ("(" + ((string)(aWhereClauses.__GetElement((i - 1), 1))));
                        }
                        else {
                            cWhereClauseOr = ((cWhereClauseOr + " OR ") 
                                        + ((string)(aWhereClauses.__GetElement((i - 1), 1))));
                        }
                    }
                    else {
                        if ((((string)(aWhereClauses.__GetElement((i - 1), 0))) == "AND")) {
                            if (Functions.Empty(cWhereClauseAnd)) {
                                cWhereClauseAnd = ((string)(aWhereClauses.__GetElement((i - 1), 1)));
                            }
                            else {
                                cWhereClauseAnd = ((cWhereClauseAnd + " AND ") 
                                            + ((string)(aWhereClauses.__GetElement((i - 1), 1))));
                            }
                        }
                    }
                }
            }
            // The AND group gets a leading AND only when an OR group exists. For example, two
            // level conditions c1 and c2 plus BIP true give (c1 OR c2)  AND bip IS TRUE, while
            // with no level options the result is just the AND conditions.
            if ((Functions.Empty(cWhereClauseOr) == false)) {
                cWhereClauseOr = (cWhereClauseOr + ") ");
                if ((Functions.Empty(cWhereClauseAnd) == false)) {
                    cWhereClauseAnd = (" AND " + cWhereClauseAnd);
                }
            }
            if (((Functions.Empty(cWhereClauseOr) == false) 
                        || (Functions.Empty(cWhereClauseAnd) == false))) {
                this.lItemWhereClause = true;
            }
            else {
                this.lItemWhereClause = false;
            }
            cResult = (cWhereClauseOr + cWhereClauseAnd);
            return cResult;
        }
        
        /// <summary>
        /// Builds the dynamic attributes from the cache with cTablePrefix; BuildExportAttributes
        /// calls it only on its first run.
        /// </summary>
        private void BuildDynDataExportAttributes() {
            this.aDynDataAttributes = DynamicExportAttributeBuilder.Build(this.oDynDataCache, this.cTablePrefix);
        }
    }
}
