/*
 * Builds the field list of an advanced search view. The list starts with the manager's search
 * attributes, then a separator, then a technical-data field passed the placement type "spec_only".
 * After that comes one dynamic-data field for each cached flag whose placement isn't "spec".
 * aSearchFields is rebuilt from scratch on each call.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes

{
  using global::System.Runtime.InteropServices;



[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class TdbSearchAdvancedViewWindow : AbstractSearchViewWindow
{
		public TdbSearchAdvancedViewWindow(Window oOwner, Project oProject) : base(new __Usual(oOwner), new __Usual(oProject))
		{
		}

[ClipperCallingConvention(new string[] { })]
		public override void BuildSearchFields(params __Usual[] a)
		{
                  aSearchFields = new __Array(new __Usual[] {});

            TdbManager     oManager = (TdbManager)oProject.TdbManager;
            __Array oMetaAttribs = oManager.SearchAttribs();
                  global::Library.Functions.AAppend( aSearchFields, oMetaAttribs );

                  VulcanRTFuncs.Functions.AAdd( aSearchFields, new SearchSeparatorAttribute() );
                  VulcanRTFuncs.Functions.AAdd( aSearchFields, new TdbSearchDynDataAttribute( oProject, Torvoza.Galtenix.Language.Language.GetLang("LANG_TECHNICAL_DATA"), "spec_only", "" ) );

            __Array   aFlags =  oProject.TidaWindowCache.Flags;
                  uint nLen = VulcanRTFuncs.Functions.ALen( aFlags );
                  // The flags array is walked 1-based, so each element is read at n - 1.
                  for ( uint n = 1 ; n <= nLen ; n += 1 )
                  {
                        FlagCache oCache = (FlagCache) __Usual.ToObject( aFlags.__GetElement( (int) n - 1 ) );
                        // For example, three flags with placements "spec", "a" and "b" add two
                        // fields. Each of those fields gets an empty placement type and its own
                        // flag number.
                        if ( oCache.Placement != "spec" )
                        {
                              VulcanRTFuncs.Functions.AAdd( aSearchFields, new TdbSearchDynDataAttribute( oProject, oCache.Name, "", oCache.FlagNo ) );
                        }
                  }

                  return;
		}


}
}
