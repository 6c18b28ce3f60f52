// Stand-in for the EDM model server client (edmiNET, no registry serves it): the model store part.
// Each model is a folder of IFC (STEP, ISO-10303-21) files, one file per segment; this file parses
// the DATA section and answers instance, attribute, reference and aggregate queries from it, with
// attribute names from a small IFC2x3 schema table (Ifc2x3Schema.txt). The query functions that
// change the model add and change instances here and write the changed segment files back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace edmiNET
{
    /// <summary>Entity of the IFC2x3 table: supertype, own explicit attributes, own inverse attributes.</summary>
    internal class SchemaEntity
    {
        public string Name;
        public string Super;
        public List<string> Attributes = new List<string>();
        public List<Tuple<string, string, string>> Inverses = new List<Tuple<string, string, string>>();
        public HashSet<string> SingleInverses = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    }

    internal static class Ifc2x3Schema
    {
        private static Dictionary<string, SchemaEntity> entities;

        private static Dictionary<string, SchemaEntity> Entities
        {
            get
            {
                if (entities == null)
                {
                    var map = new Dictionary<string, SchemaEntity>(StringComparer.OrdinalIgnoreCase);
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("edmiNET.Ifc2x3Schema.txt"))
                    using (var reader = new StreamReader(stream))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (line.Length == 0 || line[0] == '#') continue;
                            var parts = line.Split(':');
                            var e = new SchemaEntity { Name = parts[0], Super = parts[1] };
                            e.Attributes.AddRange(parts[2].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                            foreach (var inv in parts[3].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                var kv = inv.Split('=');
                                if (kv[1].StartsWith("1"))
                                {
                                    e.SingleInverses.Add(kv[0]);
                                    kv[1] = kv[1].Substring(1);
                                }
                                var src = kv[1].Split('.');
                                e.Inverses.Add(Tuple.Create(kv[0], src[0], src[1]));
                            }
                            map[e.Name] = e;
                        }
                    }
                    entities = map;
                }
                return entities;
            }
        }

        public static SchemaEntity Find(string name)
        {
            SchemaEntity e;
            return name != null && Entities.TryGetValue(name, out e) ? e : null;
        }

        /// <summary>The entity and its supertypes, top first.</summary>
        public static List<SchemaEntity> Chain(string name)
        {
            var chain = new List<SchemaEntity>();
            for (var e = Find(name); e != null; e = Find(e.Super))
                chain.Insert(0, e);
            return chain;
        }

        public static List<string> ExplicitAttributes(string name)
        {
            return Chain(name).SelectMany(e => e.Attributes).ToList();
        }

        public static bool IsSubtypeOf(string name, string super)
        {
            return Chain(name).Any(e => string.Equals(e.Name, super, StringComparison.OrdinalIgnoreCase));
        }

        public static string ProperName(string name)
        {
            var e = Find(name);
            return e != null ? e.Name : name;
        }
    }

    /// <summary>A STEP value: a string, enumeration, number, reference, list, typed value or unset.</summary>
    internal class StepValue
    {
        public char Kind; // 'S' string, 'E' enum, 'I' integer, 'R' real, '#' reference, 'L' list, '$' unset, '*' derived
        public string Text;
        public long Integer;
        public decimal Real;
        public List<StepValue> Items;
        public string TypeName; // IFCLABEL('x') keeps IFCLABEL here, the value in the other fields
    }

    internal class StepInstance
    {
        public int Id;
        public string Type;
        public List<StepValue> Values;
        public int Segment;
    }

    /// <summary>The parsed contents of one model folder, with ids across all its segment files.</summary>
    internal class StepModel
    {
        public const int SegmentIdStep = 10000000;
        public const int FirstAggregateId = 1000000000;

        public readonly Dictionary<int, StepInstance> Instances = new Dictionary<int, StepInstance>();
        public readonly Dictionary<int, List<StepValue>> Aggregates = new Dictionary<int, List<StepValue>>();
        private readonly List<string> files = new List<string>();
        private readonly List<string> headers = new List<string>();
        private readonly HashSet<int> changed = new HashSet<int>();
        private readonly Dictionary<string, int> inverseAggregates = new Dictionary<string, int>();
        private int nextAggregate = FirstAggregateId;

        private static readonly Dictionary<string, Tuple<string, StepModel>> cache = new Dictionary<string, Tuple<string, StepModel>>();

        /// <summary>
        /// Segment files of a model folder in the order they were stored; the order is kept in the
        /// folder's file ".order" (a rewritten file would otherwise move to the end).
        /// </summary>
        public static List<string> SegmentFiles(string folder)
        {
            if (!Directory.Exists(folder)) return new List<string>();
            var orderFile = Path.Combine(folder, ".order");
            var found = Directory.GetFiles(folder, "*.ifc").OrderBy(f => File.GetCreationTimeUtc(f)).ThenBy(f => f, StringComparer.Ordinal).Select(Path.GetFileName).ToList();
            var kept = File.Exists(orderFile) ? File.ReadAllLines(orderFile).Where(found.Contains).ToList() : new List<string>();
            var order = kept.Concat(found.Except(kept)).ToList();
            if (!order.SequenceEqual(kept)) File.WriteAllLines(orderFile, order);
            return order.Select(f => Path.Combine(folder, f)).ToList();
        }

        /// <summary>Parses the folder again when a segment file was added, removed or changed.</summary>
        public static StepModel Load(string folder)
        {
            var files = SegmentFiles(folder);
            var stamp = string.Join("|", files.Select(f => f + "@" + File.GetLastWriteTimeUtc(f).Ticks));
            lock (cache)
            {
                Tuple<string, StepModel> hit;
                if (cache.TryGetValue(folder, out hit) && hit.Item1 == stamp)
                    return hit.Item2;
                var model = new StepModel();
                model.files.AddRange(files);
                for (int i = 0; i < files.Count; i++)
                    model.Parse(File.ReadAllText(files[i], Encoding.GetEncoding("ISO-8859-1")), i);
                model.NumberAggregates();
                cache[folder] = Tuple.Create(stamp, model);
                return model;
            }
        }

        private void Parse(string text, int segment)
        {
            int data = text.IndexOf("DATA;", StringComparison.OrdinalIgnoreCase);
            if (data < 0) throw new FormatException("No DATA section");
            int pos = data + 5;
            headers.Add(text.Substring(0, pos));
            while (true)
            {
                SkipSpace(text, ref pos);
                if (pos >= text.Length || string.Compare(text, pos, "ENDSEC", 0, 6, StringComparison.OrdinalIgnoreCase) == 0)
                    break;
                if (text[pos] != '#') throw new FormatException("Instance expected at " + pos);
                pos++;
                int id = (int)ReadInteger(text, ref pos);
                SkipSpace(text, ref pos);
                Expect(text, ref pos, '=');
                SkipSpace(text, ref pos);
                string type = ReadKeyword(text, ref pos);
                SkipSpace(text, ref pos);
                var values = ReadList(text, ref pos, segment);
                SkipSpace(text, ref pos);
                Expect(text, ref pos, ';');
                int globalId = segment * SegmentIdStep + id;
                Instances[globalId] = new StepInstance { Id = globalId, Type = Ifc2x3Schema.ProperName(type), Values = values, Segment = segment };
            }
        }

        private static void SkipSpace(string t, ref int p)
        {
            while (p < t.Length)
            {
                if (char.IsWhiteSpace(t[p])) p++;
                else if (t[p] == '/' && p + 1 < t.Length && t[p + 1] == '*')
                {
                    int end = t.IndexOf("*/", p + 2, StringComparison.Ordinal);
                    p = end < 0 ? t.Length : end + 2;
                }
                else break;
            }
        }

        private static void Expect(string t, ref int p, char c)
        {
            if (p >= t.Length || t[p] != c) throw new FormatException("'" + c + "' expected at " + p);
            p++;
        }

        private static long ReadInteger(string t, ref int p)
        {
            int start = p;
            while (p < t.Length && char.IsDigit(t[p])) p++;
            return long.Parse(t.Substring(start, p - start), CultureInfo.InvariantCulture);
        }

        private static string ReadKeyword(string t, ref int p)
        {
            int start = p;
            while (p < t.Length && (char.IsLetterOrDigit(t[p]) || t[p] == '_')) p++;
            return t.Substring(start, p - start);
        }

        private List<StepValue> ReadList(string t, ref int p, int segment)
        {
            var list = new List<StepValue>();
            Expect(t, ref p, '(');
            SkipSpace(t, ref p);
            if (t[p] == ')') { p++; return list; }
            while (true)
            {
                SkipSpace(t, ref p);
                list.Add(ReadValue(t, ref p, segment));
                SkipSpace(t, ref p);
                if (t[p] == ',') { p++; continue; }
                Expect(t, ref p, ')');
                return list;
            }
        }

        private StepValue ReadValue(string t, ref int p, int segment)
        {
            char c = t[p];
            if (c == '$') { p++; return new StepValue { Kind = '$' }; }
            if (c == '*') { p++; return new StepValue { Kind = '*' }; }
            if (c == '#')
            {
                // A reference to another segment's instance is written with its model-wide id.
                p++;
                long id = ReadInteger(t, ref p);
                return new StepValue { Kind = '#', Integer = id >= SegmentIdStep ? id : segment * SegmentIdStep + id };
            }
            if (c == '(') return new StepValue { Kind = 'L', Items = ReadList(t, ref p, segment) };
            if (c == '.')
            {
                int end = t.IndexOf('.', p + 1);
                var e = t.Substring(p + 1, end - p - 1);
                p = end + 1;
                return new StepValue { Kind = 'E', Text = e };
            }
            if (c == '\'')
            {
                var sb = new StringBuilder();
                p++;
                while (true)
                {
                    if (t[p] == '\'')
                    {
                        if (p + 1 < t.Length && t[p + 1] == '\'') { sb.Append('\''); p += 2; continue; }
                        p++;
                        break;
                    }
                    sb.Append(t[p++]);
                }
                return new StepValue { Kind = 'S', Text = DecodeString(sb.ToString()) };
            }
            if (c == '"')
            {
                int end = t.IndexOf('"', p + 1);
                var hex = t.Substring(p + 1, end - p - 1);
                p = end + 1;
                return new StepValue { Kind = 'S', Text = hex };
            }
            if (char.IsLetter(c))
            {
                var name = ReadKeyword(t, ref p);
                SkipSpace(t, ref p);
                var inner = ReadList(t, ref p, segment);
                var v = inner.Count > 0 ? inner[0] : new StepValue { Kind = '$' };
                v.TypeName = name;
                return v;
            }
            // number
            int start = p;
            if (c == '-' || c == '+') p++;
            while (p < t.Length && (char.IsDigit(t[p]) || t[p] == '.' || t[p] == 'E' || t[p] == 'e' || ((t[p] == '-' || t[p] == '+') && (t[p - 1] == 'E' || t[p - 1] == 'e')))) p++;
            var num = t.Substring(start, p - start);
            if (num.IndexOf('.') >= 0 || num.IndexOfAny(new[] { 'E', 'e' }) >= 0)
            {
                // Reals beyond the decimal range (rare in IFC) are held at the range's ends.
                double d = double.Parse(num, NumberStyles.Float, CultureInfo.InvariantCulture);
                decimal real = d >= (double)decimal.MaxValue ? decimal.MaxValue : d <= (double)decimal.MinValue ? decimal.MinValue : (decimal)d;
                return new StepValue { Kind = 'R', Real = real };
            }
            return new StepValue { Kind = 'I', Integer = long.Parse(num, CultureInfo.InvariantCulture) };
        }

        /// <summary>Decodes the \X2\ (UCS-2) and \X\ (ISO-8859-1) escapes of STEP strings.</summary>
        private static string DecodeString(string s)
        {
            if (s.IndexOf('\\') < 0) return s;
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (string.CompareOrdinal(s, i, "\\X2\\", 0, 4) == 0)
                {
                    int end = s.IndexOf("\\X0\\", i + 4, StringComparison.Ordinal);
                    for (int k = i + 4; k + 4 <= end; k += 4)
                        sb.Append((char)Convert.ToInt32(s.Substring(k, 4), 16));
                    i = end + 3;
                }
                else if (string.CompareOrdinal(s, i, "\\X\\", 0, 3) == 0 && i + 5 <= s.Length)
                {
                    sb.Append((char)Convert.ToInt32(s.Substring(i + 3, 2), 16));
                    i += 4;
                }
                else if (string.CompareOrdinal(s, i, "\\\\", 0, 2) == 0)
                {
                    sb.Append('\\');
                    i++;
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        /// <summary>Every list value gets an aggregate id of its own, as the server gives them.</summary>
        private void NumberAggregates()
        {
            foreach (var inst in Instances.Values.OrderBy(i => i.Id))
                foreach (var v in inst.Values)
                    NumberAggregate(v);
        }

        private void NumberAggregate(StepValue v)
        {
            if (v.Kind != 'L') return;
            v.Integer = nextAggregate++;
            Aggregates[(int)v.Integer] = v.Items;
            foreach (var item in v.Items) NumberAggregate(item);
        }

        /// <summary>The value of an explicit attribute, or null when the entity lacks it.</summary>
        public StepValue Attribute(StepInstance inst, string name)
        {
            var attrs = Ifc2x3Schema.ExplicitAttributes(inst.Type);
            int i = attrs.FindIndex(a => string.Equals(a, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0 || i >= inst.Values.Count) return null;
            return inst.Values[i];
        }

        /// <summary>
        /// The inverse aggregate of an instance: all instances of the source entity whose source
        /// attribute refers to it, directly or in a list. Null when there are none.
        /// </summary>
        public StepValue Inverse(StepInstance inst, Tuple<string, string, string> inverse)
        {
            var key = inst.Id + "." + inverse.Item1;
            int aggId;
            if (!inverseAggregates.TryGetValue(key, out aggId))
            {
                var members = Instances.Values
                    .Where(o => Ifc2x3Schema.IsSubtypeOf(o.Type, inverse.Item2))
                    .Where(o => Refers(Attribute(o, inverse.Item3), inst.Id))
                    .OrderBy(o => o.Id)
                    .Select(o => new StepValue { Kind = '#', Integer = o.Id })
                    .ToList();
                aggId = 0;
                if (members.Count > 0)
                {
                    aggId = nextAggregate++;
                    Aggregates[aggId] = members;
                }
                inverseAggregates[key] = aggId;
            }
            if (aggId == 0) return new StepValue { Kind = '$' };
            // A single-valued inverse (INVERSE x : Entity FOR attr) gives the one referring instance.
            if (Ifc2x3Schema.Chain(inst.Type).Any(e => e.SingleInverses.Contains(inverse.Item1)))
                return Aggregates[aggId][0];
            return new StepValue { Kind = 'L', Integer = aggId, Items = Aggregates[aggId] };
        }

        internal static bool Refers(StepValue v, int id)
        {
            if (v == null) return false;
            if (v.Kind == '#') return v.Integer == id;
            if (v.Kind == 'L') return v.Items.Any(i => Refers(i, id));
            return false;
        }

        /// <summary>A new instance of type in segment (its explicit attributes unset, then values in order).</summary>
        public StepInstance Add(string type, int segment, params StepValue[] values)
        {
            int id = Instances.Keys.Where(k => k / SegmentIdStep == segment).DefaultIfEmpty(segment * SegmentIdStep).Max() + 1;
            var inst = new StepInstance { Id = id, Type = Ifc2x3Schema.ProperName(type), Segment = segment, Values = new List<StepValue>(values) };
            while (inst.Values.Count < Ifc2x3Schema.ExplicitAttributes(type).Count) inst.Values.Add(new StepValue { Kind = '$' });
            Instances[id] = inst;
            changed.Add(segment);
            return inst;
        }

        /// <summary>Sets an explicit attribute of an instance.</summary>
        public void Set(StepInstance inst, string name, StepValue value)
        {
            int i = Ifc2x3Schema.ExplicitAttributes(inst.Type).FindIndex(a => string.Equals(a, name, StringComparison.OrdinalIgnoreCase));
            inst.Values[i] = value ?? new StepValue { Kind = '$' };
            changed.Add(inst.Segment);
        }

        public void Remove(StepInstance inst)
        {
            Instances.Remove(inst.Id);
            changed.Add(inst.Segment);
        }

        /// <summary>Writes the changed segments back to their files (a model without one gets a segment named after the folder).</summary>
        public void Save(string folder)
        {
            if (files.Count == 0 && changed.Count > 0)
            {
                files.Add(Path.Combine(folder, Path.GetFileName(folder) + ".ifc"));
                headers.Add("ISO-10303-21;\nHEADER;\nFILE_DESCRIPTION(('ViewDefinition [CoordinationView]'),'2;1');\nFILE_NAME('"
                    + Path.GetFileName(files[0]) + "','" + DateTime.Now.ToString("s", CultureInfo.InvariantCulture) + "',(''),(''),'','','');\nFILE_SCHEMA(('IFC2X3'));\nENDSEC;\nDATA;");
            }
            foreach (int segment in changed)
            {
                var sb = new StringBuilder(headers[segment]).Append('\n');
                foreach (var inst in Instances.Values.Where(i => i.Segment == segment).OrderBy(i => i.Id))
                    sb.Append(Line(inst, segment));
                sb.Append("ENDSEC;\nEND-ISO-10303-21;\n");
                File.WriteAllText(files[segment], sb.ToString(), Encoding.GetEncoding("ISO-8859-1"));
            }
            Forget(folder);
        }

        /// <summary>The folder is parsed again on the next Load.</summary>
        public static void Forget(string folder)
        {
            lock (cache) cache.Remove(folder);
        }

        /// <summary>One DATA line; references to instances of segment (-1: none) are written with their ids in it.</summary>
        public static string Line(StepInstance inst, int segment)
        {
            return "#" + (segment < 0 ? inst.Id : inst.Id % SegmentIdStep) + "=" + inst.Type.ToUpperInvariant() + "(" + string.Join(",", inst.Values.Select(v => Write(v, segment))) + ");\n";
        }

        private static string Write(StepValue v, int segment)
        {
            string s;
            switch (v.Kind)
            {
                case 'S': s = "'" + string.Concat(v.Text.Select(c => c == '\'' ? "''" : c == '\\' ? "\\\\" : c > 126 ? "\\X2\\" + ((int)c).ToString("X4") + "\\X0\\" : c.ToString())) + "'"; break;
                case 'E': s = "." + v.Text + "."; break;
                case 'I': s = v.Integer.ToString(CultureInfo.InvariantCulture); break;
                case 'R': s = v.Real.ToString(CultureInfo.InvariantCulture) + (v.Real == decimal.Truncate(v.Real) ? "." : string.Empty); break;
                case '#': s = "#" + (v.Integer / SegmentIdStep == segment ? v.Integer % SegmentIdStep : v.Integer).ToString(CultureInfo.InvariantCulture); break;
                case 'L': s = "(" + string.Join(",", v.Items.Select(i => Write(i, segment))) + ")"; break;
                case '*': s = "*"; break;
                default: s = "$"; break;
            }
            return v.TypeName != null ? v.TypeName + "(" + s + ")" : s;
        }

        /// <summary>Explicit attributes then inverse attributes of an entity, in schema order.</summary>
        public static List<string> AllAttributes(string type)
        {
            var chain = Ifc2x3Schema.Chain(type);
            return chain.SelectMany(e => e.Attributes).Concat(chain.SelectMany(e => e.Inverses.Select(i => i.Item1))).ToList();
        }

        /// <summary>The value of an explicit or inverse attribute, or null when the entity lacks it.</summary>
        public StepValue AnyAttribute(StepInstance inst, string name)
        {
            var v = Attribute(inst, name);
            if (v != null) return v;
            var inv = Ifc2x3Schema.Chain(inst.Type).SelectMany(e => e.Inverses).FirstOrDefault(i => string.Equals(i.Item1, name, StringComparison.OrdinalIgnoreCase));
            return inv == null ? null : Inverse(inst, inv);
        }
    }
}
