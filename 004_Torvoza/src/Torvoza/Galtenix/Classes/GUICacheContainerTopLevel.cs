/*
 * Root of the window cache tree. With no cache object, its CacheFilter is null and its StrId is
 * the class name alone; its label comes from the language table.
 */
using System;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Windows;

namespace Torvoza.Galtenix.Classes
{
    public class GUICacheContainerTopLevel: GUICacheContainerLevel
    {
        public GUICacheContainerTopLevel(Project oProject) : base(null, oProject)
        {
        }

        public override string Label
        {
            get 
            {
                String cReturn = Language.Language.GetLang("LANG_FUNCTION_PROGRAM");
                return cReturn;
            }
        }
    }
}
