/*
 * Fills a contact chooser for an offer with its supplier's contacts and, on save, writes the
 * chosen one back as the offer's tender contact. Load builds name/ID pairs headed by an empty
 * choice. It fills a combo box with them and selects the tender contact's ID, or it shows the
 * tender contact's name in a single-line edit. Save looks the chosen ID up in the supplier's
 * contacts through ContactIdBlock and then runs the base save.
 */
using System.Linq;
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

public partial class OfferDetailWindow : DBItemDetailWindow
{
	// Fields
	protected GUIElementComboBox oContactList;


	// Methods
	public override bool Load(DBRecord oItem, bool lForceReload)
	{
		bool retVal = base.Load(oItem, lForceReload);
		if (!Functions.Empty(oItem))
		{
			Offer oOffer = (Offer)oItem;
			__Array aContacts = oOffer.Supplier.Contacts;
			uint nContacts = Functions.ALen(aContacts);
			__Array arr = new __Array(new __Usual[0]);
			// The first entry lets the user pick no contact; its NIL value is what Save treats as
			// empty.
			Functions.AAdd(arr, new __Array(new __Usual[] { "", __Usual._NIL }));
			SupplierContact oTender = oOffer.TenderContact;
			uint i;
			checked
			{
				for (i = 1U; i <= nContacts; i++)
				{
					SupplierContact oContact = (SupplierContact)__Usual.ToObject(aContacts.__GetElement((int)i - 1));
					// A contact with the tender contact's ID is replaced by the tender object
					// itself, so its names are shown. Example: contacts with IDs 5 and 7 and a
					// tender ID of 7 give ("", NIL), (name, 5), (name, 7), and the combo then
					// selects 7.
					if (!Functions.Empty(oTender) && oContact.ID == oTender.ID)
					{
						oContact = oTender;
					}
					Functions.AAdd(arr, new __Array(new __Usual[]
					{
						string.Concat(oContact.FirstName, " ", oContact.LastName),
						oContact.ID
					}));
				}
			}

			if (Functions.IsInstanceOfUsual(oContactList.Control, "COMBOBOX"))
			{
				Vulcan.VO.ComboBox oCombo = ((Vulcan.VO.ComboBox)oContactList.Control);
				oCombo.FillUsing(arr);
				if (!Functions.Empty(oTender))
				{
					oCombo.Value = oTender.ID;
				}
			}
			else
			{
				Vulcan.VO.SingleLineEdit oSLE = ((Vulcan.VO.SingleLineEdit)oContactList.Control);
				if (!(oTender == null))
				{
					__Usual xVal = (oTender.FirstName + " " + oTender.LastName);
					oSLE.Value = xVal;
				}
				else
				{
					oSLE.Value = __Usual._NIL;
				}
			}

			// we need this cause the set of GUIO.Value in the if -statement marks this window as changed
			//      and then upper window will load itself again, and that is wrong
			lHasChanged = false;
		}

		return retVal;
	}
	[ClipperCallingConvention(new string[] { })]
	public override bool Save(params __Usual[] _args)
	{
		bool retVal;
		Offer offer = (Offer)oItem;
		if (!(Functions.Empty(offer) || !lHasChanged))
		{
			Vulcan.VO.ComboBox oCombo = ((Vulcan.VO.ComboBox)(oContactList.Control));
			if (!Functions.Empty(oCombo.Value))
			{
				// AScan returns the 1-based position of the first contact whose Id equals the
				// combo value, hence the minus one when reading the element.
				int num = checked((int)Functions.AScan(offer.Supplier.Contacts, new ContactIdBlock(oCombo)));
				offer.TenderContact = (SupplierContact)__Usual.ToObject(offer.Supplier.Contacts.__GetElement(checked(num - 1)));
			}
			else
			{
				offer.TenderContact = null;
			}
		}
		retVal = base.Save();
		return retVal;
	}

	private sealed class ContactIdBlock : Codeblock
	{
		private readonly Vulcan.VO.ComboBox oCombo;

		internal ContactIdBlock(Vulcan.VO.ComboBox oCombo) : base(1)
		{
			this.oCombo = oCombo;
		}

		public override __Usual Eval(params __Usual[] _args)
		{
			__Usual x = Codeblock._BlockArg(_args, 0);
			return (__Usual)(Functions.IVarGet(__Usual.ToObject(x), "Id") == oCombo.Value);
		}
	}
}
