/*
 * Finds or creates the node in a room level tree that matches an imported level unit.
 * GetRoomLevelGraphNode first resolves the unit's parent chain recursively from the top.
 * CheckLevelExists then searches the parent's nested levels, or the root list, for a match by
 * number and then by name. When nothing matches, it asks the supplied creator for a virtual node.
 * A missing number is derived from the siblings and a missing name from the function-level
 * definitions. The node is appended to that sibling list, so a later lookup finds it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
  public class FindRoomLevelGraphNodeHelper<TRoomLevelNode> where TRoomLevelNode : class, IRoomLevelGraphNode<TRoomLevelNode>
  {
    #region fields
    private readonly RoomFunctionLevelDefinition[] dbFunctionLevels;
    /// <summary>
    /// The constructor copies the caller's sequence into a new list, so appending root-level
    /// virtual nodes never touches that sequence.
    /// </summary>
    private readonly IList<TRoomLevelNode> rootLevelNodes;
    private readonly IVirtualNodeCreator<TRoomLevelNode> virtualNodeCreator;
    #endregion

    public FindRoomLevelGraphNodeHelper(RoomFunctionLevelDefinition[] functionLevels, IEnumerable<TRoomLevelNode> rootLevelNodes, IVirtualNodeCreator<TRoomLevelNode> virtualNodeCreator)
    {
      this.dbFunctionLevels = functionLevels;
      this.rootLevelNodes = new List<TRoomLevelNode>(rootLevelNodes);
      this.virtualNodeCreator = virtualNodeCreator;
    }

    public TRoomLevelNode GetRoomLevelGraphNode(IImportedLevelUnit groupOfRoomsToBeImported, TRoomLevelNode existingParentNode = null)
    {
      var levelNodeNumber = groupOfRoomsToBeImported.Number;
      var levelNodeName = groupOfRoomsToBeImported.Name;

      // An explicit parent wins. Otherwise ancestors are resolved first, so any missing ones are
      // created top-down before the child.
      var parentLevelNode = existingParentNode ?? (groupOfRoomsToBeImported.ParentLevelUnit != null ? GetRoomLevelGraphNode(groupOfRoomsToBeImported.ParentLevelUnit) : null);

      var levelNode = CheckLevelExists(levelNodeNumber, levelNodeName, parentLevelNode);

      return levelNode;
    }

    private TRoomLevelNode CheckLevelExists(string levelNodeNumber, string levelNodeName, TRoomLevelNode parentNode = null)
    {
      var levels = parentNode != null ? parentNode.NestedLevels : rootLevelNodes;
      TRoomLevelNode existingNode = null;

      // do not change the order in which node properties are checked
      if(!string.IsNullOrEmpty(levelNodeNumber))
      {
        // Because the number is tried first, a level whose number matches no sibling can still
        // match a sibling by name.
        existingNode = levels.FirstOrDefault(n => string.Equals(n.No, levelNodeNumber));
      }
      if(existingNode == null && !string.IsNullOrEmpty(levelNodeName))
      {
        existingNode = levels.FirstOrDefault(n => string.Equals(n.Name, levelNodeName));
      }

      if(existingNode != null) {
        return existingNode;
      }

      // With no number given, one is derived from the siblings. The name is derived afterwards,
      // from the depth and this number.
      var nextLevelNodeNumber = string.IsNullOrEmpty(levelNodeNumber)
        ? GetNextLevelNumber(levels.Select(n => n.No))
        : levelNodeNumber;

      var nextLevelNodeName = string.IsNullOrEmpty(levelNodeName)
        ? GetNextLevelName(parentNode != null ? parentNode.LevelOfNesting + 1 : 0, nextLevelNodeNumber)
        : levelNodeName;

      var newVirtualNode = virtualNodeCreator.Create(nextLevelNodeNumber, nextLevelNodeName, parentNode);

      // Putting the node in the searched list makes a repeated call with the same number or name
      // return it instead of creating another node.
      levels.Add(newVirtualNode);
      return newVirtualNode;
    }

    /// <summary>
    /// Calculates from existing sibling level numbers the next level number in the row.
    /// </summary>
    /// <returns>next level number</returns>
    private static string GetNextLevelNumber(IEnumerable<string> siblingNodeNumbers)
    {
      // Takes the largest integer sibling number and adds one. The width is that maximum's digit
      // count, with a minimum of two, and non-numeric numbers are ignored. Example: siblings "01",
      // "003" and "x" give a maximum of 3 with width 3, so the result is "004". No numeric
      // siblings give "01".
      var nextNumber = 0;
      var numberOfDigits = 2;
      foreach(var num in siblingNodeNumbers) {
        int numericValue;
        if(Int32.TryParse(num, out numericValue)) {
          if(numericValue > nextNumber) {
            nextNumber = numericValue;
            if(num.Length > numberOfDigits)
              numberOfDigits = num.Length;
          }
        }
      }
      nextNumber++;
      return nextNumber.ToString(string.Format("D{0}", numberOfDigits));
    }

    /// <summary>
    /// The function-level name is looked up by nesting depth, so the depth must be below the length
    /// of dbFunctionLevels. A numeric number loses its leading zeros: "004" at depth 1 yields the
    /// name of dbFunctionLevels[1] followed by " 4".
    /// </summary>
    private string GetNextLevelName(int levelOfNesting, string nextLevelNumberStr)
    {
      int nextLevelNumber;
      var nextLevelNumberText = Int32.TryParse(nextLevelNumberStr, out nextLevelNumber)
            ? nextLevelNumber.ToString(CultureInfo.InvariantCulture)
            : nextLevelNumberStr;

      return string.Format("{0} {1}", dbFunctionLevels[levelOfNesting].Name, nextLevelNumberText);
    }
  }
}
