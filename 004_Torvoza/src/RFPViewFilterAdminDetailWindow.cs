public partial class RFPViewFilterAdminDetailWindow : DynamicViewFilterAdminDetailWindow
{
	public override void Edit(params Vulcan.__Usual[] parms)
	{
		// The combobox Value is the raw type name, not its display text; with nothing selected
		// Edit returns without opening a dialog.
		string cOldType = VulcanRTFuncs.Functions.AsString(oViewsCB.Value);
		string cNewType = "";

		if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cOldType))
		{
			return;
		}

		// FieldGet(1) and FieldGet(2) below follow the order of this SELECT list: default_type,
		// then user_view.
		SQLQuery oSel = new SQLQuery(oProject.Connection,
			"SELECT default_type, user_view from " + cTypeTable + " where type=?",
			new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)cOldType }),
			(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)false }));

		// Exactly one row is required, so a failed query, an unknown type or a name stored more
		// than once ends the edit without any change.
		if (!oSel.Success || oSel.RowCount != 1)
		{
			oSel.Close();
			return;
		}

		// The dialog spec holds the owner, the value 1, the caption, and then three parallel
		// lists: labels, field types and initial values. Adding a field means extending every list
		// at the same position.
		Vulcan.__Usual[] aStd = new Vulcan.__Usual[6];
		aStd[0] = new Vulcan.__Usual(this);
		aStd[1] = (Vulcan.__Usual)1;
		aStd[2] = (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_VIEW_FILTER");
		aStd[3] = (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
			(Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"),
			(Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_DEFAULT"),
			(Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_USER_VIEW") });
		aStd[4] = (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
			(Vulcan.__Usual)"C", (Vulcan.__Usual)"l", (Vulcan.__Usual)"l" });
		aStd[5] = (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
			(Vulcan.__Usual)cOldType,
			(Vulcan.__Usual)Library.Functions.FromDBToLogic(oSel.FieldGet(1)),
			(Vulcan.__Usual)Library.Functions.FromDBToLogic(oSel.FieldGet(2)) });

		// The query is closed before the dialog opens, because its values are already copied into
		// aStd.
		oSel.Close();

		DynamicGUIDialog oDialog = new DynamicGUIDialog(aStd);
		oDialog.Show((Vulcan.__Usual)3);

		// Values come back in label order: name, default flag, user view flag. The name is
		// trimmed, so a name of only spaces counts as empty and is rejected with a message.
		if (oDialog.Result == (Vulcan.__Usual)1)
		{
			cNewType = VulcanRTFuncs.Functions.AllTrim((string)oDialog.Values.__GetElement(0));
			bool lDefault = (bool)oDialog.Values.__GetElement(1);
			bool lUserView = (bool)oDialog.Values.__GetElement(2);

			if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cNewType))
			{
				Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME_CAN_NOT_BE_EMPTY"), this);
			}
			else
			{
				// The old name in the WHERE clause lets the rename and the flag changes happen in
				// one statement. The flag list has one entry per parameter, with true at the two
				// logical values.
				oSel = new SQLQuery(oProject.Connection,
					"UPDATE " + cTypeTable + " SET type=?, default_type=?, user_view=? WHERE type=?",
					new Vulcan.__Array(new Vulcan.__Usual[] {
						(Vulcan.__Usual)cNewType, (Vulcan.__Usual)lDefault, (Vulcan.__Usual)lUserView, (Vulcan.__Usual)cOldType }),
					(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
						(Vulcan.__Usual)false, (Vulcan.__Usual)true, (Vulcan.__Usual)true, (Vulcan.__Usual)false }));
				oSel.Close();

				// Load refills the combobox and selects its first item, so the renamed type is
				// selected again afterwards, and only then is the view window switched to it.
				this.Load();

				oViewsCB.Value = (Vulcan.__Usual)cNewType;

				oViewWin.UserViewTypeChanged(cNewType);
			}
		}
	}

	public override bool Load(params Vulcan.__Usual[] parms)
	{
		string cName = "";
		string cData = "";
		bool lRetOk = true;
		// Each row is appended as a {display text, type name} pair; Edit and NewViewType use the
		// type name as the combobox Value.
		Vulcan.__Array aStd = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)"" });

		// Default types come first and are then ordered by name, which sets the order of the
		// combobox entries.
		SQLQuery oSel = new SQLQuery(oProject.Connection,
			"SELECT * FROM " + cTypeTable + " ORDER BY default_type DESC, type ASC",
			new Vulcan.__Array(new Vulcan.__Usual[0]),
			(Vulcan.__Usual)false);

		if (oSel.Success)
		{
			while (!oSel.EOF)
			{
				cData = Library.Functions.FromDBToString(oSel.FieldGetByName("type"));

				// Build display text
				cName = cData;

				// Example: type "Office" with default_type set and user_view unset is shown as
				// "Office [" plus the LANG_DEFAULT text plus "]", while its value stays "Office".
				if (Library.Functions.FromDBToLogic(oSel.FieldGetByName("default_type")))
				{
					cName += " [" + Torvoza.Galtenix.Language.Language.GetLang("LANG_DEFAULT") + "]";
				}

				if (Library.Functions.FromDBToLogic(oSel.FieldGetByName("user_view")))
				{
					cName += " [" + Torvoza.Galtenix.Language.Language.GetLang("LANG_USER_VIEW") + "]";
				}

				VulcanRTFuncs.Functions.AAdd(aStd, (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)cName, (Vulcan.__Usual)cData }));

				oSel.Skip(1);
			}
		}
		else
		{
			// On a failed query the combobox is still refilled, with no type rows, and false is
			// returned.
			Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: Unable to build userviews combobox");
			lRetOk = false;
		}

		oSel.Close();

		// Fill in the dropdown box with user view types
		oViewsCB.FillUsing((Vulcan.__Usual)aStd);

		// Select first element
		oViewsCB.CurrentItemNo = 1;
		return lRetOk;
	}

	public override void NewViewType(params Vulcan.__Usual[] parms)
	{
		string cName = "";

		// Same dialog spec as in Edit, but without the list of initial values.
		Vulcan.__Usual[] aStd = new Vulcan.__Usual[5];
		aStd[0] = new Vulcan.__Usual(this);
		aStd[1] = (Vulcan.__Usual)1;
		aStd[2] = (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW_USER_VIEW_TYPE");
		aStd[3] = (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
			(Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"),
			(Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_DEFAULT"),
			(Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_USER_VIEW") });
		aStd[4] = (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
			(Vulcan.__Usual)"C", (Vulcan.__Usual)"l", (Vulcan.__Usual)"l" });

		DynamicGUIDialog oDialog = new DynamicGUIDialog(aStd);
		oDialog.Show((Vulcan.__Usual)3);

		if (oDialog.Result == (Vulcan.__Usual)1)
		{
			cName = VulcanRTFuncs.Functions.AllTrim((string)oDialog.Values.__GetElement(0));
			bool lDefault = (bool)oDialog.Values.__GetElement(1);
			bool lUser = (bool)oDialog.Values.__GetElement(2);

			if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cName))
			{
				Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME_CAN_NOT_BE_EMPTY"), this);
			}
			else
			{
				// Uses the same parameter flag layout as the UPDATE in Edit, with true at the two
				// logical values.
				SQLQuery oSel = new SQLQuery(oProject.Connection,
					"INSERT INTO " + cTypeTable + " (type, default_type, user_view) VALUES (?,?,?)",
					new Vulcan.__Array(new Vulcan.__Usual[] {
						(Vulcan.__Usual)cName, (Vulcan.__Usual)lDefault, (Vulcan.__Usual)lUser }),
					(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
						(Vulcan.__Usual)false, (Vulcan.__Usual)true, (Vulcan.__Usual)true }));
				oSel.Close();

				// Load runs first because it selects the first item; the new type is selected
				// after it and then shown in the view window.
				this.Load();

				oViewsCB.Value = (Vulcan.__Usual)cName;

				// Display new view
				oViewWin.UserViewTypeChanged(cName);
			}
		}
	}
}
