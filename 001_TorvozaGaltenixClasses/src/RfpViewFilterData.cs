/*
 * Holds one rfp_view_type row: a type name plus flags saying whether it is a default view and a
 * user view, exposed read-only and as a display label.
 */
namespace Torvoza.Galtenix.Classes
{
	using Vulcan;
	using Vulcan.VO;

	public class RfpViewFilterData
	{
		private string cName = "";
		private bool lDefaultValue;
		private bool lUserView;

		public RfpViewFilterData(string cName, bool lDefaultValue, bool lUserView)
		{
			this.cName = cName;
			this.lDefaultValue = lDefaultValue;
			this.lUserView = lUserView;
		}

		/// <summary>
		/// Appends one localized bracketed tag per set flag, default first, so a view with both
		/// flags set gets both tags after its name.
		/// </summary>
		public virtual string Label
		{
			get
			{
				string ret;
				string cLabel = cName;
				if (lDefaultValue)
				{
					cLabel += " [" + Language.Language.GetLang("LANG_DEFAULT") + "]";
				}
				if (lUserView)
				{
					cLabel += " [" + Language.Language.GetLang("LANG_USER_VIEW") + "]";
				}
				ret = cLabel;
				return ret;
			}
		}

		public virtual string Name => cName;

		public virtual bool DefaultValue => lDefaultValue;

		public virtual bool UserView => lUserView;
	}
}
