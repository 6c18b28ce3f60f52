/*
 * Looks up localized strings by key from the "Language" resources embedded in the executing
 * assembly, creating a new ResourceManager on each call.
 */
using System.Resources;
using System.Reflection;

namespace Torvoza.Galtenix.Language
{
    public class Language
    {
        public static Assembly GetAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        public static ResourceManager GetResourceManager()
        {
            return new ResourceManager("Language", Assembly.GetExecutingAssembly());
        }

        public static string GetLang(string name)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            ResourceManager resourceManager = new ResourceManager("Language", assembly);
            try
            {
                // A key missing from resources that were found yields null here, not the
                // exception.
                return resourceManager.GetString(name);
            }
            catch (MissingManifestResourceException)
            {
                // Returning the key itself gives callers readable text when no resource set
                // exists.
                return name;
            }
        }

        public static bool GetLang(string name, out string languageString)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            ResourceManager resourceManager = new ResourceManager("Language", assembly);
            try
            {
                languageString = resourceManager.GetString(name);
                // True only means the resources were found; languageString may still be null for
                // an unknown key.
                return true;
            }
            catch (MissingManifestResourceException)
            {
                languageString = null;
                return false;
            }
        }
    }
}
