/*
 * Blocks deleting and editing individuals while the window's level item is locked, showing an
 * information box instead. Otherwise both actions fall through to IndividualWindow.
 */
using System.Runtime.CompilerServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;

public class AgreementIndividualWindow : IndividualWindow
{
	public AgreementIndividualWindow(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
		: base(oOwner, oProject, oListType)
	{
	}

	[ClipperCallingConvention(new string[0])]
	public override void Delete(params __Usual[] a)
	{
		__Usual levelItem = new __Usual(oLevelItem);
		// Locked is read by late-bound instance-variable access, so the level item only needs a
		// Locked member and does not need a particular type.
		if (Functions.IVarGet(__Usual.ToObject(levelItem), "Locked"))
		{
			Library.Functions.InformationBox(Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
		}
		else
		{
			base.Delete();
		}
	}

	public override DBRecord Properties(DBRecord oItem)
	{
		__Usual levelItem = new __Usual(oLevelItem);
		if (Functions.IVarGet(__Usual.ToObject(levelItem), "Locked"))
		{
			Library.Functions.InformationBox(Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
			// A null result means that no edit took place.
			return null;
		}
		return base.Properties(oItem);
	}
}
