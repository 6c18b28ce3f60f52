/*
 * Wraps caller-supplied delegates as an attribute definition. GetValueFrom and SetValueTo just
 * invoke Getter and Setter, and throw NotImplementedException when the delegate they need was not
 * supplied. The first constructor takes only a getter plus a description and passes true to the
 * base. The second takes a getter and a setter and passes false.
 */
using System;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class CustomAttributeDefinition : AbstractCustomAttributeDefinition
    {
        public CustomAttributeDefinition(string stringId, string label, string groupLabel, string description,
            Func<object, object> getter)
            : base(stringId, label, groupLabel, true)
        {
            LabelDescription = description;
            Getter = getter;
        }

        public CustomAttributeDefinition(string stringId, string label, string groupLabel, Func<object, object> getter,
                                         Func<object, object, bool> setter)
            : base(stringId, label, groupLabel, false)
        {
            Setter = setter;
            Getter = getter;
        }

        public override object GetValueFrom(object fromObject)
        {
            if (this.Getter == null)
            {
                throw new System.NotImplementedException();
            }

            return this.Getter.Invoke(fromObject);
        }

        public override bool SetValueTo(object toObject, object value)
        {
            if (this.Setter == null)
            {
                throw new System.NotImplementedException();
            }

            return this.Setter.Invoke(toObject, value);
        }

        /// <summary>
        /// The setters are public and the getters private, so callers can replace the delegates
        /// after construction, but only this class can invoke them.
        /// </summary>
        public Func<object, object> Getter { set; private get; }
        public Func<object, object, bool> Setter { set; private get; }
    }
}
