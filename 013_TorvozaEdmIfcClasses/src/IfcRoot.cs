/*
 * Abstract root for IFC entities that loads the global id, name, description and owner history. It
 * also offers a lookup of extended properties fetched by a server-side query. AllExProperties runs
 * that query once per instance and caches the resulting dictionary. GetExProperty answers a few
 * attribute names directly and otherwise reads that cache. The bool, string and property-set
 * helpers all build on those two members.
 */
using Torvoza.Edm.MdSchema;
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Torvoza.Edm.IfcClasses
{
	public abstract class IfcRoot : EdmInstance
	{
		public IfcGloballyUniqueId GlobalId { get; private set; }
		public IfcLabel Name { get; private set; }
		public IfcText Description { get; private set; }
		private IfcOwnerHistory refOwnerHistory;
		public IfcOwnerHistory OwnerHistory
		{
			get
			{
				var ins = refOwnerHistory;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<IfcOwnerHistory>(ins);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			GlobalId = (IfcGloballyUniqueId)row.Field<string>("GlobalId");
			Name = (IfcLabel)row.Field<string>("Name");
			Description = (IfcText)row.Field<string>("Description");
			if (row["OwnerHistory"] != DBNull.Value)
			{
				refOwnerHistory = ObjectStore.Get<IfcOwnerHistory>((int)row["OwnerHistory"], false);
			}
		}

		#region ExProperties
		private Dictionary<string, ExProperty> properties;

		public Dictionary<string, ExProperty> AllExProperties
		{
			get
			{
				if (properties != null)
					return properties;

				properties = new Dictionary<string, ExProperty>();

				EdmCommand cmd = EdmCommand.CreateCommand(ObjectStore.Query);
				System.Data.DataTable dt;
				try
				{
					dt = cmd.ExecuteQuery("torvoza_edm", "getAllProperties", this.InstanceId.ToString(CultureInfo.InvariantCulture));
				}
				catch (EdmCommandException ex)
				{
					// Error code 11268 is rewrapped with a message saying the 'torvoza_edm' query
					// schema is required; any other command error is rethrown unchanged.
					if (ex.Code == 11268)
						throw new ApplicationException("Can not get IFC entity properties without 'torvoza_edm' query schema.", ex);
					throw;
				}
				foreach (System.Data.DataRow row in dt.Rows)
				{
					var groupName = Convert.ToString(row["GroupName"]).Trim();
					var key = Convert.ToString(row["Name"]);
					// A row whose trimmed group name equals the runtime type name in upper case
					// (IFCWALL for a class named IfcWall) is keyed by its bare property name. Add
					// throws if that name repeats within the group.
					if (groupName == GetType().Name.ToUpper())
					{
						properties.Add(key, new ExProperty(row["Value_"], row["UnitType"] as string, row["UnitName"] as string, row["UnitPrefix"] as string));
					}
					else
					{
						// Other rows are keyed as Group.Name, so group Pset_A with name Width
						// gives Pset_A.Width; only the first row for each key is kept.
						string chKey = string.Format("{0}.{1}", groupName, key);
						if (!properties.ContainsKey(chKey))
							properties.Add(chKey, new ExProperty(row["Value_"], row["UnitType"] as string, row["UnitName"] as string, row["UnitPrefix"] as string));
					}
				}

				return properties;
			}
		}

		public ExProperty GetExProperty(string name)
		{
			// Only the attribute checks below use the upper-cased name. The dictionary lookup
			// further down uses name as given, and the default Dictionary comparer is
			// case-sensitive.
			string key = name.ToUpper();
			if (key == "NAME")
			{
				return new ExProperty(this.Name.ToString(), null, null, null);
			}
			if (key == "GLOBALID")
			{
				return new ExProperty(this.GlobalId.ToString(), null, null, null);
			}
			if (key == "DESCRIPTION")
			{
				return new ExProperty(this.Description.ToString(), null, null, null);
			}
			if (key == "OBJECTTYPE" && this is IfcObject)
			{
				return new ExProperty((this as IfcObject).ObjectType.ToString(), null, null, null);
			}
			if (key == "TAG" && this is IfcElement)
			{
				return new ExProperty((this as IfcElement).Tag.ToString(), null, null, null);
			}
			if (key == "APPLICABLEOCCURRENCE" && this is IfcTypeObject)
			{
				return new ExProperty((this as IfcTypeObject).ApplicableOccurrence.ToString(), null, null, null);
			}
			if (key == "TAG" && this is IfcTypeProduct)
			{
				return new ExProperty((this as IfcTypeProduct).Tag.ToString(), null, null, null);
			}

			ExProperty p;
			if (AllExProperties.TryGetValue(name, out p))
				return p;

			// An unknown name yields an ExProperty with a null value rather than null.
			return new ExProperty(null, null, null, null);
		}

		public bool GetExPropertyBoolValue(string name)
		{
			var p = GetExProperty(name);
			if (p != null && p.Value != null)
				return p.Value is bool ? (bool)p.Value : p.ToString().ToUpper() == "TRUE";
			return false;
		}

		public string GetExPropertyStringValue(string name)
		{
			var p = GetExProperty(name);
			if (p == null || p.Value == null)
				return string.Empty;
			return p.ToString();
		}

		public bool HasPropertySet(string name)
		{
			var keys = AllExProperties.Keys;
			// Keys are matched case-insensitively by prefix, so HasPropertySet("pset_a") finds
			// Pset_A.Width. Keys from the entity's own group are bare property names and carry no
			// group prefix.
			var lookFor = name.ToUpper() + ".";
			return keys.Any(
				(key) =>
				{
					return key.ToUpper().StartsWith(lookFor);
				});
		}
		#endregion

	}
}
