/*
 * Represents one node of the room level tree, either backed by a database RoomLevel or virtual,
 * meaning it is still to be created. The private constructor links each new node into its parent's
 * NestedLevels and sets its depth, so constructing a child is enough to attach it. Number, name
 * and full number come from the database record when one is present, and otherwise from the stored
 * virtual values. SetExistingLevelInfo turns a virtual node into a backed one. CanBeCreated and
 * ImportStatusDescription judge the node against its parent's rooms and its own sub-levels.
 */
using Torvoza.Galtenix.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
  public class RoomLevelGraphNode : IRoomLevelGraphNode<RoomLevelGraphNode>, IVirtualRoomLevel
  {
    #region Fields
    private readonly string virtualLevelName;
    private readonly string virtualLevelNumber;
    #endregion

    public RoomLevelGraphNode(string levelName, string levelNumber, RoomLevelGraphNode parentLevel = null) : this(parentLevel)
    {
      this.virtualLevelName = levelName;
      this.virtualLevelNumber = levelNumber;
      this.IsVirtualNode = true;
    }

    public RoomLevelGraphNode(RoomLevel roomLevelInDb, RoomLevelGraphNode parentLevel = null) : this(parentLevel)
    {
      SetExistingLevelInfo(roomLevelInDb);
    }

    /// <summary>
    /// Both public constructors run this first, so attachment and depth are set before the name,
    /// number or database record is assigned.
    /// </summary>
    private RoomLevelGraphNode(RoomLevelGraphNode parentLevel = null)
    {
      NestedLevels = new List<RoomLevelGraphNode>();
      LevelOfNesting = 0;

      if(parentLevel != null)
      {
        parentLevel.NestedLevels.Add(this);
        // The depth counts from 0 at the root. FindRoomLevelGraphNodeHelper uses it to pick the
        // function-level name.
        LevelOfNesting = parentLevel.LevelOfNesting + 1;
      }

      ParentLevelUnit = parentLevel;
    }

    public void SetExistingLevelInfo(RoomLevel roomLevelInDb)
    {
      RoomLevelInDb = roomLevelInDb;
      IsVirtualNode = false;
    }

    public int? Id { get { return RoomLevelInDb != null ? RoomLevelInDb.Id : (int?)null; } }
    public RoomLevel RoomLevelInDb { get; private set; }
    public int LevelOfNesting { get; private set; }
    public RoomLevelGraphNode ParentLevelUnit { get; private set; }
    public IList<RoomLevelGraphNode> NestedLevels { get; private set; }

    public string No { get { return RoomLevelInDb == null ? virtualLevelNumber : RoomLevelInDb.GetValue("no").ToString(); } }
    public string Name { get { return RoomLevelInDb == null ? virtualLevelName : RoomLevelInDb.Name; } }
    /// <summary>
    /// A virtual node joins its parent's full number with a dot. Example: "03" under a parent with
    /// FullNo "1.02" gives "1.02.03".
    /// </summary>
    public string FullNo { get { return RoomLevelInDb == null ? (ParentLevelUnit == null ? virtualLevelNumber : ParentLevelUnit.FullNo + "." + virtualLevelNumber) : RoomLevelInDb.FullNo; } }
    /// <summary>
    /// The no_rooms attribute is converted to an integer, and any nonzero count means the level
    /// holds rooms. A virtual node always reports false.
    /// </summary>
    public bool HasRooms { get { return RoomLevelInDb != null && !Convert.ToInt32(RoomLevelInDb.GetAttribute("no_rooms").Value).Equals(0); } }

    public bool HasSubLevels { get { return NestedLevels.Any(); } }

    public string ImportStatusDescription
    {
      get
      {
        // Creatability is checked before sub-levels, so a node failing both reports only the
        // parent-rooms reason.
        if(!CanBeCreated) {
          return "can't be created - parent level contains rooms";
        }

        if(HasSubLevels) {
          return "has sub-levels - rooms can't be imported";
        }

        return IsVirtualNode ? "will be created" : string.Empty;
      }
    }

    public bool CanBeCreated {
      get {
        // A node can be created at the root, or when its parent already has at least one
        // database-backed child, or when the parent holds no rooms. Example: a parent with rooms
        // whose children are all virtual yields false.
        return ParentLevelUnit == null || ParentLevelUnit.NestedLevels.Any(siblingNode => !siblingNode.IsVirtualNode) || !ParentLevelUnit.HasRooms;
      }
    }

    public bool IsVirtualNode { get; private set; }

    public override string ToString()
    {
      return string.Format("Level: \"{0} - {1}\" {2}, {3}{4}",
        FullNo,
        Name,
        HasRooms ? "with rooms" : "without rooms",
        HasSubLevels ? "with sublevels" : "without sublevels",
        !string.IsNullOrWhiteSpace(ImportStatusDescription) ? string.Format(" ({0})", ImportStatusDescription) : string.Empty);
    }
  }
}
