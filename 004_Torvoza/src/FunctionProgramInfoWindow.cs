using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;

/// <summary>
/// Dialog that only displays an info text.
/// </summary>
public class FunctionProgramInfoWindow : DialogWindow
{
    protected FixedText oInfoText;

    public virtual void SetInfoText(string cText)
    {
        oInfoText.TextValue = cText;
    }



}
