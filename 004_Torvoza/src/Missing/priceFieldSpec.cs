using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

/// <summary>
/// The field of a price or cost (price corrections, existing equipment's price and costs, the
/// cost of a maintenance routine): a number with two decimals, shown with a thousands picture.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class priceFieldSpec : FieldSpec
{
    public priceFieldSpec() : base(new __Usual[] { new HyperLabel(new __Usual[] { new __Symbol("PRICE"), "Price", "", "" }), "N", 12, 2 })
    {
        Picture = "999 999 999.99";
    }
}
