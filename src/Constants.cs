using UnityEngine;

public class Constants {
    public const string IOS_APP_LINK = "https://itunes.apple.com/app/idYOUR_APP_ID";
    public const string ANDROID_APP_LINK = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_APP_ID";
    public const string VK_GROUP_LINK = "https://vk.com/examplestudio";
    public const string INSTAGRAM_LINK = "http://instagram.com/examplestudio";
    public const string IOS_MINI_TD_APP_LINK = "https://itunes.apple.com/app/idYOUR_MINI_TD_APP_ID";
    public const string ANDROID_MINI_TD_APP_LINK = "https://play.google.com/store/apps/details?id=YOUR_MINI_TD_ANDROID_APP_ID";

    public const float DEFAULT_ENEMY_SPEED = 1.3f;

    public const float  FAST_ENEMY_SPEED_MULTIPLER      = 1.6f;
    public const float  SLOW_ENEMY_SPEED_MULTIPLER      = 0.6f;

    public const float BOSS_ENEMY_SPEED_MULTIPLER = 0.5f;
    public const int MAX_LEVEL_MOVE_POINTS_COUNT = 20;
    public const float BOSS_ENEMY_HEALTH_MULTIPLER = 2.0f;

    public const int    LEVELS_COUNT                    = 40;

    public const int LIVES_COUNT                        = 20;
    public const int LEVEL_FINISHED_TO_START_SHOW_AD    = 3;
    public const int LEVEL_FINISHED_TO_SHOW_DEVELOPER_RATE_US = 10;
    public const int LEVEL_FINISHED_TO_SHOW_DEVELOPER_COMMUNITY_JOIN = 30;

    public const float SLOW_DURATION = 0.1f;
    public const float SLOW_RATIO = 0.6f;

    public static float GetEnemySpeedMultipler(EnemyType type) {
        switch (type) {
            case EnemyType.Fast: return FAST_ENEMY_SPEED_MULTIPLER;               
            case EnemyType.Slow: return SLOW_ENEMY_SPEED_MULTIPLER;              
            case EnemyType.Strong: return 1.0f;              
            case EnemyType.Boss: return BOSS_ENEMY_SPEED_MULTIPLER;
            default: return 1.0f;
        }
    }
    
    public static float GetEnemyHealthMultipler(EnemyType type, int waveEnemiesCount) {
        switch (type) {
            case EnemyType.Slow: return 2.76f;
            case EnemyType.Fast: return 0.59f;
            case EnemyType.Boss: return 0.55f * waveEnemiesCount;
            case EnemyType.Strong: return 1.45f;
            case EnemyType.NormalWhileStrong: return 0.75f;
            default: return 1.0f;
        }
    }

    public static float GetWaveTypeSpeedMultipler(WaveType type) {
        switch (type) {
            case WaveType.Fast: return FAST_ENEMY_SPEED_MULTIPLER;               
            case WaveType.Slow: return SLOW_ENEMY_SPEED_MULTIPLER;              
            case WaveType.Boss: return BOSS_ENEMY_SPEED_MULTIPLER;
            default: return 1.0f;
        }
    }

    public static Color GetEnemyColor() {
        return new Color(0.96f, 0.34f, 0.24f);
    }

    public static int GetStartGold(int level) {
        int[] gold = { 100, 150, 200, 150, 250, 150, 200, 150, 100, 200, 250, 100, 150, 200, 150, 200, 100, 150, 250, 300, 250, 200, 150, 200, 150, 200, 250, 300, 150, 200, 300, 200, 250, 200, 150, 200, 250, 150, 350, 150, 200, 250, 300, 250, 150, 200, 150, 200, 250, 300};

        return gold[level - 1];
    }

    public static int GetStarsNeededForLevel(int number) {
        int[] stars = { 0, 1, 2, 4, 6, 8, 9, 11, 13, 14, 16, 17, 19, 21, 22, 24, 26, 27, 29, 31, 32, 34, 36, 37, 39, 41, 42, 44, 46, 48, 49, 51, 53, 55, 56, 58, 60, 62, 64, 66, 68, 71, 73, 76, 79, 82, 87, 94, 105, 137};

        return stars[number - 1];
    }

    public static int GetStarsNeededForTower(int number) {
        int[] stars = { 0, 5, 10, 15 };
        return stars[number - 1];
    }

    public static int GetLevelNeededForTower(int number) {
        int[] levels = { 0, 3, 5, 7 };
        return levels[number - 1];
    }

    public static int GetStarsNeededForTowerUpgrade(int number) {
        int[] levels = { 0, 0, 25, 39, 55 };
        return levels[number - 1];
    }

    public static string GetCurrentPlatformAppLink() {
#if UNITY_IOS
            return IOS_APP_LINK;
#elif UNITY_ANDROID
        return ANDROID_APP_LINK;
#else
            return null;
#endif
    }

    public static string GetCurrentPlatformMiniTDLink() {
#if UNITY_IOS
            return IOS_MINI_TD_APP_LINK;
#elif UNITY_ANDROID
        return ANDROID_MINI_TD_APP_LINK;
#else
            return null;
#endif
    }
}
