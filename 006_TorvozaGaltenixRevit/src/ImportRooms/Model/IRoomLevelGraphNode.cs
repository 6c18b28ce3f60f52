/*
 * A self-referencing tree node for room levels. TParentNode is the implementing node type, so the
 * parent and nested levels share that type, and the node records its nesting depth.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    using System.Collections.Generic;

    public interface IRoomLevelGraphNode<TParentNode> : IVirtualRoomLevel
        where TParentNode : IRoomLevelGraphNode<TParentNode>
    {
        int LevelOfNesting { get; }

        TParentNode ParentLevelUnit { get; }

        IList<TParentNode> NestedLevels { get; }
    }
}
