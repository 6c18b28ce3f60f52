using System;

namespace ixlaVik.Exe
{
    /// <summary>
    /// Entry point of the desktop client: everything (runtime init, login, project window, message
    /// loop, error report) happens in Functions.Start.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            Functions.Start();
        }
    }
}
