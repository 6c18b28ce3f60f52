/*
 * Models a requirement relating two endpoints, each a room or a room level, classified by a
 * RequirementDefinition and stored in the requirement_relation table. Four constructors take an
 * explicit id and four pass 0 to DBRecord. All of them assign the definition through its setter,
 * so edits to the definition's name, type, invert flag or stroke settings come back as a
 * Definition change on this requirement. Setters flag the record changed and raise notifications;
 * RequirementLink restyles on the Definition and Inverse ones. Save chooses insert, delete or
 * update from the DBRecord flags, while Load fills only scalar columns and leaves endpoints and
 * definition to the constructor.
 */
#region Using
using System;
using System.ComponentModel;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;
using Torvoza.Galtenix.Graph.Model;
using MindFusion.Diagramming.Wpf;
#endregion

namespace Torvoza.Galtenix.Graph.Model {
	public class Requirement : DBRecord {
		private RequirementDefinition _definition;
		private string _description;
		private bool _inverse;
		private string _unit;
		private int _value;

		private RoomLevel _fromLevel;
		private RoomLevel _toLevel;
		private Room _fromRoom;
		private Room _toRoom;

		private PropertyChangedEventHandler _definitionPropertyChangedHandler;

		#region Constructors

		public Requirement(int id, Project project, RequirementDefinition definition, Room fromRoom, Room toRoom) : base(id, project) {
			// Must exist before Definition is assigned on the next line, because that setter
			// subscribes this handler to the definition.
			_definitionPropertyChangedHandler = DefinitionPropertyChanged;
			Definition = definition;
			// Endpoints go straight to fields and raise no notification. The Definition assignment
			// above already set lHasChanged, so Save will not skip the record as unchanged.
			_fromRoom = fromRoom;
			_toRoom = toRoom;
		}

		public Requirement(int id, Project project, RequirementDefinition definition, Room fromRoom, RoomLevel toLevel) : base(id, project) {
			_definitionPropertyChangedHandler = DefinitionPropertyChanged;
			Definition = definition;
			_fromRoom = fromRoom;
			_toLevel = toLevel;
		}

		public Requirement(int id, Project project, RequirementDefinition definition, RoomLevel fromLevel, Room toRoom) : base(id, project) {
			_definitionPropertyChangedHandler = DefinitionPropertyChanged;
			Definition = definition;
			_fromLevel = fromLevel;
			_toRoom = toRoom;
		}

		public Requirement(int id, Project project, RequirementDefinition definition, RoomLevel fromLevel, RoomLevel toLevel) : base(id, project) {
			_definitionPropertyChangedHandler = DefinitionPropertyChanged;
			Definition = definition;
			_fromLevel = fromLevel;
			_toLevel = toLevel;
		}

		public Requirement(Project project, RequirementDefinition definition, Room fromRoom, Room toRoom) : base(0, project) {
			_definitionPropertyChangedHandler = DefinitionPropertyChanged;
			Definition = definition;
			_fromRoom = fromRoom;
			_toRoom = toRoom;
		}

		public Requirement(Project project, RequirementDefinition definition, Room fromRoom, RoomLevel toLevel) : base(0, project) {
			_definitionPropertyChangedHandler = DefinitionPropertyChanged;
			Definition = definition;
			_fromRoom = fromRoom;
			_toLevel = toLevel;
		}

		public Requirement(Project project, RequirementDefinition definition, RoomLevel fromLevel, Room toRoom) : base(0, project) {
			_definitionPropertyChangedHandler = DefinitionPropertyChanged;
			Definition = definition;
			_fromLevel = fromLevel;
			_toRoom = toRoom;
		}

		public Requirement(Project project, RequirementDefinition definition, RoomLevel fromLevel, RoomLevel toLevel) : base(0, project) {
			_definitionPropertyChangedHandler = DefinitionPropertyChanged;
			Definition = definition;
			_fromLevel = fromLevel;
			_toLevel = toLevel;
		}
		#endregion

		#region Properties
		public RoomLevel FromLevel {
			get {
				return _fromLevel;
			}
			set {
				// Assigning the current value returns early without setting the change flag or
				// notifying.
				if(_fromLevel == value) return;
				_fromLevel = value;
				lHasChanged = true;
				OnPropertyChanged("FromLevel");
			}
		}

		public RoomLevel ToLevel {
			get {
				return _toLevel;
			}
			set {
				if(_toLevel == value) return;
				_toLevel = value;
				lHasChanged = true;
				OnPropertyChanged("ToLevel");
			}
		}

		public Room FromRoom {
			get {
				return _fromRoom;
			}
			set {
				if(_fromRoom == value) return;
				_fromRoom = value;
				lHasChanged = true;
				OnPropertyChanged("FromRoom");
			}
		}

		public Room ToRoom {
			get {
				return _toRoom;
			}
			set {
				if(_toRoom == value) return;
				_toRoom = value;
				lHasChanged = true;
				OnPropertyChanged("ToRoom");
			}
		}

		public RequirementDefinition Definition {
			get {
				return _definition;
			}
			set {
				if(_definition == value) return;
				// Detaches from the previous definition so its later edits no longer reach this
				// requirement.
				if(_definition != null) {
					_definition.PropertyChanged -= _definitionPropertyChangedHandler;
				}
				_definition = value;
				lHasChanged = true;
				_definition.PropertyChanged += _definitionPropertyChangedHandler;
				OnPropertyChanged("Definition");
			}
		}

		public string Description {
			get {
				return _description;
			}
			set {
				if(_description == value) return;
				_description = value;
				lHasChanged = true;
				OnPropertyChanged("Description");
			}
		}

		/// <summary>
		/// A from-level wins over a from-room; the room's label is used only when no level is set.
		/// </summary>
		public string FromItemName {
			get {
				if(_fromLevel != null)
					return _fromLevel.Label;
				return _fromRoom.Label;
			}
		}

		public bool Inverse {
			get {
				return _inverse;
			}
			set {
				if(_inverse == value) return;
				_inverse = value;
				lHasChanged = true;
				OnPropertyChanged("Inverse");
			}
		}

		public string Label {
			get {
				// With Inverse set, a definition named Near gives the LANG_NOT text, a space and
				// "near"; otherwise the name is returned unchanged.
				if(Inverse) {
					return Language.Language.GetLang("LANG_NOT") + " " + _definition.Name.ToLower();
				}
				return _definition.Name;
			}
		}

		public string LongLabel {
			get {
				// Prefixes the definition type, so a type Distance with label Near reads
				// "Distance: Near".
				return string.Format("{0}: {1}", _definition.Type, Label);
			}
		}

		public string ToItemName {
			get {
				if(_toLevel != null)
					return _toLevel.Label;
				return _toRoom.Label;
			}
		}

		public string Unit {
			get {
				return _unit;
			}
			set {
				if(_unit == value) return;
				_unit = value;
				lHasChanged = true;
				OnPropertyChanged("Unit");
			}
		}

		public int Value {
			get {
				return _value;
			}
			set {
				if(_value == value) return;
				_value = value;
				lHasChanged = true;
				OnPropertyChanged("Value");
			}
		}
		#endregion

		private void DefinitionPropertyChanged(object sender, PropertyChangedEventArgs e) {
			// Weight and any other definition properties are ignored; only Type and the properties
			// that shape a link's text or stroke are forwarded.
			if(e.PropertyName == "Name" || e.PropertyName == "Type" || e.PropertyName == "StrokeColor" || e.PropertyName == "StrokeThickness" || e.PropertyName == "StrokeDashStyle" || e.PropertyName == "CanInvert" ||
				e.PropertyName == "InverseStrokeColor" || e.PropertyName == "InverseStrokeThickness" || e.PropertyName == "InverseStrokeDashStyle") {
				OnPropertyChanged("Definition");
			}
		}

		public override bool Load(SQLQuery query) {
			// Reads into backing fields, bypassing setters, so loading raises no notifications.
			_description = query.FieldGetStringByName("description");
			_inverse = query.FieldGetBoolByName("inverse");
			_unit = query.FieldGetStringByName("unit");
			_value = query.FieldGetIntByName("value");
			return true;
		}

		public override bool Save() {
			// An unchanged existing record needs no write, and one created and deleted before ever
			// being stored never reaches the database.
			if(!lNew && !lDeleted && !lHasChanged) return true;
			if(lNew && lDeleted) return true;
			string q;
			object[] o, t;
			if(lNew) {
				q = "INSERT INTO requirement_relation (from_level, to_level, from_room, " +
					"to_room, definition_id, description, inverse, unit, value) VALUES " +
					"(?, ?, ?, ?, ?, ?, ?, ?, ?) RETURNING id";
				o = new object[9];
				// Unset endpoints leave null in their parameter slot.
				if(_fromLevel != null) o[0] = _fromLevel.ID;
				if(_toLevel != null) o[1] = _toLevel.ID;
				if(_fromRoom != null) o[2] = _fromRoom.ID;
				if(_toRoom != null) o[3] = _toRoom.ID;
				o[4] = _definition.ID;
				o[5] = _description;
				o[6] = _inverse;
				o[7] = _unit;
				o[8] = _value;
				// One flag per parameter, in the same order as o.
				t = new object[] { true, true, true, true, false, true, false, true, true };

			} else if(lDeleted) {
				q = "DELETE FROM requirement_relation WHERE id=?";
				// A delete needs only the row id.
				o = new object[] { nID };
				t = new object[] { false };
			} else {
				q = "UPDATE requirement_relation SET from_level=?, to_level=?, from_room=?, " +
					"to_room=?, definition_id=?, description=?, inverse=?, unit=?, value=? WHERE id=?";
				o = new object[10];
				if(_fromLevel != null) o[0] = _fromLevel.ID;
				if(_toLevel != null) o[1] = _toLevel.ID;
				if(_fromRoom != null) o[2] = _fromRoom.ID;
				if(_toRoom != null) o[3] = _toRoom.ID;
				o[4] = _definition.ID;
				o[5] = _description;
				o[6] = _inverse;
				o[7] = _unit;
				o[8] = _value;
				// The id goes last to match the WHERE clause placeholder.
				o[9] = nID;
				t = new object[] { true, true, true, true, false, true, false, true, true, false };
			}
			SQLQuery query = SQLQuery.ExecuteQuery(oProject.Connection, q, o, t);
			bool bRet = query.Success;
			if(bRet) {
				// Only an insert reads back an id, the one produced by RETURNING id.
				if(lNew) nID = query.FieldGetInt(1);
				lNew = false;
				lHasChanged = false;
			}
			// The query is closed whether or not it succeeded.
			query.Close();
			return bRet;
		}
	} //Requirement
}
