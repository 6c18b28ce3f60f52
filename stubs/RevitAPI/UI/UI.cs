// Stand-in for the Revit API (host program): UI application, documents, selection, task dialogs and external commands.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    /// <summary>What the host passes to a command: the running UI application.</summary>
    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; set; }
    }

    public class UIApplication
    {
        public UIApplication(Application application) { Application = application; }
        public Application Application { get; private set; }
        public UIDocument ActiveUIDocument { get; set; }
        public AddInId ActiveAddInId { get; set; }
        public IntPtr MainWindowHandle { get { return IntPtr.Zero; } }
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; Selection = new Autodesk.Revit.UI.Selection.Selection(document); }
        public Document Document { get; private set; }
        public Autodesk.Revit.UI.Selection.Selection Selection { get; private set; }
        public View ActiveView { get { return Document.ActiveView; } set { Document.ActiveView = value; } }

        /// <summary>Elements the host last zoomed to.</summary>
        public IList<ElementId> ShownElementIds { get; private set; } = new List<ElementId>();

        public void ShowElements(Element element)
        {
            if (element == null || Document.GetElement(element.Id) != element)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The element is not in the document.");
            ShownElementIds = new List<ElementId> { element.Id };
        }

        /// <summary>Points where the user will click when asked to place a family instance.</summary>
        public Queue<XYZ> PlacementPoints { get; } = new Queue<XYZ>();

        /// <summary>
        /// Lets the user place instances of the symbol: one instance at each queued placement point, then the
        /// user presses Esc, which the host reports as OperationCanceledException.
        /// </summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol)
        {
            if (familySymbol == null || familySymbol.Document != Document)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The symbol is not in the active document.");
            if (Document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction is open.");
            while (PlacementPoints.Count > 0)
            {
                var point = PlacementPoints.Dequeue();
                using (var t = new Transaction(Document, "Place instance"))
                {
                    t.Start();
                    Document.Create.NewFamilyInstance(point, familySymbol, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                    t.Commit();
                }
            }
            throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
        }
    }

    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    [Flags]
    public enum TaskDialogCommonButtons { None = 0, Ok = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32 }

    public enum TaskDialogCommandLinkId { CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    public enum TaskDialogIcon { TaskDialogIconNone, TaskDialogIconWarning, TaskDialogIconError, TaskDialogIconInformation, TaskDialogIconShield }

    /// <summary>
    /// The host's message box. No window opens here: every dialog shown is kept in <see cref="Shown"/>, and the
    /// answer comes from <see cref="Answer"/> (set by whoever plays the user), or else the default button.
    /// </summary>
    public class TaskDialog
    {
        readonly List<KeyValuePair<TaskDialogCommandLinkId, string>> commandLinks = new List<KeyValuePair<TaskDialogCommandLinkId, string>>();

        public TaskDialog(string title) { Title = title; }

        public string Title { get; set; }
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public string ExpandedContent { get; set; }
        public string VerificationText { get; set; }
        /// <summary>Whether the user ticked the verification box (see <see cref="VerificationChecked"/>).</summary>
        public bool WasVerificationChecked() { return VerificationText != null && VerificationChecked != null && VerificationChecked(this); }
        public bool AllowCancellation { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; }
        public TaskDialogResult DefaultButton { get; set; }
        public TaskDialogIcon MainIcon { get; set; }
        public IList<KeyValuePair<TaskDialogCommandLinkId, string>> CommandLinks { get { return commandLinks; } }

        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent) { commandLinks.Add(new KeyValuePair<TaskDialogCommandLinkId, string>(id, mainContent)); }
        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent, string supportingContent) { AddCommandLink(id, mainContent); }

        /// <summary>Dialogs shown so far, oldest first.</summary>
        public static List<TaskDialog> Shown { get; } = new List<TaskDialog>();

        /// <summary>Plays the user: gives the button pressed for a dialog. Null means the default button.</summary>
        public static Func<TaskDialog, TaskDialogResult> Answer { get; set; }

        /// <summary>Plays the user: whether the verification box of a dialog is ticked. Null means unticked.</summary>
        public static Func<TaskDialog, bool> VerificationChecked { get; set; }

        public TaskDialogResult Show()
        {
            Shown.Add(this);
            if (Answer != null) return Answer(this);
            if (DefaultButton != TaskDialogResult.None) return DefaultButton;
            if (commandLinks.Count > 0) return (TaskDialogResult)(int)commandLinks[0].Key;
            if (CommonButtons == TaskDialogCommonButtons.None || CommonButtons.HasFlag(TaskDialogCommonButtons.Close)) return TaskDialogResult.Close;
            if (CommonButtons.HasFlag(TaskDialogCommonButtons.Ok)) return TaskDialogResult.Ok;
            if (CommonButtons.HasFlag(TaskDialogCommonButtons.Yes)) return TaskDialogResult.Yes;
            return TaskDialogResult.Cancel;
        }

        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            return new TaskDialog(title) { MainInstruction = mainInstruction }.Show();
        }

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons)
        {
            return new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons }.Show();
        }

    }

    /// <summary>A tab the add-in adds to Revit's Options dialog: a WPF control and the action run on OK.</summary>
    public class TabbedDialogExtension
    {
        // The control is held as object so the type loads where WPF is absent (Mono).
        readonly object control;
        public TabbedDialogExtension(System.Windows.Controls.UserControl control, Action okHandler) { this.control = control; OnOKAction = okHandler; }
        public System.Windows.Controls.UserControl Control { get { return (System.Windows.Controls.UserControl)control; } }
        public Action OnOKAction { get; set; }
    }
}

namespace Autodesk.Revit.DB
{
    public class ElementSet : System.Collections.IEnumerable
    {
        readonly List<Element> items = new List<Element>();
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public bool Insert(Element element) { if (items.Contains(element)) return false; items.Add(element); return true; }
        public bool Contains(Element element) { return items.Contains(element); }
        public System.Collections.IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

}

namespace Autodesk.Revit.UI.Selection
{
    /// <summary>The current selection of a document.</summary>
    public class Selection
    {
        readonly Document document;
        List<ElementId> selected = new List<ElementId>();

        public Selection(Document document) { this.document = document; }

        public ICollection<ElementId> GetElementIds() { return selected.Where(id => document.GetElement(id) != null).ToList(); }
        public void SetElementIds(ICollection<ElementId> elementIds) { selected = elementIds.ToList(); }

    }
}

namespace Autodesk.Revit.UI.Events
{
    using Autodesk.Revit.DB;

    public class IdlingEventArgs : EventArgs { }

    public class ViewActivatedEventArgs : EventArgs { }

    public class DisplayingOptionsDialogEventArgs : EventArgs
    {
        readonly List<KeyValuePair<string, TabbedDialogExtension>> tabs = new List<KeyValuePair<string, TabbedDialogExtension>>();
        public void AddTab(string tabName, TabbedDialogExtension tabbedDialogExtension) { tabs.Add(new KeyValuePair<string, TabbedDialogExtension>(tabName, tabbedDialogExtension)); }
        public IList<KeyValuePair<string, TabbedDialogExtension>> Tabs { get { return tabs; } }
    }
}
