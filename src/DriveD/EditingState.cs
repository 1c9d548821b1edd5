/*
 * Lists the editor's placement modes, from walls and tile sizes to delete.
 */
namespace DriveD
{
    public enum EditingState
    {
        Walls,
        Enemies,
        Item,
        Doors,
        Tile1x1,
        Tile1x2,
        Tile2x2,
        Tile3x2,
        Delete
    }
}
