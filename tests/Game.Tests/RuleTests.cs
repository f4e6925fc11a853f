/*
 * Checks the rules one by one, mostly by calling GameData, TowersHelper, WavesBuilder and
 * PathFinder directly, and loads a scene only where a rule needs live objects. The scene tests
 * place their own tower at cell (2,4) through LevelBuilder2d.AddTower, and enemies at fixed
 * positions through the Enemy helper, then wait in simulated time for bullets, explosions or
 * panels. Figures that JobTests counts on, such as the half sell price and level 1's five waves,
 * are fixed here.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>
/// The rules that the jobs rest on: progress data, prices, waves, routes, the editor's keys, the
/// bullets, the tutorial and the branches of the level's end.
/// </summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void ProgressData_ValuesOnlyGrowTotalsFollowAndReadOnlyKeysRefuse()
    {
        // Each key keeps the larger value: 5 stays over 3, 1 over 0, and level 1's 2 stars over 1.
        GameData.SetData(DataKey.LevelFinished, 5);
        GameData.SetData(DataKey.LevelFinished, 3);
        GameData.SetData(DataKey.DeveloperRateUsShowed, 1);
        GameData.SetData(DataKey.DeveloperRateUsShowed, 0);
        GameData.SetData(DataKey.LevelStars, 1, 2);
        GameData.SetData(DataKey.LevelStars, 1, 1);
        GameData.SetData(DataKey.LevelStars, 2, 3);

        Assert.Equal(5, GameData.GetData(DataKey.LevelFinished));
        Assert.Equal(1, GameData.GetData(DataKey.DeveloperRateUsShowed));
        Assert.Equal(2, GameData.GetData(DataKey.LevelStars, 1));
        // TotalStars is the sum over levels: 2 + 3 = 5.
        Assert.Equal(5, GameData.GetData(DataKey.TotalStars));
        Assert.Equal(3, GameData.GetData(DataKey.TowerOpened));
        Assert.Equal(2, GameData.GetData(DataKey.UpgradeOpened));
        // Assert.Throws asks for exactly System.Exception, so a derived exception type would fail
        // these checks.
        Assert.Throws<Exception>(() => GameData.SetData(DataKey.TotalStars, 9));
        Assert.Throws<Exception>(() => GameData.SetData(DataKey.TowerOpened, 9));
        Assert.Throws<Exception>(() => GameData.SetData(DataKey.UpgradeOpened, 9));
    }

    [Fact]
    public void TowerPrices_NoTowerAndPastTheTopLevelCostNothingAndSellingPaysHalf()
    {
        Assert.Equal(0, TowersHelper.GetPrice(TowerTypes.None, 1));
        for (var type = TowerTypes.Simple; type <= TowerTypes.Rocket; type++)
        {
            Assert.True(TowersHelper.GetPrice(type, 5) > 0);
            Assert.Equal(0, TowersHelper.GetPrice(type, 6));
            // Selling pays half of what was spent, rounded down; for a simple tower, (40 + 35) / 2
            // = 37.
            Assert.Equal((TowersHelper.GetPrice(type, 1) + TowersHelper.GetPrice(type, 2)) / 2, TowersHelper.GetSellPrice(type, 2));
        }
    }

    [Fact]
    public void Waves_HealthRisesBossWavesSendFewerAndEveryWaveTypeIsPlayed()
    {
        var level1 = new WavesBuilder(1);
        Assert.Equal(5, level1.GetMaxWave());
        Assert.Equal(WaveType.Normal, level1.CreateWave(1).type);
        Assert.True(level1.CreateWave(2).enemyHealth > level1.CreateWave(1).enemyHealth);
        Assert.True(new WavesBuilder(2).CreateWave(1).enemyHealth > level1.CreateWave(1).enemyHealth);
        // Level 4's last wave is not a boss wave, and level 5's is.
        Assert.NotEqual(WaveType.Boss, new WavesBuilder(4).CreateWave(new WavesBuilder(4).GetMaxWave()).type);

        var level5 = new WavesBuilder(5);
        Wave boss = level5.CreateWave(level5.GetMaxWave());
        Assert.Equal(WaveType.Boss, boss.type);
        Assert.True(boss.enemiesCount < boss.defaultEnemiesCount);

        // Every wave of levels 1 to 40, collected by type; comparing the sorted distinct types
        // with all enum values proves that each type is played somewhere.
        var played = Enumerable.Range(1, 40).SelectMany(l => Enumerable.Range(1, new WavesBuilder(l).GetMaxWave()).Select(w => new WavesBuilder(l).CreateWave(w).type));
        Assert.Equal(Enum.GetValues<WaveType>(), played.Distinct().OrderBy(t => t));
    }

    [Fact]
    public void Route_PointsCountFromOneAndAnyNumberPastTheLastGivesTheLast()
    {
        var route = new PathFinder();
        // The numbers given to AddMovePoint start at 1, and AddLastMovePoint adds the point after
        // them, number 3 here.
        route.AddMovePoint(new Vector3(1f, 0f), 1);
        route.AddMovePoint(new Vector3(1f, 2f), 2);
        route.AddLastMovePoint(new Vector3(3f, 2f));

        Assert.Equal(new Vector3(1f, 0f), route.GetMovePoint(1));
        Assert.Equal(new Vector3(3f, 2f), route.GetMovePoint(3));
        Assert.Equal(new Vector3(3f, 2f), route.GetMovePoint(9));
        Assert.Equal(new Vector3(3f, 2f), route.GetLastMovePoint());
    }

    [Fact]
    public void Editor_TowerKeysCycleThroughFourLevels()
    {
        Load("Editor", 0);
        // Five presses of Alpha1 go through levels 1 to 4 and back to 1.
        for (int i = 0; i < 5; i++)
        {
            Engine.Key(KeyCode.Alpha1);
        }
        Engine.Key(KeyCode.Alpha4);

        // Lines beginning with "Selected " are cut after its nine characters, leaving the prefab
        // name.
        string[] selected = Output.ToString().Split('\n').Where(l => l.StartsWith("Selected ")).Select(l => l.Trim().Substring(9)).ToArray();
        Assert.Equal(new[] { "TowerSimple1", "TowerSimple2", "TowerSimple3", "TowerSimple4", "TowerSimple1", "TowerRocket1" }, selected);
    }

    [Fact]
    public void Rocket_SplashDamagesEveryEnemyInRangeExplodesAndShakesTheCamera()
    {
        Load("Game", 1);
        Object.FindObjectOfType<LevelBuilder2d>().AddTower(TowerTypes.Rocket, 1, new Vector2Int(2, 4), true);
        // Target and beside are close together, while away is far from the rocket's blast.
        EnemyController target = Enemy(-1f, 3f);
        EnemyController beside = Enemy(-0.5f, 3.3f);
        EnemyController away = Enemy(-1f, -1.5f);

        Assert.True(WaitFor(() => Shown("Explosion"), 3f));
        Engine.Frame();
        Assert.True(target.transform.localScale.x < 0.65f);
        Assert.True(beside.transform.localScale.x < 0.65f);
        // The far enemy keeps the scale of 0.65, and the two near ones end below it.
        Assert.Equal(0.65f, away.transform.localScale.x);
        // The camera is expected to have moved from its rest position at (0,0,-10).
        Assert.NotEqual(new Vector3(0f, 0f, -10f), Camera.main.transform.position);
        Assert.Contains("[sound] explosion", Output.ToString());
    }

    [Fact]
    public void Rocket_TurnsTheShortWayRoundTowardItsTarget()
    {
        Load("Game", 1);
        Object.FindObjectOfType<LevelBuilder2d>().AddTower(TowerTypes.Rocket, 1, new Vector2Int(2, 4), true);
        Enemy(-1.2f, -1.9f);
        Assert.True(WaitFor(() => Shown("BulletRocket"), 3f));

        // Heading -170 with the target at about 176: the short way is clockwise, past 180.
        Transform rocket = GameObject.Find("BulletRocket").transform;
        // eulerAngles gives z in [0, 360), so -170 reads as 190, and a short turn toward about 176
        // stays between 170 and 189.9.
        rocket.rotation = Quaternion.Euler(0f, 0f, -170f);
        Engine.Wait(0.2f);
        Assert.InRange(rocket.rotation.eulerAngles.z, 170f, 189.9f);
    }

    [Fact]
    public void Frost_BulletSlowsTheEnemyItHits()
    {
        Load("Game", 1);
        Object.FindObjectOfType<LevelBuilder2d>().AddTower(TowerTypes.Frost, 1, new Vector2Int(2, 4), true);
        EnemyController enemy = Enemy(-1f, 2.5f);

        // The colour's blue channel is compared exactly with 0.855.
        Assert.True(WaitFor(() => enemy.GetComponent<SpriteRenderer>().color.b == 0.855f, 3f));
        Assert.True(enemy.transform.localScale.x < 0.65f);
    }

    [Fact]
    public void Tutorial_OnLevel2ThePresetTowerIsSelectedAndItsUpgradeStartsTheLevel()
    {
        Load("Game", 2);

        // Level 2's build cell does not open the build panel; its preset tower at (2,1) does open
        // the tower panel.
        ClickCell(2, 4);
        Assert.False(Shown("BuildPanel"));
        ClickCell(2, 1);
        Assert.True(Shown("SelectedTowerPanel"));
        Assert.Equal(new[] { "HintText4" }, ActiveChildren("Hint"));
        Press("Upgrade");
        // The upgrade costs the level-2 simple tower price, and it starts wave 1 one second later.
        Assert.Equal(Constants.GetStartGold(2) - TowersHelper.GetPrice(TowerTypes.Simple, 2), Gold);
        Engine.Wait(1f);
        Assert.Equal("1 / 5", Text("Waves"));
    }

    [Fact]
    public void WavePanel_TheBossWaveAnnouncesTheBossAndItsHealth()
    {
        Load("Game", 5);
        // _currentWave is set one below the last wave, so the wave that building starts is level
        // 5's boss wave.
        Scenes.Set(Object.FindObjectOfType<GameController>(), "_currentWave", new WavesBuilder(5).GetMaxWave() - 1);
        Build(3, 3, 1);
        // The wave panel shows the boss's health and icon 0.6 seconds in.
        Engine.Wait(0.6f);

        Assert.Equal("363", Text("Health1"));
        Assert.Equal("enemy_boss", GameObject.Find("EnemyIcon1").GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Theory]
    [InlineData(5)]
    [InlineData(40)]
    public void NextLevel_GoesToTheLevelSelectWhenTheNextLevelIsLockedOrPastTheLast(int level)
    {
        // Level 5's next level is locked with no stars saved, and 40 is the last level.
        Load("Game", level);

        Object.FindObjectOfType<InterfaceController>().NextLevelButton();
        // The scene load happens at the end of the frame, so one frame runs before the checks.
        Engine.Frame();
        Assert.Equal("Menu", Engine.ActiveScene);
        Assert.True(Shown("LevelSelect"));
        // The menu opens the level select and then clears the flag, so it is not opened again on
        // the next visit.
        Assert.False(MainMenuController.s_ShouldOpenLevelSelect);
    }

    [Fact]
    public void PauseAd_ShowsOnceAfterALifeIsLostFromLevel3()
    {
        Load("Game", 3);
        Press("Speed");
        Build(6, 0, 1);
        // A pause before any life is lost shows no ad.
        Press("Pause", "Resume");
        Assert.DoesNotContain("[ad]", Output.ToString());

        Assert.True(WaitFor(() => Text("Lives") != "20", 60f));
        // After a life is lost, two pauses give exactly one interstitial line.
        Press("Pause", "Resume", "Pause");
        Assert.Single(Output.ToString().Split('\n'), l => l.Trim() == "[ad] interstitial");
    }

    /// <summary>
    /// A standing enemy with health 100, told to the game.
    /// </summary>
    private static EnemyController Enemy(float x, float y)
    {
        // The cast is needed because Resources.Load with a type argument still returns Object.
        var prefab = (GameObject)Resources.Load("Enemies/enemyNormal", typeof(GameObject));
        var enemy = Object.Instantiate(prefab, new Vector3(x, y, 0f), Quaternion.identity).GetComponent<EnemyController>();
        enemy.SetInitial(100f, 0f);
        enemy.SetDelegate(Object.FindObjectOfType<GameController>());
        return enemy;
    }
}
