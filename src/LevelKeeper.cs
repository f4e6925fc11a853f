/// <summary>
/// The levels as cell arrays for LevelBuilder, read from the same level data as LevelBuilder2d.
/// </summary>
public class LevelKeeper
{
    /// <summary>
    /// Returns the cells as [row, column].
    /// </summary>
    public int[,] GetLevel(int number)
    {
        LevelData.CellsRow[] field = LevelReader.GetLevelData(number).field;
        int[,] level = new int[field.Length, field[0].cells.Length];
        for (int i = 0; i < field.Length; i++)
        {
            for (int j = 0; j < field[i].cells.Length; j++)
            {
                level[i, j] = field[i].cells[j];
            }
        }
        return level;
    }
}
