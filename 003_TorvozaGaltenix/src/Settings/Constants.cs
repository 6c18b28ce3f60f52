/*
 * Holds one shared static constant, the em dash character EM_DASH.
 */
namespace Torvoza.Galtenix.Settings
{
    public class Constants
    {
        public static readonly char EM_DASH = '—';
    }
}
