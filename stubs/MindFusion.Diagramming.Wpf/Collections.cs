// Stand-in for the MindFusion WPF diagram control (MindFusion.Diagramming.Wpf): item
// collections, the selection and the undo manager.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MindFusion.Diagramming.Wpf
{
    /// <summary>A list of items; when it belongs to a diagram, adding and removing updates it.</summary>
    public class DiagramItemCollection<T> : Collection<T> where T : DiagramItem
    {
        private readonly Diagram _owner;

        internal DiagramItemCollection(Diagram owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (_owner != null) _owner.OnItemAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            if (_owner != null) _owner.OnItemRemoved(item);
        }

        protected override void SetItem(int index, T item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            while (Count > 0) RemoveItem(Count - 1);
        }
    }

    public class DiagramItemCollection : DiagramItemCollection<DiagramItem>
    {
        internal DiagramItemCollection() : base(null) { }
    }

    public class DiagramNodeCollection : DiagramItemCollection<DiagramNode>
    {
        internal DiagramNodeCollection(Diagram owner) : base(owner) { }
    }

    public class DiagramLinkCollection : DiagramItemCollection<DiagramLink>
    {
        internal DiagramLinkCollection(Diagram owner) : base(owner) { }
    }

    /// <summary>The selected items of a diagram.</summary>
    public class Selection
    {
        private readonly Diagram _diagram;

        internal Selection(Diagram diagram)
        {
            _diagram = diagram;
            Items = new DiagramItemCollection();
            Nodes = new DiagramNodeCollection(null);
            Links = new DiagramLinkCollection(null);
        }

        public DiagramItemCollection Items { get; private set; }
        public DiagramNodeCollection Nodes { get; private set; }
        public DiagramLinkCollection Links { get; private set; }

        /// <summary>The item selected last.</summary>
        public DiagramItem ActiveItem { get; internal set; }

        public void AddItem(DiagramItem item)
        {
            if (Items.Contains(item)) return;
            Items.Add(item);
            if (item is DiagramNode) Nodes.Add((DiagramNode)item);
            if (item is DiagramLink) Links.Add((DiagramLink)item);
            ActiveItem = item;
            _diagram.RaiseSelectionChanged();
        }

        public void RemoveItem(DiagramItem item)
        {
            if (!Items.Remove(item)) return;
            if (item is DiagramNode) Nodes.Remove((DiagramNode)item);
            if (item is DiagramLink) Links.Remove((DiagramLink)item);
            if (ActiveItem == item) ActiveItem = Items.LastOrDefault();
            _diagram.RaiseSelectionChanged();
        }

        public void Clear()
        {
            if (Items.Count == 0 && ActiveItem == null) return;
            Items.Clear();
            Nodes.Clear();
            Links.Clear();
            ActiveItem = null;
            _diagram.RaiseSelectionChanged();
        }
    }

    /// <summary>An undoable action: the properties of items before and after it.</summary>
    public class Command
    {
        internal Action UndoAction;
        internal Action RedoAction;
    }

    public class CommandHistory
    {
        internal readonly List<Command> Commands = new List<Command>();
        internal int Position;

        public Command NextUndo
        {
            get { return Position > 0 ? Commands[Position - 1] : null; }
        }

        public Command NextRedo
        {
            get { return Position < Commands.Count ? Commands[Position] : null; }
        }

        public void Clear()
        {
            Commands.Clear();
            Position = 0;
        }

        internal void Add(Command command)
        {
            Commands.RemoveRange(Position, Commands.Count - Position);
            Commands.Add(command);
            Position = Commands.Count;
        }
    }

    /// <summary>Records additions and removals of items so they can be undone.</summary>
    public class UndoManager
    {
        internal UndoManager()
        {
            History = new CommandHistory();
        }

        public bool UndoEnabled { get; set; }

        public CommandHistory History { get; private set; }

        internal bool Replaying { get; private set; }

        internal void Record(Action undo, Action redo)
        {
            if (!UndoEnabled || Replaying) return;
            History.Add(new Command { UndoAction = undo, RedoAction = redo });
        }

        public void Undo()
        {
            Command command = History.NextUndo;
            if (command == null) return;
            Replaying = true;
            try { command.UndoAction(); } finally { Replaying = false; }
            History.Position--;
        }

        public void Redo()
        {
            Command command = History.NextRedo;
            if (command == null) return;
            Replaying = true;
            try { command.RedoAction(); } finally { Replaying = false; }
            History.Position++;
        }
    }
}
