namespace Torvoza.Galtenix.Classes
{
    /// <summary>Base of the attribute descriptions (list columns): the name the user sees.</summary>
    public abstract class AbstractAttributeClass
    {
        protected string cName = "";

        public AbstractAttributeClass(string cName)
        {
            this.cName = cName ?? "";
        }

        public virtual string Name
        {
            get
            {
                return cName;
            }
            set
            {
                cName = value;
            }
        }
    }
}
