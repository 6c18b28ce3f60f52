/*
 * Holds a logged-in user's identity and permission levels as passed to the constructor.
 * Per-responsibility equipment permissions are loaded once from the database, the first time they
 * are needed. The query lists every article responsibility with the user's mapped permission and
 * falls back to the user's equipment_rights column when no mapping exists. EquipmentRights returns
 * the lowest of all these values. GetResponsibilities keeps the entries whose permission is at or
 * below the requested level. The load goes through CSProject.CurrentInstance, which must be set
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
    public class CSUser : IUser
    {
        private readonly string email;
        private readonly string fullName;
        private readonly string username;
        private readonly int equipmentRights;

        private List<Tuple<String, String, int>> usersResponsibilities;
        
        public CSUser(String username, Int32 admRights, Int32 roomRights, Int32 equipmentRights, Int32 tenderRights, Int32 roomSurfaceTreatmentRights, Int32 tdbRights, Int32 consignationRights, Int32 itsRights, Int32 conditionRights, Int32 modelstoreRights, String email, String firstName, String lastName, String password)
        {
            this.RoomRights = roomRights;
            this.AdmRights = admRights;
            this.ModelStoreRights = modelstoreRights;
            this.equipmentRights = equipmentRights;
            this.email = email;
            // A null first or last name becomes empty in the concatenation, so "Ann" with null
            // gives "Ann ".
            this.fullName = firstName+" "+lastName;
            this.username = username;
            this.FinishesRights = roomSurfaceTreatmentRights;
            this.Password = password;
        }

        public Int32 RoomRights { get; private set; }
        public Int32 FinishesRights { get; private set; }
        public Int32 AdmRights { get; private set; }
        public Int32 ModelStoreRights { get; private set; }
        public Int32 DefaultEquipmentRights { get { return equipmentRights; } }

        public Int32 EquipmentRights 
        { 
            get 
            {
                GetUsersResponsibilities();
                int minmimumRights = equipmentRights;
                // Example: a default of 2 with responsibilities at 3 and 1 gives 1. With no
                // responsibilities, the default is returned.
                usersResponsibilities.ForEach(r => minmimumRights = Math.Min(r.Item3, minmimumRights));
                return minmimumRights;   
            } 
        }

        public string UserName { get { return username; } }
        
        public string Email { get { return email; } }

        public string FullName { get { return fullName; } }

        public string Password { get; private set; }

        public Tuple<String, String>[] GetResponsibilities(UserPermissions permission)
        {
            GetUsersResponsibilities();
            List<Tuple<string, string>> responsibilities = new List<Tuple<string, string>>();
            // The pair of empty strings stands for the user's default permission and comes first
            // when that default meets the requested level.
            if (equipmentRights <= (int)permission)
            {
                responsibilities.Add(new Tuple<string, string>(string.Empty, string.Empty));
            }

            foreach (var tuple in usersResponsibilities)
            {
                if (tuple.Item3 <= (int)permission)
                {
                    // Each entry pairs the responsibility code with a "code-name" label, so code
                    // EL with name Electrical gives "EL-Electrical".
                    responsibilities.Add(new Tuple<string, string>(tuple.Item1, "{0}-{1}".FormatWith(tuple.Item1, tuple.Item2)));
                }
            }
            return responsibilities.ToArray();
        }

        private void GetUsersResponsibilities()
        {
            // The list is loaded only once per user object, so later database changes are not
            // picked up.
            if (usersResponsibilities != null)
            {
                return;
            }

            usersResponsibilities = new List<Tuple<string, string, int>>();

            using (NpgsqlCommand command = CSProject.CurrentInstance.RawConnection.CreateCommand())
            {
                // The LEFT JOIN keeps responsibilities that have no mapping row, and coalesce
                // gives those rows the user's stored equipment_rights.
                command.CommandText = "SELECT r.*, coalesce(m.permission, (SELECT equipment_rights FROM users WHERE username = :username)) AS permission FROM article_responsibility r LEFT JOIN user_article_responsibility_map m ON m.responsibility = r.responsibility AND m.username=:username  ORDER BY r.responsibility";
                command.Parameters.AddWithValue("username", username);
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        usersResponsibilities.Add(new Tuple<string, string, int>(DBUtil.ToString(reader["responsibility"]), DBUtil.ToString(reader["name"]), DBUtil.ToInt(reader["permission"])));
                    }
                }
            }
        }
    }
}
