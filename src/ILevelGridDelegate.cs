using UnityEngine;

public interface ILevelGridDelegate
{
    /// <summary>
    /// gridPosition is (row, column); position is the cell's centre in the world.
    /// </summary>
    void GridClicked(Vector3 position, Vector2Int gridPosition, BlockType type);

    void GridClickedOutside();
}
