using UnityEngine;

public static class LevelReader
{
    /// <summary>
    /// Reads Resources/Levels/LEVEL.
    /// </summary>
    public static LevelData GetLevelData(int level)
    {
        TextAsset asset = Resources.Load<TextAsset>("Levels/" + level);
        return JsonUtility.FromJson<LevelData>(asset.text);
    }
}
