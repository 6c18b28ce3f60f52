/*
 * Runs queries against a shared RemoteQuery and turns each result into a DataTable. Every query
 * method locks the query, checks GetLastError, throws EdmCommandException on a code it does not
 * handle, traces the row count, and then converts through GetDataTableFromResultSet. The converted
 * table can start with a Type column and an InstanceId column, followed by one column per result
 * column, typed from the first row's cells. IfcObjectStore reads those Type and InstanceId columns
 * to create and load cached objects.
 */
using edmiNET;
using edmiNET.edmiCOM;
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace Torvoza.Edm
{
    public class EdmCommand
    {
        /// <summary>
        /// The query object is the lock target, so separate commands built on the same RemoteQuery,
        /// as IfcObjectStore builds one per call, still run one at a time.
        /// </summary>
        private RemoteQuery query;

        /// <summary>
        /// Rejecting null here means the lock in every method never gets a null target.
        /// </summary>
        public static EdmCommand CreateCommand(RemoteQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            return new EdmCommand()
            {
                query = query
            };
        }

        /// <summary>
        /// The returned table carries Type and InstanceId columns when the rows are instances,
        /// because addTypeInfo is left at its default of true.
        /// </summary>
        public DataTable SelectInstances(string instanceClass, string attributes, string condition, bool includeSubTypes)
        {
            DataTable table;

            lock (this.query)
            {
                long options = 131072L;

                if (includeSubTypes)
                {
                    // Adding subtypes ORs 32768 into the base 131072, giving 163840 as the options
                    // passed to the query.
                    options |= 32768L;
                }

                var result = query.SelectInstances(instanceClass, attributes, condition, 0, 0, "", "", "", options);

                if (result.GetLastError != 0)
                {
                    throw new EdmCommandException(result.GetLastErrorText, result.GetLastError);
                }

                // The placeholders are out of order: {4} is the attribute list and {3} the number
                // of rows.
                Trace.WriteLine(string.Format("SelectInstances of type '{0}' attributes '{4}' condition '{1}' subtypes '{2}' -> {3} objects", instanceClass, condition, includeSubTypes, result.NumberOfRows, attributes), "Torvoza.Edm.EdmCommand");

                table = GetDataTableFromResultSet(result);
            }

            return table;
        }

        /// <summary>
        /// Selects all the instances of the specified instance class.
        /// </summary>
        /// <param name="instanceClass">The class for the select statement.</param>
        public DataTable SelectInstances(string instanceClass, string condition, bool includeSubTypes)
        {
            // An empty attribute string is passed in place of an attribute list.
            return this.SelectInstances(instanceClass, string.Empty, condition, includeSubTypes);
        }

        /// <summary>
        /// Gets the data for the instance with the specified instanceId.
        /// </summary>
        /// <param name="instanceId">The instance id.</param>
        public DataRow GetInstance(int instanceId)
        {
            DataRow instance;
            lock (this.query)
            {
                var result = query.QueryInstance(instanceId, "", 131072L);

                if (result.GetLastError == 12 || result.GetLastError == 23)
                {
                    //instance can not be found in model (23)
                    //or we queried for an entity and another entity with the given id is in the model (12)
                    return null;
                }
                else if (result.GetLastError != 0)
                {
                    throw new EdmCommandException(result.GetLastErrorText, result.GetLastError);
                }

                // The Type column read by the trace exists because this conversion uses the
                // default addTypeInfo of true.
                instance = GetDataTableFromResultSet(result).Rows[0];

                Trace.WriteLine(string.Format("GetInstance '{0}' -> {1}",instanceId,instance.Field<string>("Type")), "Torvoza.Edm.EdmCommand");
            }

            return instance;
        }

        /// <summary>
        /// Gets the data for the aggregate with the specified instanceId.
        /// </summary>
        /// <param name="instanceId">The instance id.</param>
        public DataTable GetAggregate(int instanceId)
        {
            DataTable table;
            lock (this.query)
            {
                // The result rows are the aggregate's members, which EdmAggregate.Load turns into
                // list elements.
                var result = query.QueryAggregate(instanceId, "", "", 0, 0, "", 131072L);

                if (result.GetLastError != 0)
                {
                    throw new EdmCommandException(result.GetLastErrorText, result.GetLastError);
                }

                Trace.WriteLine(string.Format("QueryAggregate id '{0}' -> {1} objects", instanceId, result.NumberOfRows), "Torvoza.Edm.EdmCommand");

                table = GetDataTableFromResultSet(result);
            }
            return table;
        }

        public DataTable ExecuteQuery(string schema, string function, string parameter)
        {
            DataTable table;
            lock (this.query)
            {
                // Argument 1 is set inside the same lock as the execute call, so no other thread
                // can change it between the two steps.
                query.SetQueryArgumentString(1, parameter, edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiSTRING);

                var result = query.ExecuteQuery(schema, function, "", 0, "", 0, 0);

                if (result.GetLastError != 0)
                {
                    throw new EdmCommandException(result.GetLastErrorText, result.GetLastError);
                }

                Trace.WriteLine(string.Format("Execute query '{0}'.'{1}' -> {2} rows", schema, function, result.NumberOfRows), "Torvoza.Edm.EdmCommand");

                // No Type column is added here, but an InstanceId column still is if the first row
                // carries an instance id.
                table = GetDataTableFromResultSet(result, false);
            }
            return table;
        }

        /// <summary>
        /// Converts a result into a data table.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="addTypeInfo">Whether a type column is added for instances.</param>
        public DataTable GetDataTableFromResultSet(QueryResult result, bool addTypeInfo = true)
        {
            // Column order is Type (if added), then InstanceId (if added), then the result
            // columns; for example, an instance result with labels Name and blank gives Type,
            // InstanceId, Name and "1".
            var table = new DataTable();

            // Counts the columns placed before the result columns (0, 1 or 2), so unlabeled cells
            // can be written by position.
            int typeColumn = 0;

            // An empty result gives a table with no columns at all, so callers reading Rows[0] or
            // named columns must expect that.
            if (result.NumberOfRows == 0)
            {
                return table;
            }

            // Only the first row decides whether instance columns exist; every later row is
            // written the same way.
            bool hasInstances = result.RowInstanceId(0) != 0;

            if (addTypeInfo && hasInstances)
            {
                //insert Type column, swap type
                table.Columns.Add("Type");
                typeColumn++;
            }

            if (hasInstances)
            {
                table.Columns.Add("InstanceId",typeof(int));
                typeColumn++;
            }
            //create the columns
            for (int i = 0; i < result.NumberOfColumns; i++)
            {
                // Each column's .NET type is taken from the cell in row 0 alone.
                var datatype = (edmiNET.EDMIVBLib.tagSdaiPrimitiveType)result.Cell(0, i).Type;

                Type columnDataType = null;
                switch (datatype)
                {
                    // BINARY and REAL become decimal; BOOLEAN and LOGICAL become bool; AGGR, INST
                    // and INTEGER become int ids or numbers; ENUM and STRING become string;
                    // REFERENCE and UNSET become object; any other type throws.
                    case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiBINARY:
                    case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiREAL:
                        columnDataType = typeof(decimal);
                        break;
                    case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiBOOLEAN:
                    case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiLOGICAL:
                        columnDataType = typeof(bool);
                        break;
                    case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiAGGR:
                    case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiINST:
                    case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiINTEGER:
                        columnDataType = typeof(int);
                        break;
                    case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiENUM:
                    case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiSTRING:
                        columnDataType = typeof(string);
                        break;
                    // Unhandled types
                    case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiREFERENCE:
                    case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiUNSET:
                        columnDataType = typeof(object);
                        break;

                    default:
                        throw new ApplicationException("Unknown type: col.datatype");
                }

                var columnName = result.ColumnLabel(i);
                if (string.IsNullOrWhiteSpace(columnName))
                {
                    // A blank label is replaced by the column index, so the third unlabeled column
                    // is named "2".
                    columnName = Convert.ToString(i);
                }

                // Columns that share a label are merged into one, which is allowed only when their
                // types match.
                if(table.Columns.Contains(columnName))
                {
                    if (table.Columns[columnName].DataType != columnDataType)
                    {
                        throw new NotSupportedException(string.Format("The Resultset already contains a column with the name {0} with a different datatype. This has not been implemented yet", columnName));
                    }
                }
                else
                {
                    if (columnDataType != null)
                    {
                        table.Columns.Add(columnName, columnDataType);
                    }
                }
            }

            int numberOfRows = result.NumberOfRows;
            int numberOfColumns = result.NumberOfColumns;

            for (int i = 0; i < numberOfRows; i++)
            {
                var row = table.NewRow();

                if (addTypeInfo && hasInstances)
                {
                    // The type name is upper-cased; IfcObjectStore.NewObject builds the class name
                    // with case ignored, so this still matches.
                    row.SetField<string>("Type", result.GetType(i).ToUpper());
                }

                if (hasInstances)
                {
                    row.SetField<int>("InstanceId",result.RowInstanceId(i));
                }

                for (int j = 0; j < numberOfColumns; j++)
                {
                    var cell = result.Cell(i, j);
                    var columnName = result.ColumnLabel(j);

                    // Cells start as DBNull, and that is kept when no case below assigns a value.
                    object value=System.DBNull.Value;

                    switch ((edmiNET.EDMIVBLib.tagSdaiPrimitiveType)cell.Type)
                    {
                        case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiBINARY:
                        case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiREAL:
                            value = cell.Value.realVal;
                            break;
                        case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiLOGICAL:
                            value = cell.Value.logicalVal;
                            break;
                        case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiBOOLEAN:
                            value = cell.Value.boolVal;
                            break;
                        case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiINST:
                        case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiREFERENCE:
                            // An id of zero or less means no instance is referenced, so the cell
                            // is left empty.
                            if (cell.Value.instVal > 0)
                            {
                                value = cell.Value.instVal;
                            }
                            else
                            {
                                value = null;
                            }
                            break;
                        case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiAGGR:
                            if (cell.Value.aggrVal > 0)
                            {
                                value = cell.Value.aggrVal;
                            }
                            else
                            {
                                value = null;
                            }
                            break;
                        case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiINTEGER:
                            value = cell.Value.intVal;
                            break;
                        case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiENUM:
                            value = cell.Value.enumVal;
                            // An empty enum name is stored as an empty cell instead of an empty
                            // string.
                            if (string.IsNullOrEmpty(Convert.ToString(value)))
                            {
                                value = null;
                            }
                            break;
                        case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiSTRING:
                            value = cell.Value.stringVal;
                            break;
                        case edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiUNSET:
                            value = null;
                            break;

                        default:
                            throw new ApplicationException("Unknown type: col.datatype");
                    }

                    // An unlabeled cell is written by position: with Type and InstanceId added,
                    // typeColumn is 2, so result column 1 goes to table column 3.
                    if (string.IsNullOrWhiteSpace(columnName))
                    {
                        row.SetField<object>(j+typeColumn, value);
                    }
                    else if (row.IsNull(columnName))
                    {
                        row.SetField<object>(columnName, value);
                    }
                }

                table.Rows.Add(row);
            }
            return table;
        }
    }
}
