using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The gross and net areas of one room level (or of the project's top item) as the function
    /// planner and the room level area panel edit them. The values as entered are taken from the
    /// room level by Reload and written back by Save; until then edits stay here, so they can be
    /// compared with the level. Designed and programmed values of a level with child levels are the
    /// totals of its children, worked out by ComputeAreaData. Factors are gross / net rounded to
    /// two places, 0 when the net area is 0.
    /// </summary>
    public class GrossNetAreaData : INotifyPropertyChanged
    {
        private readonly AbstractRoomLevel _level;
        private GrossNetAreaData _parent;
        private readonly List<GrossNetAreaData> _children = new List<GrossNetAreaData>();

        // Values as entered.
        private decimal _designedGrossArea;
        private decimal _functionPlannerGrossArea;
        private decimal _functionPlannerNetArea;
        private decimal _programmedGrossNetFactor;

        // Totals over the child levels.
        private decimal _sumDesignedGrossArea;
        private decimal _sumDesignedNetArea;
        private decimal _sumProgrammedGrossArea;
        private decimal _sumProgrammedNetArea;

        // Exactly one of the two planner values is locked; the locked one is kept when the other
        // planner values change.
        private bool _lockFunctionPlannerGrossArea;
        private bool _lockFunctionPlannerGrossNetFactor = true;

        internal GrossNetAreaData(AbstractRoomLevel level, GrossNetAreaData parent)
        {
            _level = level;
            _parent = parent;
            if (parent != null)
            {
                parent._children.Add(this);
            }
            ReadFromLevel();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public decimal DesignedGrossArea
        {
            get { return HasChildren ? _sumDesignedGrossArea : _designedGrossArea; }
        }

        /// <summary>
        /// The designed gross area as entered for this level, whether or not it has children.
        /// </summary>
        public decimal DesignedGrossAreaNotComputed
        {
            get { return _designedGrossArea; }
        }

        public decimal DesignedGrossNetFactor
        {
            get { return Factor(DesignedGrossArea, DesignedNetArea); }
        }

        public decimal DesignedNetArea
        {
            get
            {
                if (HasChildren) return _sumDesignedNetArea;
                return RoomLevel == null ? 0 : RoomLevel.DesignedNetArea;
            }
        }

        public decimal FunctionPlannerGrossArea
        {
            get { return _functionPlannerGrossArea; }
        }

        /// <summary>
        /// The planner gross area over the programmed net area.
        /// </summary>
        public decimal FunctionPlannerGrossNetFactor
        {
            get { return Factor(_functionPlannerGrossArea, ProgrammedNetArea); }
        }

        /// <summary>
        /// A new planner net area keeps the planner factor when it is locked (the gross area
        /// follows), else it keeps the gross area (the factor follows).
        /// </summary>
        public decimal FunctionPlannerNetArea
        {
            get { return _functionPlannerNetArea; }
            set
            {
                if (_functionPlannerNetArea == value) return;
                decimal factor = FunctionPlannerGrossNetFactor;
                _functionPlannerNetArea = value;
                if (_lockFunctionPlannerGrossNetFactor && factor != 0)
                {
                    _functionPlannerGrossArea = Math.Round(ProgrammedNetArea * factor, 2);
                }
                PlannerChanged();
            }
        }

        public bool LockFunctionPlannerGrossArea
        {
            get { return _lockFunctionPlannerGrossArea; }
            set
            {
                _lockFunctionPlannerGrossArea = value;
                _lockFunctionPlannerGrossNetFactor = !value;
                OnPropertyChanged("LockFunctionPlannerGrossArea");
                OnPropertyChanged("LockFunctionPlannerGrossNetFactor");
            }
        }

        public bool LockFunctionPlannerGrossNetFactor
        {
            get { return _lockFunctionPlannerGrossNetFactor; }
            set
            {
                _lockFunctionPlannerGrossNetFactor = value;
                _lockFunctionPlannerGrossArea = !value;
                OnPropertyChanged("LockFunctionPlannerGrossNetFactor");
                OnPropertyChanged("LockFunctionPlannerGrossArea");
            }
        }

        /// <summary>
        /// A leaf level's programmed gross area is its net area times its factor (a factor of 0
        /// counts as 1).
        /// </summary>
        public decimal ProgrammedGrossArea
        {
            get
            {
                if (HasChildren) return _sumProgrammedGrossArea;
                decimal factor = _programmedGrossNetFactor == 0 ? 1 : _programmedGrossNetFactor;
                return Math.Round(ProgrammedNetArea * factor, 2);
            }
        }

        public decimal ProgrammedGrossNetFactor
        {
            get { return _programmedGrossNetFactor; }
        }

        /// <summary>
        /// A leaf level's programmed net area is the sum over its rooms, or the planner net area
        /// while it has no rooms.
        /// </summary>
        public decimal ProgrammedNetArea
        {
            get
            {
                if (HasChildren) return _sumProgrammedNetArea;
                if (RoomLevel == null) return 0;
                return RoomLevel.RoomCount > 0 ? RoomLevel.SumProgrammedNetArea : _functionPlannerNetArea;
            }
        }

        private bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        private RoomLevel RoomLevel
        {
            get { return _level as RoomLevel; }
        }

        public void ChangeDesignedGrossArea(decimal value)
        {
            if (_designedGrossArea == value) return;
            _designedGrossArea = value;
            OnPropertyChanged("DesignedGrossArea");
            OnPropertyChanged("DesignedGrossNetFactor");
            if (_parent != null) _parent.ComputeTotalsUpwards();
        }

        /// <summary>
        /// A new planner gross area keeps the planner factor when it is locked: the planner net
        /// area follows.
        /// </summary>
        public void ChangeFunctionPlannerGrossArea(decimal value)
        {
            if (_functionPlannerGrossArea == value) return;
            decimal factor = FunctionPlannerGrossNetFactor;
            _functionPlannerGrossArea = value;
            if (_lockFunctionPlannerGrossNetFactor && factor != 0)
            {
                _functionPlannerNetArea = Math.Round(value / factor, 2);
            }
            PlannerChanged();
        }

        /// <summary>
        /// A new planner factor keeps the planner gross area: the planner net area becomes gross /
        /// factor. Where the net area comes from rooms or child levels, the gross area becomes net
        /// × factor instead.
        /// </summary>
        public void ChangeFunctionPlannerGrossNetFactor(decimal value)
        {
            if (value == FunctionPlannerGrossNetFactor) return;
            bool ownNetArea = !HasChildren && RoomLevel != null && RoomLevel.RoomCount == 0;
            if (ownNetArea && value != 0)
            {
                _functionPlannerNetArea = Math.Round(_functionPlannerGrossArea / value, 2);
            }
            else
            {
                _functionPlannerGrossArea = Math.Round(ProgrammedNetArea * value, 2);
            }
            PlannerChanged();
        }

        public void ChangeProgrammedGrossNetFactor(decimal value)
        {
            if (_programmedGrossNetFactor == value) return;
            _programmedGrossNetFactor = value;
            OnPropertyChanged("ProgrammedGrossNetFactor");
            OnPropertyChanged("ProgrammedGrossArea");
            if (_parent != null) _parent.ComputeTotalsUpwards();
        }

        /// <summary>
        /// Works out the totals of this level and of all levels below it, children first.
        /// </summary>
        public void ComputeAreaData()
        {
            foreach (GrossNetAreaData child in _children)
            {
                child.ComputeAreaData();
            }
            ComputeTotals();
        }

        /// <summary>
        /// Drops the edits: takes the values of the room level again.
        /// </summary>
        public void Reload()
        {
            ReadFromLevel();
            ComputeTotals();
            if (_parent != null) _parent.ComputeTotalsUpwards();
        }

        /// <summary>
        /// Writes the values into the room level and saves it. The top item has nothing to save.
        /// </summary>
        public bool Save()
        {
            if (RoomLevel == null) return true;
            RoomLevel.DesignedGrossArea = _designedGrossArea;
            RoomLevel.FunctionPlannerGrossArea = _functionPlannerGrossArea;
            RoomLevel.FunctionPlannerNetArea = _functionPlannerNetArea;
            RoomLevel.ProgrammedGrossNetFactor = _programmedGrossNetFactor;
            return RoomLevel.Save();
        }

        internal int LevelID
        {
            get { return _level.ID; }
        }

        internal IEnumerable<GrossNetAreaData> Children
        {
            get { return _children; }
        }

        internal void Detach()
        {
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent.ComputeTotalsUpwards();
            _parent = null;
        }

        private void ReadFromLevel()
        {
            if (RoomLevel == null) return;
            _designedGrossArea = RoomLevel.DesignedGrossArea;
            _functionPlannerGrossArea = RoomLevel.FunctionPlannerGrossArea;
            _functionPlannerNetArea = RoomLevel.FunctionPlannerNetArea;
            _programmedGrossNetFactor = RoomLevel.ProgrammedGrossNetFactor;
            OnPropertyChanged("FunctionPlannerGrossArea");
            OnPropertyChanged("FunctionPlannerNetArea");
            OnPropertyChanged("FunctionPlannerGrossNetFactor");
        }

        private void ComputeTotals()
        {
            _sumDesignedGrossArea = 0;
            _sumDesignedNetArea = 0;
            _sumProgrammedGrossArea = 0;
            _sumProgrammedNetArea = 0;
            foreach (GrossNetAreaData child in _children)
            {
                _sumDesignedGrossArea += child.DesignedGrossArea;
                _sumDesignedNetArea += child.DesignedNetArea;
                _sumProgrammedGrossArea += child.ProgrammedGrossArea;
                _sumProgrammedNetArea += child.ProgrammedNetArea;
            }
            OnPropertyChanged("DesignedGrossArea");
            OnPropertyChanged("DesignedNetArea");
            OnPropertyChanged("DesignedGrossNetFactor");
            OnPropertyChanged("ProgrammedGrossArea");
            OnPropertyChanged("ProgrammedNetArea");
            OnPropertyChanged("FunctionPlannerGrossNetFactor");
        }

        private void ComputeTotalsUpwards()
        {
            ComputeTotals();
            if (_parent != null) _parent.ComputeTotalsUpwards();
        }

        private void PlannerChanged()
        {
            OnPropertyChanged("FunctionPlannerGrossArea");
            OnPropertyChanged("FunctionPlannerNetArea");
            OnPropertyChanged("FunctionPlannerGrossNetFactor");
            // A leaf's programmed net area is its planner net area while it has no rooms.
            OnPropertyChanged("ProgrammedNetArea");
            OnPropertyChanged("ProgrammedGrossArea");
            if (_parent != null) _parent.ComputeTotalsUpwards();
        }

        private static decimal Factor(decimal gross, decimal net)
        {
            return net == 0 ? 0 : Math.Round(gross / net, 2);
        }

        // The function planner's properties panel (RoomLevelPropertiesViewModel) shows the
        // programmed values as GrossArea, GrossNetFactor and NetArea and the planner values as
        // ProgrammedGrossArea, ProgrammedGrossNetFactor and ProgrammedNetArea, and listens for
        // these names; each change is raised under its own name and under the panel's name.
        private static readonly Dictionary<string, string> PanelNames = new Dictionary<string, string>
        {
            { "ProgrammedGrossArea", "GrossArea" },
            { "ProgrammedGrossNetFactor", "GrossNetFactor" },
            { "ProgrammedNetArea", "NetArea" },
            { "FunctionPlannerGrossArea", "ProgrammedGrossArea" },
            { "FunctionPlannerGrossNetFactor", "ProgrammedGrossNetFactor" },
            { "FunctionPlannerNetArea", "ProgrammedNetArea" },
            { "LockFunctionPlannerGrossArea", "LockProgrammedGrossArea" },
            { "LockFunctionPlannerGrossNetFactor", "LockProgrammedGrossNetFactor" }
        };

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
                string panelName;
                if (PanelNames.TryGetValue(propertyName, out panelName))
                {
                    handler(this, new PropertyChangedEventArgs(panelName));
                }
            }
        }
    }
}
