/*
 * Holds the project context for the session: the user, the project number and name, and the
 * application data that supplies the connection and preferences. The static CurrentInstance lets
 * rooms, levels, articles and users reach the active project and user. Builders for articles,
 * rooms, levels and occurrences are created lazily on first access and cached on the project.
 * Family category settings are read from the registry first and fall back to an application
 * preference, and the result is cached until it is reset. Per-project registry preferences are
 * stored under a key built from the server, the database and the project number.
 */
using System;
using Npgsql;
using Torvoza.Galtenix.Classes.Item;
using Microsoft.Win32;

namespace Torvoza.Galtenix.Classes
{
    public sealed class CSProject : IProject
    {
        private readonly String name;

        private ArticleBuilder articleBuilder;

        private RoomArticleOccurrenceBuilder roomArticleOccurrenceBuilder;

        private StandardRoomArticleOccurrenceBuilder standardRoomArticleOccurrenceBuilder;

        
        /// <summary>
        /// Room, RoomLevel, ArticleLevel, Article and CSUser read this directly, so it must be set
        /// before their members are used.
        /// </summary>
        public static CSProject CurrentInstance { get; set; }

        

        public ArticleBuilder ArticleBuilder
        {
            get
            {
                // Created on first access and kept until ClearBuilders resets it.
                return articleBuilder ?? (articleBuilder = new ArticleBuilder(this));
            }
        }

        public RoomArticleOccurrenceBuilder RoomArticleOccurrenceBuilder
        {
            get
            {
                // ClearBuilders does not reset this builder, so the same instance is kept for the
                // life of the project.
                return roomArticleOccurrenceBuilder ?? (roomArticleOccurrenceBuilder = new RoomArticleOccurrenceBuilder(this));
            }
        }

        public StandardRoomArticleOccurrenceBuilder StandardRoomArticleOccurrenceBuilder
        {
            get
            {
                return standardRoomArticleOccurrenceBuilder ?? (standardRoomArticleOccurrenceBuilder = new StandardRoomArticleOccurrenceBuilder(this));
            }
        }

        public Library.cSQLConnection Connection
        {
            get
            {
                return CsAppData.Connection;
            }
        }

        public String Constructor { get; private set; }

        public CsAppData CsAppData { get; private set; }

        public String CurrentFamilySymbolCategories
        {
            get
            {
                // An empty string counts as unset, so when both sources yield nothing the lookup
                // is repeated on every access.
                if (String.IsNullOrEmpty(this.currentFamilySymbolCategories))
                {
                    // A value in the registry takes precedence over the database preference.
                    String instanceCategories = Registry.ReadString(Registry.Key.ArticleCategories);

                    if (String.IsNullOrEmpty(instanceCategories))
                    {

                        this.currentFamilySymbolCategories = CsAppData.GetPreferenceValue("revitplugin-family-categories");
                            
                    }
                    else
                    {
                        this.currentFamilySymbolCategories = instanceCategories;
                    }
                }
                return this.currentFamilySymbolCategories;
            }
            set
            {
                currentFamilySymbolCategories = value;
            }
        }

        public string FullProjectRegistryKey { 
            get
            {
                // Example: server db1, database proj and number 42 give
                // Software\galteNix\Projects\db1\proj\42.
                return "Software\\galteNix\\Projects\\{0}\\{1}\\{2}".FormatWith(CsAppData.ServerName, CsAppData.DatabaseName, Number);
            }
        }

        public string DatabaseName { get { return CsAppData.DatabaseName; } }
        public string ServerName { get { return CsAppData.ServerName; } }

        public String Name
        {
            get { return name; }
        }

        public String Number { get; private set; }

        public CSProject(CSUser user, String constructor, String number, String name, CsAppData appdata)
        {
            this.CurrentUser = user;
            this.Constructor = constructor;
            this.Number = number;
            this.name = name;
            CsAppData = appdata;
        }

        public NpgsqlConnection RawConnection { get { return CsAppData.Connection.Connection; } }

        private String currentFamilySymbolCategories;

        private RoomBuilder roomBuilder;

        private RoomLevelBuilder roomlevelBuilder;

        public RoomBuilder RoomBuilder
        {
            get
            {
                // Rooms and standard rooms are obtained through a NewInstance factory instead of a
                // constructor.
                return roomBuilder ?? (roomBuilder = RoomBuilder.NewInstance(this));
            }
        }

        public RoomLevelBuilder RoomLevelBuilder
        {
            get
            {
                return roomlevelBuilder ?? (roomlevelBuilder = new RoomLevelBuilder(this));
            }
        }

        private StandardRoomBuilder standardroomBuilder;

        public StandardRoomBuilder StandardRoomBuilder
        {
            get
            {
                return standardroomBuilder ?? (standardroomBuilder = StandardRoomBuilder.NewInstance(this));
            }
        }

        public IUser CurrentUser { get; set; }

        public CSUser User 
        {
            get
            {
                return (CSUser)CurrentUser;
            }
        }

        /// <summary>
        /// Drops only the article, room and standard room builders; the level and occurrence
        /// builders keep their cached instances.
        /// </summary>
        public void ClearBuilders()
        {
            articleBuilder = null;
            roomBuilder = null;
            standardroomBuilder = null;
        }

        public String GetDefaultPriority()
        {
            String prio = CsAppData.GetPreferenceValue("default-priority"); // can be empty
            if (String.IsNullOrEmpty(prio))
            {
                // Falls back to the first row in ascending priority order, that is, the lowest
                // priority value.
                using (NpgsqlDataReader dataReader = new NpgsqlCommand("SELECT * FROM article_room_priority ORDER BY priority LIMIT 1", RawConnection).ExecuteReader())
                {
                    if (dataReader.Read())
                    {
                        prio = dataReader["priority"].ToString();
                    }
                }
            }
            if (String.IsNullOrEmpty(prio))
            {
                // Thrown when neither the preference nor the table yields a value.
                throw new GaltenixException("No Item priorities defined. Please insert at least one priority in the administration.");
            }
            // The value is trimmed of surrounding whitespace, whichever source supplied it.
            return prio.Trim();
        }


        public void ResetCurrentFamilySymbolCategories()
        {
            this.currentFamilySymbolCategories = null;
        }


        public string GetPreferenceValue(string key)
        {
            return CsAppData.GetPreferenceValue(key);
        }


        public string ReadRegistryProjectPreference(string key)
        {
            // Registry.GetValue returns the given empty default when the value name is missing and
            // null when the key is missing; the ?? turns the latter into an empty string.
            return (string)Microsoft.Win32.Registry.GetValue(Microsoft.Win32.Registry.CurrentUser.Name + "\\" + this.FullProjectRegistryKey, key, string.Empty) ?? string.Empty;
        }

        public void WriteRegistryProjectPreference(string key, string value)
        {
            // Registry.SetValue creates the key path when it does not exist yet.
            Microsoft.Win32.Registry.SetValue(Microsoft.Win32.Registry.CurrentUser.Name + "\\" + FullProjectRegistryKey, key, value);
        }
    }
}
