// Stand-in for WPF's PresentationCore at run time under Mono (which has no WPF): only the
// System.Windows.Visibility enum, so that view models with Visibility properties (002's
// LoginViewModel, used by the model store uploader) load, FontWeight/FontWeights (the room module's area rows,
// LevelItemAreaViewModel) and the plain values of Media.cs. Projects compile against the real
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

    public struct FontWeight
    {
        private int nWeight;

        internal FontWeight(int nWeight) { this.nWeight = nWeight; }
    }

    public static class FontWeights
    {
        public static FontWeight Normal { get { return new FontWeight(400); } }
        public static FontWeight Bold { get { return new FontWeight(700); } }
    }
}
