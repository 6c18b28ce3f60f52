/*
 * Wraps an ArchiCAD zone and fetches its room number and name through the callback handler only
 * when one of Label, Name or Number is first read. One call to GetNameAndLabel fills all three
 * cached fields at once. After that, reading any of the three properties uses the cached text.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    /// <summary>
    /// A ZoneItem returned by ArchiCAD
    /// </summary>
    public class AcZoneItem : ACExternalItem
    {
        private string label;
        private string name;
        private string number;

        public AcZoneItem(ACCallbackHandler callbackHandler, AcElementInfo elemInfo) : base(callbackHandler, elemInfo)
        {
        }

        /// <summary>
        /// Label of this ExternalItem (Number - Name)
        /// </summary>
        public override string Label
        {
            get
            {
                if (string.IsNullOrEmpty(label)) GetNameAndLabel();
                return label;
            }
        }

        /// <summary>
        /// Name of the External Zone
        /// </summary>
        public string Name
        {
            get
            {
                // If ArchiCAD returns an empty ROOM_NAME, name stays empty, so every later read of
                // Name calls GetParameters again.
                if (string.IsNullOrEmpty(name)) GetNameAndLabel();
                return name;
            }
        }

        public string Number
        {
            get
            {
                if (string.IsNullOrEmpty(number)) GetNameAndLabel();
                return number;
            }
        }

        protected override void GetNameAndLabel()
        {
            // Both keys are sent in one request; result[0] answers ROOM_NUMBER and result[1]
            // answers ROOM_NAME, in the order of the key array.
            var result = CallbackHandler.GetParameters(Guid, new[] { "ROOM_NUMBER", "ROOM_NAME" });
            label = "{0} - {1}".FormatWith(result[0].Value, result[1].Value);
            name = result[1].Value;
            number = result[0].Value;
        }
    }
}
