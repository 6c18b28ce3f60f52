using System.ComponentModel;
using System.Xml;
using MindFusion.Diagramming.Wpf;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Graph.Model
{
    /// <summary>
    /// A diagram node for a room. Its area in the diagram is the room's programmed area; resizing
    /// the node writes the new area back to the room. Only the room id is saved in the diagram XML,
    /// the room itself is bound again after loading.
    /// </summary>
    public class RoomNode : NodeBase
    {
        // Area in square meters of a room node without a programmed area.
        private const decimal DEFAULT_AREA = 20;
        private const string ROOM_COLOR = "White";

        private int _roomID;
        private Room _room;
        private readonly PropertyChangedEventHandler _roomChangedEventHandler;

        /// <summary>
        /// Used when the node is read from the diagram XML; the diagram and room are set later.
        /// </summary>
        public RoomNode()
            : this((Diagram)null)
        {
        }

        public RoomNode(Diagram diagram)
            : base(diagram, false)
        {
            _roomChangedEventHandler = RoomPropertyChanged;
            SetBrushColor(ROOM_COLOR);
        }

        public RoomNode(Diagram diagram, Room room)
            : this(diagram)
        {
            Room = room;
        }

        /// <summary>
        /// The room shown by the node. Setting it takes the room's label as text and sizes the
        /// node to the room's area; the diagram must be set before.
        /// </summary>
        public Room Room
        {
            get { return _room; }
            set
            {
                if (_room != null)
                {
                    _room.PropertyChanged -= _roomChangedEventHandler;
                }
                _room = value;
                if (_room != null)
                {
                    _roomID = _room.ID;
                    _room.PropertyChanged += _roomChangedEventHandler;
                    Text = _room.Label;
                    NotifyNodeObjectSet();
                }
                OnPropertyChanged("Room");
            }
        }

        /// <summary>
        /// The id of the room; before a room is bound (after LoadFromXml) the id read from XML.
        /// </summary>
        public int RoomID
        {
            get { return _room == null ? _roomID : _room.ID; }
        }

        protected override decimal DefaultArea
        {
            get { return DEFAULT_AREA; }
        }

        protected override decimal ObjectArea
        {
            get { return _room == null ? 0 : (decimal)_room.ProgrammedSqmAsDouble; }
        }

        /// <summary>
        /// The node no longer follows changes of its room.
        /// </summary>
        public void NotifyNodeDeleted()
        {
            if (_room != null)
            {
                _room.PropertyChanged -= _roomChangedEventHandler;
            }
        }

        protected override void SetObjectArea(decimal newArea)
        {
            if (_room != null && ObjectArea != newArea)
            {
                _room.ProgrammedSqmAsDouble = (double)newArea;
            }
        }

        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            _roomID = context.ReadInt("id", xmlElement);
        }

        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            context.WriteInt(RoomID, "id", xmlElement);
        }

        private void RoomPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProgrammedSqm" || e.PropertyName == "ProgrammedSqmAsDouble")
            {
                // A change made by resizing this node is already its size.
                if (!_inResize && _diagram != null)
                {
                    NotifyNodeObjectSet();
                }
            }
            else if (e.PropertyName == "Name" || e.PropertyName == "Label" || e.PropertyName == "Number")
            {
                Text = _room.Label;
            }
        }
    }
}
