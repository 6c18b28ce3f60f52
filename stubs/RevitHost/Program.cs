// Stand-in for Revit starting the add-in (host program): a short example run. Like Revit, it reads
// the galtenix.addin manifest of each installed Revit product (written by 008's
// RevitPluginInstaller), loads the assembly the manifest names, creates the application class it
// names (an IExternalApplication), calls OnStartup with the stand-in's UIControlledApplication,
// prints the ribbon, then runs one external command on a small document and calls OnShutdown.
// Usage: REVIT_INSTALLED_PRODUCTS=Revit2019 REVIT_ADDINS_ROOT=/tmp/addins mono RevitHost.exe [--install] [command class]
//        --install first runs RevitPluginInstaller.Install() (the user installing the plug-in);
//        the command defaults to Torvoza.Galtenix.Revit.ExternalCommands.LogoutCommand.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.RevitAddIns;
using Autodesk.Revit.UI;

namespace RevitHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Contains("--install"))
                Console.Write(Torvoza.Galtenix.RevitPluginInstaller.Install());
            var commandClass = args.FirstOrDefault(a => !a.StartsWith("--")) ?? "Torvoza.Galtenix.Revit.ExternalCommands.LogoutCommand";

            var product = RevitProductUtility.GetAllInstalledRevitProducts().FirstOrDefault();
            if (product == null)
            {
                Console.WriteLine("No Revit product installed (set REVIT_INSTALLED_PRODUCTS).");
                return 1;
            }
            var manifestPath = Path.Combine(product.CurrentUserAddInFolder, "galtenix.addin");
            if (!File.Exists(manifestPath))
            {
                Console.WriteLine("No add-in manifest at " + manifestPath + " (run with --install).");
                return 1;
            }
            var addIn = AddInManifestUtility.GetRevitAddInManifest(manifestPath).AddInApplications.First();
            // the installer writes Windows paths
            var assemblyPath = addIn.Assembly.Replace('\\', Path.DirectorySeparatorChar);
            Console.WriteLine(product.Name + " loads " + addIn.FullClassName + " from " + assemblyPath);

            var app = new ControlledApplication();
            var uiControlledApp = new UIControlledApplication(app, new AddInId(addIn.AddInId));
            IExternalApplication plugin;
            try
            {
                var assembly = Assembly.LoadFrom(assemblyPath);
                plugin = (IExternalApplication)Activator.CreateInstance(assembly.GetType(addIn.FullClassName, true));
            }
            catch (Exception e) when (e is TypeLoadException || e is FileNotFoundException || e is TargetInvocationException)
            {
                // Under Mono there is no WPF: the application class holds ImageSource fields.
                Console.WriteLine("The add-in's application class cannot be loaded here: " + (e.InnerException ?? e).Message);
                return 2;
            }
            Result started;
            try
            {
                started = plugin.OnStartup(uiControlledApp);
            }
            catch (Exception e)
            {
                Console.WriteLine("OnStartup failed: " + e.GetType().Name + ": " + e.Message);
                return 2;
            }
            Console.WriteLine("OnStartup: " + started);
            Console.Write(uiControlledApp.DescribeRibbon());

            // the user opens a model and presses a button
            var document = new Document("Model", app);
            var uiApp = new UIApplication(app) { ActiveUIDocument = new UIDocument(document) };
            var command = (IExternalCommand)Activator.CreateInstance(plugin.GetType().Assembly.GetType(commandClass, true));
            string message = null;
            var result = command.Execute(new ExternalCommandData(uiApp), ref message, new ElementSet());
            Console.WriteLine(commandClass + ": " + result + (message != null ? " (" + message + ")" : ""));

            Console.WriteLine("OnShutdown: " + plugin.OnShutdown(uiControlledApp));
            return 0;
        }
    }
}
