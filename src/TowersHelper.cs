using UnityEngine;

/// <summary>
/// The tower prefabs, and the towers' prices and parameters by type and level (1 to 5). Rows are
/// the tower types from Simple, columns the levels.
/// </summary>
public class TowersHelper : MonoBehaviour
{
    private const int MaxLevel = 5;

    // The price of level 1 builds the tower; each later one is the upgrade to that level.
    private static readonly int[,] s_prices =
    {
        { 40, 35, 55, 85, 130 },
        { 60, 50, 75, 115, 170 },
        { 50, 40, 60, 95, 140 },
        { 80, 65, 95, 145, 210 }
    };

    private static readonly float[,] s_attackDamages =
    {
        { 10f, 15f, 22f, 32f, 46f },
        { 45f, 65f, 95f, 135f, 190f },
        { 3f, 5f, 7f, 10f, 14f },
        { 25f, 38f, 55f, 80f, 115f }
    };

    private static readonly float[,] s_attackDelays =
    {
        { 0.5f, 0.48f, 0.45f, 0.42f, 0.4f },
        { 1.5f, 1.45f, 1.4f, 1.35f, 1.3f },
        { 0.3f, 0.3f, 0.3f, 0.3f, 0.3f },
        { 2f, 1.9f, 1.8f, 1.7f, 1.6f }
    };

    private static readonly float[,] s_slowRatios =
    {
        { 0f, 0f, 0f, 0f, 0f },
        { 0f, 0f, 0f, 0f, 0f },
        { 0.3f, 0.375f, 0.45f, 0.525f, Constants.SLOW_RATIO },
        { 0f, 0f, 0f, 0f, 0f }
    };

    private static readonly float[,] s_ranges =
    {
        { 2.5f, 2.6f, 2.7f, 2.8f, 3f },
        { 4f, 4.2f, 4.4f, 4.6f, 5f },
        { 2f, 2.1f, 2.2f, 2.3f, 2.5f },
        { 3f, 3.1f, 3.2f, 3.3f, 3.5f }
    };

    [SerializeField] private GameObject[] _towerPrefabs;

    public GameObject GetTowerPrefab(TowerTypes type)
    {
        return _towerPrefabs[(int)type - 1];
    }

    /// <summary>
    /// 0 for no tower and past the top level, which cannot be upgraded.
    /// </summary>
    public static int GetPrice(TowerTypes type, int level)
    {
        if (type == TowerTypes.None || level < 1 || level > MaxLevel)
        {
            return 0;
        }
        return s_prices[(int)type - 1, level - 1];
    }

    /// <summary>
    /// Half of all that was paid for the tower up to its level.
    /// </summary>
    public static int GetSellPrice(TowerTypes type, int level)
    {
        int paid = 0;
        for (int i = 1; i <= level; i++)
        {
            paid += GetPrice(type, i);
        }
        return paid / 2;
    }

    public static float GetAttackDamage(TowerTypes type, int level)
    {
        return s_attackDamages[(int)type - 1, level - 1];
    }

    public static float GetAttackDelay(TowerTypes type, int level)
    {
        return s_attackDelays[(int)type - 1, level - 1];
    }

    public static float GetSlowRatio(TowerTypes type, int level)
    {
        return s_slowRatios[(int)type - 1, level - 1];
    }

    public static float GetRange(TowerTypes type, int level)
    {
        return s_ranges[(int)type - 1, level - 1];
    }
}
