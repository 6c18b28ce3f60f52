/*
 * A component classification record that also carries a name suggestion read from the
 * component_name column. The column is read only when the base Load succeeds; otherwise
 * NameSuggestion keeps returning an empty string.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbSystemComponentClassificationSuggestion : TdbComponentClassificationRecord
	{
		protected string cNameSuggestion = "" ;

		public TdbSystemComponentClassificationSuggestion(int nId, Project oProject) : base(nId, oProject) {
		}

		public override bool Load( SQLQuery oQuery ) {
			bool lLoaded ;
			lLoaded = base.Load( oQuery ) ;
			if (lLoaded) {
				cNameSuggestion = global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("component_name")) ;
			}
			return lLoaded ;
		}

		public override string NameSuggestion { get{
			return cNameSuggestion ;
		}}
	}
}
