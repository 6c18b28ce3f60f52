/*
 * Turns command-line tokens into a case-insensitive table of names and values, read through the
 * indexer. A name starts with -, -- or /, and its value follows either inline after = or : or as
 * the next token. A name with no value is stored as "true". The constructor walks the tokens once,
 * holding a pending name until its value arrives, and the first value seen for a name is kept.
 */
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Collections.Generic;



namespace ModelStoreUpload
{
    public class Arguments
    {
        /// <summary>
        /// StringDictionary stores keys in lower case, so lookups ignore case; only the constructor
        /// fills it.
        /// </summary>
        private readonly StringDictionary parameters;
        public Arguments(IEnumerable<string> args)
        {
            this.parameters = new StringDictionary();

            // Split runs with a limit of three parts. A leading dash, double dash or slash leaves
            // an empty first part, so "--user=bob" becomes "", "user", "bob" and "--verbose"
            // becomes "", "verbose".
            Regex splitter = new Regex(@"^-{1,2}|^/|=|:",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

            // Strips an optional single or double quote from each end of a value and keeps the
            // text in between.
            Regex remover = new Regex(@"^['""]?(.*?)['""]?$",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

            string currentParam = null;
            foreach (string arg in args)
            {
                // While a name waits for its value, a token without a leading dash or slash is
                // taken whole, so a path such as C:\data is not cut at its colon.
                string[] parts = currentParam != null && !arg.StartsWith("-") && !arg.StartsWith("/")
                    ? new[] { arg }
                    : splitter.Split(arg, 3);

                switch (parts.Length)
                {
                    // Found a value (for default) or for the last parameter? (flag)
                    case 1:
                        if (currentParam != null)
                        {
                            // A repeated name keeps its first value, and later values are dropped.
                            if (!parameters.ContainsKey(currentParam))
                            {
                                parts[0] = remover.Replace(parts[0], "$1");
                                parameters.Add(currentParam, parts[0]);
                            }
                            currentParam = null;
                        }
                        break;
                    // Key and value pair (when not using = or :)
                    case 2:
                        // A new name arriving while another is pending turns the pending one into
                        // a flag whose value is "true".
                        if (currentParam != null)
                        {
                            if (!parameters.ContainsKey(currentParam))
                                parameters.Add(currentParam, "true");
                        }
                        currentParam = parts[1];
                        break;
                    // Key and value pair (when using = or :)
                    case 3:
                        if (currentParam != null)
                        {
                            if (!parameters.ContainsKey(currentParam))
                                parameters.Add(currentParam, "true");
                        }

                        // The three-part limit keeps later separators inside the value, so
                        // "--server=host:8080" stores "host:8080".
                        currentParam = parts[1];

                        if (!parameters.ContainsKey(currentParam))
                        {
                            parts[2] = remover.Replace(parts[2], "$1");
                            parameters.Add(currentParam, parts[2]);
                        }

                        currentParam = null;
                        break;
                }
            }

            // A name still pending after the last token is a flag.
            if (currentParam != null)
            {
                if (!parameters.ContainsKey(currentParam))
                    parameters.Add(currentParam, "true");
            }
        }

        /// <summary>
        /// Returns null for a name that was never given.
        /// </summary>
        public string this[string param]
        {
            get
            {
                return (parameters[param]);
            }
        }
    }
}
