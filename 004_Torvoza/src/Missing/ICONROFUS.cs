using Vulcan;

// The rule edit window's icon resource (IntegretyRuleEditWindow.PostInit), a VO icon class named
// after its resource; the image file is not in the sources, so it shows the default icon.
public class ICONROFUS : Vulcan.VO.Icon
{
    public ICONROFUS() : base(new __Usual[] { "ICONROFUS" })
    {
    }
}
