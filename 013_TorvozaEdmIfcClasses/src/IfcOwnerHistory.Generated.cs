using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: EdmInstance

	public class IfcOwnerHistory : EdmInstance
	{
		private EdmUnknown refOwningUser;
		public IEdmInstance OwningUser { get { return this.refOwningUser == null ? null : ObjectStore.Get<IEdmInstance>(this.refOwningUser); } }

		private EdmUnknown refOwningApplication;
		public IfcApplication OwningApplication { get { return this.refOwningApplication == null ? null : ObjectStore.Get<IfcApplication>(this.refOwningApplication); } }

		public IfcStateEnum State { get; private set; }

		public IfcChangeActionEnum ChangeAction { get; private set; }

		public IfcTimeStamp LastModifiedDate { get; private set; }

		private EdmUnknown refLastModifyingUser;
		public IEdmInstance LastModifyingUser { get { return this.refLastModifyingUser == null ? null : ObjectStore.Get<IEdmInstance>(this.refLastModifyingUser); } }

		private EdmUnknown refLastModifyingApplication;
		public IfcApplication LastModifyingApplication { get { return this.refLastModifyingApplication == null ? null : ObjectStore.Get<IfcApplication>(this.refLastModifyingApplication); } }

		public IfcTimeStamp CreationDate { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			// The referenced type is only known once the reference is resolved.
			if (row["OwningUser"] != DBNull.Value)
				this.refOwningUser = new EdmUnknown((int)row["OwningUser"]) { ObjectStore = ObjectStore };
			// The referenced type is only known once the reference is resolved.
			if (row["OwningApplication"] != DBNull.Value)
				this.refOwningApplication = new EdmUnknown((int)row["OwningApplication"]) { ObjectStore = ObjectStore };
			var valueState = row.Field<string>("State");
			// An empty or unknown enum text keeps the default value.
			if (!string.IsNullOrEmpty(valueState) && Enum.IsDefined(typeof(IfcStateEnum), valueState))
				this.State = (IfcStateEnum)Enum.Parse(typeof(IfcStateEnum), valueState);
			var valueChangeAction = row.Field<string>("ChangeAction");
			// An empty or unknown enum text keeps the default value.
			if (!string.IsNullOrEmpty(valueChangeAction) && Enum.IsDefined(typeof(IfcChangeActionEnum), valueChangeAction))
				this.ChangeAction = (IfcChangeActionEnum)Enum.Parse(typeof(IfcChangeActionEnum), valueChangeAction);
			this.LastModifiedDate = (IfcTimeStamp)row.Field<int?>("LastModifiedDate");
			// The referenced type is only known once the reference is resolved.
			if (row["LastModifyingUser"] != DBNull.Value)
				this.refLastModifyingUser = new EdmUnknown((int)row["LastModifyingUser"]) { ObjectStore = ObjectStore };
			// The referenced type is only known once the reference is resolved.
			if (row["LastModifyingApplication"] != DBNull.Value)
				this.refLastModifyingApplication = new EdmUnknown((int)row["LastModifyingApplication"]) { ObjectStore = ObjectStore };
			this.CreationDate = (IfcTimeStamp)row.Field<int?>("CreationDate");
		}
	}
}
