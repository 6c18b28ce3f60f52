/*
 * Describes a kind of requirement: its type and name, a weight, whether it can be inverted, and
 * stroke color, thickness and dash style for normal and inverted display, stored in the
 * requirement_definition table. Load turns stored strings into colors and dash styles and
 * localizes type and name for rows not flagged user-defined; Save converts them back to strings.
 * Built-in definitions get only weight, invert and stroke columns updated and are not deleted by
 * Save, while user-defined ones write every column. Requirement forwards most setter notifications
 * as its own Definition change.
 */
using MindFusion.Diagramming.Wpf;
#region Using
using System;
using System.Windows.Media;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;
using Torvoza.Galtenix.Graph.ViewModel;
#endregion

namespace Torvoza.Galtenix.Graph.Model {
	public class RequirementDefinition : DBRecord {
		private string _type;
		private int _weight;

		private Color _strokeColor;
		private DashStyle _strokeDashStyle;
		private double _strokeThickness;

		/// <summary>
		/// Setters on this type set lHasChanged through DBRecord.OnPropertyChanged, so edits made
		/// through them are written by Save for existing rows.
		/// </summary>
		private bool _canInvert = true;
		private Color _inverseStrokeColor;
		private DashStyle _inverseStrokeDashStyle;
		private double _inverseStrokeThickness;

		public RequirementDefinition(int id, Project project) : base(id, project) {
		}

		public RequirementDefinition(Project project) : base(0, project) {
			// UserDefined controls in Save whether type and name are written and whether a delete
			// actually removes the row.
			UserDefined = true;

			// Set through the properties, so each default raises a change notification.
			StrokeColor = Colors.Black;
			StrokeThickness = 1;
			StrokeDashStyle = DashStyles.Solid;

			CanInvert = true;
			InverseStrokeColor = Colors.Black;
			InverseStrokeThickness = 1;
			InverseStrokeDashStyle = DashStyles.Solid;
		}

		public bool CanInvert {
			get { return _canInvert; }
			set {
				if(_canInvert == value) return;
				_canInvert = value;
				OnPropertyChanged("CanInvert");
			}
		}

		public Color InverseStrokeColor {
			get { return _inverseStrokeColor; }
			set {
				if(_inverseStrokeColor == value) return;
				_inverseStrokeColor = value;
				OnPropertyChanged("InverseStrokeColor");
			}
		}

		public DashStyle InverseStrokeDashStyle {
			get { return _inverseStrokeDashStyle; }
			set {
				if(_inverseStrokeDashStyle == value) return;
				_inverseStrokeDashStyle = value;
				OnPropertyChanged("InverseStrokeDashStyle");
			}
		}

		public double InverseStrokeThickness {
			get { return _inverseStrokeThickness; }
			set {
				if(_inverseStrokeThickness == value) return;
				_inverseStrokeThickness = value;
				OnPropertyChanged("InverseStrokeThickness");
			}
		}

		public Color StrokeColor {
			get { return _strokeColor; }
			set {
				if(_strokeColor == value) return;
				_strokeColor = value;
				OnPropertyChanged("StrokeColor");
			}
		}

		public DashStyle StrokeDashStyle {
			get { return _strokeDashStyle; }
			set {
				if(_strokeDashStyle == value) return;
				_strokeDashStyle = value;
				OnPropertyChanged("StrokeDashStyle");
			}
		}

		public double StrokeThickness {
			get { return _strokeThickness; }
			set {
				if(_strokeThickness == value) return;
				_strokeThickness = value;
				OnPropertyChanged("StrokeThickness");
			}
		}

		public string Type {
			get { return _type; }
			set {
				if(_type == value) return;
				_type = value;
				OnPropertyChanged("Type");
			}
		}

		/// <summary>
		/// Plain auto-property set by Load or by the id-less constructor; changing it raises no
		/// notification.
		/// </summary>
		public bool UserDefined { get; set; }

		public int Weight {
			get { return _weight; }
			set {
				if(_weight == value) return;
				_weight = value;
				OnPropertyChanged("Weight");
			}
		}

		/// <summary>
		/// Declared with new, so it hides the base method and runs only when called through a
		/// RequirementDefinition reference. Both type and name must be non-empty.
		/// </summary>
		public new bool CanBeSaved() {
			if(string.IsNullOrEmpty(Type)) return false;
			if(string.IsNullOrEmpty(Name)) return false;
			return true;
		}

		public override bool Load(SQLQuery query) {
			UserDefined = query.FieldGetBoolByName("user_defined");
			StringToDashStyleConverter converter = new StringToDashStyleConverter();
			// Built-in rows hold keys: the stored type is prefixed with LANG_REQUIREMENTTYPE_ and
			// the name with LANG_, then looked up as localized text. User-defined rows hold the
			// text as entered.
			if(!UserDefined) {
				_type = Language.Language.GetLang("LANG_REQUIREMENTTYPE_" + query.FieldGetStringByName("type"));
				cName = Language.Language.GetLang("LANG_" + query.FieldGetStringByName("name"));
			} else {
				_type = query.FieldGetStringByName("type");
				cName = query.FieldGetStringByName("name");
			}
			_weight = query.FieldGetIntByName("weight");
			// An empty color string falls back to black and an empty dash style to solid, matching
			// the defaults of the id-less constructor.
			if(string.IsNullOrEmpty(query.FieldGetStringByName("stroke_color"))) _strokeColor = Colors.Black;
			else _strokeColor = (Color)ColorConverter.ConvertFromString(query.FieldGetStringByName("stroke_color"));
			if(string.IsNullOrEmpty(query.FieldGetStringByName("stroke_dash_style"))) _strokeDashStyle = DashStyles.Solid;
			else _strokeDashStyle = (DashStyle)converter.Convert(query.FieldGetStringByName("stroke_dash_style"), typeof(DashStyle), null, System.Globalization.CultureInfo.InvariantCulture);
			// Thickness is read as a decimal and converted to double.
			_strokeThickness = (double)query.FieldGetDecimalByName("stroke_thickness");
			_canInvert = query.FieldGetBoolByName("can_invert");
			if(string.IsNullOrEmpty(query.FieldGetStringByName("inverse_stroke_color"))) _inverseStrokeColor = Colors.Black;
			else _inverseStrokeColor = (Color)ColorConverter.ConvertFromString(query.FieldGetStringByName("inverse_stroke_color"));
			if(string.IsNullOrEmpty(query.FieldGetStringByName("inverse_stroke_dash_style"))) _inverseStrokeDashStyle = DashStyles.Solid;
			else _inverseStrokeDashStyle = (DashStyle)converter.Convert(query.FieldGetStringByName("inverse_stroke_dash_style"), typeof(DashStyle), null, System.Globalization.CultureInfo.InvariantCulture);
			_inverseStrokeThickness = (double)query.FieldGetDecimalByName("inverse_stroke_thickness");
			// Backing fields are filled without setters, and the change flag is cleared so a
			// freshly loaded definition counts as unchanged.
			lHasChanged = false;
			return true;
		}

		public override bool Save() {
			// Unchanged existing rows, and rows created then deleted before storage, need no
			// statement.
			if(!lNew && !lDeleted && !lHasChanged) return true;
			if(lNew && lDeleted) return true;
			string q;
			object[] o, t;
			DashStyleToStringConverter converter = new DashStyleToStringConverter();
			ColorConverter colorConverter = new ColorConverter();
			if(lNew) {
				q = "INSERT INTO requirement_definition (type, name, weight, stroke_color, stroke_thickness, stroke_dash_style, " +
					"can_invert, inverse_stroke_color, inverse_stroke_thickness, inverse_stroke_dash_style) VALUES (?,?,?,?,?,?,?,?,?,?) RETURNING id";
				// Colors and dash styles are turned into strings, the reverse of the conversions
				// in Load.
				o = new object[] { _type, cName, _weight, colorConverter.ConvertToString(_strokeColor), _strokeThickness, converter.Convert(_strokeDashStyle, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture),
				_canInvert, colorConverter.ConvertToString(_inverseStrokeColor), _inverseStrokeThickness, converter.Convert(_inverseStrokeDashStyle, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture)};
				t = new object[] { false, false, true, true, true, true, false, true, true, true };
				SQLQuery insertQuery = SQLQuery.ExecuteQuery(oProject.Connection, q, o, t);
				if(insertQuery.Success) {
					// The generated id is read by column name from the RETURNING clause.
					nID = insertQuery.FieldGetIntByName("id");
					lNew = false;
				}
				insertQuery.Close();
				return insertQuery.Success;
			} else if(lDeleted && UserDefined) {
				q = "DELETE FROM requirement_definition WHERE id=?";
				o = new object[] { nID };
				t = new object[] { false };
				bool deleteResult = SQLQuery.ExecuteNoneQuery(oProject.Connection, q, o, t);
				if(deleteResult) {
					lDeleted = false;
					lHasChanged = false;
					return deleteResult;
				}
				// The delete flag is cleared even when the delete fails.
				lDeleted = false;
				return deleteResult;
			} else {
				// For built-in rows, _type and cName hold localized text from Load, so writing
				// them would replace the stored keys; only user-defined rows write type and name.
				if(UserDefined) {
					q = "UPDATE requirement_definition SET type=?, name=?, weight=?, stroke_color=?, stroke_thickness=?, stroke_dash_style=?, " +
						"can_invert=?, inverse_stroke_color=?, inverse_stroke_thickness=?, inverse_stroke_dash_style=? WHERE id=?";
					o = new object[] { _type, cName, _weight, colorConverter.ConvertToString(_strokeColor), _strokeThickness,
				converter.Convert(_strokeDashStyle, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture),
					_canInvert, colorConverter.ConvertToString(_inverseStrokeColor), _inverseStrokeThickness,
				converter.Convert(_inverseStrokeDashStyle, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture), nID};
					// One flag per parameter, matching o in order; nID is last for the WHERE
					// clause.
					t = new object[] { false, false, true, false, false, true, false, false, false, true, false };
				} else {
					q = "UPDATE requirement_definition SET weight=?, stroke_color=?, stroke_thickness=?, stroke_dash_style=?, " +
						"can_invert=?, inverse_stroke_color=?, inverse_stroke_thickness=?, inverse_stroke_dash_style=? WHERE id=?";
					o = new object[] { _weight, colorConverter.ConvertToString(_strokeColor), _strokeThickness,
				converter.Convert(_strokeDashStyle, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture),
					_canInvert, colorConverter.ConvertToString(_inverseStrokeColor), _inverseStrokeThickness,
				converter.Convert(_inverseStrokeDashStyle, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture), nID};
					t = new object[] { true, false, false, true, false, false, false, true, false };
				}
				bool updateResult = SQLQuery.ExecuteNoneQuery(oProject.Connection, q, o, t);
				if(updateResult) {
					lDeleted = false;
					lHasChanged = false;
				}
				return updateResult;
			}
		}
	}
}
