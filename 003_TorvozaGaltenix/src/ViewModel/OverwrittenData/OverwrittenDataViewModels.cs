/*
 * Supplies localized header labels for two kinds of overwritten-data views and groups field data
 * into view-model elements. ArticleHeader and RDSHeader fill the same three IHeaderLabels slots
 * from different language keys. OverwrittenDataGroup wraps each DynamicDerivedFieldData in an
 * OverwrittenDataElement that shares the window cache, and takes its display name from the first
 * element's flag.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.MVVM;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.View.OverwrittenData;

namespace Torvoza.Galtenix.ViewModel.OverwrittenData
{
    public class ArticleHeader : IHeaderLabels
    {
        public string InheritedValue
        {
            // The label is looked up again on every get, not cached.
            get { return Language.Language.GetLang("LANG_INHERITED_VALUE"); }
        }

        public string OverwrittenValue
        {
            get { return Language.Language.GetLang("LANG_OVERWRITTEN_VALUE"); }
        }
        public string RemoveOverwrittenValue
        {
            get { return Language.Language.GetLang("LANG_REMOVE_OVERWRITTEN_VALUE"); }
        }
    }

    public class RDSHeader : IHeaderLabels
    {
        public string InheritedValue
        {
            get { return Language.Language.GetLang("LANG_TEMPLATE_VALUE"); }
        }

        public string OverwrittenValue
        {
            get { return Language.Language.GetLang("LANG_DERIVED_VALUE"); }
        }
        public string RemoveOverwrittenValue
        {
            get { return Language.Language.GetLang("LANG_REMOVE_DERIVED_VALUE"); }
        }
    }


    public class OverwrittenDataGroup
    {
        public IEnumerable<OverwrittenDataElement> Elements { get; private set; }
        private readonly WindowCache cache;

        public OverwrittenDataGroup(IEnumerable<DynamicDerivedFieldData> model, WindowCache cache)
        {
            this.cache = cache;
            // ToList builds the elements once, so repeated enumeration reuses the same element
            // instances instead of creating new ones.
            Elements = (from x in model select new OverwrittenDataElement(cache, x)).ToList();
        }

        public string GroupName
        {
            // The name comes from the first element's flag only; if the model was empty, First
            // throws InvalidOperationException.
            get { return cache.GetFlag(Elements.First().Model.FlagNo).Name; }
        }

    }

}
