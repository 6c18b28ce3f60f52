using System;
using System.IO;
using System.Reflection;
using System.Runtime;
using System.Threading;

namespace Torvoza.Galtenix
{
    /// <summary>
    /// Warms the client up at start: switches on the .NET 4.5 multi-core JIT profile (the methods
    /// compiled at the last start are compiled ahead in the background) and loads the referenced
    /// assemblies on a background thread while the login window is shown.
    /// </summary>
    public static class ClientWarmUp
    {
        public static void Start45()
        {
            // The profile lives beside the user's settings; when the folder cannot be made the
            // warm-up is skipped, the client starts as usual.
            try
            {
                string cProfileRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Galtenix", "Profile");
                Directory.CreateDirectory(cProfileRoot);
                ProfileOptimization.SetProfileRoot(cProfileRoot);
                ProfileOptimization.StartProfile("ixlaVik.startup");
            }
            catch (Exception)
            {
            }

            Thread oThread = new Thread(PreloadAssemblies);
            oThread.IsBackground = true;
            oThread.Priority = ThreadPriority.BelowNormal;
            oThread.Start(Assembly.GetEntryAssembly() ?? typeof(ClientWarmUp).Assembly);
        }

        private static bool IsFrameworkName(string cName)
        {
            return cName == "mscorlib" || cName == "WindowsBase" || cName.StartsWith("System", StringComparison.Ordinal) || cName.StartsWith("Presentation", StringComparison.Ordinal);
        }

        private static void PreloadAssemblies(object oStart)
        {
            // Walks the reference graph once; an assembly that cannot be loaded is left to the
            // normal binding (and the AssemblyResolve handler) when it is first used.
            var aSeen = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var aQueue = new System.Collections.Generic.Queue<Assembly>();
            string cAppDir = AppDomain.CurrentDomain.BaseDirectory;
            aQueue.Enqueue((Assembly)oStart);
            while (aQueue.Count > 0)
            {
                Assembly oAssembly = aQueue.Dequeue();
                foreach (AssemblyName oName in oAssembly.GetReferencedAssemblies())
                {
                    // Only assemblies shipped beside the client or from the framework: a missing
                    // optional one (viewer, EDM) must not start its download from here.
                    if (!aSeen.Add(oName.FullName) || !(File.Exists(Path.Combine(cAppDir, oName.Name + ".dll")) || IsFrameworkName(oName.Name)))
                        continue;
                    try
                    {
                        aQueue.Enqueue(Assembly.Load(oName));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
