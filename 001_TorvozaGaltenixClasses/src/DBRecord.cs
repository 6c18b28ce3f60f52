using System.ComponentModel;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// DBRecord - Base class for all DBObjects
    /// </summary>
    public abstract class DBRecord : INotifyPropertyChanged
    {
        protected int nID;
        protected Project oProject;
        protected bool lDeleted;
        protected bool lNew;
        protected bool lHasChanged;
        protected bool lEditable;
        protected string cName;
        protected PropertyChangedEventHandler oPropertyChanged;

        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            add { oPropertyChanged += value; }
            remove { oPropertyChanged -= value; }
        }

        protected virtual void OnPropertyChanged(string name)
        {
            OnPropertyChanged(name, true);
        }

        /// <summary>
        /// lDataHasChanged=false notifies listeners without marking the record dirty. HasChanged
        /// uses this so that setting the flag does not set it again.
        /// </summary>
        protected virtual void OnPropertyChanged(string name, bool lDataHasChanged)
        {
            if (lDataHasChanged)
            {
                lHasChanged = true;
            }

            // There is no event when nobody is subscribed, but lHasChanged is still set above.
            if (oPropertyChanged != null)
            {
                PropertyChangedEventArgs args = new PropertyChangedEventArgs(name);
                oPropertyChanged(this, args);
            }
        }

        /// <summary>
        /// Must be implemented by all sub class. Is used by the LoadIntoTreeView to copy objects from a treeview
        /// </summary>
        public virtual DBRecord Copy(params __Usual[] args)
        {
            global::Library.Functions.DebugOutput("DBRecord:Copy must be overwritten");

            return null;
        }

        /// <summary>
        /// Must be implemented by all sub class. This methods performs a save on the data
        /// </summary>
        public abstract bool Save();

        /// <summary>
        /// Must be implemented by all sub class. This methods performs a load from the database
        /// </summary>
        public abstract bool Load(SQLQuery oQuery);

        /// <summary>
        /// This methods clears the soft deleted flag of the object
        /// </summary>
        public virtual void Undelete(params __Usual[] args)
        {
            lDeleted = false;
        }

        /// <summary>
        /// This methods sets the object as soft deleted, so that the next time the tab is updated it will delete the record in the database and remove it's reference
        /// </summary>
        public virtual void Delete()
        {
            lDeleted = true;
        }

        public virtual bool Editable
        {
            get { return lEditable; }
            set { lEditable = value; }
        }

        public virtual bool HasChanged
        {
            get { return lHasChanged; }
            set
            {
                lHasChanged = value;
                // Passes false so that setting HasChanged to false really clears the flag, while
                // listeners still hear about it.
                OnPropertyChanged("HasChanged", false);
            }
        }

        public virtual int ID
        {
            get { return nID; }
        }

        public DBRecord(int nId, Project oProject)
        {
            cName = "";

            // An ID of 0 is treated as empty and marks the record new, leaving nID at 0. Any other
            // value is taken as an existing row.
            if (VulcanRTFuncs.Functions.Empty(nId))
            {
                lNew = true;
            }
            else
            {
                nID = nId;
            }
            this.oProject = oProject;
        }

        public virtual bool IsDeleted
        {
            get { return lDeleted; }
        }

        public virtual bool IsNew
        {
            get { return lNew; }
            set { lNew = value; }
        }

        public virtual string Name
        {
            get { return cName; }
            set
            {
                // Name raises PropertyChanged and marks the record changed only when the new value
                // differs.
                if (!global::Library.Functions.StrEquals(cName, value)) // if this is a new value, set it and trigger the HasChanged
                {
                    cName = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public virtual Project Project
        {
            get { return oProject; }
            set { oProject = value; }
        }
    }
}
