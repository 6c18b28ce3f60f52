/*
 * Shows a check-box list of zone names of one zone type, read from the project database. Without a
 * default type, a combo box of all zone types sorted by name is added and its first entry is
 * selected. ZoneType then takes the combo box text instead of the default. The list is filled
 * during construction and refilled from the combo box text on every ListBoxSelect.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Reporting;

namespace Torvoza.Galtenix
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ZoneSelectorDialogWithCheckboxes : ListSelectorDialog
	{
		// Properties
		public virtual String ZoneType{
			get {
				String cType;
				// With a default type given, no combo box exists, so the default type is returned.
				if (VulcanRTFuncs.Functions.Empty(oType))
				{
					cType = cDefaultType;
				}
				else
				{
					cType = (String)oType.CurrentText;
				}
				return (cType);
			}
		}

		// Fields
		protected Vulcan.VO.ComboBox oType;
		protected Project oProject;
		protected String cDefaultType;

		/// <summary>
		/// Passing an empty default type selects the combo-box path.
		/// </summary>
		public ZoneSelectorDialogWithCheckboxes(Window oOwner, Project oProject) : this(oOwner, oProject, "")
		{
		}

		/// <summary>
		/// The zones of one type with check boxes; with no cDefaultType the type is chosen in a combo
		/// box of the zone types (the first at the start).
		/// </summary>
		public ZoneSelectorDialogWithCheckboxes(Window oOwner, Project oProject, String cDefaultType) : base(oOwner, Language.Language.GetLang("LANG_ZONES"))
		{
			this.oProject = oProject;
			this.cDefaultType = cDefaultType;
			CheckBoxes = true;
			if (VulcanRTFuncs.Functions.Empty(cDefaultType))
			{
				oType = new Vulcan.VO.ComboBox(new __Usual[] { this, 101, new Point(new __Usual[] { 8, 8 }), new Dimension(new __Usual[] { 220, 24 }) });
				SQLQuery l_oTypes = new SQLQuery(oProject.Connection, "SELECT name FROM zone_type ORDER BY name", new __Array(new __Usual[0]));
				// The loop stops at the end of the rows or when the query failed, and the query is
				// closed in both cases.
				while (l_oTypes.Success && !l_oTypes.EOF)
				{
					oType.AddItem(l_oTypes.FieldGetByName("name"));
					l_oTypes.Skip(1);
				}
				l_oTypes.Close();
				oType.SelectItem(1);
			}
			FillZones(ZoneType);
		}

		// Methods
		public virtual void FillZones(String cType)
		{
			SQLQuery l_oQry;
			// An empty type leaves the list as it is and runs no query.
			if (VulcanRTFuncs.Functions.Empty(cType))
			{
				return;
			}
			// The type is bound to the placeholder and the names come back sorted. The list is
			// filled only if the query succeeded, and the query is closed either way.
			l_oQry = new SQLQuery(oProject.Connection, "SELECT name FROM zone WHERE zone_type=? ORDER BY name", new __Array(new __Usual[]{cType}));
			if ( l_oQry.Success )
			{
				FillListView(l_oQry);
			}
			l_oQry.Close();
		}
		[ClipperCallingConvention(new string[] { "oControlEvent" })]
		public override __Usual ListBoxSelect(params __Usual[] a)
		{
			__Usual uResult;
			__Usual oControlEvent = __Usual._NIL;
			if ( a != null && a.Length > 0 )
			{
				oControlEvent = a[0];
			}
			// The list is refilled from the combo box's current text; the event argument is not
			// used, and NIL is returned.
			FillZones((String)oType.CurrentText);
			uResult = __Usual._NIL;
			return uResult;
		}
	}
}
