/*
 * Holds a list of search operators, a value field type and a default coalesce value; the base
 * class leaves the operator list unset and the coalesce value empty for subclasses to fill.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    public class OperatorClass
    {
        protected __Array aOperators;
        protected ValueFieldType nValueFieldType;
        protected string cDefaultCoalesceVal;

        //Standard Methods
        public OperatorClass(params __Usual[] uParams)
        {
            cDefaultCoalesceVal = "";
        }

        public virtual string DefaultCoalesceVal
        {
            get { return cDefaultCoalesceVal; }
        }

        public virtual __Array Operators
        {
            get { return aOperators; }
        }

        public virtual ValueFieldType ValueFieldType
        {
            get { return nValueFieldType; }
        }
    }
}
