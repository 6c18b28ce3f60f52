/*
 * Builds parameterized SQL WHERE text for item loads. The factories In and Ilike, the attribute
 * constructor and Or(attribute) each add one condition with its own named parameter. And and Or
 * combine two filters into a new one. Query, Parameters and attributes always move together, so a
 * combined filter carries every parameter its text refers to and every attribute it compares.
 * Parameter names come from one static counter shared by all filters.
 */
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Classes.Item
{
    /// <summary>
    /// WHERE condition for item loads: SQL text with its parameters, and the attributes it
    /// compares (they are selected too, so their joins are present).
    /// </summary>
    public class DbFilter
    {
        /// <summary>
        /// Shared by every filter. Interlocked.Increment in NextParameterName gives each name its
        /// own number even across threads, so the keys of two filters do not collide when Combine
        /// merges them.
        /// </summary>
        private static int parameterCounter;
        private readonly List<DbFilterAttribute> attributes = new List<DbFilterAttribute>();

        public DbFilter(string query) : this(query, null)
        {
        }

        public DbFilter(string query, Dictionary<string, object> parameters)
        {
            Query = query;
            // A null dictionary becomes an empty one, because AddCondition adds to Parameters
            // directly.
            Parameters = parameters ?? new Dictionary<string, object>();
        }

        public DbFilter(DbFilterAttribute attribute) : this(string.Empty)
        {
            Query = AddCondition(attribute);
        }

        public string Query { get; private set; }

        public Dictionary<string, object> Parameters { get; private set; }

        public IEnumerable<DbFilterAttribute> Attributes { get { return attributes; } }

        /// <summary>Adds "OR attribute condition" to this filter and returns it.</summary>
        public DbFilter Or(DbFilterAttribute attribute)
        {
            // Changes this filter in place. With Query "a = :f_1_x" it becomes "(a = :f_1_x) OR "
            // followed by the new condition.
            Query = "({0}) OR {1}".FormatWith(Query, AddCondition(attribute));
            return this;
        }

        public static DbFilter And(DbFilter first, DbFilter second)
        {
            return Combine(first, second, "AND");
        }

        public static DbFilter Or(DbFilter first, DbFilter second)
        {
            return Combine(first, second, "OR");
        }

        /// <summary>Attribute value is one of the values.</summary>
        public static DbFilter In(DbAttributeDefinition definition, IEnumerable<string> values)
        {
            string name = NextParameterName(definition);
            // values is copied to an array once, here, and the column is matched against it with =
            // ANY, so an empty list matches no row.
            var filter = new DbFilter("{0} = ANY(:{1})".FormatWith(definition.SelectAttrib, name), new Dictionary<string, object> { { name, values.ToArray() } });
            filter.attributes.Add(new DbFilterAttribute(definition));
            return filter;
        }

        /// <summary>Case-insensitive "contains" on the attribute's text.</summary>
        public static DbFilter Ilike(DbAttributeDefinition definition, string text)
        {
            string name = NextParameterName(definition);
            // The cast lets non-text columns be searched, and the surrounding % signs turn the
            // text into a contains match: "ab" becomes "%ab%".
            var filter = new DbFilter("CAST({0} AS text) ILIKE :{1}".FormatWith(definition.SelectAttrib, name), new Dictionary<string, object> { { name, "%" + text + "%" } });
            filter.attributes.Add(new DbFilterAttribute(definition));
            return filter;
        }

        /// <summary>A null side gives the other one.</summary>
        private static DbFilter Combine(DbFilter first, DbFilter second, string op)
        {
            if (first == null)
                return second;
            if (second == null)
                return first;
            // The result gets its own copy of first's parameters, so neither input is modified;
            // second's entries are then merged in.
            var filter = new DbFilter("({0}) {1} ({2})".FormatWith(first.Query, op, second.Query), new Dictionary<string, object>(first.Parameters));
            foreach (var pair in second.Parameters)
                filter.Parameters[pair.Key] = pair.Value;
            filter.attributes.AddRange(first.attributes);
            filter.attributes.AddRange(second.attributes);
            return filter;
        }

        private string AddCondition(DbFilterAttribute attribute)
        {
            attributes.Add(attribute);
            if (attribute.Value == null)
            {
                // A null value gets no parameter, and the operator is written directly before
                // NULL.
                return "{0} {1} NULL".FormatWith(attribute.Definition.SelectAttrib, attribute.Operator);
            }
            string name = NextParameterName(attribute.Definition);
            Parameters.Add(name, attribute.Value);
            return "{0} {1} :{2}".FormatWith(attribute.Definition.SelectAttrib, attribute.Operator, name);
        }

        private static string NextParameterName(DbAttributeDefinition definition)
        {
            // StringId is cut down to letters and digits so it stays valid inside a parameter
            // name: counter 7 and StringId "room.no" give "f_7_roomno".
            return "f_" + System.Threading.Interlocked.Increment(ref parameterCounter) + "_" + new string(definition.StringId.Where(char.IsLetterOrDigit).ToArray());
        }
    }
}
