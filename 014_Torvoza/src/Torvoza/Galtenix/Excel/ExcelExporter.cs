using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Wpf.Controls;
using Vulcan;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Excel
{
    /// <summary>
    /// Base class for exporters that write project data to an Excel spreadsheet.
    /// </summary>
    public abstract class ExcelExporter
    {
        private string randomSeed;
        protected IExcelWrapper oExcel;
        protected IProgress oProgress;
        protected Project oProject;
        protected __Array aTmpTables;
        protected __Array aItemAttributes;
        private bool lItemExportAttributesBuilt;
        protected string cHeader;
        protected string cItemColumnModuleName;
        protected __Array aOrderKeys;
        protected string cTitle;
        protected ExporterType oExporterType;
        protected bool lExporterCanNotRun;
        protected Dictionary<string, ExportAttribute> oExportAttributeDictionary;
        
        public ExcelExporter(Project oProject, IExcelWrapper oExcel)
        {
            this.cHeader = "";
            this.cItemColumnModuleName = "";
            this.cTitle = "";
            this.oExcel = oExcel;
            this.oProject = oProject;
            this.aTmpTables = new __Array(new __Usual[0]);
            this.aItemAttributes = new __Array(new __Usual[0]);
            this.lItemExportAttributesBuilt = false;
            this.cHeader = Language.Language.GetLang("LANG_GENERATED_BY_GALTENIX");
            // A random suffix that begins with an underscore, kept per instance.
            this.RandomSeed = "_" + new Random().Next();
        }

        protected virtual string RandomSeed
        {
            get { return this.randomSeed; }
            private set { this.randomSeed = value; }
        }

        public IExcelWrapper ExcelWrapper
        {
            set { this.oExcel = value; }
        }
        
        /// <summary>
        ///   Returns true if there is no data that can not be exported (the geometry and item, such as area and place, is missing/IsNullItem()).
        ///   If this method returns true no export procedure will be run and an
        ///   empty result will be presented.
        /// </summary>
        /// <returns>true if the exporter disables performing the export, otherwise false.</returns>
        public bool ExporterCanNotRun
        {
            get { return this.lExporterCanNotRun; }
        }

        /// <summary>
        ///   Returns the total number of columns that will be exported.
        ///   This is the number of columns that are included in all possible outputs.
        /// </summary>
        /// <returns>the total number of columns that will be exported.</returns>
        public virtual int ExportColumnCount
        {
            get
            {
                if (Functions.Empty(this.aItemAttributes))
                    return 0;

                int exportColumnCount = 0;

                // Only attributes marked IsIncluded are counted, so the result can be lower than
                // the length of aItemAttributes.
                for (int attributeIndex = 1, count = this.aItemAttributes.Count; attributeIndex <= count; attributeIndex++)
                {
                    ExportAttribute exportAttribute = (ExportAttribute) __Usual.ToObject(this.aItemAttributes[attributeIndex - 1]);

                    if (exportAttribute.IsIncluded)
                        exportColumnCount++;
                }

                return exportColumnCount;
            }
        }

        /// <summary>
        ///   Returns the exporter type. It is then used to fetch the export configuration.
        /// </summary>
        /// <returns>the exporter type.</returns>
        public ExporterType ExporterType
        {
            get { return this.oExporterType; }
        }

        /// <summary>
        ///   Returns an array containing <c>ExportAttribute</c> objects.
        /// </summary>
        /// <returns>an array of ExportAttribute objects.</returns>
        public __Array ItemAttributes
        {
            get { return this.aItemAttributes; }
        }

        /// <summary>
        /// Gets the name of the item column module.
        /// </summary>
        /// <value>The name of the item column module.</value>
        public string ItemColumnModuleName
        {
            get { return this.cItemColumnModuleName; }
        }

        /// <summary>
        ///   Initiate the list of export attributes, that is the attributes that can be exported
        ///   for the export type.
        /// </summary>
        public virtual void BuildExportAttributes()
        {
            // The item attributes are built only once per instance. Later calls keep the existing
            // array, including any inclusion changes made to it.
            if (!this.lItemExportAttributesBuilt)
            {
                this.BuildItemExportAttributes();
                this.lItemExportAttributesBuilt = true;
            }
        }

        public string BuildResultOrderClause(ExportConfiguration oConfig)
        {
            string cClause = "";

            if(Functions.Empty(this.aOrderKeys))
            {
                cClause = String.Empty;
            }
            else
            {
                for(int nOrderColNo = 1, n = (int)Functions.ALen(this.aOrderKeys); nOrderColNo <= n; nOrderColNo++)
                {
                    // The names order_key_1..n must match the aliases produced by
                    // BuildOrderKeysSelectClause. The temporary table has to be built with that
                    // select clause for this ORDER BY to resolve.
                    cClause += (cClause.Length == 0 ? "" : ", ") + "order_key_" + nOrderColNo;
                }

                if(!(cClause.Length == 0))
                {
                    cClause = " ORDER BY " + cClause;
                }
            }

            return cClause;
        }

        /// <summary>
        /// Method <c>ProgressInitialize</c> is for initializeing the progress bar.
        /// <param name="nFrom">Number that begins the progress</param>
        /// <param name="nTo">Number that ends the progress</param>
        /// <param name="nUnitSize">Progress unit size</param>
        ///     <example>
        ///         <code>
        ///             ProgressInitialize(1, 100, 1); // The number goes from 1-100 
        ///             ProgressInitialize(100, 1, 5); // The number goes from 100-1
        ///         </code>
        ///     </example>
        /// </summary>
        protected virtual void ProgressInitialize(int nFrom, int nTo, int nUnitSize)
        {
            // Progress reporting is optional; when no progress object is set, these calls do
            // nothing.
            if(!Functions.Empty(this.oProgress))
            {
                this.oProgress.Initialize(nFrom, nTo, nUnitSize);
            }
        }
        
        /// <summary>
        ///   Cleans up after the export has been run, that is clean up temporary tables that
        ///   that has been built for the export.
        /// </summary>
        public virtual void CleanUpAfterExport()
        {
            // The tables are dropped in the order they were registered. The first failed DROP
            // stops the loop and returns without clearing aTmpTables, so that table and all later
            // ones stay listed.
            for(int nTableIndex = 1; nTableIndex <= (int)Functions.ALen(this.aTmpTables); nTableIndex++)
            {
                SQLQuery oQuery = new SQLQuery(this.oProject.Connection, (string)("DROP TABLE " + this.aTmpTables[nTableIndex - 1]),
                                               new __Array(new __Usual[0]));

                if(!oQuery.Success)
                {
                    global::Library.Functions.DebugOutput("ExcelExporter:CleanUpAfterExport() Unable to drop the temp table '" + this.aTmpTables[nTableIndex - 1] + "'");
                    oQuery.Close();
                    return;
                }
                oQuery.Close();
            }

            // The list is reset only after every drop has succeeded, so a repeated call does not
            // try to drop the same tables again.
            this.aTmpTables = new __Array(new __Usual[0]);
        }

        /// <summary>
        /// Sorts the export columns.
        /// </summary>
        /// <param name="oConfig">The configuration for the current export.</param>
        protected void SortExportColumns(ExportConfiguration oConfig)
        {
        }

        /// <summary>
        /// Fills the export attribute collection.
        /// </summary>
        /// <param name="oCollection">The collection.</param>
        public void FillExportAttributeCollection(ObservableCollection<IAttributeDefinition> oCollection)
        {
            // A new dictionary is made on every call. CreateExportColumns depends on it, so this
            // method must run before CreateExportColumns, otherwise the dictionary field is null.
            this.oExportAttributeDictionary = new Dictionary<string, ExportAttribute>();

            FillExportAttributeCollectionAndDictionary(oCollection, this.oExportAttributeDictionary);
        }
        
        /// <summary>
        ///   Method <c>ProgressIncrementBy</c> is for advancing the progress bar.
        ///   It will update the text if a text string exist.
        /// </summary>
        /// <param name="nDifference">The the number of steps the progress will be incremented.</param>
        protected virtual void ProgressIncrementBy(int nDifference)
        {
            if(!Functions.Empty(this.oProgress))
            {
                this.oProgress.IncrementProgressBy(nDifference);
            }
        }

        /// <summary>
        /// Build a collection with attributes and a dictionary based on the internal <code>aItemAttributes</code>
        /// array.
        /// </summary>
        /// <param name="oCollection">An initialized <code>ObservableCollection</code> object.</param>
        /// <param name="oDictionary">An empty <code>Dictionary</code>.</param>
        public virtual void FillExportAttributeCollectionAndDictionary(ObservableCollection<IAttributeDefinition> oCollection, Dictionary<string, ExportAttribute> oDictionary)
        {
            if(!Functions.Empty(this.aItemAttributes))
            {
                ObservableCollection<IAttributeDefinition> oTempArray = new ObservableCollection<IAttributeDefinition>();

                for(int nAttribNo = 1, n = this.aItemAttributes.Count; nAttribNo <= n; nAttribNo++)
                {
                    ExportAttribute oAttribute = (ExportAttribute) __Usual.ToObject(this.aItemAttributes[nAttribNo - 1]);
                    
                    // Attributes marked AreaPlaceExcluded are skipped, and so is any later
                    // attribute whose SelectName is already in the dictionary, because
                    // Dictionary.Add would throw on a duplicate key.
                    if (oAttribute.IncludeOption == ListViewColumnIncludeOption.AreaPlaceExcluded ||
                        oDictionary.ContainsKey(oAttribute.SelectName))
                        continue;

                    // GroupName and Label are overwritten on the shared attribute objects
                    // themselves, not on copies.
                    oAttribute.GroupName = this.cItemColumnModuleName;
                    oAttribute.Label = oAttribute.Name;
                    
                    oTempArray.Add(oAttribute);
                    oDictionary.Add(oAttribute.SelectName, oAttribute);
                }
                
                // Sort the collection
                oTempArray = GridListColumnDefinition.SortAttributeDefinitions(oTempArray);

                // Place it in the actual collection
                for (int nItemNo = 0, nTo = oTempArray.Count - 1; nItemNo <= nTo; nItemNo++)
                {
                    oCollection.Add(oTempArray[nItemNo]);
                }
            }
        }

        /// <summary>
        /// Add the header of the Excel exported file
        /// </summary>
        /// <param name="oConfig"></param>
        /// <param name="oHeaderConfig"></param>
        /// <returns></returns>
        public int FillHeader(ExportConfiguration oConfig, ExportHeaderConfiguration oHeaderConfig)
        {
            __Array columnLabels = oConfig.GetHeaderLabels();
            int numHeaderLines = oExcel.FillHeader(columnLabels,
                                              oHeaderConfig.Bold,
                                              oHeaderConfig.Italic,
                                              oHeaderConfig.WrapText,
                                              oHeaderConfig.RowHeight,
                                              oHeaderConfig.BorderColorIndex,
                                              oHeaderConfig.InteriorColorIndex);

            IList<ExportColumn> columns = oConfig.ExportColumns;
            for (int i = 0, numColumns = columns.Count - 1; i <= numColumns; i++)
            {
                ExportColumn column = columns[i];
                // Dynamic GUI columns get extra header formatting. Excel columns are 1-based, so
                // the index is offset by one.
                if (Functions.IsInstanceOfUsual(new __Usual(column), "EXPORTCOLUMNDYNGUI"))
                {
                    this.oExcel.FormatDynDataHeader(i + 1);
                }
            }
            return numHeaderLines;
        }

        /// <summary>
        /// Gets a comma separated list of all the expanded order keys as column names.
        /// </summary>
        /// <returns>Order key clause with a leading comma.</returns>
        protected string BuildOrderKeysSelectClause()
        {
            string result;
            if (Functions.Empty(this.aOrderKeys))
                result = string.Empty;
            else
            {
                StringBuilder builder = new StringBuilder();
                for (int orderKeyIndex = 1, numOrderKeys = (int) Functions.ALen(this.aOrderKeys);
                     orderKeyIndex <= numOrderKeys;
                     orderKeyIndex++)
                {
                    // Each key starts with a comma so the result can be appended straight after an
                    // existing select list. For example, two keys give ", k1 AS order_key_1, k2 AS
                    // order_key_2".
                    builder.Append(", ");
                    builder.Append((string) this.aOrderKeys[orderKeyIndex - 1]);
                    builder.Append(" AS order_key_");
                    builder.Append(Functions.AsString(orderKeyIndex));
                }

                result = builder.ToString();
            }

            return result;
        }

        protected void ConfigureExportAttributes(__Array aExportAttributes, string[] oDefaultIncludedColumns)
        {
            for(int nAttributeNo = 1, n = ((int) Functions.ALen(aExportAttributes)); nAttributeNo <= n; nAttributeNo++)
            {
                ExportAttribute oAttribute = (ExportAttribute) __Usual.ToObject(aExportAttributes[nAttributeNo - 1]);

                if(oAttribute.IncludeOption == ListViewColumnIncludeOption.AreaPlaceExcluded)
                {
                    continue;
                }

                // DefaultPosition is 1-based and follows the order of oDefaultIncludedColumns.
                // Attributes that are not listed are switched off and their position is reset to
                // 0.
                int iColumnInclusion = Array.IndexOf(oDefaultIncludedColumns, oAttribute.SelectName);

                if(iColumnInclusion >= 0)
                {
                    oAttribute.DefaultPosition = iColumnInclusion + 1;
                    if(! oAttribute.IsIncluded)
                    {
                        oAttribute.IncludeOption = ListViewColumnIncludeOption.Include;
                        oAttribute.IsIncluded = true;
                    }
                }
                else
                {
                    if(oAttribute.IsIncluded)
                    {
                        oAttribute.DefaultPosition = 0;
                        oAttribute.IncludeOption = ListViewColumnIncludeOption.Exclude;
                        oAttribute.IsIncluded = false;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the export columns, based upon the columns specified in
        /// <code>oConfig.IncludedColumns</code>.
        /// </summary>
        /// <param name="oConfig">The configuration for the export.</param>
        protected void CreateExportColumns(ExportConfiguration oConfig)
        {
            string cItemModuleName = "";
            string cIncludedColumnName = "";
            for (int i = 0, numColumns = oConfig.IncludedColumns.Length; i < numColumns; i++)
            {
                cIncludedColumnName = oConfig.IncludedColumns[i];
                ExportAttribute oAttribute;

                // Column names that are not in the dictionary are skipped, so the number of
                // created columns can be smaller than IncludedColumns.Length.
                if (this.oExportAttributeDictionary.ContainsKey(cIncludedColumnName))
                {
                    oAttribute = this.oExportAttributeDictionary[cIncludedColumnName];
                    cItemModuleName = this.ItemColumnModuleName;
                }
                else
                {
                    // unknown column so we cannot include it
                    continue;
                }

                if (Functions.IsInstanceOfUsual(new __Usual(oAttribute), "DYNAMICEXPORTATTRIBUTE"))
                {
                    oConfig.CreateExportColumnDynGUI((DynamicExportAttribute) oAttribute);
                }
                else
                {
                    oConfig.CreateExportColumnAttribute(oAttribute, cItemModuleName);
                }
            }
        }

        protected bool GetData(ExportConfiguration oConfig, string cTmpExcelTable, string cResultOrderClause, int nDataStartRowNo)
        {
            int nPageSize = 200;
            
            // Write header info
            if(!oConfig.SkipWritingProjectHeaders)
            {
                string cText = this.cTitle + " - " + this.oProject.Name;
                
                __VODate dToday = Functions.Today();
                // The date text is built from the day, the month name and the year, followed by
                // the current time and, when a project is set, the user's first and last name.
                string cDateText = Functions.AsString(Functions.Day(dToday)) + ". " + Functions.CMonth(dToday) + " " + Functions.AsString(Functions.Year(dToday)) +
                               " - " + Functions.Time() +
                               (!Functions.Empty(this.oProject) ? " - " + this.oProject.User.FirstName + " " + this.oProject.User.LastName : "");

                // The title goes in row 2 and the date line in row 3. The generated-by header goes
                // in row 4 and is filled from cHeader, which the constructor sets to a localized
                // text.
                this.oExcel.FillText(cText, 2, 14, true);
                this.oExcel.FillText(cDateText, 3, 8);
                cText = this.cHeader;
                this.oExcel.FillText(cText, 4, 8);
            }

            // The row count is read first because it sizes the column formatting, the progress
            // range and the paging loop. A failed query returns false before anything else is
            // written.
            SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT count(*) FROM " + cTmpExcelTable, new __Array(new __Usual[0]), false);
            if(!oQuery.Success)
            {
                oQuery.Close();
                return false;
            }

            int n_num_rows = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
            oQuery.Close();
            
            // Write Column names and set column formats
            this.oExcel.FormatColumns(oConfig.GetColumnFormats(), 0, nDataStartRowNo, n_num_rows);

            // Write data
            int n_excel_version = this.oExcel.Version;
            int n_column_count = oConfig.ExportColumnCount;
            this.ProgressInitialize(0, n_num_rows, nPageSize);
            this.ProgressAdvance(Language.Language.GetLang("LANG_WRITING_DATA_TO_EXCEL"));

            // Rows are read in pages of nPageSize. For example, 450 rows gives offsets 0, 200 and
            // 400, and the last page holds 450 % 200 = 50 rows. Zero rows gives no pages, so
            // nothing is written and the method still returns true.
            for (int n_offset = 0; n_offset <= n_num_rows - 1; n_offset += nPageSize)
            {
                // For an Excel version below 12, paging stops before the offset passes 65528 -
                // nPageSize. The data start row is not counted in this check.
                if (n_excel_version < 12 && n_offset > 65528 - nPageSize)
                {
                    break;
                }
                
                oQuery = new SQLQuery(this.oProject.Connection,
                                                                            "SELECT * FROM " + cTmpExcelTable + cResultOrderClause + " LIMIT ? OFFSET ?",
                                                                            new __Array(new __Usual[] {nPageSize, n_offset}), false);
                if(!oQuery.Success)
                {
                    oQuery.Close();
                    return false;
                }

                int n_row = 1;
                __Array aData;
                
                // The last partial page is sized with the modulo, so aData matches the rows
                // actually returned. When the count is an exact multiple of nPageSize, every page
                // is a full one.
                if(n_num_rows - n_offset < nPageSize)
                {
                    aData = Functions.ArrayNew(n_num_rows % nPageSize, n_column_count);
                }
                else
                {
                    aData = Functions.ArrayNew(nPageSize, n_column_count);
                }

                while(!oQuery.EOF)
                {
                    for(int n_column = 1; n_column <= n_column_count; n_column++)
                    {
                        // Excel can not take a pure SQLite date/time column value, I do not know why.
                        // As a workaround I convert it to a string in the current culture.
                        // Excel can handle the culture string fine.
                        var value = oQuery.FieldGetObject(n_column);
                        __Usual convertedValue;
                        if(value != null && Functions.IsDate(new __Usual(value)))
                        {
                            var valueDate = (DateTime) value;
                            // Pure dates are set to 00:00:00.
                            if (valueDate.Hour == 0 && valueDate.Minute == 0 && valueDate.Second == 0)
                                convertedValue = valueDate.ToString(this.oExcel.UserCulture.DateTimeFormat.ShortDatePattern);
                            else
                                convertedValue = valueDate.ToString(this.oExcel.UserCulture);
                        }
                        else
                        {
                            convertedValue = new __Usual(value);
                        }

                        aData[n_row - 1, n_column - 1] = convertedValue;
                    }
                    n_row++;
                    oQuery.Skip(1);
                }

                oQuery.Close();
                // Each page is written at the data start row plus its offset, so pages must come
                // back in a stable order for rows not to repeat or go missing. cResultOrderClause
                // is what supplies that order.
                this.oExcel.FillData(aData, nDataStartRowNo + n_offset);
                this.ProgressAdvance(Language.Language.GetLang("LANG_WRITING_DATA_TO_EXCEL"));
            }
            
            return true;
        }

        protected virtual void ProgressAdvance(string cText)
        {
            if(!Functions.Empty(this.oProgress))
            {
                this.oProgress.AdvanceAndProgress(cText);
            }
        }
        
        /// <summary>
        ///   Performs the actual export. To do so the exporter needs a configuration
        ///   and a progress bar. These parameters are optional and can be set to null.
        ///   To run the export at least one column must be included in the configuration.
        /// </summary>
        /// <param name="oConfig">A valid export configuration (ExportConfiguration).</param>
        /// <param name="oProgress">A valid progress object (Progress).</param>
        public abstract void PerformExport(ExportConfiguration oConfig, IProgress oProgress);

        protected abstract void BuildItemExportAttributes();
    }
}
