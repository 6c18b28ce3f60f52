// Stand-in for the Vulcan VO system class FieldSpec (VulcanVOSystemClasses; outside library no
// registry serves): the description of a data field - name (HyperLabel), type, length, decimals
// and the picture it is shown with.
using Vulcan.Internal;

namespace Vulcan.VO
{
    public class FieldSpec : VObject
    {
        public HyperLabel HyperLabel { get; set; }
        public string ValType { get; set; }
        public int Length { get; set; }
        public int Decimals { get; set; }
        public string Picture { get; set; }

        [ClipperCallingConvention(new string[] { "oHyperLabel", "uType", "uLength", "uDecimals" })]
        public FieldSpec(params __Usual[] a)
        {
            HyperLabel = a.Length > 0 ? __Usual.ToObject(a[0]) as HyperLabel : null;
            ValType = a.Length > 1 && !a[1].IsNil ? (string)a[1] : "C";
            Length = a.Length > 2 && a[2].IsNumeric ? (int)a[2] : 10;
            Decimals = a.Length > 3 && a[3].IsNumeric ? (int)a[3] : 0;
            Picture = "";
        }

        public __Symbol NameSym
        {
            get { return HyperLabel == null ? default(__Symbol) : HyperLabel.NameSym; }
        }
    }
}
