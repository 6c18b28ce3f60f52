/*
 * Fills in the generic link dialog base class for linking model objects to database articles. It
 * supplies registry keys that all share one prefix, builders, default list columns, SQL filter
 * fragments and a sync manager. Nearly every member is an override that the base class reads.
 * CreateNewDbItem is the only one with its own flow: it creates an article from a dialog, links
 * the external items to it, and names it if needed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using static Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
    public class LinkObjectsViewModel : LinkViewModelBase<ACObjectItem, Article, ArticleLevel>
    {
        private ArticleLevelBuilder articleLevelBuilder;
        private AttributeConfigurationBuilder configBuilder;
        
        public LinkObjectsViewModel(IEnumerable<ACObjectItem> externalItem, bool isExternalItemNew, IExternalAttributeManager attribManager, IModelMethodsProvider<ACObjectItem> modelAgent)
            : base(externalItem, isExternalItemNew, attribManager, modelAgent) { }
        
        public override string DialogTitle => "";
        public override bool IsWriteToGaltenixExpected => false;
        /// <summary>
        /// Write access is granted only when EquipmentRights is exactly 1. Any other value denies
        /// it.
        /// </summary>
        public override bool UserHasGaltenixWriteAccess => CSProject.CurrentInstance.CurrentUser.EquipmentRights == 1;

        protected override IKey RegKeyDbItemsFilterAttribute => Key.GaltenixArticleFilterField.WithPrefix("archicad-addon-");
        protected override IKey RegKeyDbItemsFilterValue => Key.GaltenixArticleFilter.WithPrefix("archicad-addon-");
        protected override IKey RegKeySelectedLevel => Key.GaltenixLinkArticleLastLevel.WithPrefix("archicad-addon-");

        protected override IKey RegKeyUpdateDbItemFlag => Key.UpdateArticleWhenLink.WithPrefix("archicad-addon-");

        protected override string RegKeyGridListSaver => "LinkArticleWindow";
        protected override DbItemBuilder<Article> DbItemBuilder => CSProject.CurrentInstance.ArticleBuilder;
        /// <summary>
        /// Both builders are created on first read and cached in their fields. DbItemBuilder is not
        /// cached and is read from the current project every time.
        /// </summary>
        protected override DbItemBuilder<ArticleLevel> DbLevelItemBuilder => articleLevelBuilder ?? (articleLevelBuilder = new ArticleLevelBuilder());
        protected override AttributeConfigurationBuilder ConfigurationBuilder => configBuilder ?? (configBuilder = new ObjectAttributeConfigurationBuilder(CSProject.CurrentInstance));
        /// <summary>
        /// The enum value is boxed and cast to IConvertible, which every enum implements.
        /// </summary>
        protected override System.IConvertible OptionGetAllExternalItems => (System.IConvertible)GetObjectsOption.AllInProject;
        protected override string DbItemName => "Item";
        protected override string ExternalToolName => "ArchiCAD";
        protected override string ConfigEditorTitle => "Item <-> Object configuration";
        protected override string DbColumnNameAttributeId => "article_id";
        protected override bool IsOneToManyLinkAllowed => true;
        protected override string DbLevelNameKey => "full_article_level_no_and_name";
        
        protected override Dictionary<string, int?> DefaultItemListColumns
        {
            get
            {
                // A new dictionary is built on each read, so changes a caller makes to it do not
                // carry over to later reads.
                return new Dictionary<string, int?>
                {
                    { "name", 80 }, 
                    { "article_func_no", 120 },
                };
            }
        }

        protected override DbFilter ToBeModeledItemsFilter => new DbFilter("article.to_be_drawn = TRUE");
        
        protected override string GetDbItemFilterByLevelQuery(string paramName)
        {
            // paramName fills both {0} slots. For example, ":lvl" gives articles whose level_id
            // equals :lvl, plus the ids returned by get_article_below_level(:lvl).
            return "article.level_id = {0} OR article.article_id IN (SELECT id FROM get_article_below_level({0}) aid(id int4))".FormatWith(paramName);
        }

        protected override ACSyncManager<ACObjectItem, Article> GetNewSyncManager(AttributeConfiguration currentConfig)
        {
            return new ACSyncManager<ACObjectItem, Article>(currentConfig);
        }

        /// <summary>
        /// Returns without creating anything if the dialog is cancelled. Otherwise the article is
        /// saved before LinkExternalItem runs, so it already exists when it is linked. A null
        /// SelectedLevel throws at the cast.
        /// </summary>
        protected override void CreateNewDbItem()
        {
            var equipmentViewModel = new NewArticleViewModel { TreeVisibility = Visibility.Collapsed };
            new NewArticleView { SizeToContent = SizeToContent.WidthAndHeight }.ShowDialog(equipmentViewModel, false);

            if (!equipmentViewModel.DialogResult)
                return;

            var rebar = CSProject.CurrentInstance.ArticleBuilder.CreateNewItem();
            rebar.Level = (ArticleLevel)SelectedLevel.DataObject;
            rebar.Responsibility = equipmentViewModel.SelectedResponsibility;
            rebar.Save();
            SelectedDbItem = rebar;

            LinkExternalItem(true);

            // The name is checked only after linking, so a name set during linking is kept. If it
            // is still empty, the first external item's label is used and the article is saved a
            // second time. An empty ExternalItems list makes First throw here.
            if (string.IsNullOrEmpty(rebar.Name))
            {
                rebar.Name = ExternalItems.First().Label;
                rebar.Save();
            }
        }

    }
}
