using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    /// <summary>
    /// A generic Object or Morph in ArchiCAD
    /// </summary>
    public class ACObjectItem : ACExternalItem
    {
        private string name;

        public ACObjectItem(ACCallbackHandler callbackHandler, AcElementInfo elemInfo) : base(callbackHandler, elemInfo)
        {
        }

        /// <summary>
        /// Label of this ExternalItem (library part name)
        /// </summary>
        public override string Label
        {
            get
            {
                // Null is the "not yet loaded" marker; an empty name returned by ArchiCAD is
                // cached and not queried again.
                if (name == null)
                    GetNameAndLabel();
                return name;
            }
        }

        protected override void GetNameAndLabel()
        {
            // "__LIBPART_NAME__" is a pseudo-parameter that returns the library part name.
            var result = CallbackHandler.GetParameters(Guid, new[] { "__LIBPART_NAME__" });
            name = result[0].Value;
        }
    }
}
