/*
 * Builds the room level tree from a flat list of database levels, where each level names its
 * parent by ParentId and 0 marks a root. Each level is placed by first placing its parent
 * recursively. A search of the tree by Id keeps a level from being placed twice. RootLevelNodes
 * prunes virtual nodes at every depth before returning the roots, changing the shared node lists
 * in place.
 */
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
  public class RoomLevelsGraph
  {
    private readonly List<RoomLevelGraphNode> rootNodes;

    public RoomLevelsGraph(IEnumerable<RoomLevel> allRoomLevels)
    {
      this.rootNodes = new List<RoomLevelGraphNode>();

      var roomLevelsList = allRoomLevels as List<RoomLevel> ?? allRoomLevels.ToList();
      roomLevelsList.ForEach(l => PlaceLevelNodeOnGraph(l, roomLevelsList));
    }

    public IEnumerable<RoomLevelGraphNode> RootLevelNodes
    {
      get
      {
        // The pruning runs on every read and removes nodes from the same lists that callers hold.
        CleanSubTrees(rootNodes);
        return rootNodes;
      }
    }

    private void CleanSubTrees(IList<RoomLevelGraphNode> allRootNodes)
    {
      // The walk runs backwards so that RemoveAt does not shift indices still to be visited.
      // Children are cleaned before their node is judged, and removing a virtual node drops its
      // whole subtree.
      for(var idx = allRootNodes.Count - 1; idx >= 0; idx--) {
        var node = allRootNodes[idx];
        if(node != null)
          CleanSubTrees(node.NestedLevels);

        if(node == null || node.IsVirtualNode) 
          allRootNodes.RemoveAt(idx);
      }
    }

    private RoomLevelGraphNode PlaceLevelNodeOnGraph(RoomLevel roomLevelToPlace, IEnumerable<RoomLevel> allRoomLevels)
    {
      
      // The search covers the whole tree, so a parent already placed while handling one of its
      // children is reused here.
      var node = GetExistingNode(roomLevelToPlace.Id, rootNodes);
      if(node != null) {
        return node;
      }

      if(roomLevelToPlace.ParentId == 0) {
        node = new RoomLevelGraphNode(roomLevelToPlace);
        rootNodes.Add(node);
        return node;
      }

      var allRoomLevelsList = allRoomLevels as IList<RoomLevel> ?? allRoomLevels.ToList();
      // SingleOrDefault throws if two levels share the parent's Id.
      var dbParentNode = allRoomLevelsList.SingleOrDefault(node1 => node1.Id == roomLevelToPlace.ParentId);

      if(dbParentNode == null) {
        throw new System.ApplicationException(string.Format("A parent level for \"{0}\" has not been found in the room function structure. Make sure that the entire room function structure is loaded from a database.", (roomLevelToPlace.FullNo)));
      }
      var parentLevelNode = PlaceLevelNodeOnGraph(dbParentNode, allRoomLevelsList);
      // The node constructor attaches the node to its parent, so only roots are added to rootNodes
      // explicitly.
      node = new RoomLevelGraphNode(roomLevelToPlace, parentLevelNode);

      return node;
    }

    private static RoomLevelGraphNode GetExistingNode(int id, IEnumerable<RoomLevelGraphNode> rootNodes)
    {
      foreach(var nextLevelNode in rootNodes) {
        // A virtual node has a null Id, which never equals an int, so only database-backed nodes
        // are found.
        if(id.Equals(nextLevelNode.Id)) {
          return nextLevelNode;
        }
        var existingNode = GetExistingNode(id, nextLevelNode.NestedLevels);
        if(existingNode != null) {
          return existingNode;
        }
      }
      return null;
    }
  }
}
