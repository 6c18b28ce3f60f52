using Vulcan;

// DBRecordListWindowCommon (DBRecordListWindows.cs): the switch for the saved column settings (DynDbRecordListWindow).

namespace Torvoza.Galtenix.Classes
{
    public abstract partial class DBRecordListWindowCommon
    {
        /// <summary>Whether a BuildListView reads the user's saved column settings (a list that rebuilds its dynamic
        /// columns switches it off so the new column set is kept); the plain list has no saved settings.</summary>
        public __Usual lReadColumnSettingsInBuild = true;
    }
}
