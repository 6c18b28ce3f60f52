/*
 * Lists the sub components of one parent offered article and lets the user add and edit them. Load
 * has to come first: it sets oParentArticle and fills aItems from GetSubComponents. New parts take
 * the parent's Offer and ID. Both adding and opening go through NewOfferedArticleDialog and save
 * only when it returns 1.
 */
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Library;
using Vulcan.VO;
using IFWindow = Vulcan.VO.Window;

namespace Torvoza.Galtenix
{
	public class PartOfOfferedArticleListWindow : DBRecordListWindow { 

		protected OfferedArticle oParentArticle;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
		public PartOfOfferedArticleListWindow(params __Usual[] a) : base(a)
		{
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })] public override void AddMenuCommand( params __Usual[] a)
		{ 
			PartOfOfferedArticle oPOA;
			NewOfferedArticleDialog oD;
			__Usual oC;
			// Created with ID 0 and no article, and tied to the parent through the parent's ID.
			oPOA = new PartOfOfferedArticle(0, oProject, oParentArticle.Offer, (Article)null, oParentArticle.ID);
			oD = new NewOfferedArticleDialog(this, oProject, oPOA);
			oD.Show(3);
			oC = oD.Result;
			if ( oC == 1 )
			{
				// Saved before it joins the list, so the list holds the stored record.
				oPOA.Save();
				base.Add(oPOA);
			}
		}

		public override void DoOpen( DBRecord oItem)
		{ 
			PartOfOfferedArticle oPOA;
			NewOfferedArticleDialog oD;
			__Usual oC;
			oPOA = (PartOfOfferedArticle)oItem;
			oD = new NewOfferedArticleDialog(this, oProject, oPOA);
			oD.Show(3);
			oC = oD.Result;
			if ( oC == 1 )
			{
				oPOA.Save();
				// The existing list row is updated in place rather than added again.
				_UpdateItem(oPOA, new __Symbol("UPDATE"));
			}
		}

		public virtual bool Load( OfferedArticle oItem)
		{ 
			bool result = default;
			oParentArticle = oItem;
			aItems = oParentArticle.GetSubComponents();
			RefreshListView();
			result = true;
			return result;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })] public override void PropertiesMenuCommand( params __Usual[] a)
		{ 
			// Properties opens the selected record exactly as DoOpen does.
			DoOpen(GetSelectedDBRecord());
		}
	}
}
