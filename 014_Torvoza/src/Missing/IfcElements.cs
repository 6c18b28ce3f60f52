namespace Torvoza.Galtenix.Classes
{
    /// <summary>An IFC element type of the project's model (the type of drawn equipment); an article keeps the types it is linked to.</summary>
    public class IfcElementType : IfcRoot
    {
        protected Article oArticle;
        protected string cBIMID = "";

        public IfcElementType(int nId, Project oProject) : base(nId, oProject)
        {
        }

        /// <summary>The type's BIM id (the configured BimID attribute) as read from the model.</summary>
        public virtual string _BIMID
        {
            get { return cBIMID; }
            set { cBIMID = value ?? ""; }
        }

        /// <summary>The article of the database the type is linked to (null: none).</summary>
        public virtual Article Article
        {
            get { return oArticle; }
            set { oArticle = value; }
        }

        /// <summary>
        /// Gives the linked article what the type holds before the article is saved: a new article
        /// (lExistingArticle false) takes the type's name and BIM id.
        /// </summary>
        public virtual void _Save(bool lExistingArticle)
        {
            if (oArticle == null || lExistingArticle)
            {
                return;
            }
            if (!string.IsNullOrEmpty(cName))
            {
                oArticle.Name = cName;
            }
            if (!string.IsNullOrEmpty(cBIMID))
            {
                oArticle._BimID = cBIMID;
            }
        }
    }

    /// <summary>An IFC element of the project's model (one drawn piece of equipment).</summary>
    public class IfcElement : IfcRoot
    {
        public IfcElement(int nId, string cName, Project oProject) : base(nId, oProject)
        {
            this.cName = cName ?? "";
        }
    }
}
