/*
 * Lists the editor's tool modes; None means no tool is active.
 */
namespace PlanetaryResourceArchitect.Core {
    internal enum EditorTool {
        None,
        Add,
        MoveSingle,
        MoveGroup,
        MoveResourceType,
        SplitGroup,
        MergeGroups,
        Remove
    }
}
