// Stand-in for the EDM model server client (edmiNET / edmiNET.edmiCOM / edmiNET.EDMIVBLib, no registry
// serves it). The "server" is a local folder (env EDMI_STANDIN_HOME, default <temp>/edmiNET-store):
// <folder>/<repository>/<model>/<segment>.ifc. Instance queries answer from the parsed IFC files
// (StepModel.cs). It holds the query functions the code calls (QueryFunctions.cs): the segment
// functions (IFCSegmentFunctions), version_info, GetTypeObjects, the writers' and the client's model-editing functions
// (galtenix) and getAllProperties (torvoza_edm), each working on the parsed model; any other query function
// answers with error 11268, as a server without it does. It takes no licence key as valid, so what
// needs an EDM licence (local databases, defining schemas) is refused with a licence error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace edmiNET.EDMIVBLib
{
    public enum tagSdaiPrimitiveType
    {
        eSdaiUNSET = 0,
        eSdaiINTEGER = 1,
        eSdaiREAL = 2,
        eSdaiBOOLEAN = 3,
        eSdaiLOGICAL = 4,
        eSdaiSTRING = 5,
        eSdaiBINARY = 6,
        eSdaiENUM = 7,
        eSdaiSELECT = 8,
        eSdaiINST = 9,
        eSdaiAGGR = 10,
        eSdaiNUMBER = 11,
        eSdaiREFERENCE = 12
    }
}

namespace edmiNET
{
    using edmiNET.EDMIVBLib;

    /// <summary>
    /// Value of one cell; the field named after the cell type holds it. Boolean and logical values
    /// are numbers, FALSE 0 and TRUE 2 (callers test "== 2"); an unknown logical comes as an unset cell.
    /// </summary>
    public class CellValue
    {
        public const int False = 0;
        public const int True = 2;

        public int intVal;
        public decimal realVal;
        public int boolVal;
        public int logicalVal;
        public string stringVal;
        public string enumVal;
        public int instVal;
        public int aggrVal;
    }

    public class Cell
    {
        public tagSdaiPrimitiveType Type { get; internal set; }
        public CellValue Value { get; internal set; }

        internal string Text
        {
            get
            {
                switch (Type)
                {
                    case tagSdaiPrimitiveType.eSdaiINTEGER: return Value.intVal.ToString(CultureInfo.InvariantCulture);
                    case tagSdaiPrimitiveType.eSdaiREAL: return Value.realVal.ToString(CultureInfo.InvariantCulture);
                    case tagSdaiPrimitiveType.eSdaiBOOLEAN: return Value.boolVal == CellValue.True ? "T" : "F";
                    case tagSdaiPrimitiveType.eSdaiLOGICAL: return Value.logicalVal == CellValue.True ? "T" : "F";
                    case tagSdaiPrimitiveType.eSdaiSTRING: return Value.stringVal;
                    case tagSdaiPrimitiveType.eSdaiENUM: return Value.enumVal;
                    case tagSdaiPrimitiveType.eSdaiINST: return Value.instVal.ToString(CultureInfo.InvariantCulture);
                    case tagSdaiPrimitiveType.eSdaiAGGR: return Value.aggrVal.ToString(CultureInfo.InvariantCulture);
                    default: return string.Empty;
                }
            }
        }

        internal static Cell Unset()
        {
            return new Cell { Type = tagSdaiPrimitiveType.eSdaiUNSET, Value = new CellValue() };
        }

        internal static Cell Of(object value)
        {
            var v = new CellValue();
            if (value == null) return Unset();
            if (value is string) { v.stringVal = (string)value; return new Cell { Type = tagSdaiPrimitiveType.eSdaiSTRING, Value = v }; }
            if (value is int || value is long) { v.intVal = Convert.ToInt32(value); return new Cell { Type = tagSdaiPrimitiveType.eSdaiINTEGER, Value = v }; }
            v.realVal = Convert.ToDecimal(value);
            return new Cell { Type = tagSdaiPrimitiveType.eSdaiREAL, Value = v };
        }

        /// <summary>The cell of a parsed STEP value; typed values (IFCLABEL('x')) give their inner value.</summary>
        internal static Cell From(StepValue s)
        {
            var v = new CellValue();
            if (s == null) return Unset();
            switch (s.Kind)
            {
                case 'S': v.stringVal = s.Text; return new Cell { Type = tagSdaiPrimitiveType.eSdaiSTRING, Value = v };
                case 'I': v.intVal = (int)s.Integer; return new Cell { Type = tagSdaiPrimitiveType.eSdaiINTEGER, Value = v };
                case 'R': v.realVal = s.Real; return new Cell { Type = tagSdaiPrimitiveType.eSdaiREAL, Value = v };
                case '#': v.instVal = (int)s.Integer; return new Cell { Type = tagSdaiPrimitiveType.eSdaiINST, Value = v };
                case 'L': v.aggrVal = (int)s.Integer; return new Cell { Type = tagSdaiPrimitiveType.eSdaiAGGR, Value = v };
                case 'E':
                    if (s.Text == "T" || s.Text == "F")
                    {
                        v.boolVal = v.logicalVal = s.Text == "T" ? CellValue.True : CellValue.False;
                        return new Cell { Type = tagSdaiPrimitiveType.eSdaiBOOLEAN, Value = v };
                    }
                    if (s.Text == "U") return Unset();
                    v.enumVal = s.Text;
                    return new Cell { Type = tagSdaiPrimitiveType.eSdaiENUM, Value = v };
                default: return Unset();
            }
        }
    }

    /// <summary>A result table: column labels, rows of cells, and each row's instance id and type.</summary>
    public class edmiTable
    {
        internal readonly List<string> labels = new List<string>();
        internal readonly List<Cell[]> rows = new List<Cell[]>();
        internal readonly List<int> instanceIds = new List<int>();
        internal readonly List<string> types = new List<string>();

        public int NumberOfRows { get { return rows.Count; } }
        public int NumberOfColumns { get { return labels.Count; } }

        public Cell Cell(long row, long column) { return rows[(int)row][(int)column]; }

        public Cell CellByName(long row, string name) { return rows[(int)row][IndexOfColumn(name)]; }

        public string CellText(long row, long column) { return Cell(row, column).Text; }

        public string CellTextByName(long row, string name) { return CellByName(row, name).Text; }

        public string ColumnLabel(long column) { return labels[(int)column]; }

        public int RowInstanceId(long row) { return instanceIds[(int)row]; }

        /// <summary>The entity type of the row's instance (empty for value rows).</summary>
        public string GetType(long row) { return types[(int)row]; }

        private int IndexOfColumn(string name)
        {
            int i = labels.FindIndex(l => string.Equals(l, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new ArgumentException("No column named " + name);
            return i;
        }

        /// <summary>Orders the rows by the texts of the column labelled name (kept as they are when there is none).</summary>
        internal void SortBy(string name)
        {
            int c = labels.FindIndex(l => string.Equals(l, name, StringComparison.OrdinalIgnoreCase));
            if (c < 0) return;
            var order = Enumerable.Range(0, rows.Count).OrderBy(r => rows[r][c].Text, StringComparer.Ordinal).ToList();
            var sortedRows = order.Select(r => rows[r]).ToList();
            var sortedIds = order.Select(r => instanceIds[r]).ToList();
            var sortedTypes = order.Select(r => types[r]).ToList();
            rows.Clear(); rows.AddRange(sortedRows);
            instanceIds.Clear(); instanceIds.AddRange(sortedIds);
            types.Clear(); types.AddRange(sortedTypes);
        }

        internal void AddRow(int instanceId, string type, Cell[] cells)
        {
            instanceIds.Add(instanceId);
            types.Add(type ?? string.Empty);
            rows.Add(cells);
        }
    }
}

namespace edmiNET.edmiCOM
{
    using edmiNET.EDMIVBLib;

    public enum FileFormat
    {
        FormatIFC = 0,
        FormatIFCXML = 1
    }

    public class QueryResult : edmiTable
    {
        public int GetLastError { get; internal set; }
        public string GetLastErrorText { get; internal set; }
    }

    public class ServerInfo
    {
        public string Hostname { get; set; }
        public int Port { get; set; }
        public string UserName { get; set; }
        public string GroupName { get; set; }
        public string Password { get; set; }
        public string Application { get; set; }
    }

    /// <summary>Common connection state of the query and admin objects: server, repository, model, last error.</summary>
    public class edmiCOMapi
    {
        public const int ErrorWrongEntity = 12;
        public const int ErrorInstanceNotFound = 23;
        public const int ErrorNotConnected = 10001;
        public const int ErrorRepositoryNotFound = 10002;
        public const int ErrorModelNotFound = 10003;
        public const int ErrorUnknownEntity = 10004;
        public const int ErrorUnknownAttribute = 10005;
        public const int ErrorCondition = 10006;
        public const int ErrorExists = 10007;
        public const int ErrorFile = 10008;
        public const int ErrorNoLicense = 10009;
        public const int ErrorQuerySchemaNotFound = 11268;

        private string repository = string.Empty;
        private string model = string.Empty;

        public edmiCOMapi()
        {
            ServerObject = new ServerInfo();
        }

        public ServerInfo ServerObject { get; set; }
        public bool Connected { get; internal set; }
        public string License { get; private set; }
        public int GetLastError { get; protected set; }
        public string GetLastErrorText { get; protected set; }
        public string Schema { get; set; }
        public string TargetRepository { get; set; }
        public string TargetModel { get; set; }
        public string TargetEncoding { get; set; }
        public string SourceEncoding { get; set; }
        public string OrderBy { get; set; }

        /// <summary>Folder that stands for the server's database.</summary>
        public static string StoreFolder
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("EDMI_STANDIN_HOME");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "edmiNET-store") : dir;
            }
        }

        public string Repository
        {
            get { return repository; }
            set
            {
                ClearError();
                if (!CheckConnected()) return;
                if (!IsSystem(value) && !Directory.Exists(Path.Combine(StoreFolder, value ?? string.Empty)))
                {
                    SetError(ErrorRepositoryNotFound, "Repository does not exist.");
                    return;
                }
                repository = value;
            }
        }

        public string Model
        {
            get { return model; }
            set
            {
                ClearError();
                if (!CheckConnected()) return;
                if (!IsSystem(repository) && !Directory.Exists(Path.Combine(StoreFolder, repository, value ?? string.Empty)))
                {
                    SetError(ErrorModelNotFound, "Model does not exist.");
                    return;
                }
                model = value;
            }
        }

        /// <summary>A number of the current model, the same for the same repository and model name.</summary>
        public int ModelInstanceId
        {
            get
            {
                int hash = 17;
                foreach (char c in (repository + "/" + model).ToUpperInvariant()) hash = unchecked(hash * 31 + c);
                return (hash & 0x7FFFFF) + 1;
            }
        }

        internal string ModelFolder { get { return Path.Combine(StoreFolder, repository, model); } }

        internal static bool IsSystem(string repositoryName)
        {
            return string.Equals(repositoryName, "SystemRepository", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>User, group and port given to InitialiseForTCP (a second session is opened with them).</summary>
        public string UserName { get { return ServerObject?.UserName; } }
        public string GroupName { get { return ServerObject?.GroupName; } }
        public int PortNumber { get { return ServerObject != null ? ServerObject.Port : 0; } }

        /// <summary>Opens a session on the model server; the stand-in's server is the local store folder.</summary>
        public void InitialiseForTCP(string userName, string groupName, string password, int port, string hostName, string application)
        {
            ClearError();
            ServerObject = new ServerInfo { Hostname = hostName, Port = port, UserName = userName, GroupName = groupName, Password = password, Application = application };
            Directory.CreateDirectory(Path.Combine(StoreFolder, "DataRepository")); // the server's own repository
            // The host, port and password are only stored here: nothing is contacted and no
            // credential is checked, so the session counts as connected at once, whereas the real
            // client opens a session with the server and reports an error when it cannot reach it
            // or log in.
            Connected = true;
        }

        /// <summary>A local EDM database runs in this process and needs an EDM licence, which the stand-in does not hold.</summary>
        public void InitialiseForLocalDB(string dbLocation, string dbName, string dbPassword, string unused, string userName, string groupName, string password)
        {
            ClearError();
            RefuseUnlicensed();
        }

        public void CloseDatabase(string password)
        {
            ClearError();
            if (!CheckConnected()) return;
            Connected = false;
        }

        public void UseRemoteQuerySettings(edmiCOMapi other)
        {
            ClearError();
            ServerObject = other.ServerObject;
            Connected = other.Connected;
            License = other.License;
            repository = other.repository;
            model = other.model;
            Schema = other.Schema;
        }

        /// <summary>Stores internal settings; "EDM_LICENSE" keeps the key, which the stand-in never takes as valid.</summary>
        public void SetInternalDataString(string name, string arg1, string arg2, string value)
        {
            ClearError();
            if (name == "EDM_LICENSE") License = value;
        }

        protected void RefuseUnlicensed()
        {
            SetError(ErrorNoLicense, "No valid EDM license.");
        }

        protected void ClearError()
        {
            GetLastError = 0;
            GetLastErrorText = string.Empty;
        }

        protected void SetError(int code, string text)
        {
            GetLastError = code;
            GetLastErrorText = text;
        }

        protected bool CheckConnected()
        {
            if (Connected) return true;
            SetError(ErrorNotConnected, "Not connected to an EDM server.");
            return false;
        }

        protected bool CheckModel()
        {
            if (!CheckConnected()) return false;
            if (IsSystem(repository) || !Directory.Exists(ModelFolder))
            {
                SetError(ErrorModelNotFound, "Model does not exist.");
                return false;
            }
            return true;
        }

        protected QueryResult Failed()
        {
            return new QueryResult { GetLastError = GetLastError, GetLastErrorText = GetLastErrorText };
        }

        /// <summary>Selects instances of an entity (with subtypes when options has 32768), meta rows for EDM_REPOSITORY and EDM_MODEL.</summary>
        public QueryResult SelectInstances(string entity, string attributes, string condition, long options1, long options2, string a1, string a2, string a3, long options)
        {
            ClearError();
            if (!CheckConnected()) return Failed();
            if (string.Equals(entity, "EDM_REPOSITORY", StringComparison.OrdinalIgnoreCase))
                return Meta(Directory.GetDirectories(StoreFolder).Select(Path.GetFileName), condition, null);
            if (string.Equals(entity, "EDM_MODEL", StringComparison.OrdinalIgnoreCase))
                return Meta(Directory.GetDirectories(StoreFolder).SelectMany(r => Directory.GetDirectories(r).Select(m => Path.GetFileName(r) + "/" + Path.GetFileName(m))), condition, "Repository");
            if (string.Equals(entity, "EDM_QUERY_SCHEMA", StringComparison.OrdinalIgnoreCase))
            {
                var name = Regex.Match(condition ?? string.Empty, @"^\W*NAME\s*=\s*'([^']*)'", RegexOptions.IgnoreCase);
                return Meta(RemoteQuery.QuerySchemas.Where(n => !name.Success || string.Equals(n, name.Groups[1].Value, StringComparison.OrdinalIgnoreCase)), null, null);
            }
            if (entity != null && entity.StartsWith("EDM_", StringComparison.OrdinalIgnoreCase))
                return new QueryResult(); // dictionary entities the stand-in holds no instances of (users ...)
            if (!CheckModel()) return Failed();
            if (Ifc2x3Schema.Find(entity) == null)
            {
                SetError(ErrorUnknownEntity, "Entity " + entity + " is not known.");
                return Failed();
            }
            bool subtypes = (options & 32768L) != 0;
            var stepModel = StepModel.Load(ModelFolder);
            var chosen = stepModel.Instances.Values
                .Where(i => subtypes ? Ifc2x3Schema.IsSubtypeOf(i.Type, entity) : string.Equals(i.Type, entity, StringComparison.OrdinalIgnoreCase))
                .OrderBy(i => i.Id).ToList();
            Func<StepInstance, bool> test;
            try
            {
                test = string.IsNullOrWhiteSpace(condition) ? (i => true) : Condition(stepModel, condition);
            }
            catch (FormatException)
            {
                SetError(ErrorCondition, "Syntax error in condition: " + condition);
                return Failed();
            }
            chosen = chosen.Where(test).ToList();
            List<string> names;
            if (string.IsNullOrWhiteSpace(attributes))
                names = subtypes ? chosen.SelectMany(i => StepModel.AllAttributes(i.Type)).Distinct(StringComparer.OrdinalIgnoreCase).ToList() : StepModel.AllAttributes(entity);
            else
                names = SplitTop(attributes, ",").Select(a => a.Trim()).ToList();
            var table = Table(stepModel, chosen, names, !string.IsNullOrWhiteSpace(attributes));
            if (!string.IsNullOrEmpty(OrderBy)) table.SortBy(OrderBy);
            return table;
        }

        public QueryResult SelectInstances(string entity, string attributes, string condition, long options1, long options2)
        {
            return SelectInstances(entity, attributes, condition, options1, options2, "", "", "", 0L);
        }

        internal QueryResult Table(StepModel stepModel, List<StepInstance> instances, List<string> names, bool strict)
        {
            var result = new QueryResult();
            // An item "path->alias" reads the path (attributes joined by '.', followed through
            // references, see Operand) into a column labelled alias.
            var paths = names.Select(n => n.Contains("->") ? n.Substring(0, n.LastIndexOf("->")).Trim() : n).ToList();
            result.labels.AddRange(names.Select(n => n.Contains("->") ? n.Substring(n.LastIndexOf("->") + 2).Trim() : n));
            var values = paths.Select(p => Operand(stepModel, p)).ToList();
            foreach (var inst in instances)
            {
                var cells = new Cell[names.Count];
                for (int c = 0; c < names.Count; c++)
                {
                    var v = values[c](inst);
                    if (v == null && strict && paths[c].IndexOfAny(new[] { '.', '[', '(' }) < 0 && !StepModel.AllAttributes(inst.Type).Contains(paths[c], StringComparer.OrdinalIgnoreCase))
                    {
                        SetError(ErrorUnknownAttribute, "Attribute " + names[c] + " is not an attribute of " + inst.Type + ".");
                        return Failed();
                    }
                    cells[c] = Cell.From(v);
                }
                result.AddRow(inst.Id, inst.Type, cells);
            }
            return result;
        }

        private QueryResult Meta(IEnumerable<string> names, string condition, string parentColumn)
        {
            var result = new QueryResult();
            result.labels.Add("NAME");
            string parent = null;
            if (parentColumn != null && !string.IsNullOrEmpty(condition))
            {
                var m = Regex.Match(condition, @"'((?:[^']|'')*)'");
                if (m.Success) parent = m.Groups[1].Value.Replace("''", "'");
            }
            int n = 1;
            foreach (var name in names.OrderBy(x => x, StringComparer.Ordinal))
            {
                var own = name;
                if (parentColumn != null)
                {
                    var parts = name.Split('/');
                    if (parent != null && parts[0] != parent) continue;
                    own = parts[1];
                }
                result.AddRow(n++, parentColumn == null ? "EDM_REPOSITORY" : "EDM_MODEL", new[] { Cell.Of(own) });
            }
            return result;
        }

        /// <summary>
        /// The test of a condition: comparisons (=, &lt;&gt;, !=) of a path or of exists(path),
        /// xpfinstanceidtointeger(path), xpfGetInstanceTypeName(path) with a literal ('text',
        /// number, .ENUM., TRUE, FALSE), joined by AND and OR, in parentheses. FormatException when
        /// it is none of these.
        /// </summary>
        internal static Func<StepInstance, bool> Condition(StepModel m, string condition)
        {
            var c = condition.Trim();
            var parts = SplitTop(c, " OR ");
            if (parts.Count > 1)
            {
                var tests = parts.Select(p => Condition(m, p)).ToList();
                return i => tests.Any(t => t(i));
            }
            parts = SplitTop(c, " AND ");
            if (parts.Count > 1)
            {
                var tests = parts.Select(p => Condition(m, p)).ToList();
                return i => tests.All(t => t(i));
            }
            if (Wrapped(c))
                return Condition(m, c.Substring(1, c.Length - 2));
            foreach (var op in new[] { "<>", "!=", "=" })
            {
                parts = SplitTop(c, op);
                if (parts.Count != 2) continue;
                var left = Operand(m, parts[0].Trim());
                var lit = Regex.Match(parts[1].Trim(), @"^(?:'((?:[^']|'')*)'|([-+\d.eE]+)|\.(\w+)\.|(TRUE|FALSE))$", RegexOptions.IgnoreCase);
                if (!lit.Success) throw new FormatException(condition);
                var text = lit.Groups[1].Success ? lit.Groups[1].Value.Replace("''", "'") : lit.Groups[2].Success ? lit.Groups[2].Value
                    : lit.Groups[3].Success ? lit.Groups[3].Value : lit.Groups[4].Value.Substring(0, 1).ToUpperInvariant();
                bool equal = op == "=";
                return i => Matches(left(i), text) == equal;
            }
            throw new FormatException(condition);
        }

        /// <summary>The value of a path (attributes joined by '.', an aggregate step indexed by [n] or [xpfIndex('condition')], self) or of a function of one.</summary>
        internal static Func<StepInstance, StepValue> Operand(StepModel m, string expression)
        {
            var f = Regex.Match(expression, @"^(exists|xpfinstanceidtointeger|xpfGetInstanceTypeName)\s*\((.*)\)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (f.Success)
            {
                var path = Operand(m, f.Groups[2].Value.Trim());
                switch (f.Groups[1].Value.ToLowerInvariant())
                {
                    case "exists": return i => { var v = path(i); return new StepValue { Kind = 'E', Text = v != null && v.Kind != '$' ? "T" : "F" }; };
                    case "xpfinstanceidtointeger": return i => { var v = path(i); return v != null && v.Kind == '#' ? new StepValue { Kind = 'I', Integer = v.Integer } : null; };
                    default: return i => { var v = path(i); StepInstance t; return v != null && v.Kind == '#' && m.Instances.TryGetValue((int)v.Integer, out t) ? new StepValue { Kind = 'S', Text = t.Type.ToUpperInvariant() } : null; };
                }
            }
            var steps = new List<Func<StepInstance, StepValue>>();
            foreach (var step in SplitTop(expression, "."))
            {
                var s = Regex.Match(step.Trim(), @"^(\w+)(?:\[\s*(?:(\d+)|xpfIndex\s*\(\s*'((?:[^']|'')*)'\s*\))\s*\])?$", RegexOptions.IgnoreCase);
                if (!s.Success) throw new FormatException(expression);
                var name = s.Groups[1].Value;
                var member = s.Groups[2].Success ? int.Parse(s.Groups[2].Value) : 0;
                var test = s.Groups[3].Success ? Condition(m, s.Groups[3].Value.Replace("''", "'")) : null;
                steps.Add(i =>
                {
                    var v = string.Equals(name, "self", StringComparison.OrdinalIgnoreCase) ? new StepValue { Kind = '#', Integer = i.Id } : m.AnyAttribute(i, name);
                    if (v == null || (member == 0 && test == null)) return v;
                    if (v.Kind != 'L') return null;
                    var items = test == null ? v.Items : v.Items.Where(x => x.Kind == '#' && m.Instances.ContainsKey((int)x.Integer) && test(m.Instances[(int)x.Integer])).ToList();
                    return items.Skip(Math.Max(member, 1) - 1).FirstOrDefault();
                });
            }
            return inst =>
            {
                StepValue v = null;
                for (int i = 0; i < steps.Count; i++)
                {
                    if (inst == null) return null;
                    v = steps[i](inst);
                    if (v == null) return null;
                    StepInstance next;
                    inst = v.Kind == '#' && m.Instances.TryGetValue((int)v.Integer, out next) ? next : null;
                }
                return v;
            };
        }

        /// <summary>True when text is one expression in parentheses: its first '(' closes at its end.</summary>
        private static bool Wrapped(string text)
        {
            if (!text.StartsWith("(") || !text.EndsWith(")")) return false;
            int depth = 0;
            bool quoted = false;
            for (int i = 0; i < text.Length - 1; i++)
            {
                if (text[i] == '\'') quoted = !quoted;
                else if (!quoted && text[i] == '(') depth++;
                else if (!quoted && text[i] == ')' && --depth == 0) return false;
            }
            return true;
        }

        /// <summary>Splits text at separator where it is outside quotes, brackets and parentheses.</summary>
        internal static List<string> SplitTop(string text, string separator)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\'') quoted = !quoted;
                else if (quoted) continue;
                else if (c == '(' || c == '[') depth++;
                else if (c == ')' || c == ']') depth--;
                else if (depth == 0 && string.Compare(text, i, separator, 0, separator.Length, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    parts.Add(text.Substring(start, i - start));
                    i += separator.Length - 1;
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts;
        }

        private static bool Matches(StepValue v, string text)
        {
            if (v == null) return false;
            switch (v.Kind)
            {
                case 'S':
                case 'E': return string.Equals(v.Text, text, StringComparison.OrdinalIgnoreCase);
                case 'I':
                case '#': return v.Integer.ToString(CultureInfo.InvariantCulture) == text;
                case 'R':
                    decimal d;
                    return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d == v.Real;
                default: return false;
            }
        }
    }

    /// <summary>The query object: instances, aggregates, query functions, models and files.</summary>
    public partial class RemoteQuery : edmiCOMapi
    {
        private readonly Dictionary<int, object> arguments = new Dictionary<int, object>();
        private readonly Dictionary<string, Tuple<string, bool>> fileMappings = new Dictionary<string, Tuple<string, bool>>(StringComparer.OrdinalIgnoreCase);
        private Model modelObject;

        /// <summary>Setting a model object points the query at its repository and model.</summary>
        public Model ModelObject
        {
            get { return modelObject; }
            set
            {
                modelObject = value;
                if (value != null && value.Query != null)
                {
                    UseRemoteQuerySettings(value.Query);
                    Repository = value.Repository;
                    Model = value.ModelName;
                }
            }
        }

        /// <summary>All attributes of one instance. Error 23 when the model has no such instance, 12 when the entity does not match.</summary>
        public QueryResult QueryInstance(int instanceId, string entity, long options)
        {
            ClearError();
            if (!CheckModel()) return Failed();
            var stepModel = StepModel.Load(ModelFolder);
            StepInstance inst;
            if (!stepModel.Instances.TryGetValue(instanceId, out inst))
            {
                SetError(ErrorInstanceNotFound, "Instance not found.");
                return Failed();
            }
            if (!string.IsNullOrEmpty(entity) && !Ifc2x3Schema.IsSubtypeOf(inst.Type, entity))
            {
                SetError(ErrorWrongEntity, "Instance is not of entity " + entity + ".");
                return Failed();
            }
            return Table(stepModel, new List<StepInstance> { inst }, StepModel.AllAttributes(inst.Type), false);
        }

        /// <summary>
        /// The members of an aggregate: instance members as rows with all their attributes (the
        /// columns of all member types), value members as one value column.
        /// </summary>
        public QueryResult QueryAggregate(int aggregateId, string attributes, string condition, long options1, long options2, string orderBy, long options)
        {
            ClearError();
            if (!CheckModel()) return Failed();
            var stepModel = StepModel.Load(ModelFolder);
            List<StepValue> items;
            if (!stepModel.Aggregates.TryGetValue(aggregateId, out items))
            {
                SetError(ErrorInstanceNotFound, "Aggregate not found.");
                return Failed();
            }
            if (items.Count > 0 && items.All(i => i.Kind == '#'))
            {
                var members = items.Select(i => stepModel.Instances[(int)i.Integer]).ToList();
                var names = members.SelectMany(m => StepModel.AllAttributes(m.Type)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                return Table(stepModel, members, names, false);
            }
            var result = new QueryResult();
            result.labels.Add(string.Empty);
            foreach (var item in items)
                result.AddRow(0, null, new[] { Cell.From(item) });
            return result;
        }

        public void SetQueryArgumentString(int index, string value, tagSdaiPrimitiveType type) { arguments[index] = value; }

        public void SetQueryArgumentInteger(int index, long value, tagSdaiPrimitiveType type) { arguments[index] = value; }

        public void SetQueryArgumentReal(int index, double value, tagSdaiPrimitiveType type) { arguments[index] = value; }

        /// <summary>Maps a file name given to a query function to a local file, for upload (true) or download (false).</summary>
        public void SetFileMapping(string fileName, string function, bool upload)
        {
            ClearError();
            fileMappings[fileName] = Tuple.Create(function, upload);
        }

        /// <summary>
        /// Runs a query function of a query schema: one the stand-in holds (Functions), on the
        /// current model; any other answers with error 11268.
        /// </summary>
        public QueryResult ExecuteQuery(string schema, string function, string returnValue, long options1, string a1, long options2, long options3)
        {
            ClearError();
            var args = Enumerable.Range(1, arguments.Count == 0 ? 0 : arguments.Keys.Max()).Select(i => arguments.ContainsKey(i) ? arguments[i] : null).ToList();
            arguments.Clear();
            if (!CheckConnected()) return Failed();
            Func<RemoteQuery, List<object>, QueryResult> handler;
            if (!QuerySchemas.Contains(schema ?? string.Empty, StringComparer.OrdinalIgnoreCase))
                SetError(ErrorQuerySchemaNotFound, "Query schema " + schema + " does not exist.");
            else if (!Functions.TryGetValue(schema + "." + function, out handler))
                SetError(ErrorQuerySchemaNotFound, "Query function " + function + " does not exist in " + schema + ".");
            else
                return handler(this, args);
            return Failed();
        }

        /// <summary>Stores the file as segment (named after the file) of the model, replacing a segment of that name.</summary>
        internal QueryResult MergeSegment(string repositoryName, string modelName, string filePath)
        {
            var folder = Path.Combine(StoreFolder, repositoryName ?? string.Empty, modelName ?? string.Empty);
            if (!Directory.Exists(folder))
            {
                SetError(ErrorModelNotFound, "Model does not exist.");
                return Failed();
            }
            if (!File.Exists(filePath))
            {
                SetError(ErrorFile, "File not found: " + filePath);
                return Failed();
            }
            var target = Path.Combine(folder, Path.GetFileNameWithoutExtension(filePath) + ".ifc");
            File.Copy(filePath, target, true);
            try
            {
                StepModel.Load(folder);
            }
            catch (FormatException e)
            {
                File.Delete(target);
                SetError(ErrorFile, "Not a valid IFC file: " + e.Message);
                return Failed();
            }
            return new QueryResult();
        }

        internal QueryResult Segments()
        {
            if (!CheckModel()) return Failed();
            var result = new QueryResult();
            var files = StepModel.SegmentFiles(ModelFolder);
            if (files.Count == 0)
            {
                result.labels.Add(string.Empty);
                result.AddRow(0, null, new[] { Cell.Unset() });
                return result;
            }
            result.labels.AddRange(new[] { "Name", "SegmentId", "ContainerId" });
            for (int i = 0; i < files.Count; i++)
                result.AddRow(0, null, new[] { Cell.Of(Path.GetFileNameWithoutExtension(files[i])), Cell.Of(i + 1), Cell.Of(ModelInstanceId) });
            return result;
        }

        private string SegmentFile(int segmentId, int containerId)
        {
            var files = StepModel.SegmentFiles(ModelFolder);
            if (containerId != ModelInstanceId || segmentId < 1 || segmentId > files.Count)
            {
                SetError(ErrorInstanceNotFound, "Segment not found.");
                return null;
            }
            return files[segmentId - 1];
        }

        internal QueryResult DeleteSegment(int segmentId, int containerId)
        {
            if (!CheckModel()) return Failed();
            var file = SegmentFile(segmentId, containerId);
            if (file == null) return Failed();
            File.Delete(file);
            return new QueryResult();
        }

        internal QueryResult ExportSegment(int segmentId, int containerId)
        {
            if (!CheckModel()) return Failed();
            var file = SegmentFile(segmentId, containerId);
            if (file == null) return Failed();
            var target = fileMappings.Where(m => !m.Value.Item2).Select(m => m.Key).LastOrDefault();
            if (target == null)
            {
                SetError(ErrorFile, "No file mapping for the export.");
                return Failed();
            }
            File.Copy(file, target, true);
            return new QueryResult();
        }

        public void CreateModel(string repositoryName, string modelName, string schema)
        {
            ClearError();
            if (!CheckConnected()) return;
            var repo = Path.Combine(StoreFolder, repositoryName ?? string.Empty);
            if (!Directory.Exists(repo))
            {
                SetError(ErrorRepositoryNotFound, "Repository does not exist.");
                return;
            }
            var folder = Path.Combine(repo, modelName);
            if (Directory.Exists(folder))
            {
                SetError(ErrorExists, "Model already exists.");
                return;
            }
            Directory.CreateDirectory(folder);
        }

        /// <summary>Writes the model as one IFC file: a single segment as stored, several with their DATA sections renumbered into one.</summary>
        public void SaveModelToFile(string repositoryName, string modelName, long options1, FileFormat format, string filePath, string a1, string configuration, long options)
        {
            ClearError();
            if (!CheckConnected()) return;
            var folder = Path.Combine(StoreFolder, repositoryName ?? string.Empty, modelName ?? string.Empty);
            if (!Directory.Exists(folder))
            {
                SetError(ErrorModelNotFound, "Model does not exist.");
                return;
            }
            if (format != FileFormat.FormatIFC)
            {
                SetError(ErrorNoLicense, "No valid EDM license for ifcXML export.");
                return;
            }
            var files = StepModel.SegmentFiles(folder);
            if (files.Count == 1)
            {
                File.Copy(files[0], filePath, true);
                return;
            }
            var stepModel = StepModel.Load(folder);
            var sb = new StringBuilder();
            sb.Append("ISO-10303-21;\nHEADER;\nFILE_DESCRIPTION(('ViewDefinition [CoordinationView]'),'2;1');\nFILE_NAME('")
              .Append(Path.GetFileName(filePath)).Append("','").Append(DateTime.Now.ToString("s", CultureInfo.InvariantCulture))
              .Append("',(''),(''),'','','');\nFILE_SCHEMA(('IFC2X3'));\nENDSEC;\nDATA;\n");
            foreach (var inst in stepModel.Instances.Values.OrderBy(i => i.Id))
                sb.Append(StepModel.Line(inst, -1));
            sb.Append("ENDSEC;\nEND-ISO-10303-21;\n");
            File.WriteAllText(filePath, sb.ToString(), Encoding.GetEncoding("ISO-8859-1"));
        }
    }

    /// <summary>The admin object: repositories, models, databases and schemas.</summary>
    public class RemoteAdmin : edmiCOMapi
    {
        public int CompilerErrors { get; private set; }
        public int CompilerWarnings { get; private set; }

        public void CreateRepository(string name)
        {
            ClearError();
            if (!CheckConnected()) return;
            var folder = Path.Combine(StoreFolder, name);
            if (Directory.Exists(folder) || IsSystem(name))
            {
                SetError(ErrorExists, "Repository already exists.");
                return;
            }
            Directory.CreateDirectory(folder);
        }

        public void DeleteRepository(string name)
        {
            ClearError();
            if (!CheckConnected()) return;
            var folder = Path.Combine(StoreFolder, name);
            if (!Directory.Exists(folder))
            {
                SetError(ErrorRepositoryNotFound, "Repository does not exist.");
                return;
            }
            Directory.Delete(folder, true);
        }

        public void DeleteModel(string repositoryName, string modelName)
        {
            ClearError();
            if (!CheckConnected()) return;
            var folder = Path.Combine(StoreFolder, repositoryName, modelName);
            if (!Directory.Exists(folder))
            {
                SetError(ErrorModelNotFound, "Model does not exist.");
                return;
            }
            Directory.Delete(folder, true);
        }

        public void DeleteModelContents(string repositoryName, string modelName)
        {
            ClearError();
            if (!CheckConnected()) return;
            var folder = Path.Combine(StoreFolder, repositoryName, modelName);
            if (!Directory.Exists(folder))
            {
                SetError(ErrorModelNotFound, "Model does not exist.");
                return;
            }
            foreach (var f in StepModel.SegmentFiles(folder)) File.Delete(f);
        }

        public void CreateDatabase(string location, string name, string password) { ClearError(); RefuseUnlicensed(); }

        public void DeleteDatabase(string location, string name, string password) { ClearError(); RefuseUnlicensed(); }

        public void DefineExpressSchema(string schemaFile, string a1, bool b1, bool b2) { ClearError(); RefuseUnlicensed(); }

        /// <summary>Compiling a query schema needs a licence; returns the number of errors (1).</summary>
        public int DefineQuerySchema(string qexFile, string logFile, bool b1, bool b2)
        {
            ClearError();
            RefuseUnlicensed();
            return 1;
        }

        public void CreateXMLConfiguration(string schema, string configuration, string a1, string a2, string a3, string a4) { ClearError(); RefuseUnlicensed(); }
    }
}

namespace edmiNET
{
    using edmiNET.edmiCOM;

    /// <summary>A model on the server reached through a query object; segments are uploaded into it.</summary>
    public class Model
    {
        public RemoteQuery Query { get; set; }
        public string Repository { get; set; }
        public string ModelName { get; set; }

        /// <summary>Stores an IFC file as segment of this model (a segment of the same name is replaced).</summary>
        public bool UploadSegment(string filePath, string segmentName, out string message)
        {
            var folder = Path.Combine(edmiCOMapi.StoreFolder, Repository, ModelName);
            var tmp = Path.Combine(Path.GetTempPath(), segmentName + ".ifc");
            bool copy = !string.Equals(Path.GetFullPath(filePath), Path.GetFullPath(tmp), StringComparison.Ordinal);
            if (copy) File.Copy(filePath, tmp, true);
            var result = Query.MergeSegment(Repository, ModelName, tmp);
            if (copy) File.Delete(tmp);
            message = result.GetLastError == 0 ? string.Format("Uploaded '{0}' as segment '{1}'", filePath, segmentName) : result.GetLastErrorText;
            return result.GetLastError == 0 && Directory.Exists(folder);
        }
    }
}
