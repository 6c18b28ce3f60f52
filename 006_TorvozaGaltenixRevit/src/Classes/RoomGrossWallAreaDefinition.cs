/*
 * Two read-only custom room attributes compute wall areas from Revit's spatial geometry at the
 * finish boundary. Both return 0 for a room without a location, or when the geometry calculator
 * throws ArgumentException, and both throw NotSupportedException on write. The gross version
 * converts and sums every side subface of the room solid. The net version groups side subface
 * areas by host wall and subtracts each wall's opening area, found by temporarily deleting inserts
 * inside a sub-transaction. It converts the total only once, at the end.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
	using System;
    using System.Collections.Generic;
	using Autodesk.Revit;
	using Autodesk.Revit.DB.Architecture;
	using Room = Autodesk.Revit.DB.Architecture.Room;
	using Autodesk.Revit.DB;
	using Torvoza.Galtenix.Addins.Classes;
	using Galtenix.Classes;


	public class RoomGrossWallAreaDefinition : AbstractCustomAttributeDefinition
	{
		private readonly Document doc;

		public RoomGrossWallAreaDefinition (Document doc)
			: base ("GaltenixExtraAttribute.GROSS_ROOM_WALL_AREA", "Gross wall area", "Dimensions", true)
		{
			this.doc = doc;
			this.LabelDescription =
				"Area of all the wallarea in the room - including openings like Windows and doors.";
		}
		
		public override object GetValueFrom (object fromObject)
		{
			Room room = (Room)fromObject;
			// Unplaced rooms return 0 as a boxed int, while computed results are boxed doubles.
			if (room.Location == null) {
				return 0;
			}
			
			SpatialElementBoundaryOptions opt = new SpatialElementBoundaryOptions {
				SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish
			};
			
			var pucb = new ProjectUnitConversions ();

			var calc = new SpatialElementGeometryCalculator (this.doc, opt);
			SpatialElementGeometryResults results;
			// An ArgumentException from the calculator yields 0; other exception types propagate.
			try {
				 results = calc.CalculateSpatialElementGeometry (room);
			} catch (Autodesk.Revit.Exceptions.ArgumentException) {
				return 0;
			}

		    Solid geometry = results.GetGeometry();

		    double grossArea = 0.0;

			foreach (Face face in geometry.Faces) {
				IList<SpatialElementBoundarySubface> subfaceList = results.GetBoundaryFaceInfo (face);
				foreach (var subface in subfaceList) {
					// Only side subfaces count, so top and bottom subfaces are skipped. Each area
					// is converted before it is added.
					if (subface.SubfaceType == SubfaceType.Side) {
						grossArea += pucb.RevitToGaltenixArea (subface.GetSubface ().Area);
					}
				}
			}
			
			return grossArea;
		}
		
		public override bool SetValueTo (object toObject, object value)
		{
			throw new NotSupportedException ();
		}
	}

	public class RoomNetWallAreaDefinition : AbstractCustomAttributeDefinition
	{
		private readonly Document doc;

		public RoomNetWallAreaDefinition (Document doc)
			: base ("GaltenixExtraAttribute.NET_ROOM_WALL_AREA", "Net wall area", "Dimensions", true)
		{
			this.doc = doc;
			this.LabelDescription = "Net area of all the walls in the room. Opening areas (doors and windows) is withdrawn. Might be slow on large models.";
		}
		
		public override bool SetValueTo (object toObject, object value)
		{
			throw new NotSupportedException ();
		}
		
		/// <summary>
		/// Uses the same cast, zero cases and finish boundary as the gross definition, but keeps
		/// areas in Revit units until the final conversion.
		/// </summary>
		public override object GetValueFrom (object fromObject)
		{
			Room room = (Room)fromObject;
			if (room.Location == null) {
				return 0;
			}
			
			SpatialElementBoundaryOptions opt = new SpatialElementBoundaryOptions {
				SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish
			};
			
			var calc = new SpatialElementGeometryCalculator (this.doc, opt);
			SpatialElementGeometryResults results;
			ProjectUnitConversions puCon = new ProjectUnitConversions ();

			try {
				results = calc.CalculateSpatialElementGeometry (room);
			} catch (Autodesk.Revit.Exceptions.ArgumentException) {
				return 0;
			}

			// Keyed by wall UniqueId so that several side subfaces on one wall add up. For
			// example, subfaces of 4.0 and 6.0 on one wall give 10.0.
			var areas = new Dictionary<string, double>();
			foreach (Face face in results.GetGeometry().Faces) {
				foreach (var subface in results.GetBoundaryFaceInfo (face)) {
					if (subface.SubfaceType == SubfaceType.Side) {
						Autodesk.Revit.DB.Element relatingWall = this.doc.GetElement (subface.SpatialBoundaryElement.HostElementId);
						// Boundaries whose host is missing or is not a HostObject are left out of
						// the total.
						if (relatingWall is HostObject) {
							double crossSectionArea = subface.GetSubface ().Area;
							if (!areas.ContainsKey (relatingWall.UniqueId)) {
								areas.Add (relatingWall.UniqueId, crossSectionArea);
							} else {
								areas [relatingWall.UniqueId] += crossSectionArea;
							}
						}
					}
				}
			}

			double netArea = 0;
			foreach (string id in areas.Keys) {
				var wall = (HostObject)this.doc.GetElement (id);
				// Each wall's opening area is subtracted once, however many subfaces that wall
				// contributed.
				var substractOpeningsAreas = CalculateWallOpeningArea (wall, room);
				netArea += areas [id] - substractOpeningsAreas;
			}

			return puCon.RevitToGaltenixArea (netArea);
		}
		
		/// <summary>
		/// Measures opening area by deleting the wall's family-instance inserts that belong to the
		/// room, then reading the computed host area before and after. For example, 10.0 before and
		/// 12.0 after returns 2.0. A SubTransaction needs a transaction already open on the
		/// document.
		/// </summary>
		private static double CalculateWallOpeningArea (HostObject wall, Room room)
		{
			// Gross
			Document doc = wall.Document;
			double grossArea = wall.get_Parameter (BuiltInParameter.HOST_AREA_COMPUTED).AsDouble ();
			SubTransaction st = new SubTransaction (doc);
			st.Start ();
			foreach (ElementId doorOrWindow in wall.FindInserts (true, true, true, true)) {
				var insertInstance = doc.GetElement (doorOrWindow);
				if (insertInstance is FamilyInstance && IsInRoom (room, (FamilyInstance)insertInstance)) {
					doc.Delete (doorOrWindow);
				}
			}
			// Regenerate makes HOST_AREA_COMPUTED reflect the deletions before it is read again.
			doc.Regenerate ();
			double netArea = wall.get_Parameter (BuiltInParameter.HOST_AREA_COMPUTED).AsDouble ();
			// Rolling back undoes the deletions, so the model is left as it was.
			st.RollBack ();
			return netArea - grossArea;
		}

		private static bool IsInRoom (Room room, FamilyInstance f)
		{
			// && binds tighter than ||, so this is true when the insert's Room, ToRoom or FromRoom
			// has this room's id.
			return f.Room != null && f.Room.Id == room.Id || (f.ToRoom != null && f.ToRoom.Id == room.Id) || f.FromRoom != null && f.FromRoom.Id == room.Id;
		}
	}
}
