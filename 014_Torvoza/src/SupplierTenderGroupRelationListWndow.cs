/*
 * Lists a supplier's tender-group relations and lets a user with tender rights of exactly 1 pick
 * the relation's contact person. Opening a row runs the same path as the properties command. That
 * path reads the selected relation, shows a one-field dialog whose combo box lists the supplier's
 * contacts, saves the relation and refreshes the list. ContactEntryBlock turns each contact into
 * the display-and-value pair the combo box needs. Delete reaches the base class only when the
 * tender rights are 1 or lower.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System.Runtime.InteropServices;
using VulcanRTFuncs;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public partial class SupplierTenderGroupRelationListWndow : DBRecordListWindow
{
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oOwner", "oProject" })]
	public SupplierTenderGroupRelationListWndow(params Vulcan.__Usual[] a) : base(a)
	{
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
	public override void Delete(params Vulcan.__Usual[] args)
	{
		// The conditional yields 1 only for rights above 1, so those users skip the delete: rights
		// 2 do nothing, rights 0 or 1 call the base delete.
		if ((this.Project.User.TenderRights <= 1 ? 0 : 1) != 0)
		{
		}
		else
		{
			base.Delete(new Vulcan.__Usual[0]);
		}
	}

	public override void DoOpen(DBRecord oDBRecord)
	{
		this.PropertiesMenuCommand();
	}

	public override void PropertiesMenuCommand(params Vulcan.__Usual[] a)
	{
		// Only the value 1 opens the editor; any other value returns without refreshing.
		if (this.Project.User.TenderRights == 1)
		{
			TenderGroupSupplierRelation item = (TenderGroupSupplierRelation)base.GetSelectedDBRecord(new Vulcan.__Usual[0]);
			// With no selected row nothing is saved, but the list is still refreshed below.
			if (Functions.Empty(Vulcan.__Usual.op_Implicit((object)item)))
			{
			}
			else
			{
				this.SetContactPerson(item);
				// Save runs whenever a row was selected, even if the dialog was cancelled and the
				// contact left unchanged.
				item.Save();
			}
			base.RefreshListView(new Vulcan.__Usual[0]);
		}
	}

	public virtual void SetContactPerson(TenderGroupSupplierRelation oTGSR)
	{
		DynamicGUIDialog dynamicGUIDialog;
		DynamicGUIDrawer dynamicGUIDrawer = new DynamicGUIDrawer();
		GUIElementComboBox contactComboBox;
		Vulcan.__Usual[] fieldArgs = new Vulcan.__Usual[2];
		fieldArgs[0] = (Vulcan.__Usual)Language.GetLang("LANG_CONTACT_PERSON");
		Vulcan.__Usual[] emptyEntry = new Vulcan.__Usual[1];
		// The first combo entry has a blank label and a null value, so choosing it clears the
		// contact (see the Empty test below).
		Vulcan.__Array noContact = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)"", Vulcan.__Usual.op_Implicit((object)null) });
		emptyEntry[0] = (Vulcan.__Usual)noContact;
		Vulcan.__Usual[] comboArgs = new Vulcan.__Usual[1];
		Vulcan.__Array contacts = Functions.AEvalA(oTGSR.Supplier.Contacts, new SupplierTenderGroupRelationListWndow.ContactEntryBlock());
		// The combo items are the blank entry followed by one {name, contact} pair per supplier
		// contact, in the order of Supplier.Contacts.
		comboArgs[0] = (Vulcan.__Usual)Library.Functions.ArrayMerge(new Vulcan.__Array(emptyEntry), contacts);
		contactComboBox = new GUIElementComboBox(comboArgs);
		fieldArgs[1] = Vulcan.__Usual.op_Implicit((object)contactComboBox);
		dynamicGUIDrawer.Add(fieldArgs);
		dynamicGUIDialog = new DynamicGUIDialog(new Vulcan.__Usual[] {
			Vulcan.__Usual.op_Implicit((object)this),
			(Vulcan.__Usual)1,
			(Vulcan.__Usual)((DBRecord)oTGSR.TenderGroup).Name,
			Vulcan.__Usual.op_Implicit((object)dynamicGUIDrawer),
			Vulcan.__Usual._NIL,
			Vulcan.__Usual._NIL,
			(Vulcan.__Usual)true,
			(Vulcan.__Usual)(Vulcan.__Array)null,
			(Vulcan.__Usual)(Vulcan.__Array)null });
		dynamicGUIDialog.Show(new Vulcan.__Usual[0]);
		// Only a result of 1 changes the contact; any other result leaves oTGSR.Contact as it was.
		if (((Vulcan.VO.DialogWindow)dynamicGUIDialog).Result == (Vulcan.__Usual)1)
		{
			// Values holds one element per drawer field, and this dialog has only the combo box,
			// so element 0 is the chosen contact.
			if (Functions.Empty(dynamicGUIDialog.Values.__GetElement(0)))
			{
				oTGSR.Contact = (SupplierContact)null;
			}
			else
			{
				oTGSR.Contact = (SupplierContact)Vulcan.__Usual.ToObject(dynamicGUIDialog.Values.__GetElement(0));
			}
		}
	}

	/// <summary>
	/// A one-argument codeblock that AEvalA applies to each contact, returning {name, contact} so
	/// the combo shows the name and returns the object.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	private sealed class ContactEntryBlock : Vulcan.Codeblock
	{
		public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual contact = Vulcan.Codeblock._BlockArg(args, 0);
			// The name is read late-bound through IVarGet, so each contact only needs a "name"
			// instance variable.
			Vulcan.__Usual contactName = Functions.IVarGet((object)Vulcan.__Usual.ToObject(contact), "name");
			Vulcan.__Usual[] entry = new Vulcan.__Usual[] { contactName, contact };
			return (Vulcan.__Usual)new Vulcan.__Array(entry);
		}

		internal ContactEntryBlock() : base(1)
		{
		}
	}
}
