/*
 * Stores per-user settings through Microsoft.Win32.Registry using full key paths, so each call
 * opens the key itself and SetValue creates the key when it is missing. Settings are addressed by
 * immutable Key objects; the private constructor means only the predefined keys and those derived
 * with WithPrefix or WithSuffix exist. Every typed read except ReadStringArray goes through
 * ReadString. Integers and booleans are written as their string form so the readers can parse them
 * back. Login values sit under the ODBC data source path, all others under the application path.
 */
using System;
using System.Linq;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// User settings in the current user's registry (works under Mono's file-backed registry too).
    /// Each setting is a <see cref="IKey"/>: a key path and a value name.
    /// </summary>
    public static class Registry
    {
        /// <summary>
        /// Both paths start with the HKEY_CURRENT_USER root name, which the static GetValue and
        /// SetValue need to pick the hive.
        /// </summary>
        private const string GaltenixPath = @"HKEY_CURRENT_USER\Software\galteNix";
        private const string OdbcPath = @"HKEY_CURRENT_USER\Software\ODBC\ODBC.INI\rofus";

        /// <summary>
        /// Path is the full key path and Name the value name inside it. The two With methods derive
        /// a variant of a setting without changing its key.
        /// </summary>
        public interface IKey
        {
            string Path { get; }
            string Name { get; }
            IKey WithPrefix(string prefix);
            IKey WithSuffix(string suffix);
        }

        public class Key : IKey
        {
            private Key(string path, string name)
            {
                Path = path;
                Name = name;
            }

            public string Path { get; private set; }
            public string Name { get; private set; }

            /// <summary>
            /// Returns a new key and leaves this one unchanged:
            /// ArticleConfiguration.WithPrefix("Old") addresses the value "OldArticleConfiguration"
            /// in the same key.
            /// </summary>
            public IKey WithPrefix(string prefix)
            {
                return new Key(Path, prefix + Name);
            }

            public IKey WithSuffix(string suffix)
            {
                return new Key(Path, Name + suffix);
            }

            // login (ODBC data source key)
            public static readonly Key ServerName = new Key(OdbcPath, "Servername");
            public static readonly Key Database = new Key(OdbcPath, "Database");
            public static readonly Key Username = new Key(OdbcPath, "Username");
            /// <summary>
            /// The server and database lists are kept under the application path, apart from the
            /// single login values above.
            /// </summary>
            public static readonly Key ServerList = new Key(GaltenixPath, "ServerList");
            public static readonly Key DatabaseList = new Key(GaltenixPath, "DatabaseList");

            /// <summary>
            /// These settings share one key and differ only in value name, so two fields with the
            /// same name would read and write the same value.
            /// </summary>
            public static readonly Key ArticleCategories = new Key(GaltenixPath, "ArticleCategories");
            public static readonly Key ArticleResponsibility = new Key(GaltenixPath, "ArticleResponsibility");
            public static readonly Key FFEOptionsHideSubFFE = new Key(GaltenixPath, "FFEOptionsHideSubFFE");
            public static readonly Key FFEOptionsHideNotToBeModeled = new Key(GaltenixPath, "FFEOptionsHideNotToBeModeled");
            public static readonly Key ModelEquipmentItemFilter = new Key(GaltenixPath, "ModelEquipmentItemFilter");
            public static readonly Key GaltenixRoomFilter = new Key(GaltenixPath, "GaltenixRoomFilter");
            public static readonly Key GaltenixRoomFilterField = new Key(GaltenixPath, "GaltenixRoomFilterField");
            public static readonly Key GaltenixLinkRoomLastLevel = new Key(GaltenixPath, "GaltenixLinkRoomLastLevel");
            public static readonly Key UpdateRoomWhenLink = new Key(GaltenixPath, "UpdateRoomWhenLink");

            // add-in settings (005/006)
            public static readonly Key AreaConfiguration = new Key(GaltenixPath, "AreaConfiguration");
            public static readonly Key ArticleConfiguration = new Key(GaltenixPath, "ArticleConfiguration");
            public static readonly Key ClearGaltenixArticles = new Key(GaltenixPath, "ClearGaltenixArticles");
            public static readonly Key ClearGaltenixRooms = new Key(GaltenixPath, "ClearGaltenixRooms");
            public static readonly Key CreateExtraItemsInDatabase = new Key(GaltenixPath, "CreateExtraItemsInDatabase");
            public static readonly Key ExportImageSize = new Key(GaltenixPath, "ExportImageSize");
            public static readonly Key FFEOptionsLookInLinkedModels = new Key(GaltenixPath, "FFEOptionsLookInLinkedModels");
            public static readonly Key GaltenixArticleFilter = new Key(GaltenixPath, "GaltenixArticleFilter");
            public static readonly Key GaltenixArticleFilterField = new Key(GaltenixPath, "GaltenixArticleFilterField");
            public static readonly Key GaltenixLinkArticleLastLevel = new Key(GaltenixPath, "GaltenixLinkArticleLastLevel");
            public static readonly Key LinkMatchedItems = new Key(GaltenixPath, "LinkMatchedItems");
            public static readonly Key MatchOccurrencesRandomly = new Key(GaltenixPath, "MatchOccurrencesRandomly");
            public static readonly Key ModelArticleFilter = new Key(GaltenixPath, "ModelArticleFilter");
            public static readonly Key ModelEquipmentRevitFilter = new Key(GaltenixPath, "ModelEquipmentRevitFilter");
            public static readonly Key ModelRoomFilter = new Key(GaltenixPath, "ModelRoomFilter");
            public static readonly Key OccurrenceConfiguration = new Key(GaltenixPath, "OccurrenceConfiguration");
            public static readonly Key RoomBoudingBoxExport = new Key(GaltenixPath, "RoomBoudingBoxExport");
            public static readonly Key RoomConfiguration = new Key(GaltenixPath, "RoomConfiguration");
            public static readonly Key ShowInModelOnSelection = new Key(GaltenixPath, "ShowInModelOnSelection");
            public static readonly Key SpaceConfiguration = new Key(GaltenixPath, "SpaceConfiguration");
            public static readonly Key Split = new Key(GaltenixPath, "Split");
            public static readonly Key SplitCompletely = new Key(GaltenixPath, "SplitCompletely");
            public static readonly Key StdRoomRoomConfiguration = new Key(GaltenixPath, "StdRoomRoomConfiguration");
            public static readonly Key StdRoomSpaceConfiguration = new Key(GaltenixPath, "StdRoomSpaceConfiguration");
            public static readonly Key SynchronizeNotLinkedItems = new Key(GaltenixPath, "SynchronizeNotLinkedItems");
            public static readonly Key TrackChanges = new Key(GaltenixPath, "TrackChanges");
            public static readonly Key UpdateArticle = new Key(GaltenixPath, "UpdateArticle");
            public static readonly Key UpdateArticleWhenLink = new Key(GaltenixPath, "UpdateArticleWhenLink");
            public static readonly Key UpdateModel = new Key(GaltenixPath, "UpdateModel");
            public static readonly Key UpdateOccurrenceData = new Key(GaltenixPath, "UpdateOccurrenceData");
            public static readonly Key UpdateRoom = new Key(GaltenixPath, "UpdateRoom");
        }

        public static string ReadString(IKey key)
        {
            // A missing key or value gives null from GetValue, and Convert.ToString turns null
            // into an empty string, so callers never get null.
            return Convert.ToString(Microsoft.Win32.Registry.GetValue(key.Path, key.Name, null)) ?? string.Empty;
        }

        public static void WriteString(IKey key, string value)
        {
            // SetValue rejects null, so null is written as an empty string, which ReadString
            // returns unchanged.
            Microsoft.Win32.Registry.SetValue(key.Path, key.Name, value ?? string.Empty);
        }

        /// <summary>A missing value reads as an empty array.</summary>
        public static string[] ReadStringArray(IKey key)
        {
            object value = Microsoft.Win32.Registry.GetValue(key.Path, key.Name, null);
            // A multi-string value comes back as string[]. A single string value, as WriteString
            // stores it, is accepted as a one-element array, and an empty string gives no
            // elements.
            if (value is string[] array)
                return array;
            if (value is string text && text.Length > 0)
                return new[] { text };
            return new string[0];
        }

        public static void WriteStringArray(IKey key, string[] values)
        {
            // MultiString is given explicitly so the array is stored as a multi-string value,
            // which ReadStringArray returns as string[].
            Microsoft.Win32.Registry.SetValue(key.Path, key.Name, values ?? new string[0], Microsoft.Win32.RegistryValueKind.MultiString);
        }

        /// <summary>A missing or unreadable value reads as defaultValue (0 unless given).</summary>
        public static int ReadInt(IKey key, int defaultValue = 0)
        {
            int result;
            // "42" reads as 42. A missing value (empty string) or text such as "abc" fails
            // TryParse and gives defaultValue.
            return int.TryParse(ReadString(key), out result) ? result : defaultValue;
        }

        public static void WriteInt(IKey key, int value)
        {
            // Stored as text rather than as a number value, so ReadInt can read it back through
            // ReadString.
            WriteString(key, value.ToString());
        }

        /// <summary>Only a stored "True" (any case) reads as true.</summary>
        public static bool ReadBoolean(IKey key)
        {
            // WriteBoolean stores "True" or "False", so a missing value or any other text reads as
            // false.
            return string.Equals(ReadString(key), bool.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Only a stored "False" reads as false; a missing value is true.</summary>
        public static bool ReadBooleanDefaultTrue(IKey key)
        {
            // Any text other than "False", including an empty or unparsable value, reads as true.
            return !string.Equals(ReadString(key), bool.FalseString, StringComparison.OrdinalIgnoreCase);
        }

        public static void WriteBoolean(IKey key, bool value)
        {
            // bool.ToString gives "True" or "False", the exact strings both readers compare with.
            WriteString(key, value.ToString());
        }
    }
}
