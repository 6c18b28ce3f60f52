using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml;
using MindFusion.Diagramming.Wpf;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Graph.Model
{
    /// <summary>
    /// A diagram node for a room level (function). Its area in the diagram is the level's
    /// function planner gross area, kept in the level's GrossNetAreaData; resizing the node
    /// changes that area. The node is filled with the level's colour and can list the names of
    /// its child levels and rooms under its own label. Only the level id and the list setting are
    /// saved in the diagram XML.
    /// </summary>
    public class RoomLevelNode : NodeBase
    {
        // Area in square meters of a level node without a planned area.
        private const decimal DEFAULT_AREA = 100;
        private const string DEFAULT_COLOR = "LightSteelBlue";

        private int _roomLevelID;
        private RoomLevel _roomLevel;
        private GrossNetAreaData _areaData;
        private IEnumerable<RoomLevel> _levels;
        private IEnumerable<Room> _rooms;
        private bool _isShowChildNodeNames;
        private readonly PropertyChangedEventHandler _roomLevelChangedEventHandler;
        private readonly PropertyChangedEventHandler _areaDataChangedEventHandler;

        /// <summary>
        /// Used when the node is read from the diagram XML; diagram, area data and level are set
        /// later.
        /// </summary>
        public RoomLevelNode()
            : this(null, null)
        {
        }

        /// <summary>
        /// A node for a level that has no area data yet (a level drawn in the diagram).
        /// </summary>
        public RoomLevelNode(Diagram diagram, RoomLevel roomLevel)
            : base(diagram, true)
        {
            _roomLevelChangedEventHandler = RoomLevelPropertyChanged;
            _areaDataChangedEventHandler = AreaDataPropertyChanged;
            SetBrushColor(DEFAULT_COLOR);
            if (roomLevel != null)
            {
                RoomLevel = roomLevel;
            }
        }

        public RoomLevelNode(Diagram diagram, RoomLevel roomLevel, GrossNetAreaData areaData,
            IEnumerable<RoomLevel> levels, IEnumerable<Room> rooms)
            : this(diagram, null)
        {
            SetRoomLevelsAndRooms(levels, rooms);
            AreaData = areaData;
            RoomLevel = roomLevel;
        }

        /// <summary>
        /// The area data of the level; its function planner gross area is the node's area.
        /// </summary>
        public GrossNetAreaData AreaData
        {
            get { return _areaData; }
            set
            {
                if (_areaData != null)
                {
                    _areaData.PropertyChanged -= _areaDataChangedEventHandler;
                }
                _areaData = value;
                if (_areaData != null)
                {
                    _areaData.PropertyChanged += _areaDataChangedEventHandler;
                    if (_roomLevel != null && _diagram != null)
                    {
                        NotifyNodeObjectSet();
                    }
                }
            }
        }

        /// <summary>
        /// Whether the names of child levels and rooms are shown under the level's label.
        /// </summary>
        public bool IsShowChildNodeNames
        {
            get { return _isShowChildNodeNames; }
            set
            {
                _isShowChildNodeNames = value;
                UpdateText();
                OnPropertyChanged("IsShowChildNodeNames");
            }
        }

        /// <summary>
        /// The level shown by the node. Setting it takes the level's label and colour and sizes
        /// the node to the level's area; the diagram must be set before.
        /// </summary>
        public RoomLevel RoomLevel
        {
            get { return _roomLevel; }
            set
            {
                if (_roomLevel != null)
                {
                    _roomLevel.PropertyChanged -= _roomLevelChangedEventHandler;
                }
                _roomLevel = value;
                if (_roomLevel != null)
                {
                    _roomLevelID = _roomLevel.ID;
                    _roomLevel.PropertyChanged += _roomLevelChangedEventHandler;
                    UpdateText();
                    UpdateColor();
                    NotifyNodeObjectSet();
                }
                OnPropertyChanged("RoomLevel");
            }
        }

        /// <summary>
        /// The id of the level; before a level is bound (after LoadFromXml) the id read from XML.
        /// </summary>
        public int RoomLevelID
        {
            get { return _roomLevel == null ? _roomLevelID : _roomLevel.ID; }
        }

        protected override decimal DefaultArea
        {
            get { return DEFAULT_AREA; }
        }

        protected override decimal ObjectArea
        {
            get { return _areaData == null ? 0 : _areaData.FunctionPlannerGrossArea; }
        }

        /// <summary>
        /// True when the level has child levels or rooms.
        /// </summary>
        public bool HasChildren()
        {
            if (_roomLevel == null)
            {
                return false;
            }
            return ChildLevels().Any() || ChildRooms().Any();
        }

        /// <summary>
        /// The node no longer follows changes of its level and area data.
        /// </summary>
        public void NotifyNodeDeleted()
        {
            if (_roomLevel != null)
            {
                _roomLevel.PropertyChanged -= _roomLevelChangedEventHandler;
            }
            if (_areaData != null)
            {
                _areaData.PropertyChanged -= _areaDataChangedEventHandler;
            }
        }

        /// <summary>
        /// The lists of all levels and rooms, in which the node finds its children.
        /// </summary>
        public void SetRoomLevelsAndRooms(IEnumerable<RoomLevel> levels, IEnumerable<Room> rooms)
        {
            _levels = levels;
            _rooms = rooms;
            UpdateText();
        }

        protected override void SetObjectArea(decimal newArea)
        {
            if (_areaData != null && ObjectArea != newArea)
            {
                _areaData.ChangeFunctionPlannerGrossArea(newArea);
            }
        }

        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            _roomLevelID = context.ReadInt("id", xmlElement);
            _isShowChildNodeNames = context.ReadInt("showChildNames", xmlElement) != 0;
        }

        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            context.WriteInt(RoomLevelID, "id", xmlElement);
            context.WriteInt(_isShowChildNodeNames ? 1 : 0, "showChildNames", xmlElement);
        }

        private IEnumerable<RoomLevel> ChildLevels()
        {
            if (_levels == null) return Enumerable.Empty<RoomLevel>();
            return _levels.Where(l => l.ParentID == _roomLevel.ID);
        }

        private IEnumerable<Room> ChildRooms()
        {
            if (_rooms == null) return Enumerable.Empty<Room>();
            return _rooms.Where(r => r.Level == _roomLevel.ID);
        }

        private void AreaDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change made by resizing this node is already its size.
            if (e.PropertyName == "FunctionPlannerGrossArea" && !_inResize && _diagram != null)
            {
                NotifyNodeObjectSet();
            }
        }

        private void RoomLevelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name" || e.PropertyName == "Label" || e.PropertyName == "Number")
            {
                UpdateText();
            }
            else if (e.PropertyName == "Color")
            {
                UpdateColor();
            }
        }

        private void UpdateColor()
        {
            SetBrushColor(string.IsNullOrEmpty(_roomLevel.Color) ? DEFAULT_COLOR : _roomLevel.Color);
        }

        /// <summary>
        /// The level's label, followed by one line per child level and room when
        /// IsShowChildNodeNames is set.
        /// </summary>
        private void UpdateText()
        {
            if (_roomLevel == null)
            {
                return;
            }
            StringBuilder text = new StringBuilder(_roomLevel.Label);
            if (_isShowChildNodeNames)
            {
                foreach (RoomLevel level in ChildLevels())
                {
                    text.Append("\n").Append(level.Label);
                }
                foreach (Room room in ChildRooms())
                {
                    text.Append("\n").Append(room.Label);
                }
            }
            Text = text.ToString();
        }
    }
}
