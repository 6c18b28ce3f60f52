/*
 * Draws one Requirement as a diagram link whose stroke and text come from the requirement's
 * definition, using the inverse stroke set while the requirement is inverted. The link subscribes
 * to its requirement and restyles on Definition or Inverse changes, which also covers the
 * definition edits Requirement forwards. When the user reattaches a link end, the requirement's
 * endpoints are rewritten from the origin and destination nodes. XML persistence saves the
 * requirement and stores only its id; after loading, RequirementID reports that id until a
 * Requirement is assigned.
 */
#region Using
using MindFusion.Diagramming.Wpf;
using System.Xml;
using Torvoza.Galtenix.Classes;
using System.Windows;
using System.ComponentModel;
#endregion

namespace Torvoza.Galtenix.Graph.Model {
	class RequirementLink : DiagramLink {
		private int _requirementID;
		private Requirement _requirement;
		/// <summary>
		/// Created in SetDefaults and used to subscribe to and unsubscribe from the current
		/// requirement.
		/// </summary>
		private PropertyChangedEventHandler _requirementChangedEventHandler;

		public RequirementLink(MindFusion.Diagramming.Wpf.Diagram d)
			: base(d) {
			SetDefaults();
		}

		public RequirementLink(MindFusion.Diagramming.Wpf.Diagram d, DiagramNode fromNode, DiagramNode toNode)
			: base(d, fromNode, toNode) {
			SetDefaults();
		}

		public RequirementLink(RequirementLink prototype, DiagramNode fromNode, DiagramNode toNode)
			: base(prototype, fromNode, toNode) {
			// The copy shares the prototype's Requirement instance rather than a clone.
			_requirementID = prototype._requirementID;
			_requirement = prototype._requirement;
		}

		#region Properties

		public Requirement Requirement {
			get { return _requirement; }
			set {
				if(_requirement != null) {
					_requirement.PropertyChanged -= _requirementChangedEventHandler;
				}
				_requirement = value;
				_requirement.PropertyChanged += _requirementChangedEventHandler;
				// Styles the link immediately so it matches the requirement before any change
				// event arrives.
				if(_requirement.Inverse) UpdateAllInverseStyleProperties();
				else UpdateAllStyleProperties();
			}
		}

		public int RequirementID {
			get {
				// Until a requirement is attached, this reports the id read from XML or copied
				// from a prototype.
				if(Requirement == null) return _requirementID;
				return Requirement.ID;
			}
		}

		#endregion
		#region Methods

		protected override void CompleteModify(Point end, InteractionState state) {
			base.CompleteModify(end, state);
			// Each branch sets one member of the from or to pair and nulls the other. Nodes of
			// other types leave the requirement unchanged.
			if(Origin is RoomLevelNode) {
				RoomLevel fromLevel = (Origin as RoomLevelNode).RoomLevel;
				Requirement.FromLevel = fromLevel;
				Requirement.FromRoom = null;
				if(Destination is RoomLevelNode) {
					RoomLevel toLevel = (Destination as RoomLevelNode).RoomLevel;
					Requirement.ToLevel = toLevel;
					Requirement.ToRoom = null;
				} else if(Destination is RoomNode) {
					Room toRoom = (Destination as RoomNode).Room;
					Requirement.ToLevel = null;
					Requirement.ToRoom = toRoom;
				}
			} else if(Origin is RoomNode) {
				RoomNode node = Origin as RoomNode;
					Requirement.FromLevel = null;
					Requirement.FromRoom = node.Room;
				if(Destination is RoomLevelNode) {
					RoomLevel toLevel = (Destination as RoomLevelNode).RoomLevel;
					Requirement.ToLevel = toLevel;
					Requirement.ToRoom = null;
				} else if(Destination is RoomNode) {
					RoomNode toNode = Destination as RoomNode;
					Requirement.ToRoom = toNode.Room;
					Requirement.ToLevel = null;
				}
			}
		}

		protected override DiagramItemProperties CreateProperties() {
			return new RequirementLinkProperties();
		}

		protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context) {
			base.LoadFromXml(xmlElement, context);
			_requirementID = context.ReadInt("id", xmlElement);
		}

		protected override void RestoreProperties(DiagramItemProperties props) {
			base.RestoreProperties(props);
			RequirementLinkProperties p = (RequirementLinkProperties)props;
			_requirementID = p._requirementID;
			// Assigned directly, bypassing the Requirement setter, so no subscription or restyling
			// happens here.
			_requirement = p._requirement;
		}

		protected override void SaveProperties(DiagramItemProperties props) {
			base.SaveProperties(props);
			RequirementLinkProperties p = (RequirementLinkProperties)props;
			p._requirementID = _requirementID;
			p._requirement = _requirement;
		}

		protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context) {
			base.SaveToXml(xmlElement, context);
			// Saving first gives a new requirement its database id, so the id written next refers
			// to a stored row.
			Requirement.Save();
			context.WriteInt(Requirement.ID, "id", xmlElement);
		}

		private void RequirementPropertyChanged(object sender, PropertyChangedEventArgs e) {
			// Label depends on the definition name and Inverse, so the text is refreshed along
			// with the stroke.
			if(e.PropertyName == "Definition" || e.PropertyName == "Inverse") {
				if(_requirement.Inverse) UpdateAllInverseStyleProperties();
				else UpdateAllStyleProperties();
			}
		}

		private void SetDefaults() {
			StrokeDashStyle = System.Windows.Media.DashStyles.Solid;
			TextStyle = LinkTextStyle.Follow;
			_requirementChangedEventHandler = RequirementPropertyChanged;
		}

		private void UpdateAllInverseStyleProperties() {
			// An existing solid brush is replaced only when its color differs, and any other brush
			// is replaced by a solid one. Each comparison avoids reassigning an unchanged
			// property.
			if(Stroke is System.Windows.Media.SolidColorBrush) {
				if(((System.Windows.Media.SolidColorBrush)Stroke).Color != _requirement.Definition.InverseStrokeColor) {
					Stroke = new System.Windows.Media.SolidColorBrush(_requirement.Definition.InverseStrokeColor);
				}
			} else {
				Stroke = new System.Windows.Media.SolidColorBrush(_requirement.Definition.InverseStrokeColor);
			}
			if(StrokeThickness != _requirement.Definition.InverseStrokeThickness) {
				StrokeThickness = _requirement.Definition.InverseStrokeThickness;
			}
			if(StrokeDashStyle != _requirement.Definition.InverseStrokeDashStyle) {
				StrokeDashStyle = _requirement.Definition.InverseStrokeDashStyle;
			}
			if(Text != _requirement.Label) {
				Text = _requirement.Label;
			}
		}

		/// <summary>
		/// Same steps as UpdateAllInverseStyleProperties, using the normal stroke settings.
		/// </summary>
		private void UpdateAllStyleProperties() {
			if(Stroke is System.Windows.Media.SolidColorBrush) {
				if(((System.Windows.Media.SolidColorBrush)Stroke).Color != _requirement.Definition.StrokeColor) {
					Stroke = new System.Windows.Media.SolidColorBrush(_requirement.Definition.StrokeColor);
				}
			} else {
				Stroke = new System.Windows.Media.SolidColorBrush(_requirement.Definition.StrokeColor);
			}
			if(StrokeThickness != _requirement.Definition.StrokeThickness) {
				StrokeThickness = _requirement.Definition.StrokeThickness;
			}
			if(StrokeDashStyle != _requirement.Definition.StrokeDashStyle) {
				StrokeDashStyle = _requirement.Definition.StrokeDashStyle;
			}
			if(Text != _requirement.Label) {
				Text = _requirement.Label;
			}
		}
		#endregion
	}
}
