// Stand-in for Autodesk RevitAddInUtility (host program Revit, not rebuilt). Installed Revit products
// come from the environment instead of the Windows registry: REVIT_INSTALLED_PRODUCTS lists them
// (";"-separated, e.g. "Revit2019;Revit2020:Cloud"), REVIT_ADDINS_ROOT is the per-user add-in root
// (default <AppData>/Autodesk/Revit/Addins, one sub-folder per year). Manifests are real .addin
// XML files, read and written here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.RevitAddIns
{
    public enum RevitVersion
    {
        Unknown,
        Revit2011,
        Revit2012,
        Revit2013,
        Revit2014,
        Revit2015,
        Revit2016,
        Revit2017,
        Revit2018,
        Revit2019,
        Revit2020,
        Revit2021,
        Revit2022,
        Revit2023,
        Revit2024
    }

    public enum ProductType
    {
        Unknown,
        Revit,
        Architecture,
        Structure,
        MEP,
        LT,
        Cloud
    }

    public class RevitProduct
    {
        public RevitVersion Version { get; internal set; }
        public ProductType Product { get; internal set; }
        public string Name { get; internal set; }
        /// <summary>
        /// The real RevitProduct also has AllUsersAddInFolder, InstallLocation and other details
        /// read from the registry. This stub fills only these four, from the environment variables.
        /// </summary>
        public string CurrentUserAddInFolder { get; internal set; }
    }

    public static class RevitProductUtility
    {
        public static List<RevitProduct> GetAllInstalledRevitProducts()
        {
            var products = new List<RevitProduct>();
            var installed = Environment.GetEnvironmentVariable("REVIT_INSTALLED_PRODUCTS");
            if (string.IsNullOrWhiteSpace(installed))
                return products;
            var root = Environment.GetEnvironmentVariable("REVIT_ADDINS_ROOT");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Autodesk", "Revit", "Addins");
            foreach (var item in installed.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = item.Trim().Split(':');
                RevitVersion version;
                if (!Enum.TryParse(parts[0], true, out version))
                    version = RevitVersion.Unknown;
                ProductType type = ProductType.Revit;
                if (parts.Length > 1 && !Enum.TryParse(parts[1], true, out type))
                    type = ProductType.Unknown;
                var year = version == RevitVersion.Unknown ? parts[0] : version.ToString().Substring("Revit".Length);
                products.Add(new RevitProduct
                {
                    Version = version,
                    Product = type,
                    Name = "Autodesk " + (type == ProductType.Revit ? "Revit" : "Revit " + type) + " " + year,
                    CurrentUserAddInFolder = Path.Combine(root, year)
                });
            }
            return products;
        }
    }

    public class RevitAddInApplication
    {
        public RevitAddInApplication(string name, string assembly, Guid addInId, string fullClassName, string vendorId)
        {
            Name = name;
            Assembly = assembly;
            AddInId = addInId;
            FullClassName = fullClassName;
            VendorId = vendorId;
        }

        public string Name { get; set; }
        public string Assembly { get; set; }
        public Guid AddInId { get; set; }
        public string FullClassName { get; set; }
        public string VendorId { get; set; }
        public string VendorDescription { get; set; }

        internal XElement ToXml()
        {
            var e = new XElement("AddIn", new XAttribute("Type", "Application"),
                new XElement("Name", Name),
                new XElement("Assembly", Assembly),
                new XElement("AddInId", AddInId.ToString()),
                new XElement("FullClassName", FullClassName),
                new XElement("VendorId", VendorId));
            if (VendorDescription != null)
                e.Add(new XElement("VendorDescription", VendorDescription));
            return e;
        }
    }

    /// <summary>An .addin manifest; Name is its file path once loaded or saved, null for a new one.</summary>
    public class RevitAddInManifest
    {
        /// <summary>
        /// The real RevitAddInManifest exposes commands and DB applications as AddInCommands and
        /// AddInDBApplications. This stub keeps them only as raw XML elements, which SaveAs writes
        /// back unchanged after the applications.
        /// </summary>
        private readonly List<XElement> otherAddIns = new List<XElement>();

        public RevitAddInManifest()
        {
            AddInApplications = new List<RevitAddInApplication>();
        }

        public List<RevitAddInApplication> AddInApplications { get; private set; }

        public string Name { get; private set; }

        internal static RevitAddInManifest Load(string path)
        {
            var manifest = new RevitAddInManifest { Name = path };
            foreach (var e in XDocument.Load(path).Root.Elements("AddIn"))
            {
                if ((string)e.Attribute("Type") == "Application")
                {
                    manifest.AddInApplications.Add(new RevitAddInApplication((string)e.Element("Name"), (string)e.Element("Assembly"),
                        new Guid((string)e.Element("AddInId") ?? (string)e.Element("ClientId")), (string)e.Element("FullClassName"), (string)e.Element("VendorId"))
                    {
                        VendorDescription = (string)e.Element("VendorDescription")
                    });
                }
                else
                {
                    // Commands and other entries are written back as they were.
                    manifest.otherAddIns.Add(e);
                }
            }
            return manifest;
        }

        public void Save()
        {
            if (Name == null)
                throw new InvalidOperationException("The manifest has no file yet; use SaveAs.");
            SaveAs(Name);
        }

        public void SaveAs(string path)
        {
            var root = new XElement("RevitAddIns", AddInApplications.Select(a => a.ToXml()), otherAddIns);
            new XDocument(new XDeclaration("1.0", "utf-8", "no"), root).Save(path);
            Name = path;
        }
    }

    public static class AddInManifestUtility
    {
        public static RevitAddInManifest GetRevitAddInManifest(string path)
        {
            return RevitAddInManifest.Load(path);
        }
    }
}
