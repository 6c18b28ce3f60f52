/*
 * Shows all users and their rights in a grid. The constructor builds the column definitions, loads
 * the equipment responsibility map, then reads every user row into a UserViewModel that looks
 * itself up in that map. Nothing can be edited: IsDirty is always false and SaveChanges only
 * raises Close.
 */
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Settings.View;
using Torvoza.MVVM;
using Torvoza.Wpf.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class UsersListViewModel : ViewModelBase<UsersListView>, IDetail
    {
        public UsersListViewModel(UsersListView view, cSQLConnection connection)
            : base(view)
        {
            this.CreateListViewColumns();
            this.Notify(() => this.ColumnDefinitions);

            var usersQuery = "SELECT * FROM users";
            var users = new List<UserViewModel>();
            // Loaded before the users because each UserViewModel constructor looks up its own
            // entry in this map.
            var responsibilities = GetEquipmentResponsibilities(connection);
            using (var reader = SQLQuery.ExecuteQuery(connection, usersQuery, null, true))
            {
                // UserViewModel reads the current row, and Skip(1) then moves to the next until
                // EOF.
                while (!reader.EOF)
                {
                    users.Add(new UserViewModel(responsibilities, reader));
                    reader.Skip(1);
                }
            }

            // Set once with the full list, then a single notification refreshes the grid.
            this.Users = users;
            this.Notify(() => this.Users);
        }

        public event Action Close;

        public IEnumerable<UserViewModel> Users { get; private set; }

        public GridListViewColumnDefinitionCollection ColumnDefinitions { get; private set; }

        public bool IsDirty
        {
            get { return false; }
        }

        public void SaveChanges()
        {
            this.Close();
        }

        /// <summary>
        /// The first argument names the UserViewModel property each column binds to, the second is
        /// its localized header; the EquipmentRights column shows the combined rights and
        /// responsibilities text.
        /// </summary>
        private void CreateListViewColumns()
        {
            var columns = new GridListViewColumnDefinitionCollection();
            columns.Add(new GridListColumnDefinition("Username", Language.Language.GetLang("LANG_USERNAME")));
            columns.Add(new GridListColumnDefinition("FirstName", Language.Language.GetLang("LANG_FIRSTNAME")));
            columns.Add(new GridListColumnDefinition("LastName", Language.Language.GetLang("LANG_LASTNAME")));
            columns.Add(new GridListColumnDefinition("Email", Language.Language.GetLang("LANG_EMAIL")));
            columns.Add(new GridListColumnDefinition("AdministratorRights", Language.Language.GetLang("LANG_ADMRIGHTS")));
            columns.Add(new GridListColumnDefinition("RoomRights", Language.Language.GetLang("LANG_RFP_RIGHTS")));
            columns.Add(new GridListColumnDefinition("EquipmentRights", Language.Language.GetLang("LANG_ARTICLE_RIGHTS")));
            columns.Add(new GridListColumnDefinition("TenderRights", Language.Language.GetLang("LANG_TENDERGROUP_RIGHTS")));
            columns.Add(new GridListColumnDefinition("RoomSurfaceTreatmentRights", Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT_RIGHTS")));
            columns.Add(new GridListColumnDefinition("TdbRights", Language.Language.GetLang("LANG_TDB_RIGHTS")));
            columns.Add(new GridListColumnDefinition("ConsignationRights", Language.Language.GetLang("LANG_CONSIGNATION_RIGHTS")));
            columns.Add(new GridListColumnDefinition("ItsRights", Language.Language.GetLang("LANG_ITS_RIGHTS")));
            columns.Add(new GridListColumnDefinition("ConditionRights", Language.Language.GetLang("LANG_CONDITION_SURVEY_SYSTEM")));
            columns.Add(new GridListColumnDefinition("ModelstoreRights", Language.Language.GetLang("LANG_MODELSTORE")));

            this.ColumnDefinitions = columns;
        }

        /// <summary>
        /// Groups the mapping rows by username, keeping reader order: rows (u1, X, 1), (u1, Y, 2),
        /// (u2, X, 0) give u1 → [(X,1), (Y,2)] and u2 → [(X,0)]. Keys compare ordinally, as does
        /// the == lookup in UserViewModel.
        /// </summary>
        private IDictionary<string, IList<Tuple<string, int>>> GetEquipmentResponsibilities(cSQLConnection connection)
        {
            var query = "SELECT username, responsibility, permission FROM user_article_responsibility_map";

            var responsibilities = new Dictionary<string, IList<Tuple<string, int>>>();

            using (var reader = SQLQuery.ExecuteQuery(connection, query, null, true))
            {
                while (!reader.EOF)
                {
                    var responsibility = new Tuple<string, int>(reader.FieldGetStringByName("responsibility"), reader.FieldGetIntByName("permission"));

                    // A list is created only when its first row arrives, so every list in the
                    // result has at least one entry.
                    if (!responsibilities.ContainsKey(reader.FieldGetStringByName("username")))
                    {
                        responsibilities.Add(reader.FieldGetStringByName("username"), new List<Tuple<string, int>>());
                    }

                    responsibilities[reader.FieldGetStringByName("username")].Add(responsibility);

                    reader.Skip(1);
                }
            }

            return responsibilities;
        }
    }
}
