/*
 * Sets up the collection of room records by naming its table and mapping eight attribute symbols
 * to database columns, each with a required flag.
 */
using System;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes {
  /// <summary>
  /// Collection of 'room' records
  /// </summary>
  public class RoomCollection : ItemCollection
  {
    #region Constructor / Destructor
    /// <summary>
    /// The project goes to the base collection; the table name and attribute map are then filled in
    /// for this record type.
    /// </summary>
    public RoomCollection (Project oProject) : base(oProject)
    {
      this.cTableName           = "room";
      // Each row is symbol, column and required flag; only the two square-metre columns are
      // optional.
      aAssignAttributeMap       = new __Array(
        // Attribute name                           DB column name         Required
        new __Array(new __Symbol("NAME")           , "name"               , true),
        new __Array(new __Symbol("DESCRIPTION")    , "description"        , true),
        new __Array(new __Symbol("ARCITECTNUMBER") , "arcitect_no"        , true),
        new __Array(new __Symbol("DRAWINGNUMBER")  , "drawing_no"         , true),
        new __Array(new __Symbol("DRAWINGNAME")    , "drawing_name"       , true),
        new __Array(new __Symbol("USERROOMNUMBER") , "user_room_no"       , true),
        new __Array(new __Symbol("ACTUALSQM")      , "actual_sqm"         , false),
        new __Array(new __Symbol("PROGRAMMEDSQM")  , "programmed_sqm"     , false)
      );
    }
    #endregion

  }
}
