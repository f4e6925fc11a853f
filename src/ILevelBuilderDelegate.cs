using UnityEngine;

/// <summary>
/// Told by the level builders when a preset tower is placed and when the level is built; it is
/// also the delegate of the level blocks.
/// </summary>
public interface ILevelBuilderDelegate : LevelBlockDelegate
{
    void LevelBuildingFinished(int spawnPointsCount);

    void TowerWasBuilt(ITower tower, Vector2Int gridPosition);
}
