using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A level as JsonUtility stores it: field[row].cells[column] holds the cell codes, and each path
/// lists the (row, column) turn cells of a route between its start and end cells.
/// </summary>
[Serializable]
public class LevelData
{
    [Serializable]
    public class CellsRow
    {
        public int[] cells;
    }

    public CellsRow[] field;
    public List<Vector2Int> path1;
    public List<Vector2Int> path2;
    public List<Vector2Int> path3;
    public List<Vector2Int> path4;

    public LevelData(int width, int height)
    {
        field = new CellsRow[height];
        for (int i = 0; i < height; i++)
        {
            field[i] = new CellsRow();
            field[i].cells = new int[width];
        }
        path1 = new List<Vector2Int>();
        path2 = new List<Vector2Int>();
        path3 = new List<Vector2Int>();
        path4 = new List<Vector2Int>();
    }
}
