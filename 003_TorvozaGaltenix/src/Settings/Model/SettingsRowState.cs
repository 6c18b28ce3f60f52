/*
 * States a settings row can hold, stored as the integers 0 to 3.
 */
namespace Torvoza.Galtenix.Settings.Model
{
    public enum SettingsRowState
    {
        Default = 0,
        Edited = 1,
        New = 2,
        Deleted = 3
    }
}
