// Stand-in for WPF's PresentationCore at run time under Mono (which has no WPF): only the
// System.Windows.Visibility enum, so that view models with Visibility properties (002's
// LoginViewModel, used by the model store uploader) load, and the plain values of Media.cs. Projects compile against the real
// reference assembly; no WPF element is stood in for.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    public enum Visibility
    {
        Visible = 0,
        Hidden = 1,
        Collapsed = 2
    }
}
