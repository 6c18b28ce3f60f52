// Stand-in for the Octaga 3D viewer control (renderer, not rebuilt). It draws nothing; it loads the
// viewer model file the converter stand-in writes (one "GlobalId<TAB>type" line per object) and
// keeps which objects are shown, hidden and coloured, and where the camera looks.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Torvoza.Galtenix
{
    public delegate void ViewerReadyHandler();

    public class OctagaViewerForm : System.Windows.Controls.UserControl
    {
        public enum NavigationType
        {
            Standard,
            Examine,
            Fly,
            Walk
        }

        private readonly Dictionary<string, string> objects = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> hidden = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);

        public event ViewerReadyHandler ViewerReady;

        public NavigationType NavigationStyle { get; set; }

        public string ModelPath { get; private set; }

        public string ViewPoint { get; private set; }

        public IList<string> LookedAt { get; private set; }

        public IEnumerable<string> VisibleObjects { get { return objects.Keys.Where(g => !hidden.Contains(g)); } }

        public IDictionary<string, Color> ObjectColors { get { return colors; } }

        /// <summary>Loads a viewer model file and raises ViewerReady; a missing file leaves the viewer empty.</summary>
        public void SetTargetModel(string path)
        {
            CloseOmxModel();
            ModelPath = path;
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path))
                {
                    var parts = line.Split('\t');
                    if (parts[0].Length > 0)
                        objects[parts[0]] = parts.Length > 1 ? parts[1] : string.Empty;
                }
            }
            if (ViewerReady != null)
                ViewerReady();
        }

        public void CloseOmxModel()
        {
            objects.Clear();
            hidden.Clear();
            colors.Clear();
            ModelPath = null;
        }

        public void ShowAllObjects() { hidden.Clear(); }

        public void HideAllObjects() { hidden.UnionWith(objects.Keys); }

        public void ShowObjects(IEnumerable<string> guids) { hidden.ExceptWith(guids); }

        public void HideObjects(IEnumerable<string> guids) { hidden.UnionWith(guids.Where(objects.ContainsKey)); }

        public void ColorAllObjects(Color color)
        {
            foreach (var g in objects.Keys) colors[g] = color;
        }

        public void ColorObjects(IEnumerable<string> guids, Color color, bool zoom)
        {
            var list = guids.Where(objects.ContainsKey).ToList();
            foreach (var g in list) colors[g] = color;
            if (zoom) LookedAt = list;
        }

        public void ResetColor(IEnumerable<string> guids)
        {
            foreach (var g in guids.ToList()) colors.Remove(g);
        }

        public void ResetAllBuildingColors() { colors.Clear(); }

        public void SetViewPoint(string name)
        {
            ViewPoint = name;
            LookedAt = null;
        }

        public void LookAtObject(string guid) { LookedAt = new List<string> { guid }; }

        public void LookAtObjectsFromTop(IEnumerable<string> guids)
        {
            ViewPoint = "Top";
            LookedAt = guids.ToList();
        }
    }
}
