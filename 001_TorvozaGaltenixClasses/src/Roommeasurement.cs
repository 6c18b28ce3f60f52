using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{
  /// <summary>
  /// One measurement value of one room, stored as a row keyed by room id and type (nID). Zero means
  /// no row.
  /// </summary>
  public class Roommeasurement : DBRecord
  {
    protected Room oRoom;
    protected __VOFloat nValue;
    /// <summary>The measurement of type nId (its name cName) of oRoom, with the stored value.</summary>
    public Roommeasurement(int nId, string cName, __VOFloat nValue, Room oRoom) : base(nId, oRoom.Project)
    {
      this.cName = cName;
      this.nValue = nValue;
      this.oRoom = oRoom;
      this.lEditable = true;
      // No row holds a zero, so a zero value has no row yet: its first nonzero value is inserted.
      this.lNew = nValue == 0;
    }
    public override bool Load(SQLQuery oQuery)
    {
      return false;
    }
    public override bool Editable
    {
      get
      {
        // Users with room rights above 1 and marked rooms are read-only whatever lEditable says.
        if ((oProject.User.RoomRights > 1) || oRoom.IsMarked)
        {
          return false;
        }
        return lEditable;
      }
    }
    public override bool Save()
    {
      SQLQuery oQuery;
      // A new record is only inserted when nonzero; a new zero value skips to the delete branch
      // only if marked changed.
      if (lNew && (nValue != 0))
      {
        // Insert new record
        oQuery = new SQLQuery(oProject.Connection,
          "INSERT INTO room_measurement (room_id, type,value) VALUES (?,?,?)", 
          new __Array(oRoom.ID, nID, nValue));
      }
      else if (lDeleted || (lHasChanged && (nValue == 0)))
      {
        // Delete record
        oQuery = new SQLQuery(oProject.Connection,
          "DELETE FROM room_measurement WHERE room_id=? AND type=?",
          new __Array(oRoom.ID, nID));
      }
      else if (lHasChanged)
      {
        // Update record
        oQuery = new SQLQuery(oProject.Connection,
         "UPDATE room_measurement SET value=? WHERE room_id=? AND type=?",
         new __Array(nValue, oRoom.ID, nID));
      }
      else
      {
        // Nothing to do
        return true;
      }
      // Flags are reset only on success, so a failed save keeps the record pending for retry.
      if (oQuery.Success)
      {
        lHasChanged = false;
        lDeleted    = false;
        lNew        = false;
        return true;
      }
      return false;
    }
    /// <summary>
    /// The value property will always return a value formatted with 2 decimals.
    /// </summary>
    public virtual __VOFloat Value
    {
      get
      {
        __VOFloat nR = Functions.FloatFormat(nValue, -1, 2);
        return nR;
      }
      set
      {
        // Compares the raw value, not the two-decimal form the getter returns.
        if (value != nValue)
        {
          lHasChanged = true;
          nValue      = value;
        }
      }
    }
  }
  #region SQM
  public class RoommeasurementSqm : Roommeasurement
  {
    /// <summary>The room's named programmed area cName.</summary>
    public RoommeasurementSqm(__Usual cName, Room oRoom) : base(0, Functions.AsString(cName), oRoom.GetSqm(Functions.AsString(cName)), oRoom)
    {
    }
    public override string Name
    {
      get
      {
        return Torvoza.Galtenix.Language.Language.GetLang("LANG_PROG_SQM") + " " + cName;
      }
    }
    /// <summary>
    /// Programmed area lives on the room itself, so nothing is written to room_measurement here.
    /// </summary>
    public override bool Save()
    {
      oRoom.SetSqm(cName, nValue);
      return true;
    }
  }
  #endregion
}
