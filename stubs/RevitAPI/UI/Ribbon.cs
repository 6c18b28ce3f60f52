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
        public string LongDescription { get; set; }
        internal abstract RibbonItem Build();
    }

    public abstract class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name, text) { }
        public ImageSource Image { get; set; }
        public ImageSource LargeImage { get; set; }
        public ImageSource ToolTipImage { get; set; }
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
            return new PushButton(Name, Text)
            {
                AssemblyName = AssemblyName, ClassName = ClassName, AvailabilityClassName = AvailabilityClassName,
                ToolTip = ToolTip, Image = Image, LargeImage = LargeImage
            };
        }
    }

    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }
        internal override RibbonItem Build() { return new PulldownButton(Name, Text) { ToolTip = ToolTip, Image = Image, LargeImage = LargeImage }; }
    }

    public class SplitButtonData : PulldownButtonData
    {
        public SplitButtonData(string name, string text) : base(name, text) { }
        internal override RibbonItem Build() { return new SplitButton(Name, Text) { ToolTip = ToolTip, Image = Image, LargeImage = LargeImage }; }
    }

    public abstract class RibbonItem
    {
        protected RibbonItem(string name, string text) { Name = name; ItemText = text; Enabled = true; Visible = true; }
        public string Name { get; private set; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        internal virtual void Describe(StringBuilder sb, string indent)
        {
            sb.Append(indent).Append(GetType().Name).Append(" '").Append(ItemText).Append('\'');
            if (!Enabled) sb.Append(" (disabled)");
            sb.AppendLine();
        }
    }

    public abstract class RibbonButton : RibbonItem
    {
        protected RibbonButton(string name, string text) : base(name, text) { }
        public ImageSource Image { get; set; }
        public ImageSource LargeImage { get; set; }
    }

    public class PushButton : RibbonButton
    {
        internal PushButton(string name, string text) : base(name, text) { }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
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
        public IList<RibbonItem> GetItems() { return items.OfType<PushButton>().Cast<RibbonItem>().ToList(); }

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
        internal RibbonPanel(string tabName, string name) { TabName = tabName; Name = name; Title = name; Enabled = true; Visible = true; }
        public string TabName { get; private set; }
        public string Name { get; private set; }
        public string Title { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            if (items.Any(i => i.Name == itemData.Name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("An item with this name already exists in the panel.");
            var item = itemData.Build();
            items.Add(item);
            return item;
        }

        public void AddSeparator() { items.Add(new Separator()); }
        public IList<RibbonItem> GetItems() { return items.Where(i => !(i is Separator)).ToList(); }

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

        public UIControlledApplication(ControlledApplication application, AddInId addInId)
        {
            ControlledApplication = application;
            ActiveAddInId = addInId;
        }

        public ControlledApplication ControlledApplication { get; private set; }
        public AddInId ActiveAddInId { get; private set; }
        public bool IsLateAddinLoading { get { return false; } }

        public void CreateRibbonTab(string tabName)
        {
            if (tabs.Contains(tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException("A tab with this name already exists.");
            tabs.Add(tabName);
        }

        public RibbonPanel CreateRibbonPanel(string panelName) { return CreateRibbonPanel("Add-Ins", panelName); }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (tabName != "Add-Ins" && !tabs.Contains(tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException("The tab does not exist.");
            if (panels.Any(p => p.TabName == tabName && p.Name == panelName)) throw new Autodesk.Revit.Exceptions.ArgumentException("A panel with this name already exists.");
            var panel = new RibbonPanel(tabName, panelName);
            panels.Add(panel);
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName) { return panels.Where(p => p.TabName == tabName).ToList(); }
        public IList<string> Tabs { get { return tabs.ToList(); } }

        /// <summary>The ribbon as text: tabs, panels and buttons, one a line.</summary>
        public string DescribeRibbon()
        {
            var sb = new StringBuilder();
            foreach (var tab in new[] { "Add-Ins" }.Concat(tabs).Distinct())
            {
                var tabPanels = panels.Where(p => p.TabName == tab).ToList();
                if (tabPanels.Count == 0 && !tabs.Contains(tab)) continue;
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
        public void OnViewActivated(UIApplication uiApplication, View previous, View current)
        {
            ViewActivated?.Invoke(uiApplication, new ViewActivatedEventArgs(current == null ? null : current.Document, previous, current));
        }
        public DisplayingOptionsDialogEventArgs OnDisplayingOptionsDialog(UIApplication uiApplication)
        {
            var args = new DisplayingOptionsDialogEventArgs();
            DisplayingOptionsDialog?.Invoke(uiApplication, args);
            return args;
        }
    }
}
