using UnityEngine;

public interface ILevelGridGeneratable
{
    void GenerateGrid(Vector2Int size);

    void FillCell(Vector2Int position, int type);
}
