/*
 * A display row for one user. The constructor copies named fields from the reader's current row
 * and takes that user's equipment responsibilities from a map keyed by username. EquipmentRights
 * joins the stored rights text with the formatted responsibility list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class UserViewModel
    {
        private string equipmentRights;
        private IList<Tuple<string, int>> equipmentResponsibilities;

        /// <summary>
        /// Reads only the current row and does not advance the reader.
        /// </summary>
        public UserViewModel(IDictionary<string, IList<Tuple<string, int>>> responsibilities, SQLQuery reader)
        {
            // FirstOrDefault yields null when the username has no entry, which
            // GetEquipmentResponsibilities treats as no suffix.
            this.equipmentResponsibilities = responsibilities
                .Where(x => x.Key == reader.FieldGetStringByName("username"))
                .Select(x => x.Value)
                .FirstOrDefault();

            this.equipmentRights = reader.FieldGetStringByName("equipment_rights");

            this.Username = reader.FieldGetStringByName("username");
            this.FirstName = reader.FieldGetStringByName("first_name");
            this.LastName = reader.FieldGetStringByName("last_name");
            this.Email = reader.FieldGetStringByName("email");
            this.AdministratorRights = reader.FieldGetStringByName("administrator_rights");
            this.RoomRights = reader.FieldGetStringByName("room_rights");
            this.TenderRights = reader.FieldGetStringByName("tender_rights");
            this.RoomSurfaceTreatmentRights = reader.FieldGetStringByName("room_surface_treatment_rights");
            this.TdbRights = reader.FieldGetStringByName("tdb_rights");
            this.ConsignationRights = reader.FieldGetStringByName("consignation_rights");
            this.ItsRights = reader.FieldGetStringByName("its_rights");
            this.ConditionRights = reader.FieldGetStringByName("condition_rights");
            this.ModelstoreRights = reader.FieldGetStringByName("modelstore_rights");
        }

        public string Username { get; private set; }

        public string FirstName { get; private set; }

        public string LastName { get; private set; }

        public string Email { get; private set; }

        public string AdministratorRights { get; private set; }

        public string RoomRights { get; private set; }

        public string TenderRights { get; private set; }

        public string RoomSurfaceTreatmentRights { get; private set; }

        public string TdbRights { get; private set; }

        public string ConsignationRights { get; private set; }

        public string ItsRights { get; private set; }

        public string ConditionRights { get; private set; }

        public string ModelstoreRights { get; private set; }

        /// <summary>
        /// With rights "rw" and responsibilities [("A", 1), ("B", 2)] this reads "rw - A(1),B(2)";
        /// with no responsibilities it is just "rw".
        /// </summary>
        public string EquipmentRights
        {
            get
            {
                return string.Format("{0}{1}", this.equipmentRights, this.GetEquipmentResponsibilities());
            }

            // Replaces only the stored part; the responsibility suffix is still appended on read.
            set
            {
                this.equipmentRights = value;
            }
        }

        private string GetEquipmentResponsibilities()
        {
            if (this.equipmentResponsibilities == null)
            {
                return string.Empty;
            }

            // Aggregate without a seed needs at least one entry; the lists from UsersListViewModel
            // always have one. Invariant culture keeps the number format independent of the user's
            // locale.
            return " - " + this.equipmentResponsibilities
                .Select(x => string.Format("{0}({1})", x.Item1, x.Item2.ToString(CultureInfo.InvariantCulture)))
                .Aggregate((s, x) => s + "," + x);
        }
    }
}
