/*
 * Runs a PostgreSQL query through Npgsql on a shared connection, loads the whole result into a
 * DataTable and then walks it with a row cursor, in the style of a record set. Execute turns "?"
 * placeholders into numbered parameters, fills the table while holding a lock on the connection
 * object, and resets the cursor to the first row. GoTop, GoTo, Skip and GoBottom move the cursor,
 * and EOF and BOF report where it is. The FieldGet family reads the current row by 1-based column
 * number or by column name, and some of these pass the value through conversion helpers. Close and
 * Dispose drop the table but leave the connection alone.
 */
#pragma warning disable 1591

namespace Torvoza.Galtenix.Library
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Data;
    using global::System.Diagnostics;
    using global::System.Linq;
    using global::System.IO;
    using global::System.Runtime.InteropServices;
    using global::System.Threading;
    using global::Vulcan;
    using global::System.Windows.Forms;
    using global::Vulcan.VO;
    using global::VulcanRTFuncs;
    using global::Npgsql;
    using global::Torvoza.Galtenix.Language;
    using global::Torvoza.Galtenix.Library;
    using global::Torvoza.Galtenix;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class cSQLSelect : System.IDisposable
    {
        protected cSQLConnection oConnection;
        /// <summary>
        /// Holds the last NpgsqlException caught by Execute. A later successful call does not reset
        /// it, and other exceptions leave it unchanged.
        /// </summary>
        protected NpgsqlException _Error;
        /// <summary>
        /// Zero-based cursor row. Positions 0 to RowCount - 1 can be read, and RowCount itself is
        /// the EOF position.
        /// </summary>
        protected int nPos;
        protected System.Data.DataTable oTable;
        public cSQLSelect(cSQLConnection oConnection) : base()
        {
            this.oConnection = oConnection;
        }

        public virtual __Usual FieldGet(int nCol)
        {
            __Usual FieldGet;
            if (EOF)
            {
                throw new ApplicationException("DataTable has no more rows");
            }
            // nCol is 1-based, so column 1 reads index 0 of the current row.
            FieldGet = new __Usual(oTable.Rows[nPos][nCol - 1]);
            return FieldGet;
        }

        public virtual bool BOF
        {
            get
            {
                bool BOF;
                // True on the first row, not before it. On an empty result, BOF and EOF are both
                // true.
                BOF = nPos == 0;
                return BOF;
            }
        }

        public virtual NpgsqlException Error
        {
            get
            {
                NpgsqlException Error;
                Error = _Error;
                return Error;
            }
        }

        public virtual bool GoTo(int n)
        {
            bool GoTo;
            // No range check is made and the result is always true. Only positions below RowCount
            // can be read.
            nPos = n;
            GoTo = true;
            return GoTo;
        }

        public virtual void Close()
        {
            // After Close, RowCount is 0 and EOF holds only while the cursor is at 0. FCount and
            // FieldName need a table loaded again by Execute.
            oTable = null;
        }

        public virtual void Dispose()
        {
            // Releases only the table. The connection passed to the constructor is not touched.
            this.Close();
        }

        public virtual string FieldName(int nCol)
        {
            string FieldName;
            FieldName = oTable.Columns[nCol - 1].ColumnName;
            return FieldName;
        }

        /// <summary>
        /// Each "?" after the first character becomes ":n " and binds aParams element n-1. For
        /// example, "a=? and b=?" becomes "a=:1  and b=:2 ". A "?" at index 0 is never replaced,
        /// because the loop requires IndexOf &gt; 0. A NULL after IS is written as NULL.
        /// </summary>
        public virtual bool Execute(string cQuery, __Array aParams)
        {
            bool Execute;
            int i = 1;
#pragma warning disable 420
            // The lock on the shared connection object serializes Execute calls from cSQLSelect
            // instances that share it. The finally block releases the lock even when building the
            // command throws.
            Monitor.Enter(oConnection.Connection);
            try
            {
                NpgsqlCommand _dataCommand = oConnection.Connection.CreateCommand();
                while((cQuery.IndexOf("?") > 0))
                {
                    int pos = cQuery.IndexOf("?");
                    cQuery = cQuery.Remove(pos, 1);
                    // A NULL tested with IS goes into the text, as the old driver wrote it ("parent_folder IS ?": IS NULL).
                    if ((__Usual.ToObject(aParams.__GetElement(i - 1)) ?? DBNull.Value) is DBNull && cQuery.Substring(0, pos).TrimEnd().EndsWith(" IS", StringComparison.OrdinalIgnoreCase))
                    {
                        cQuery = cQuery.Insert(pos, "NULL ");
                        // The counter still advances after an inlined NULL, so later parameters
                        // keep their position. For example, "a IS ? and b=?" with {NIL, 5} becomes
                        // "a IS NULL  and b=:2 ", with only parameter 2 bound.
                        i = i + 1;
                        continue;
                    }
                    cQuery = cQuery.Insert(pos, string.Concat(":", i.ToString(), " "));
                    NpgsqlParameter param = new NpgsqlParameter();
                    param.ParameterName = i.ToString();
                    // Floats and dates are converted to plain double and DateTime so that Npgsql
                    // infers a type. Every other value is passed as its unwrapped object (NIL as NULL).
                    if (VulcanRTFuncs.Functions.IsFloat(aParams.__GetElement(i - 1)))
                    {
                        param.Value = (double)aParams.__GetElement(i - 1);
                    }
                    else if (VulcanRTFuncs.Functions.IsDate(aParams.__GetElement(i - 1)))
                    {
                        param.Value = (DateTime)(__VODate)aParams.__GetElement(i - 1);
                    }
                    else
                    {
                        param.Value = __Usual.ToObject(aParams.__GetElement(i - 1)) ?? DBNull.Value;
                        // Strings go untyped, as the old driver wrote them into the SQL, so the
                        // server takes them as the type of the column they meet ("id = ?" with "5").
                        if (param.Value is string) param.NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Unknown;
                    }
                    _dataCommand.Parameters.Add(param);
                    i = i + 1;
                }
                // Resetting the cursor before the fill puts a fresh result on its first row. An
                // empty result is at EOF at once.
                nPos = 0;
                _dataCommand.CommandText = cQuery;
                NpgsqlDataAdapter _dataAdapter = new Npgsql.NpgsqlDataAdapter(_dataCommand);
                // The table is replaced before Fill, so after a failed call the cursor reads this
                // new table and not the previous result.
                oTable = new System.Data.DataTable();
                try
                {
                    _dataAdapter.Fill(oTable);
                    Execute = true;
                }
                catch(NpgsqlException err)
                {
                    _Error = err;
                    Execute = false;
                }
                catch(Exception)
                {
                    // Failures that are not NpgsqlException also return false, but they leave
                    // Error as it was.
                    Execute = false;
                }
            }
            finally
            {
                Monitor.Exit(oConnection.Connection);
            }
#pragma warning restore 420
            return Execute;
        }

        public virtual void Skip(int n)
        {
            // Moves by n rows without bounds checking, and a negative n moves back.
            nPos += n;
        }

        public virtual int FCount
        {
            get
            {
                int FCount;
                FCount = oTable.Columns.Count;
                return FCount;
            }
        }

        public virtual System.Object FieldGetObject(int nCol)
        {
            System.Object FieldGetObject;
            if (EOF)
            {
                throw new ApplicationException("DataTable has no more rows");
            }
            FieldGetObject = oTable.Rows[nPos][nCol - 1];
            return FieldGetObject;
        }

        public virtual int FieldGetInt(int nCol)
        {
            int FieldGetInt;
            // A helper converts the raw cell after the EOF check in FieldGet. The by-name readers
            // below do the same through FieldGetByName.
            FieldGetInt = global::Library.Functions.FromDBToInt(this.FieldGet(nCol));
            return FieldGetInt;
        }

        public virtual __Usual FieldGetByName(string cName)
        {
            __Usual FieldGetByName;
            if (EOF)
            {
                throw new ApplicationException("DataTable has no more rows");
            }
            FieldGetByName = new __Usual(oTable.Rows[nPos][cName]);
            return FieldGetByName;
        }

        public virtual decimal FieldGetDecimal(int nCol)
        {
            decimal FieldGetDecimal;
            FieldGetDecimal = global::Library.Functions.FromDBToDecimal(this.FieldGet(nCol));
            return FieldGetDecimal;
        }

        public virtual bool GoBottom()
        {
            bool GoBottom;
            // The cursor lands on RowCount, the EOF position past the last row, not on the last
            // row itself. With 3 rows, nPos becomes 3 and EOF is true.
            nPos = this.RowCount;
            GoBottom = true;
            return GoBottom;
        }

        public virtual string FieldGetStringByName(string cName)
        {
            string FieldGetStringByName;
            FieldGetStringByName = global::Library.Functions.FromDBToString(this.FieldGetByName(cName));
            return FieldGetStringByName;
        }

        public virtual int FieldGetIntByName(string cName)
        {
            int FieldGetIntByName;
            FieldGetIntByName = global::Library.Functions.FromDBToInt(this.FieldGetByName(cName));
            return FieldGetIntByName;
        }

        public virtual decimal FieldGetDecimalByName(string cName)
        {
            decimal FieldGetDecimalByName;
            FieldGetDecimalByName = global::Library.Functions.FromDBToDecimal(this.FieldGetByName(cName));
            return FieldGetDecimalByName;
        }

        public virtual double FieldGetDoubleByName(string cName)
        {
            double FieldGetDoubleByName;
            FieldGetDoubleByName = global::Library.Functions.FromDBToDouble(this.FieldGetByName(cName));
            return FieldGetDoubleByName;
        }

        public virtual int RowCount
        {
            get
            {
                int RowCount;
                // A missing table counts as zero rows, so EOF and GoBottom still work after Close
                // or before Execute.
                if (oTable == null)
                {
                    RowCount = 0;
                }
                else if (oTable.Rows == null)
                {
                    RowCount = 0;
                }
                else
                {
                    RowCount = oTable.Rows.Count;
                }
                return RowCount;
            }
        }

        public virtual bool GoTop()
        {
            bool GoTop;
            nPos = 0;
            GoTop = true;
            return GoTop;
        }

        public virtual bool FieldGetBoolByName(string cName)
        {
            bool FieldGetBoolByName;
            FieldGetBoolByName = global::Library.Functions.FromDBToLogic(this.FieldGetByName(cName));
            return FieldGetBoolByName;
        }

        public virtual byte[] FieldGetBinaryByName(string cName)
        {
            byte[] FieldGetBinaryByName;
            // The cell is cast directly to byte[], with no conversion helper as the other typed
            // readers use.
            FieldGetBinaryByName = (byte[])__Usual.ToObject(this.FieldGetByName(cName));
            return FieldGetBinaryByName;
        }

        public virtual DateTime FieldGetDateTimeByName(string cName)
        {
            DateTime FieldGetDateTimeByName;
            System.Data.DataRow row;
            if (EOF)
            {
                throw new ApplicationException("DataTable has no more rows");
            }
            row = oTable.Rows[nPos];
            // Any cell that is not a DateTime, DBNull included, yields DateTime.MinValue instead
            // of throwing.
            if ((!VulcanRTFuncs.Functions.IsInstanceOf(row[cName], "DateTime")))
            {
                FieldGetDateTimeByName = DateTime.MinValue;
            }
            else
            {
                FieldGetDateTimeByName = (DateTime)row[cName];
            }
            return FieldGetDateTimeByName;
        }

        public virtual bool EOF
        {
            get
            {
                bool EOF;
                // EOF is an equality test, so a cursor moved past RowCount by Skip or GoTo does
                // not report EOF.
                EOF = this.RowCount == nPos;
                return EOF;
            }
        }

        public virtual System.Data.DataTable Table
        {
            get
            {
                System.Data.DataTable Table;
                // Exposes the loaded table itself, so changes made through it are seen by the
                // cursor readers.
                Table = oTable;
                return Table;
            }
        }
    }
}
