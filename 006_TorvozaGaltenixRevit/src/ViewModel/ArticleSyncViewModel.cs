/*
 * Drives a WPF window that pairs Revit element types (family symbols) with galteNix articles and
 * copies attribute data between them. Init runs a sync match over the articles flagged to_be_drawn
 * and the element types of the chosen categories, then splits the result into three observable
 * lists: linked pairs, unlinked symbols and unlinked articles. The link, unlink, create, sync and
 * auto-link commands each open a Revit transaction, call the sync manager and commit. Link and
 * unlink then move entries between the lists by hand, while create, auto-link and the dialog
 * choices rebuild all lists through Init. The selected attribute configuration, the category list
 * and the syncronizer built from them are shared state, so Init must run again whenever the
 * configuration or the categories change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Torvoza.MVVM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Wpf;
using Torvoza.Wpf.Controls;
using Torvoza.Galtenix.Revit.Views;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	/// <summary>
	/// Implements IDisposable only to drop references and empty lists; Dispose releases no Revit
	/// objects.
	/// </summary>
	public class ArticleSyncViewModel : ViewModelBase, IDisposable
	{
		private readonly IRevitCommandData data;
		/// <summary>
		/// Categories that have already received the type shared parameter during this view model's
		/// life, so the private LinkArticle creates it only once per category. SyncAll keeps its
		/// own per-run list instead.
		/// </summary>
		private readonly IList<Category> categoriesParameterCreated;
		private readonly RevitExternalArticleAttributeManager externalManager;
		private readonly AttributeDefinitionGridListColumnBuilder articleListbuilder;
		private readonly AttributeDefinitionGridListColumnBuilder linkedArticleListBuilder;

		private IList<Category> categories;

		private RevitSyncManager<RevitElementType, Article> syncronizer;
		private SyncMatchResultBase<RevitElementType, Article> syncResult;
		/// <summary>
		/// These three lists are replaced, not cleared, on each Init call, so bindings learn of the
		/// new instances only through the OnPropertyChanged calls at the end of Init.
		/// </summary>
		private ObservableCollection<Article> articles;
		private ObservableCollection<FamilySymbolViewModel> symbols;
		private ObservableCollection<LinkedItemBase<RevitElementType, Article>> linkedArticles;
		private FamilySymbolViewModel selectedFamilySymbol;
		private Article selectedArticle;
		private LinkedItemBase<RevitElementType, Article> selectedLinkedArticle;
		private string articleFilter;
		private string familySymbolsFilter;
		private AttributeConfiguration selectedAttributeConfiguration;
		/// <summary>
		/// True while AutoLink is linking; CloseAutoLink cannot execute until it is reset.
		/// </summary>
		private bool linkRunning;
		private FamilyImageExporterOptions exporterOptions;

		public ObservableCollection<Article> Articles
		{
			get { return this.articles; }
		}

		public ObservableCollection<FamilySymbolViewModel> FamilySymbols
		{
			get { return this.symbols; }
		}

		public ObservableCollection<LinkedItemBase<RevitElementType, Article>> LinkedArticles
		{
			get { return this.linkedArticles; }
		}

		public ArticleSyncConfigurationViewModel ConfigurationViewModel { get; set; }

		public bool ShowProgress { get; set; }

		/// <summary>
		/// Inverse of ShowProgress for bindings; it only refreshes when SetShowProgress raises both
		/// names.
		/// </summary>
		public bool HideProgress { get { return !this.ShowProgress; } }

		public int ProgressValue { get; set; }

		public int ProgressMaxValue { get; set; }

		public string AutoSyncLog { get; set; }

		public DelegateCommand CreateLinkedArticle { get; set; }

		public DelegateCommand SyncSelectedCommand { get; set; }

		public DelegateCommand SyncAllCommand { get; set; }

		public DelegateCommand UnLinkCommand { get; set; }

		public DelegateCommand CloseCommand { get; set; }

		public DelegateCommand AutoLinkCommand { get; set; }

		public DelegateCommand LoadedCommand { get; set; }

		public DelegateCommand CategoriesCommand { get; set; }

		public DelegateCommand SelectAttributeConfigurationCommand { get; set; }

		public DelegateCommand CloseAutoLink { get; set; }

		public DelegateCommand CreateArticleInGaltenixCommand { get; set; }

		public DelegateCommand PopulateListsCommand { get; set; }

		public string ArticleFilter
		{
			get
			{
				return this.articleFilter;
			}
			set
			{
				// Each set replaces the filter on the default view of the current articles
				// collection. Name matching ignores case under the current culture, while Number
				// uses plain string.Contains and is case-sensitive. For example, the filter "ch"
				// matches the name "Chair" but not the number "CH-01".
				this.articleFilter = value;
				var l = CollectionViewSource.GetDefaultView(this.articles);
				l.Filter = o =>
				{
					Article a = o as Article;
					return a.Name.Contains(articleFilter, System.StringComparison.CurrentCultureIgnoreCase)
						|| a.Number.Contains(this.articleFilter);
				};
			}
		}

		public string FamilySymbolsFilter
		{
			get
			{
				return this.familySymbolsFilter;
			}
			set
			{
				// Keeps a symbol when the text occurs, ignoring case, in its type name, family
				// name or category name.
				this.familySymbolsFilter = value;
				var l = CollectionViewSource.GetDefaultView(this.symbols);
				l.Filter = o =>
				{
					FamilySymbolViewModel a = o as FamilySymbolViewModel;
					return a.Name.Contains(familySymbolsFilter, System.StringComparison.CurrentCultureIgnoreCase)
						|| a.FamilyName.Contains(familySymbolsFilter, System.StringComparison.CurrentCultureIgnoreCase)
						|| a.CategoryName.Contains(familySymbolsFilter, System.StringComparison.CurrentCultureIgnoreCase);
				};
			}
		}

		public FamilySymbolViewModel SelectedFamilySymbol
		{
			get
			{
				return this.selectedFamilySymbol;
			}
			set
			{
				this.selectedFamilySymbol = value;
				OnPropertyChanged("SelectedFamilySymbol");
				// Linking needs both a symbol and an article to be selected, so
				// CanLinkArticleExecute is re-queried here and in the SelectedArticle setter.
				this.CreateLinkedArticle.RaiseCanExecuteChanged();
			}
		}

		public Article SelectedArticle
		{
			get
			{
				return this.selectedArticle;
			}
			set
			{
				this.selectedArticle = value;
				this.CreateLinkedArticle.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// Id of an article to reselect in Loaded; zero means none.
		/// </summary>
		public int SelectedArticleId { get; set; }

		public LinkedItemBase<RevitElementType, Article> SelectedLinkedArticle
		{
			get
			{
				return this.selectedLinkedArticle;
			}
			set
			{
				// Unlink and sync-selected are enabled only while a linked row is selected.
				this.selectedLinkedArticle = value;
				this.UnLinkCommand.RaiseCanExecuteChanged();
				this.SyncSelectedCommand.RaiseCanExecuteChanged();
			}
		}

		public AttributeConfiguration SelectedAttributeConfiguration
		{
			get
			{
				return this.selectedAttributeConfiguration;
			}

			set
			{
				// A non-null configuration rebuilds every list through Init, because the
				// syncronizer and the sync match depend on it. Null is stored without a rebuild.
				this.selectedAttributeConfiguration = value;
				if (value != null)
				{
					this.Init();
				}
			}
		}

		public GridListViewColumnDefinitionCollection ArticleColumns { get; private set; }

		public GridListViewColumnDefinitionCollection LinkedArticleColumns { get; private set; }

		public IGridListViewSaver ArticleListSaver { get; private set; }

		public IGridListViewSaver LinkedArticleListSaver { get; private set; }

		private FamilyImageExporterOptions ExporterOptions
		{
			// Created on first use and then kept, so the same options object is handed to every
			// configuration dialog and image export.
			get { return this.exporterOptions ?? (this.exporterOptions = new FamilyImageExporterOptions()); }
		}

		public ArticleSyncViewModel(IRevitCommandData data, AttributeConfiguration articleAttributeConfiguration)
		{
			this.data = data;
			this.CreateLinkedArticle = new DelegateCommand(this.LinkArticle, this.CanLinkArticleExecute);
			this.CloseCommand = new DelegateCommand(o =>
			{
				this.Close();
			});
			this.UnLinkCommand = new DelegateCommand(this.UnLinkArticle, this.CanUnLinkArticle);
			this.SyncAllCommand = new DelegateCommand(this.SyncAll, this.CanSyncAll);
			this.SyncSelectedCommand = new DelegateCommand(this.SyncSelected, this.CanSyncSelected);
			this.AutoLinkCommand = new DelegateCommand(this.AutoLink);
			this.LoadedCommand = new DelegateCommand(this.Loaded);
			this.CategoriesCommand = new DelegateCommand(this.OpenCategoryDialog);
			this.SelectAttributeConfigurationCommand = new DelegateCommand(this.SelectAttributeConfiguration);
			// Creating galteNix items is only offered to users whose equipment rights equal 1.
			this.CreateArticleInGaltenixCommand = new DelegateCommand(this.CreateArticleInGaltenix, p => CSProject.CurrentInstance.CurrentUser.EquipmentRights == 1);
			this.PopulateListsCommand = new DelegateCommand(o => this.Init());
			this.CloseAutoLink = new DelegateCommand(a =>
			{
				this.SetShowProgress(false);
				this.SyncAllCommand.RaiseCanExecuteChanged();
			},
			p => !this.linkRunning);
			// Categories start from the defaults read from the document and are handed to the
			// external attribute manager, which Init and AutoLink query.
			this.categories = RevitExternalArticleAttributeManager.GetDefaultCategories(this.data);
			this.categoriesParameterCreated = new List<Category>();
			this.externalManager = new RevitExternalArticleAttributeManager(this.data, this.categories);
			// The field, not the property, is assigned here so that no Init runs before the column
			// builders and saved layouts below exist.
			this.selectedAttributeConfiguration = articleAttributeConfiguration;

			this.articleListbuilder = new AttributeDefinitionGridListColumnBuilder(CSProject.CurrentInstance.ArticleBuilder);
			this.articleListbuilder.SetDefaultColumn("article_func_no", 80);
			this.articleListbuilder.SetDefaultColumn("name", 120);
			this.ArticleColumns = this.articleListbuilder.GetColumnDefinitions();
			// The saved column layout is restored from the registry, under a separate key for each
			// grid.
			this.ArticleListSaver = new GridListViewRegistrySaver("LinkFFEArticleWindow", CSProject.CurrentInstance);
			this.ArticleListSaver.Load(this.ArticleColumns);

			this.linkedArticleListBuilder = AttributeDefinitionGridListColumnBuilder.Create(CSProject.CurrentInstance.ArticleBuilder);
			this.linkedArticleListBuilder.AddAvailableColumns(CSProject.CurrentInstance.ArticleBuilder.GetAttributeDefinitions("Identity"), "GaltenixItem", "galteNix Item");
			this.linkedArticleListBuilder.AddAvailableColumns(CSProject.CurrentInstance.ArticleBuilder.GetAttributeDefinitions("Identity data"), "GaltenixItem", "galteNix Item");
			this.linkedArticleListBuilder.AddAvailableColumns(CSProject.CurrentInstance.ArticleBuilder.GetAttributeDefinitions("Groups"), "GaltenixItem", "galteNix Item");
			this.linkedArticleListBuilder.SetDefaultColumn("article_func_no", 80);
			this.linkedArticleListBuilder.SetDefaultColumn("name", 120);
			this.LinkedArticleColumns = this.linkedArticleListBuilder.GetColumnDefinitions();

			// These extra columns bind through ExternalElement to show the Revit side of each
			// pair, grouped under Family.
			this.LinkedArticleColumns.Add(new GridListColumnDefinition("ExternalElement.CategoryName", "Category") { CurrentWidth = 120, GroupName = "Family" });
			this.LinkedArticleColumns.Add(new GridListColumnDefinition("ExternalElement.FamilyName", "Family") { CurrentWidth = 120, GroupName = "Family" });
			this.LinkedArticleColumns.Add(new GridListColumnDefinition("ExternalElement.Name", "Name") { CurrentWidth = 120, GroupName = "Family" });

			this.LinkedArticleListSaver = new GridListViewRegistrySaver("LinkFFEArticleWindowLinkedArticle", CSProject.CurrentInstance);
			this.LinkedArticleListSaver.Load(this.LinkedArticleColumns);

			// Init runs last because GetArticles reads the article builder's current columns and
			// the configuration set above.
			this.Init();

			this.ShowProgress = false;

			this.ConfigurationViewModel = new ArticleSyncConfigurationViewModel();
		}

		private void Init()
		{
			// Articles are fetched first, and ReBuild is called on the configuration with the
			// external manager. A new syncronizer then matches the articles against the element
			// types of the current categories, each wrapped as a RevitElementType.
			var articles = this.GetArticles();
			this.selectedAttributeConfiguration.ReBuild(this.externalManager);
			this.syncronizer = new RevitElementTypeSyncManager(this.selectedAttributeConfiguration);
			this.syncResult = this.syncronizer.SyncMatch(articles, RevitUtils.GetElementTypes(this.data.Document, this.categories)
				.Select(element => new RevitElementType(element)), false);
			// The match result is split into linked pairs, element types found only in Revit, and
			// items found only in galteNix, filtered to Article.
			this.linkedArticles = new ObservableCollection<LinkedItemBase<RevitElementType, Article>>(this.syncResult.Linked);
			this.symbols = new ObservableCollection<FamilySymbolViewModel>(syncResult.AllOnlyExternalApplication.Select(o => new FamilySymbolViewModel(o.RevitElement)));
			this.articles = new ObservableCollection<Article>(syncResult.AllOnlyGaltenix.OfType<Article>());
			// Each Init creates new collections, so these group and sort descriptions land on
			// fresh default views and are never added twice. Symbols are grouped by category and
			// sorted by category, family and type name; articles are grouped by MainLevelName and
			// sorted by Number.
			var symbolsView = CollectionViewSource.GetDefaultView(this.symbols);
			symbolsView.GroupDescriptions.Add(new PropertyGroupDescription("CategoryName"));
			symbolsView.SortDescriptions.Add(new SortDescription("CategoryName", System.ComponentModel.ListSortDirection.Ascending));
			symbolsView.SortDescriptions.Add(new SortDescription("FamilyName", System.ComponentModel.ListSortDirection.Ascending));
			symbolsView.SortDescriptions.Add(new SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
			var articlesView = CollectionViewSource.GetDefaultView(this.articles);
			articlesView.GroupDescriptions.Add(new PropertyGroupDescription("MainLevelName"));
			articlesView.SortDescriptions.Add(new SortDescription("Number", System.ComponentModel.ListSortDirection.Ascending));

			var linkedView = CollectionViewSource.GetDefaultView(this.linkedArticles);
			linkedView.SortDescriptions.Add(new SortDescription("GaltenixItem.Number", System.ComponentModel.ListSortDirection.Ascending));

			this.OnPropertyChanged("Articles");
			this.OnPropertyChanged("FamilySymbols");
			this.OnPropertyChanged("LinkedArticles");
		}

		#region LinkArticle
		/// <summary>
		/// Runs one manual link inside a transaction. The lists change only when the key data was
		/// written: the symbol and the article leave the unlinked lists and a new Linked row is
		/// added. The transaction is committed either way. Relies on CanLinkArticleExecute to
		/// ensure that both selections exist.
		/// </summary>
		public void LinkArticle(object param)
		{
			var trans = RevitUtils.InitializeTransaction(this.data.Document);
			trans.Start("Link Family Symbol {0} with galteNix".FormatWith(this.SelectedFamilySymbol.Name));
			if (this.LinkArticle(this.SelectedFamilySymbol.Symbol, this.SelectedArticle))
			{
				this.LinkedArticles.Add(new LinkedItemBase<RevitElementType, Article>
				{
					GaltenixItem = this.SelectedArticle,
					ExternalElement = new RevitElementType(this.SelectedFamilySymbol.Symbol),
					State = LinkedItemStates.Linked
				});
				this.FamilySymbols.Remove(this.SelectedFamilySymbol);
				this.Articles.Remove(this.SelectedArticle);
			}
			RevitUtils.CommitWithChecks(trans, this.data.Document);
			this.SyncAllCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Ensures the category has the type shared parameter, then writes the link key onto the
		/// element type. Only if that succeeds is the item data copied with SyncItemData, passing
		/// the article's IsEditable flag. Returns whether the link was made; the caller owns the
		/// open transaction.
		/// </summary>
		private bool LinkArticle(ElementType symbol, Article article)
		{
			if (!this.categoriesParameterCreated.Contains(symbol.Category))
			{
				RevitUtils.CreateTypeSharedParameter(this.SelectedAttributeConfiguration, symbol.Category, this.externalManager, this.data.Document);
				this.categoriesParameterCreated.Add(symbol.Category);
			}

			var symbolRevitElementType = new RevitElementType(symbol);
			if (this.syncronizer.WriteKeyData(article, symbolRevitElementType, this.syncResult))
			{
				this.syncronizer.SyncItemData(article, symbolRevitElementType, article.IsEditable, false, false);
				return true;
			}

			return false;
		}

		public bool CanLinkArticleExecute(object param)
		{
			if (this.SelectedArticle != null && this.SelectedFamilySymbol != null)
				return true;
			return false;
		}
		#endregion

		#region UnLinkArticle
		/// <summary>
		/// Unlinks with a sync manager built fresh from the selected configuration and commits. It
		/// then returns the article and a new symbol view model to the unlinked lists and drops the
		/// linked row.
		/// </summary>
		public void UnLinkArticle(object param)
		{
			var trans = RevitUtils.InitializeTransaction(this.data.Document);
			trans.Start("Unlink Family Symbol {0} from galteNix".FormatWith(this.SelectedLinkedArticle.ExternalElement.Name));
			var syncManager = new RevitElementTypeSyncManager(this.SelectedAttributeConfiguration);
			syncManager.Unlink(this.SelectedLinkedArticle.GaltenixItem, this.selectedLinkedArticle.ExternalElement, this.SelectedLinkedArticle.GaltenixItem.IsEditable);
			RevitUtils.CommitWithChecks(trans, this.data.Document);
			this.articles.Add(this.SelectedLinkedArticle.GaltenixItem);
			this.symbols.Add(new FamilySymbolViewModel(this.SelectedLinkedArticle.ExternalElement.RevitElement));
			this.linkedArticles.Remove(this.SelectedLinkedArticle);
			this.SyncAllCommand.RaiseCanExecuteChanged();
		}

		public bool CanUnLinkArticle(object param)
		{
			if (this.SelectedLinkedArticle != null)
				return true;
			return false;
		}
		#endregion

		#region CreateArticleInGaltenix

		/// <summary>
		/// Creates one new galteNix item for each checked family type. The steps run in this order:
		/// require at least one checked type, ask for a level and a responsibility, refuse a
		/// read-only document, then do all the work in one transaction.
		/// </summary>
		public void CreateArticleInGaltenix(object param)
		{
			if (this.FamilySymbols.Count(vm => vm.IsSelected) == 0)
			{
				DialogServiceBase.CommonDialogService.ShowMessageBox(this, "You must select one or more Family Types", "Create Item in galteNix", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return;
			}

			var vm = new NewArticleViewModel();
			DialogServiceBase.CommonDialogService.ShowDialog<NewArticleView>(this, vm);
			if (!vm.DialogResult)
			{
				return;
			}

			if (this.data.Document.IsReadOnly)
			{
				MessageBox.Show("The document is currently in a read-only mode. The operation can't be completed", "Error");
				return;
			}

			using (var trans = RevitUtils.InitializeTransaction(this.data.Document))
			{
				trans.Start("Add Item to galteNix");
				foreach (var symbol in this.FamilySymbols.Where(s => s.IsSelected).Select(o => o.Symbol))
				{
					var symbolRevitElementType = new RevitElementType(symbol);

					// An empty responsibility from the dialog is stored as null.
					var responsibility = vm.SelectedResponsibility;
					if (responsibility.Equals(string.Empty))
						responsibility = null;

					var item = CSProject.CurrentInstance.ArticleBuilder.CreateNewItem();
					item.Level = vm.SelectedLevel;
					item.Responsibility = responsibility;
					// The item is saved before the key is written, so it already exists in
					// galteNix when the link is made.
					item.Save();

					// Unlike the private LinkArticle, this creates the shared parameter for every
					// symbol, not once per category.
					RevitUtils.CreateTypeSharedParameter(this.SelectedAttributeConfiguration, symbol.Category, this.externalManager, this.data.Document);
					// This overload of WriteKeyData gets no match result. On failure the whole
					// transaction is rolled back and the remaining symbols are skipped.
					if (!this.syncronizer.WriteKeyData(item, symbolRevitElementType))
					{
						trans.RollBack();
						return;
					}
					this.syncronizer.SyncItemData(item, symbolRevitElementType, item.IsEditable, false, false);

					// If syncing left the item without a name, it takes the value that the
					// family-and-type-name definition reads from the symbol, and it is saved
					// again.
					if (string.IsNullOrEmpty(item.Name))
					{
						var definition = new FamilySymbolAndTypeNameAttributeDefinition2(this.data.Document);
						item.Name = definition.GetValueFrom(symbol) as string;
						item.Save();
					}
				}
				RevitUtils.CommitWithChecks(trans, this.data.Document);
			}
			// Rebuilds all lists so that the newly linked types leave the unlinked symbols list.
			this.Init();
		}

		#endregion

		#region SyncAll
		/// <summary>
		/// Builds the sync work as an action and passes it, with all linked rows, to the
		/// configuration view model as its OK action; nothing runs here directly.
		/// </summary>
		public void SyncAll(object param)
		{
			Action action = () =>
			{
				var syncedCategories = new List<Category>();

				using (var trans = RevitUtils.InitializeTransaction(this.data.Document))
				{
					trans.Start("Sync all Family Symbols with galteNix");
					// The maximum is set before SetShowProgress so that its notification carries
					// the new count; SetShowProgress also resets ProgressValue to 0.
					this.ProgressMaxValue = this.linkedArticles.Count;
					this.SetShowProgress(true);
					foreach (var item in this.linkedArticles)
					{
						this.ProgressValue++;
						this.OnPropertyChanged("ProgressValue");
						// DoEvents lets the window repaint between items.
						WpfUtil.DoEvents();
						// Shared parameters are created once per category within this run, tracked
						// in a local list.
						if (!syncedCategories.Contains(item.ExternalElement.RevitElement.Category))
						{
							RevitUtils.CreateTypeSharedParameter(this.SelectedAttributeConfiguration, item.ExternalElement.RevitElement.Category, this.externalManager, this.data.Document);
							syncedCategories.Add(item.ExternalElement.RevitElement.Category);
						}
						this.Sync(item);
					}
					RevitUtils.CommitWithChecks(trans, this.data.Document);

					// Images are exported after the commit, still inside the using block, and only
					// when ShouldSyncImages allows it.
					if (this.ShouldSyncImages())
					{
						new FamilyImageExporter().Export(this.linkedArticles, this.ExporterOptions, this.data.Document);
					}
				}
				this.SetShowProgress(false);
			};

			this.ShowConfiguration(action, this.linkedArticles);
		}

		public bool CanSyncAll(object param)
		{
			return this.linkedArticles.Count > 0;
		}
		#endregion

		#region SyncSelected
		/// <summary>
		/// Same pattern as SyncAll for the selected linked row: the shared parameter for its
		/// category is created, the row is synced and committed, then images are exported if
		/// allowed. Runs only through the configuration dialog's OK action.
		/// </summary>
		public void SyncSelected(object param)
		{
			Action action = () =>
			{
				var trans = RevitUtils.InitializeTransaction(this.data.Document);
				trans.Start("Sync Family Symbol {0} with galteNix".FormatWith(this.SelectedLinkedArticle.ExternalElement.Name));

				RevitUtils.CreateTypeSharedParameter(this.SelectedAttributeConfiguration, this.selectedLinkedArticle.ExternalElement.RevitElement.Category, this.externalManager, this.data.Document);
				this.Sync(this.SelectedLinkedArticle);
				RevitUtils.CommitWithChecks(trans, this.data.Document);

				if (this.ShouldSyncImages())
				{
					new FamilyImageExporter().Export(new LinkedItemBase<RevitElementType, Article>[] { this.SelectedLinkedArticle }, this.ExporterOptions, this.data.Document);
				}
			};

			this.ShowConfiguration(action, new List<LinkedItemBase<RevitElementType, Article>> { this.SelectedLinkedArticle });
		}

		/// <summary>
		/// Image sync needs AddImage, equipment rights equal to 1, and at least one of the four
		/// view options.
		/// </summary>
		private bool ShouldSyncImages()
		{
			if (!this.ExporterOptions.AddImage)
				return false;
			if (CSProject.CurrentInstance.User.EquipmentRights != 1)
				return false;

			return this.ExporterOptions.GenerateNew3DView
				|| this.ExporterOptions.UploadExisting2DViews
				|| this.ExporterOptions.UploadExisting3DViews
				|| this.ExporterOptions.UploadExistingElevationViews;
		}


		/// <summary>
		/// Wraps the linked row's Revit element in a new RevitElementType and copies data with the
		/// shared syncronizer. The caller supplies the transaction and the shared parameter.
		/// </summary>
		private void Sync(LinkedItemBase<RevitElementType, Article> item)
		{
			var symbol = new RevitElementType(item.ExternalElement.RevitElement);
			this.syncronizer.SyncItemData(item.GaltenixItem, symbol, item.GaltenixItem.IsEditable, false, false);
		}

		private void ShowConfiguration(Action okAction, IEnumerable<LinkedItemBase<RevitElementType, Article>> items)
		{
			this.ConfigurationViewModel.Show(ExporterOptions, SelectedAttributeConfiguration.Name, items, okAction);
		}

		public bool CanSyncSelected(object param)
		{
			if (this.SelectedLinkedArticle != null)
				return true;
			return false;
		}
		#endregion

		#region AutoLink

		/// <summary>
		/// Dialog model for AutoLink: the galteNix text attribute and the Revit attribute whose
		/// values are compared.
		/// </summary>
		private class AutoSyncViewModel : ViewModelBase
		{
			public IList<DbAttributeDefinition> GaltenixAttributes { get; set; }

			public DbAttributeDefinition SelectedGaltenixAttribute { get; set; }

			public IList<IExternalAttributeDefinition> RevitAttributes { get; set; }

			public IExternalAttributeDefinition SelectedRevitAttribute { get; set; }
		}

		/// <summary>
		/// Automatically match family symbols with galteNix articles.
		/// </summary>
		/// <param name="param"></param>
		public void AutoLink(object param)
		{
			// Only galteNix attributes stored as text are offered, since keys are compared as
			// strings. The first entries are preselected.
			var builder = CSProject.CurrentInstance.ArticleBuilder;
			var galtenixDefinitions = builder.GetAllAttributeDefinitions().Where(a => a.AttributeType.StorageType == AttributeStorageType.Text).ToList();
			var revitDefinitions = this.externalManager.GetAllExternalAttributeDefinitions();
			var vm = new AutoSyncViewModel
			{
				GaltenixAttributes = galtenixDefinitions,
				SelectedGaltenixAttribute = galtenixDefinitions[0],
				RevitAttributes = revitDefinitions.OrderBy(a => a.Label).ToList(),
				SelectedRevitAttribute = revitDefinitions.First(),
			};

			var win = new ArticleAutoSyncOptionsWindow();
			WpfUtil.ShowModalDialog(win, vm);
			if (win.DialogResult ?? false)
			{
				// If the chosen galteNix attribute is not among those already loaded, the items
				// are fetched again with it added so that its values are present, then limited to
				// articles still in the unlinked list.
				var baseAttributes = this.selectedAttributeConfiguration.AllGaltenixAttributes;
				baseAttributes.AddRangeUnique(builder.GetDefaultAttributeDefinitions());

				// Otherwise the current unlinked articles are used as they are.
				IList<Article> items = this.articles.ToList();
				if (!baseAttributes.Contains(vm.SelectedGaltenixAttribute))
				{
					baseAttributes.Add(vm.SelectedGaltenixAttribute);
					items = builder.GetItemsByCondition("to_be_drawn", "=", true, baseAttributes)
						.Where(a => this.articles.Any(o => o.Id == a.Id)).ToList();
				}

				this.ProgressMaxValue = items.Count;
				this.SetShowProgress(true);
				this.AutoSyncLog = string.Empty;
				this.linkRunning = true;
				this.CloseAutoLink.RaiseCanExecuteChanged();
				var trans = RevitUtils.InitializeTransaction(this.data.Document);
				trans.Start("Link Family Symbols with galteNix");

				// symbolValues maps each element type to its key text, articleKeyValues maps each
				// article to its key text, and symbolsMatchedToArticles collects the candidate
				// types for each article.
				var symbolValues = new Dictionary<ElementType, string>();
				var articleKeyValues = items.ToDictionary(
					o => o,
					a => ((DbItem)a).GetAttribute(vm.SelectedGaltenixAttribute).StrValue);
				var symbolsMatchedToArticles = items.ToDictionary(a => a, a => new List<ElementType>());

				// Fill symbolValues with family type/key attribute -pairs
				foreach (var symbol in this.symbols)
				{
					// Symbols with no value for the chosen Revit attribute are not candidates for
					// any article.
					var symbolKeyAttribute = RevitUtils.GetElementValue(this.data.Document, symbol.Symbol, vm.SelectedRevitAttribute);
					if (symbolKeyAttribute == null)
						continue;
					var symbolKeyAttributeString = symbolKeyAttribute.ToString();

					var symbolElemType = symbol.Symbol;
					symbolValues.Add(symbol.Symbol, symbolKeyAttributeString);
					// A symbol becomes a candidate for an article when the article's non-blank key
					// occurs inside the symbol's value, using ordinal, case-sensitive Contains.
					// For example, the key "CH-10" matches both "CH-10 Oak" and "XCH-10".
					articleKeyValues
						.Where(article => !string.IsNullOrWhiteSpace(article.Value)
							&& symbolKeyAttributeString.Contains(article.Value))
						.ForEach(matchedArticle => symbolsMatchedToArticles[matchedArticle.Key].Add(symbolElemType));
				}

				// Articles with candidates are visited in ascending order of candidate count, then
				// those with none, so unambiguous matches claim their symbols before ambiguous
				// articles are tried.
				foreach (var match in symbolsMatchedToArticles
					.Where(m => m.Value.Any())
					.OrderBy(match => match.Value.Count)
					.Concat(symbolsMatchedToArticles.Where(match => !match.Value.Any())))
				{
					this.ProgressValue++;
					this.OnPropertyChanged("ProgressValue");

					var articleKey = articleKeyValues[match.Key];
					this.AutoSyncLog += "Searching for family with {0} {1}".FormatWith(vm.SelectedRevitAttribute.Label, articleKey);
					WpfUtil.DoEvents();

					var matchedArticle = match.Key;
					// With several candidates, a type is chosen only if exactly one value starts
					// with the article key. In the example above, "CH-10 Oak" starts with "CH-10"
					// and wins over "XCH-10". Otherwise nothing is linked and the count is logged.
					var idealMatches = match.Value
						.Where(match2 => symbolValues[match2].StartsWith(articleKeyValues[matchedArticle])).ToList();

					var matchedSymbol = match.Value.Count == 1 ? match.Value.Single() : (idealMatches.Count == 1 ? idealMatches.Single() : null);
					if (matchedSymbol != null)
					{
						// A linked type is removed from every article's candidate list, so it is
						// never linked twice.
						symbolsMatchedToArticles.ForEach(kvp => kvp.Value.Remove(matchedSymbol));
						// The private LinkArticle adds no list entries; the commit and the Init
						// call below rebuild the lists.
						this.LinkArticle(matchedSymbol, matchedArticle);
						this.AutoSyncLog += ": Found 1, linking OK\n";
					}
					else
					{
						this.AutoSyncLog += ": Found {0}, linking failed\n".FormatWith(match.Value.Count());
					}
					this.OnPropertyChanged("AutoSyncLog");
				}
				// All links share one transaction, committed once at the end; Init then rebuilds
				// the lists before the log is closed.
				RevitUtils.CommitWithChecks(trans, this.data.Document);
				this.Init();

				this.AutoSyncLog += "FINISHED";
				this.OnPropertyChanged("AutoSyncLog");
				this.linkRunning = false;
				this.CloseAutoLink.RaiseCanExecuteChanged();
			}
		}
		#endregion

		/// <summary>
		/// Runs when the view loads. After Init the lists hold new view models, so the selected
		/// symbol is looked up again by element Id; setting null first makes the setter raise its
		/// notifications. A nonzero SelectedArticleId selects the matching article.
		/// </summary>
		public void Loaded(object param)
		{
			if (this.selectedFamilySymbol != null)
			{
				var symbol = this.selectedFamilySymbol.Symbol;
				this.SelectedFamilySymbol = null;
				this.SelectedFamilySymbol = this.FamilySymbols.FirstOrDefault(s => s.Symbol.Id == symbol.Id);
				this.OnPropertyChanged("SelectedFamilySymbol");
			}
			if (this.SelectedArticleId != 0)
			{
				this.SelectedArticle = this.articles.FirstOrDefault(a => a.Id == this.SelectedArticleId);
				this.OnPropertyChanged("SelectedArticle");
			}
		}

		#region
		/// <summary>
		/// Open window that lets the user choose which categories to include.
		/// </summary>
		/// <param name="param"></param>
		private void OpenCategoryDialog(object param)
		{
			var vm = new FamilyCategorySelectorViewModel(this.data);

			DialogServiceBase.CommonDialogService.ShowDialog<MultipleSelectorWindow>(this, vm);
			// Categories are read again from the document after the dialog closes, whatever its
			// result, and passed to the external manager before the lists are rebuilt.
			this.categories = RevitExternalArticleAttributeManager.GetDefaultCategories(this.data);
			this.externalManager.Categories = this.categories;
			this.Init();
		}

		private void SelectAttributeConfiguration(object param)
		{
			var vm = new AttributeConfigurationSelectionViewModel(this.data, new AttributeConfigurationSelectionViewModel.Options()
			{
				ShowArticleAttributeConfigs = true
			});
			DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, vm);
			// Assigning through the property runs Init when the configuration is not null.
			this.SelectedAttributeConfiguration = vm.ArticleAttributeConfigs.SelectedConfiguration.Configuration;
			this.OnPropertyChanged("SelectedAttributeConfiguration");
		}
		#endregion

		#region Help functions

		/// <summary>
		/// Shows or hides the progress panel. The value is reset to 0 in both cases and all
		/// progress bindings are notified, then DoEvents lets the change appear before work starts.
		/// </summary>
		private void SetShowProgress(bool l)
		{
			this.ShowProgress = l;
			this.ProgressValue = 0;
			this.OnPropertyChanged("ShowProgress");
			this.OnPropertyChanged("HideProgress");
			this.OnPropertyChanged("ProgressValue");
			this.OnPropertyChanged("ProgressMaxValue");
			WpfUtil.DoEvents();
		}

		/// <summary>
		/// Loads the items whose to_be_drawn equals true, using the union of the default
		/// attributes, those of the selected configuration and those shown as article columns.
		/// </summary>
		private ObservableCollection<Article> GetArticles()
		{
			var builder = CSProject.CurrentInstance.ArticleBuilder;
			var attributes = builder.GetDefaultAttributeDefinitions();
			attributes.AddRangeUnique(this.SelectedAttributeConfiguration.AllGaltenixAttributes);
			attributes.AddRangeUnique(this.articleListbuilder.GetCurrentAttributes());
			return new ObservableCollection<Article>(builder.GetItemsByCondition("to_be_drawn", "=", true, attributes));
		}

		#endregion

		/// <summary>
		/// Drops the sync result and both selections, and empties the linked rows and both category
		/// lists.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1063:DisposeObjectsBeforeLosingScope")]
		public void Dispose()
		{
			this.syncResult = null;
			this.selectedLinkedArticle = null;
			this.selectedFamilySymbol = null;
			this.LinkedArticles.Clear();
			this.categories.Clear();
			this.categoriesParameterCreated.Clear();
		}

		/// <summary>
		/// Wraps an element type for the symbols grid. Name, FamilyName and CategoryName are the
		/// properties that Init groups and sorts by and that the filter searches; IsSelected marks
		/// types for CreateArticleInGaltenix.
		/// </summary>
		public class FamilySymbolViewModel : ViewModelBase
		{
			public ElementType Symbol { get; private set; }

			public string Name
			{
				get { return this.Symbol.Name; }
			}

			public string FamilyName
			{
				// The family name comes from the type's SYMBOL_FAMILY_NAME_PARAM built-in
				// parameter.
				get { return this.Symbol.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString(); }
			}

			public string CategoryName
			{
				get { return this.Symbol.Category.Name; }
			}

			public bool IsSelected { get; set; }

			public FamilySymbolViewModel(ElementType symbol)
			{
				this.Symbol = symbol;
			}
		}
	}
}
