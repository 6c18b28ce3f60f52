/*
 * Wraps one requirement as a list entry seen from either a room or a room level. Each constructor
 * takes one of the two and leaves the other null, and OtherMemberLabel uses that to choose the
 * text it shows.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;
using System.Windows;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    class RequirementListItemViewModel : Torvoza.MVVM.ViewModelBase
    {
        #region Member
        private readonly Requirement _requirement;
        private readonly RoomLevel _roomLevel;
        private readonly Room _room;
        private readonly bool _isFromMember;
        #endregion

        #region Constructors
        public RequirementListItemViewModel(Requirement requirement, Room room)
        {
            _requirement = requirement;
            _roomLevel = null;
            _room = room;
            // True when this room is the requirement's FromRoom, compared by ID; false when
            // FromRoom is null. The room is dereferenced whenever FromRoom is set.
            _isFromMember = _requirement.FromRoom != null && _requirement.FromRoom.ID == _room.ID;
        }

        public RequirementListItemViewModel(Requirement requirement, RoomLevel roomLevel)
        {
            _requirement = requirement;
            _roomLevel = roomLevel;
            _room = null;
            // Same test on the level side, using FromLevel and the level's ID.
            _isFromMember = _requirement.FromLevel != null && _requirement.FromLevel.ID == _roomLevel.ID;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Label of the connected rioomLevel or room
        /// </summary>
        public string OtherMemberLabel
        {
            get {
                // Returns text for the member passed to the constructor: the room's FullName when
                // a room was given, otherwise the level's Label.
                if (_room != null)
                {
                    return _room.FullName;
                }
                else
                {
                    return _roomLevel.Label;
                }
            }
        }

        /// <summary>
        /// Requirement of the item
        /// </summary>
        public Requirement Requirement
        {
            get { return _requirement; }
        }

        #endregion
    }
}
