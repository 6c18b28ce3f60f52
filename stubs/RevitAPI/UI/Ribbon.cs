// Stand-in for the Revit API (host program): the ribbon (tabs, panels, buttons) recorded as plain objects, and the start-up application.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name, string text) { Name = name; Text = text; }
        public string Name { get; private set; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        internal abstract RibbonItem Build();
    }

    public abstract class ButtonData : RibbonItemData
    {
        // Images are held as object so the ribbon loads where WPF is absent (Mono); only the accessors need it.
        object image, largeImage;
        protected ButtonData(string name, string text) : base(name, text) { }
        public ImageSource Image { get { return (ImageSource)image; } set { image = value; } }
        public ImageSource LargeImage { get { return (ImageSource)largeImage; } set { largeImage = value; } }
        internal object RawImage { get { return image; } }
        internal object RawLargeImage { get { return largeImage; } }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName; ClassName = className;
        }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
        internal override RibbonItem Build()
        {
            var b = new PushButton(Name, Text) { AssemblyName = AssemblyName, ClassName = ClassName, AvailabilityClassName = AvailabilityClassName, ToolTip = ToolTip };
            b.CopyImages(this);
            return b;
        }
    }

    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }
        internal override RibbonItem Build() { var b = new PulldownButton(Name, Text) { ToolTip = ToolTip }; b.CopyImages(this); return b; }
    }

    public class SplitButtonData : PulldownButtonData
    {
        public SplitButtonData(string name, string text) : base(name, text) { }
        internal override RibbonItem Build() { var b = new SplitButton(Name, Text) { ToolTip = ToolTip }; b.CopyImages(this); return b; }
    }

    public abstract class RibbonItem
    {
        protected RibbonItem(string name, string text) { Name = name; ItemText = text; Enabled = true; }
        public string Name { get; private set; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public bool Enabled { get; set; }
        internal virtual void Describe(StringBuilder sb, string indent)
        {
            sb.Append(indent).Append(GetType().Name).Append(" '").Append(ItemText).Append('\'');
            if (!Enabled) sb.Append(" (disabled)");
            sb.AppendLine();
        }
    }

    public abstract class RibbonButton : RibbonItem
    {
        object image, largeImage;
        protected RibbonButton(string name, string text) : base(name, text) { }
        public ImageSource Image { get { return (ImageSource)image; } set { image = value; } }
        public ImageSource LargeImage { get { return (ImageSource)largeImage; } set { largeImage = value; } }
        internal void CopyImages(ButtonData data) { image = data.RawImage; largeImage = data.RawLargeImage; }
    }

    public class PushButton : RibbonButton
    {
        internal PushButton(string name, string text) : base(name, text) { }
        internal string AssemblyName { get; set; }
        public string ClassName { get; internal set; }
        public string AvailabilityClassName { get; set; }
        internal override void Describe(StringBuilder sb, string indent)
        {
            sb.Append(indent).Append("PushButton '").Append(ItemText).Append("' -> ").Append(ClassName);
            if (!Enabled) sb.Append(" (disabled)");
            sb.AppendLine();
        }
    }

    public class PulldownButton : RibbonButton
    {
        readonly List<RibbonItem> items = new List<RibbonItem>();
        internal PulldownButton(string name, string text) : base(name, text) { }

        public PushButton AddPushButton(PushButtonData buttonData)
        {
            if (items.OfType<PushButton>().Any(b => b.Name == buttonData.Name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("A button with this name already exists.");
            var b = (PushButton)buttonData.Build();
            items.Add(b);
            return b;
        }

        public void AddSeparator() { items.Add(new Separator()); }

        internal override void Describe(StringBuilder sb, string indent)
        {
            base.Describe(sb, indent);
            foreach (var i in items) i.Describe(sb, indent + "  ");
        }
    }

    public class SplitButton : PulldownButton
    {
        internal SplitButton(string name, string text) : base(name, text) { }
    }

    class Separator : RibbonItem
    {
        public Separator() : base("", "") { }
        internal override void Describe(StringBuilder sb, string indent) { sb.Append(indent).AppendLine("----"); }
    }

    public class RibbonPanel
    {
        readonly List<RibbonItem> items = new List<RibbonItem>();
        internal RibbonPanel(string tabName, string name) { TabName = tabName; Name = name; }
        internal string TabName { get; private set; }
        internal string Name { get; private set; }

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            if (items.Any(i => i.Name == itemData.Name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("An item with this name already exists in the panel.");
            var item = itemData.Build();
            items.Add(item);
            return item;
        }

        internal void Describe(StringBuilder sb)
        {
            sb.Append("  Panel '").Append(Name).AppendLine("'");
            foreach (var i in items) i.Describe(sb, "    ");
        }
    }

    /// <summary>The application an external application sees at start-up: ribbon, events and the controlled application.</summary>
    public class UIControlledApplication
    {
        readonly List<string> tabs = new List<string>();
        readonly List<RibbonPanel> panels = new List<RibbonPanel>();

        /// <summary>
        /// Revit creates this object itself and passes it to IExternalApplication.OnStartup, so
        /// add-ins cannot construct it there; this stub has a public constructor, so any caller can
        /// build one from a ControlledApplication and an AddInId.
        /// </summary>
        public UIControlledApplication(ControlledApplication application, AddInId addInId)
        {
            ControlledApplication = application;
            ActiveAddInId = addInId;
        }

        public ControlledApplication ControlledApplication { get; private set; }
        public AddInId ActiveAddInId { get; private set; }

        public void CreateRibbonTab(string tabName)
        {
            if (tabs.Contains(tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException("A tab with this name already exists.");
            tabs.Add(tabName);
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (!tabs.Contains(tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException("The tab does not exist.");
            if (panels.Any(p => p.TabName == tabName && p.Name == panelName)) throw new Autodesk.Revit.Exceptions.ArgumentException("A panel with this name already exists.");
            var panel = new RibbonPanel(tabName, panelName);
            panels.Add(panel);
            return panel;
        }


        /// <summary>The ribbon as text: tabs, panels and buttons, one a line.</summary>
        public string DescribeRibbon()
        {
            // DescribeRibbon has no counterpart in the Revit API. It lists tabs in the order they
            // were created and, under each tab, only that tab's panels, so a tab without panels
            // prints just its header line.
            var sb = new StringBuilder();
            foreach (var tab in tabs)
            {
                var tabPanels = panels.Where(p => p.TabName == tab).ToList();
                sb.Append("Tab '").Append(tab).AppendLine("'");
                foreach (var p in tabPanels) p.Describe(sb);
            }
            return sb.ToString();
        }

        public event EventHandler<IdlingEventArgs> Idling;
        public event EventHandler<ViewActivatedEventArgs> ViewActivated;
        public event EventHandler<DisplayingOptionsDialogEventArgs> DisplayingOptionsDialog;

        /// <summary>Raises Idling with the UI application as sender (what the host does when idle).</summary>
        public void OnIdling(UIApplication uiApplication) { Idling?.Invoke(uiApplication, new IdlingEventArgs()); }
        /// <summary>
        /// The Revit API has no such raise methods, because Revit raises its events itself. Here
        /// the caller raises the event, passes any UIApplication as sender, and the arguments come
        /// from their parameterless constructor.
        /// </summary>
        public void OnViewActivated(UIApplication uiApplication) { ViewActivated?.Invoke(uiApplication, new ViewActivatedEventArgs()); }
        /// <summary>
        /// The arguments come back after every handler has run, so a caller can inspect what the
        /// handlers did to them. In Revit the host itself uses them while building the Options
        /// dialog.
        /// </summary>
        public DisplayingOptionsDialogEventArgs OnDisplayingOptionsDialog(UIApplication uiApplication)
        {
            var args = new DisplayingOptionsDialogEventArgs();
            DisplayingOptionsDialog?.Invoke(uiApplication, args);
            return args;
        }
    }
}
