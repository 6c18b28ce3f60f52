/*
 * Builds the settings dialog's model: a fixed tree of top-level menus, each holding submenus that
 * carry a factory for the detail page shown on the right. Detail pages are general preference
 * pages, logo or user pages, or table editors built from a SettingsTable on the project's
 * connection and a chain of SettingsColumn options. Choosing a submenu raises SubmenuSelected on
 * its menu, which runs Menu_SubmenuSelected. That method calls CheckForModifications to settle
 * unsaved edits in the current Detail before it swaps the new page in. Closing the dialog goes
 * through the same check, and tables bound to one project are filtered by the project number with
 * its quotes escaped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.Model.Persisters;
using Torvoza.Galtenix.Settings.View;
using Torvoza.MVVM;
using static Torvoza.Galtenix.Settings.Model.SettingsColumnExtensions;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    /// <summary>
    /// Owns the current Detail page and the menu entries, and decides when switching pages or
    /// closing may go ahead.
    /// </summary>
    public class SettingsDialogViewModel : ViewModelBase<SettingsDialogView>
    {
        /// <summary>
        /// Shared by every table page, general page and lookup query that the menu factories
        /// create.
        /// </summary>
        private readonly cSQLConnection connection;
        /// <summary>
        /// Project number used to filter project-bound tables, as the default for their hidden
        /// project_id key, and by the project persisters.
        /// </summary>
        private readonly string projectId;
        /// <summary>
        /// Kept only so the equipment-list page's save hook can clear the project's cached
        /// equipment lists.
        /// </summary>
        private readonly Project project;
        /// <summary>
        /// The empty list is replaced in the constructor; it only gives the field a value before
        /// GetMenuEntries runs.
        /// </summary>
        private readonly IEnumerable<SettingsMenuEntryViewModel> menuEntries = new List<SettingsMenuEntryViewModel>();

        /// <summary>
        /// Takes the project whose connection and number every page and query in the dialog uses.
        /// </summary>
        public SettingsDialogViewModel(Project project) : base(new SettingsDialogView())
        {
            // Runs before connection and projectId are assigned below. This works only because
            // every use of those fields sits inside a factory or default lambda that captures this
            // and reads them when it runs; a read placed directly in GetMenuEntries would see
            // null.
            menuEntries = GetMenuEntries();

            // Starts with an empty page so that CheckForModifications can read Detail.IsDirty
            // before any submenu has been chosen.
            Detail = new EmptySettingsDetailViewModel();
            connection = project.Connection;
            projectId = project.Number;
            this.project = project;

            // The can-execute predicate is CheckForModifications itself, so evaluating it may show
            // the save prompt. Cancel blocks closing, Yes saves first, and No lets the dialog
            // close without saving.
            CloseCommand = new DelegateCommand(o => { Close(); }, obj => CheckForModifications());

            // Raises a change notification so the view binds to the menu views built above.
            Notify(() => MenuEntryViews);
        }

        /// <summary>
        /// Recomputed on every enumeration, but it returns the same view objects that Menu created,
        /// so bindings stay stable.
        /// </summary>
        public IEnumerable<SettingsMenuEntryView> MenuEntryViews => menuEntries.Select(x => x.View);

        public DelegateCommand CloseCommand { get; private set; }
        /// <summary>
        /// Replaced only through SwitchToDetail, which also wires the page's Close event to the
        /// dialog.
        /// </summary>
        public IDetail Detail { get; private set; }

        /// <summary>
        /// Returns seven top-level menus, and each one starts with a general preferences page keyed
        /// by a section string such as "rooms" or "purchase". Every other entry wraps its page in a
        /// lambda, so no SettingsTable or lookup query is built while the list is assembled.
        /// Position-like columns default to the column's current maximum plus one through
        /// DefaultPositionLambda. They are also read-only, so users do not type the order value for
        /// new rows.
        /// </summary>
        private IEnumerable<SettingsMenuEntryViewModel> GetMenuEntries()
        {
            // The room function structure page filters by the project and fills its hidden
            // project_id key from projectId. The contracts page does the same through ProjectPage.
            // Equipment list types map responsibilities through
            // equipment_list_type_responsibility_map. Deleting one goes through
            // CheckForExistingEquipment, and saving clears the project's equipment lists. The
            // validators return an error text for a non-blank value that is too long and an empty
            // string otherwise. For example, priority "ABC" (3 > 2) fails, and nkkn code "12345"
            // (5, not > 5) passes. The report page is ordered by "name, built_in" and allows no
            // new rows.
            return new List<SettingsMenuEntryViewModel>
            {
                Menu(Language.Language.GetLang("LANG_ROOMS"), new List<SettingsSubMenuEntryViewModel>
                {
                    SubMenu(Language.Language.GetLang("LANG_PREFERENCES"), () => new SettingsGeneralViewModel(new SettingsGeneralView(), connection, "rooms")),
                    SubMenu(Language.Language.GetLang("LANG_FUNCTIONSTRUCTURE"),
                        () => PageWhere("room_function_structure_name",
                                new List<ISettingsColumn>
                                {
                                    new SettingsColumn("project_id").Key().Hidden().Default(() => projectId),
                                    new SettingsColumn("no").ReadOnly().Default(DefaultPositionLambda("room_function_structure_name", "no")),
                                    new SettingsColumn("name").Key()
                                }, $@"WHERE project_id = '{SqlText(projectId)}'").HelpText("LANG_ROOM_FUNCTIONSTRUCTURE_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_PROG_SQM_LONG"),
                        () => Page("sqm_name", new List<ISettingsColumn>
                        {
                            new SettingsColumn("name").Key()
                        }).HelpText("LANG_PROG_SQM_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_ROOMDESCRIPTIONFIELDS"),
                        () => Page("room_description_field", new List<ISettingsColumn>
                        {
                            new SettingsColumn("name").Key(),
                            new SettingsColumn("position", DbType.Int32).NotNull().ReadOnly().AsPosition().Default(DefaultPositionLambda("room_description_field", "position")),
                            new SettingsColumn("read_only", DbType.Boolean)
                        }).HelpText("LANG_ROOMDESCRIPTIONFIELDS_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_ROOMMEASURMENTFIELDS"),
                        () => Page("room_measurement_type", new List<ISettingsColumn>
                        {
                            new SettingsColumn("name").Key(),
                            new SettingsColumn("position", DbType.Int32).NotNull().ReadOnly().AsPosition().Default(DefaultPositionLambda("room_measurement_type", "position")),
                            new SettingsColumn("read_only", DbType.Boolean)
                        }).HelpText("LANG_ROOMMEASURMENTFIELDS_TABLE_HELP_TEXT")),
                }),
                Menu(Language.Language.GetLang("LANG_STANDARD_ROOMS"), new List<SettingsSubMenuEntryViewModel>
                {
                    SubMenu(Language.Language.GetLang("LANG_PREFERENCES"), () => new SettingsGeneralViewModel(new SettingsGeneralView(), connection, "room-templates")),
                    SubMenu(Language.Language.GetLang("LANG_STANDARDROOMDESCRIPTIONFIELDS"),
                        () => Page("standard_room_description_field", new List<ISettingsColumn>
                        {
                            new SettingsColumn("name").Key(),
                            new SettingsColumn("position", DbType.Int32).NotNull().ReadOnly().AsPosition().Default(DefaultPositionLambda("standard_room_description_field", "position")),
                            new SettingsColumn("read_only", DbType.Boolean)
                        }).HelpText("LANG_STANDARDROOMDESCRIPTIONFIELDS_TABLE_HELP_TEXT")),
                }),
                Menu(Language.Language.GetLang("LANG_EQUIPMENT"), new List<SettingsSubMenuEntryViewModel>
                {
                    SubMenu(Language.Language.GetLang("LANG_PREFERENCES"), () => new SettingsGeneralViewModel(new SettingsGeneralView(), connection, "equipment")),

                    SubMenu(Language.Language.GetLang("LANG_FUNCTIONSTRUCTURE"),
                        () => Page("article_func_structure_name", new List<ISettingsColumn>
                        {
                            new SettingsColumn("no", DbType.Int32).ReadOnly().Default(DefaultPositionLambda("article_func_structure_name", "no")),
                            new SettingsColumn("name").Key()
                        }).HelpText("LANG_EQUIPMENT_FUNCTIONSTRUCTURE_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_RESPONSIBILITY_GROUPS"),
                        () => Page("article_responsibility", new List<ISettingsColumn>
                        {
                            new SettingsColumn("responsibility").Key(),
                            new SettingsColumn("name").NotNull()
                        }).HelpText("LANG_RESPONSIBILITY_GROUPS_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_EQUIPMENT_LISTS"),
                        () => Page("equipment_list_type", new List<ISettingsColumn>
                        {
                            new SettingsColumn("id").AutoGenerated(),
                            new SettingsColumn("name").NotNull(),
                            new SettingsColumn("position", DbType.Int32).NotNull().AsPosition().ReadOnly().Default(DefaultPositionLambda("equipment_list_type", "position")),
                            new SettingsColumn("responsibility").ForValues(GetEquipmentListTypeDescriptions).MultiSelect("equipment_list_type_id", "equipment_list_type_responsibility_map")
                        })
                        .HelpText("LANG_EQUIPMENT_LISTS_TABLE_HELP_TEXT")
                        .OnDelete(CheckForExistingEquipment)
                        .OnSave(() => project.RoomPreferencesManager.ClearEquipmentLists())),
                    SubMenu(Language.Language.GetLang("LANG_PRIORITY"),
                        () => Page("article_room_priority", new List<ISettingsColumn>
                        {
                            new SettingsColumn("priority", DbType.String).Key().ValidateFor(x => !string.IsNullOrWhiteSpace(x) && x.Length > 2 ? Language.Language.GetLang("LANG_VALUE_TO_LONG_ERROR") : string.Empty),
                            new SettingsColumn("description").NotNull()
                        }).HelpText("LANG_PRIORITY_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_OWNERS"),
                        () => Page("article_room_owner", new List<ISettingsColumn>
                        {
                            new SettingsColumn("name").Key()
                        }).HelpText("LANG_OWNERS_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_BUDGETGROUPS"),
                        () => Page("budget_group", new List<ISettingsColumn>
                        {
                            new SettingsColumn("no").Key(),
                            new SettingsColumn("name").NotNull()
                        }).HelpText("LANG_BUDGETGROUPS_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_NKKN"),
                        () => Page("nkkn_group", new List<ISettingsColumn>
                        {
                            new SettingsColumn("code", DbType.String).Key().ValidateFor(x => !string.IsNullOrWhiteSpace(x) && x.Length > 5 ? Language.Language.GetLang("LANG_VALUE_TO_LONG_ERROR") : string.Empty),
                            new SettingsColumn("name").NotNull(),
                            new SettingsColumn("description"),
                            new SettingsColumn("reference", DbType.String).ValidateFor(x => !string.IsNullOrWhiteSpace(x) && x.Length > 5 ? Language.Language.GetLang("LANG_VALUE_TO_LONG_ERROR") : string.Empty)
                        }).HelpText("LANG_NKKN_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_STATUS") + " - " + Language.Language.GetLang("LANG_EXISTING_EQUIPMENT"),
                        () => Page("article_existing_equipment_status", new List<ISettingsColumn>
                        {
                            new SettingsColumn("name").Key()
                        }).HelpText("LANG_STATUS_EXISTING_EQUIPMENT_TABLE_HELP_TEXT")),
                }),
                Menu(Language.Language.GetLang("LANG_PURCHASE"), new List<SettingsSubMenuEntryViewModel>
                {
                    SubMenu(Language.Language.GetLang("LANG_PREFERENCES"), () => new SettingsGeneralViewModel(new SettingsGeneralView(), connection, "purchase")),
                    SubMenu(Language.Language.GetLang("LANG_CURRENCIES"),
                        () => Page("currency", new List<ISettingsColumn>
                        {
                            new SettingsColumn("name").Key(),
                            new SettingsColumn("note"),
                            new SettingsColumn("rate", DbType.Double)
                        }).HelpText("LANG_CURRENCIES_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_LIFETIME_COST"),
                        () => Page("lifetimecost_category", new List<ISettingsColumn>
                        {
                            new SettingsColumn("name").Key(),
                            new SettingsColumn("no", DbType.Int32)
                        }).HelpText("LANG_LIFETIME_COST_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_EVALUATION_TABLE"),
                        () => Page("evaluation_matrix_criteria", new List<ISettingsColumn>
                        {
                            new SettingsColumn("criteria").Key(),
                            new SettingsColumn("weight", DbType.Double)
                        }).HelpText("LANG_EVALUATION_TABLE_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_CONSIGNATION_STATUS_OPTIONS"),
                        () => Page("consignation_order_status_option", new List<ISettingsColumn>
                        {
                            new SettingsColumn("status").Key(),
                            new SettingsColumn("type").Key().ForValues(FromTable(connection, "consignation_order_status_type").Column("type")),
                            new SettingsColumn("position", DbType.Int32).ReadOnly().AsPosition().Default(DefaultPositionLambda("consignation_order_status_option", "position"))
                        }).HelpText("LANG_CONSIGNATION_STATUS_OPTIONS_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_CONSIGNATION_STATUS_TYPES"),
                        () => Page("consignation_order_status_type", new List<ISettingsColumn>
                        {
                            new SettingsColumn("type").Key(),
                            new SettingsColumn("position", DbType.Int32).ReadOnly().AsPosition().Default(DefaultPositionLambda("consignation_order_status_type", "position"))
                        }).HelpText("LANG_CONSIGNATION_STATUS_TYPES_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_CONSIGNATION_EQUIPMENT_STATUS_OPTIONS"),
                        () => Page("consignation_equipment_status_option", new List<ISettingsColumn>
                        {
                            new SettingsColumn("status").Key(),
                            new SettingsColumn("position", DbType.Int32).ReadOnly().AsPosition().Default(DefaultPositionLambda("consignation_equipment_status_option", "position"))
                        }).HelpText("LANG_CONSIGNATION_EQUIPMENT_STATUS_OPTIONS_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_OFFERED_ARTICLES") + " - " + Language.Language.GetLang("LANG_STATUS"),
                        () => Page("offered_article_status", new List<ISettingsColumn>
                        {
                            new SettingsColumn("status").Key(),
                            new SettingsColumn("number", DbType.Int32)
                        }).HelpText("LANG_OFFERED_ARTICLES_STATUS_TABLE_HELP_TEXT")),
                }),
                Menu(Language.Language.GetLang("LANG_TIDA"), new List<SettingsSubMenuEntryViewModel>
                {
                    SubMenu(Language.Language.GetLang("LANG_PREFERENCES"), () => new SettingsGeneralViewModel(new SettingsGeneralView(), connection, "tida")),
                    SubMenu(Language.Language.GetLang("LANG_STATUS_TYPES"),
                        () => Page("tdb_element_status", new List<ISettingsColumn>
                        {
                            new SettingsColumn("status").Key()
                        }).HelpText("LANG_STATUS_TYPES_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_ROLES"),
                        () => Page("tdb_relation_role", new List<ISettingsColumn>
                        {
                            new SettingsColumn("role").Key()
                        }).HelpText("LANG_ROLES_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_LOCATION"),
                        () => Page("tdb_location", new List<ISettingsColumn>
                        {
                            new SettingsColumn("no").Key(),
                            new SettingsColumn("name").NotNull(),
                            new SettingsColumn("description")
                        }).HelpText("LANG_LOCATION_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_COMPONENT_TYPE"),
                        () => Page("tdb_component_classification", new List<ISettingsColumn>
                        {
                            new SettingsColumn("classification").Key(),
                            new SettingsColumn("name").Key(),
                            new SettingsColumn("examples"),
                            new SettingsColumn("synonyms"),
                            new SettingsColumn("view_type").ForValues(FromTable(connection, "tdb_component_classification_view_type").Column("type"))
                        }).HelpText("LANG_COMPONENT_TYPE_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_SYSTEM_CLASSIFICATIONS"),
                        () => Page("tdb_system_classification", new List<ISettingsColumn>
                        {
                            new SettingsColumn("id", DbType.Int32).Key(),
                            new SettingsColumn("system_number").NotNull(),
                            new SettingsColumn("name"),
                            new SettingsColumn("view_type").ForValues(FromTable(connection, "tdb_component_classification_view_type").Column("type"))
                        }).HelpText("LANG_SYSTEM_CLASSIFICATIONS_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_COMPONENT_SUGGESTION"),
                        () => Page("tdb_system_component_classification_suggestion", new List<ISettingsColumn>
                        {
                            new SettingsColumn("system_classification").Key().ForValues(FromTable(connection, "tdb_system_classification").Column("id")),
                            new SettingsColumn("component_classification").Key().ForValues(FromTable(connection, "tdb_component_classification").Column("classification")),
                            new SettingsColumn("component_name").NotNull()
                        }).HelpText("LANG_COMPONENT_SUGGESTION_TABLE_HELP_TEXT")),
                    SubMenu(Language.Language.GetLang("LANG_CONTRACTS"),
                        () => ProjectPage("tdb_contract", projectId, new List<ISettingsColumn>
                        {
                            new SettingsColumn("no").Key(),
                            new SettingsColumn("name").NotNull()
                        }).HelpText("LANG_CONTRACTS_TABLE_HELP_TEXT")),
                }),
                Menu(Language.Language.GetLang("LANG_PROJECT"), new List<SettingsSubMenuEntryViewModel>
                {
                    SubMenu(Language.Language.GetLang("LANG_PREFERENCES"), () => new SettingsGeneralViewModel(new SettingsGeneralView(), connection, "project")),
                    SubMenu(Language.Language.GetLang("LANG_LOGOS"), () => new LogoEditDetailViewModel(new LogoEditDetailView(), connection, projectId)),
                    SubMenu(Language.Language.GetLang("LANG_USERADM"), () => new UsersListViewModel(new UsersListView(), connection)),
                }),
                Menu(Language.Language.GetLang("LANG_ADVANCED_SETTINGS"), new List<SettingsSubMenuEntryViewModel>
                {
                    SubMenu(Language.Language.GetLang("LANG_PREFERENCES"), () => new SettingsGeneralViewModel(new SettingsGeneralView(), connection, "advanced")),
                    SubMenu(Language.Language.GetLang("LANG_REPORT_VIEW"),
                        () => Page("report", new List<ISettingsColumn>
                        {
                            new SettingsColumn("report_id", "LANG_ID", DbType.Int32).Key(),
                            new SettingsColumn("name").NotNull(),
                            new SettingsColumn("built_in", DbType.Boolean).ReadOnly(),
                            new SettingsColumn("xsl_path"),
                            new SettingsColumn("flag_no", DbType.Int32).NotNull(),
                            new SettingsColumn("static_choices"),
                            new SettingsColumn("parent", DbType.UInt32)
                        }, "name, built_in").HelpText("LANG_REPORT_VIEW_TABLE_HELP_TEXT").NoAdd()),
                    SubMenu(Language.Language.GetLang("LANG_OTHER_EXPORTS"),
                        () => Page("export", new List<ISettingsColumn>
                        {
                            new SettingsColumn("name").Key(),
                            new SettingsColumn("description").NotNull(),
                            new SettingsColumn("flag_no", DbType.Int32).NotNull(),
                            new SettingsColumn("type").NotNull(),
                            new SettingsColumn("uri").NotNull()
                        }).HelpText("LANG_OTHER_EXPORTS_TABLE_HELP_TEXT")),
                }),
            };
        }

        /// <summary>
        /// Builds the choices for the equipment-list responsibility column as "responsibility" and
        /// "name" joined by Constants.EM_DASH with a space on each side. For example,
        /// responsibility "E" with name "Electrical" gives "E", the dash and "Electrical". This is
        /// an iterator, so the query runs only when the caller starts enumerating. The using block
        /// closes the reader when enumeration ends or the enumerator is disposed early.
        /// </summary>
        private IEnumerable<string> GetEquipmentListTypeDescriptions()
        {
            string query = "SELECT responsibility, name from article_responsibility";
            using (SQLQuery reader = SQLQuery.ExecuteQuery(connection, query))
                while (!reader.EOF)
                {
                    // Yields one entry per row in the order the query returns them; if
                    // article_responsibility has no rows, the sequence is empty.
                    yield return
                        $"{reader.FieldGetStringByName("responsibility")} {Constants.EM_DASH} {reader.FieldGetStringByName("name")}";
                    // Moves to the next row; without it EOF would never become true and the loop
                    // would yield the same row forever.
                    reader.Skip();
                }
        }

        /// <summary>
        /// Delete guard for equipment list types: Item1 says whether the row may be deleted, and
        /// Item2 is the message to show. The row's first original value is used as its id, which
        /// matches the page's first column, "id".
        /// </summary>
        private Tuple<bool, string> CheckForExistingEquipment(SettingsRow row)
        {
            // OriginalValues holds the values as loaded, so an edited cell does not change which
            // database row is checked.
            string id = row.OriginalValues.First();

            // A row with no original id has not been stored yet, so nothing can refer to it and
            // deletion is allowed with no message.
            if (string.IsNullOrWhiteSpace(id))
                return new Tuple<bool, string>(true, string.Empty);

            // Both "?" placeholders take the same id, one for room quantities and one for
            // standard-room quantities. UNION ALL keeps both counts even when they are equal, and
            // the outer sum adds them.
            using (SQLQuery ret =
                SQLQuery.ExecuteQuery(connection,
                    "SELECT sum(c) FROM (select count(*) as c from article_room_quantity WHERE equipment_list_type_id = ? UNION ALL select count(*) as c FROM article_std_room_quantity WHERE equipment_list_type_id = ?) as tmp;",
                    new object[] { id, id }, false))
            {
            // With no result row, the delete is permitted; the message is still supplied in Item2.
            if (ret.EOF)
                return new Tuple<bool, string>(true, Language.Language.GetLang("LANG_CANNOT_DELETE_EXISTING_EQUIPMENT"));

            // Deletion is allowed only when the summed count is 0. For example, 2 room rows and 1
            // standard-room row give 3, so Item1 is false and the cannot-delete text applies.
            return new Tuple<bool, string>(Convert.ToInt32(ret.FieldGet(1).ToString()) == 0, Language.Language.GetLang("LANG_CANNOT_DELETE_EXISTING_EQUIPMENT"));
            }
        }

        /// <summary>
        /// Subscribes the dialog to each menu's SubmenuSelected, so every submenu click in any menu
        /// passes through the modification check.
        /// </summary>
        private SettingsMenuEntryViewModel Menu(string name, IEnumerable<SettingsSubMenuEntryViewModel> submenues)
        {
            var menu = new SettingsMenuEntryViewModel(new SettingsMenuEntryView(), name, submenues);
            menu.SubmenuSelected += Menu_SubmenuSelected;
            return menu;
        }

        /// <summary>
        /// Stores the factory rather than a page, so the detail model is built from the lambda and
        /// not while the menu tree is assembled.
        /// </summary>
        private SettingsSubMenuEntryViewModel SubMenu(string name, Func<IDetail> detailGenerator)
        {
            return new SettingsSubMenuEntryViewModel(new SettingsSubMenuEntryView(), name, detailGenerator);
        }

        /// <summary>
        /// Table page with no row filter and the default persisters (the three nulls). The optional
        /// ordering string is passed through unchanged, for example "name, built_in" for reports.
        /// </summary>
        private SettingsPageViewModel Page(string tableName, IEnumerable<ISettingsColumn> columns, string ordering = null)
        {
            return new SettingsPageViewModel(new SettingsPageView(), new SettingsTable(connection, tableName, columns, null, ordering), null, null, null);
        }

        /// <summary>
        /// The condition string must carry its own "WHERE" keyword, as the function-structure
        /// caller supplies it, and the value inside it must already be quote-escaped.
        /// </summary>
        private SettingsPageViewModel PageWhere(string tableName, IEnumerable<ISettingsColumn> columns, string whereCondition)
        {
            return new SettingsPageViewModel(new SettingsPageView(), new SettingsTable(connection, tableName, columns, whereCondition, null), null, null, null);
        }

        /// <summary>
        /// Filters the table to one project and gives insert, update and delete persisters built
        /// from the same SettingsTable and project number. The projectId parameter hides the field;
        /// the only caller passes the field.
        /// </summary>
        private SettingsPageViewModel ProjectPage(string tableName, string projectId, IEnumerable<ISettingsColumn> colunms)
        {
            // The number is embedded as a quoted literal, so SqlText must escape it first. For
            // example, "P'1" becomes project_id = 'P''1'.
            var settings = new SettingsTable(connection, tableName, colunms, $"WHERE project_id = '{SqlText(projectId)}'", null);
            return new SettingsPageViewModel(
                new SettingsPageView(),
                settings,
                new ProjectInsertPersister(settings, projectId),
                new ProjectUpdatePersister(settings, projectId),
                new ProjectDeletePersister(settings, projectId));
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, for example
        /// "O'Neil" becomes "O''Neil". A null input stays null, and string interpolation then
        /// inserts an empty string, which gives project_id = ''.
        /// </summary>
        private static string SqlText(string value) => value?.Replace("'", "''");

        /// <summary>
        /// Swaps the page only when the user's unsaved edits have been settled, then tells the
        /// menus which submenu is current.
        /// </summary>
        private void Menu_SubmenuSelected(SettingsSubMenuEntryViewModel obj)
        {
            if (CheckForModifications())
            {
                SwitchToDetail(obj.Detail);
                // Passes the chosen submenu to every top-level entry, not only the menu that
                // raised the event, so each can update its own selection state.
                menuEntries.ForEach(x => x.OnSubmenuSelected(obj));
            }
        }

        /// <summary>
        /// Returns true when nothing is dirty, or when the user answered Yes (after saving) or No
        /// (changes left unsaved). Only Cancel returns false and stops the page switch or the
        /// close.
        /// </summary>
        private bool CheckForModifications()
        {
            if (Detail.IsDirty)
            {
                // Asked only for a dirty page, so switching away from a clean page never shows a
                // prompt.
                var res = AskFor(Language.Language.GetLang("LANG_DATA_CHANGED_DESC"));
                if (res == System.Windows.MessageBoxResult.Cancel)
                    return false;

                // Saving happens before the caller switches or closes, so the edits are written
                // while the old page is still Detail.
                if (res == System.Windows.MessageBoxResult.Yes)
                    Detail.SaveChanges();
            }
            return true;
        }

        /// <summary>
        /// Makes the given page current, routes its Close event to closing the whole dialog, and
        /// notifies the view so the bound detail area shows the new page.
        /// </summary>
        private void SwitchToDetail(IDetail obj)
        {
            Detail = obj;
            // Each page handed in gets the dialog's Close added to its Close event.
            Detail.Close += this.Close;
            Notify(() => Detail);
        }

        /// <summary>
        /// Returns a function instead of a value, so the maximum is read from the database each
        /// time a default is needed and reflects rows added since the page opened.
        /// </summary>
        private Func<string> DefaultPositionLambda(string table, string column)
        {
            // Max(column) yields a function that is called here, and its result plus 1 becomes the
            // string default. For example, a current maximum of 4 gives "5". If the call yields
            // null, Convert.ToInt32 gives 0 and the default is "1".
            return () => (Convert.ToInt32(FromTable(connection, table).Max(column)()) + 1).ToString();
        }
    }
}
