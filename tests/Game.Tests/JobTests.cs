using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job of the game, played through the Player's scenes.
/// </summary>
public class JobTests : SceneTest
{
    /// <summary>
    /// Each row gives the level, how many tower types are open, the only hint child that is active,
    /// the number of routes (one spawner and one end point each) and the towers already on the
    /// field; for example, level 40 has two routes, and level 2 starts with one tower and shows
    /// HintText3.
    /// </summary>
    [Theory]
    [InlineData(1, 1, "HintText1", 1, 0)]
    [InlineData(2, 1, "HintText3", 1, 1)]
    [InlineData(4, 2, "HintText", 1, 0)]
    [InlineData(9, 3, "HintText", 1, 0)]
    [InlineData(40, 4, "HintText", 2, 0)]
    public void StartLevel_BuildsTheFieldAndShowsGoldLivesWavesTowersAndHint(int level, int openTowers, string hint, int routes, int presetTowers)
    {
        Load("Game", level);

        Assert.Equal(routes, Object.FindObjectsOfType<EnemySpawner>().Length);
        Assert.Equal(routes, Object.FindObjectsOfType<EndPoint>().Length);
        Assert.Equal(presetTowers, Object.FindObjectsOfType<TowerController>().Length);
        Assert.Equal(Constants.GetStartGold(level), Gold);
        Assert.Equal("20", Text("Lives"));
        Assert.Equal("0 / " + new WavesBuilder(level).GetMaxWave(), Text("Waves"));
        Assert.Equal(new[] { hint }, ActiveChildren("Hint"));
        Transform buildPanel = GameObject.Find("Canvas").transform.Find("BuildPanel");
        // Types up to openTowers have an active button and a hidden lock, and the types above have
        // the reverse; with level 9's three, only Tower4 is locked.
        for (int type = 1; type <= 4; type++)
        {
            Assert.Equal(type <= openTowers, buildPanel.Find("Tower" + type).GetComponent<Button>().interactable);
            Assert.Equal(type > openTowers, buildPanel.Find("Tower" + type).Find("Lock" + type).gameObject.activeSelf);
        }
        // The name sent is "Level" followed by the number, so level 4 gives "level_name: Level4".
        Assert.Contains("[analytics] level_start {level_name: Level" + level + "}", Output.ToString());
    }

    [Fact]
    public void BuildTower_PreviewThenBuyPaysAndStartsTheFirstWave()
    {
        Load("Game", 1);

        // Cell (2,4) is empty on level 1, so clicking it opens the build panel rather than a tower
        // panel.
        ClickCell(2, 4);
        Assert.True(Shown("BuildPanel"));
        // The first press only places a preview that is not activated and costs nothing, so gold
        // is still 100; a second press of the same button buys it.
        Press("Tower1");
        TowerController preview = Object.FindObjectOfType<TowerController>();
        Assert.False(preview.IsActivated());
        Assert.Equal(100, Gold);
        Press("Tower1");
        Assert.True(preview.IsActivated());
        // 100 - 40 = 60, and a finished purchase closes the panel.
        Assert.Equal(60, Gold);
        Assert.False(Shown("BuildPanel"));

        ClickCell(2, 6);
        // Here Tower1 is followed by Buy instead of a second Tower1 press, and it costs the same
        // 40: 60 - 40 = 20.
        Press("Tower1", "Buy");
        Assert.Equal(20, Gold);
        Assert.Equal(2, Object.FindObjectsOfType<TowerController>().Count(t => t.IsActivated()));
        // Buying the first tower starts the waves: after one second, wave 1 of level 1's five is
        // shown.
        Engine.Wait(1f);
        Assert.Equal("1 / 5", Text("Waves"));
    }

    [Fact]
    public void Waves_SpawnersSendEnemiesTowersKillThemForGoldAndTheNextWaveIsAnnounced()
    {
        Load("Game", 1);
        // Speed sets Time.timeScale to 4, as PauseResumeAndSpeed shows.
        Press("Speed");
        Build(2, 4, 1);
        Assert.True(WaitFor(() => Enemies > 0, 5f));
        // After the two towers, 20 gold is left, so gold above 20 after wave 2 can only come from
        // enemies killed in wave 1.
        Build(2, 2, 1);
        Assert.True(WaitFor(() => Text("Waves") == "2 / 5", 60f));
        Assert.True(Gold > 20);
        Assert.Equal("2 / 5", Text("NewWave"));
        Assert.Contains("[sound] shot_simple", Output.ToString());
    }

    [Fact]
    public void Lose_EscapedEnemiesCostLivesUntilTheLoseScreen()
    {
        Load("Game", 3);
        Press("Speed");
        // One tower at (6,0) is not enough on level 3, so enemies reach the end until lives run
        // out.
        Build(6, 0, 1);

        Assert.True(WaitFor(() => Shown("LoseScreen"), 120f));
        Assert.True(int.Parse(Text("Lives")) <= 0);
        // The lose screen stops the game by setting the time scale to 0.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("[sound] enemy_end", Output.ToString());
    }

    [Fact]
    public void Win_SavesStarsShowsThemAndOpensTheNextLevel()
    {
        Load("Game", 1);
        Press("Speed");
        // Gold goes 100, 60, 20, and the third tower waits until kills bring it back to 40.
        Build(2, 4, 1);
        Engine.Wait(1f);
        Build(2, 2, 1);
        Assert.True(WaitFor(() => Gold >= 40, 60f));
        Build(2, 6, 1);

        Assert.True(WaitFor(() => Shown("WinScreen"), 300f));
        Assert.Equal("1", Text("WinLevel"));
        // Keeping all 20 lives gives three full stars, which are saved for level 1 along with
        // LevelFinished 1.
        Assert.Equal("20", Text("Lives"));
        Assert.Equal(new[] { "star_full", "star_full", "star_full" }, StarSprites(GameObject.Find("WinScreen").transform, "Star"));
        Assert.Equal(3, GameData.GetData(DataKey.LevelStars, 1));
        Assert.Equal(1, GameData.GetData(DataKey.LevelFinished));
        // The gold in the analytics line is whatever is left when the level ends, so it is read
        // back from Gold.
        Assert.Contains("[analytics] level_complete {level_name: Level1, lives: 20, gold: " + Gold + "}", Output.ToString());

        // NextLevel reloads the Game scene with level 2 and level 2's start gold.
        Press("NextLevel");
        Assert.Equal("Game", Engine.ActiveScene);
        Assert.Equal(2, GameController.SelectedLevel);
        Assert.Equal(Constants.GetStartGold(2), Gold);
    }

    [Fact]
    public void UpgradeAndSell_PanelShowsPricesAndParametersUpgradePaysSellTakesTwoPresses()
    {
        Load("Game", 1);
        Build(2, 4, 1);
        ClickCell(2, 4);

        Assert.True(Shown("SelectedTowerPanel"));
        // For a level-1 simple tower: upgrade 35, sell 20 (half of 40), damage 10, attack delay
        // 0.5, slow 0.
        Assert.Equal(new[] { "35", "20", "10", "0.5", "0" }, new[] { "UpgradePrice", "SellPrice", "Damage", "AttackDelay", "Slow" }.Select(Text));
        Press("Upgrade");
        TowerController tower = Object.FindObjectOfType<TowerController>();
        Assert.Equal(2, tower.GetLevel());
        // 60 - 35 = 25.
        Assert.Equal(25, Gold);
        // The sell price becomes (40 + 35) / 2 = 37 in integer division, the rule that RuleTests
        // checks.
        Assert.Equal(new[] { "55", "37", "15" }, new[] { "UpgradePrice", "SellPrice", "Damage" }.Select(Text));

        Press("Sell");
        // The first Sell press only asks for confirmation and pays nothing.
        Assert.Equal(25, Gold);
        Press("Sell");
        // 25 + 37 = 62.
        Assert.Equal(62, Gold);
        // The tower is removed at the end of a frame, and after that it compares equal to null as
        // a destroyed Unity Object does.
        Engine.Frame();
        Assert.True(tower == null);
        Assert.False(Shown("SelectedTowerPanel"));
    }

    [Fact]
    public void PauseResumeAndSpeed()
    {
        // Two stars on level 1 are what the pause panel's TotalStars shows.
        GameData.SetData(DataKey.LevelStars, 1, 2);
        Load("Game", 1);

        Press("Speed");
        Assert.Equal(4f, Time.timeScale);
        Assert.Equal("speed_x4", GameObject.Find("Speed").GetComponent<Image>().sprite.name);
        Press("Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("2", Text("TotalStars"));
        // Resume brings back the 4 that Speed chose, not 1, so the scale from before the pause is
        // kept.
        Press("Resume");
        Assert.Equal(4f, Time.timeScale);
        // Escape toggles the pause panel in the same way as the Pause and Resume buttons, time
        // scale included.
        Engine.Key(KeyCode.Escape);
        Assert.True(Shown("PausePanel"));
        Assert.Equal(0f, Time.timeScale);
        Engine.Key(KeyCode.Escape);
        Assert.False(Shown("PausePanel"));
        Assert.Equal(4f, Time.timeScale);
        Press("Speed");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("speed_x1", GameObject.Find("Speed").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void RestartAndMainMenu_ReloadTheLevelOrGoToTheMenu()
    {
        Load("Game", 5);
        Build(1, 1, 1);
        // One simple tower costs 40 here, as on level 1.
        Assert.Equal(Constants.GetStartGold(5) - 40, Gold);

        Press("Pause", "Restart");
        Assert.Equal("Game", Engine.ActiveScene);
        Assert.Equal(Constants.GetStartGold(5), Gold);
        // Restarting from the pause panel also sets the time scale back from 0 to 1.
        Assert.Equal(1f, Time.timeScale);

        Press("Pause", "MainMenu");
        Assert.Equal("Menu", Engine.ActiveScene);
        Assert.True(Shown("Play"));
    }

    [Fact]
    public void LevelSelect_OpensLevelsByTotalStarsShowsTheirStarsAndStartsOne()
    {
        GameData.SetData(DataKey.LevelStars, 1, 3);
        GameData.SetData(DataKey.LevelStars, 2, 1);
        // Three stars plus one gives four in all: Level4 is open, and Level5 is locked with "6" on
        // its lock.
        Load("Menu");

        Assert.False(Shown("LevelSelect"));
        Press("Play");
        Assert.Equal(new[] { "star_full", "star_full", "star_full" }, StarSprites(GameObject.Find("Level1").transform.Find("Unlocked"), "StarIcon"));
        Assert.Equal(new[] { "star_full", "star_empty", "star_empty" }, StarSprites(GameObject.Find("Level2").transform.Find("Unlocked"), "StarIcon"));
        Assert.True(GameObject.Find("Level4").GetComponent<Button>().interactable);
        Assert.False(GameObject.Find("Level5").GetComponent<Button>().interactable);
        Assert.Equal("6", GameObject.Find("Level5").transform.Find("Locked").Find("Text").GetComponent<Text>().text);

        // Pressing a locked level leaves the menu scene as it is.
        Press("Level5");
        Assert.Equal("Menu", Engine.ActiveScene);
        Press("Level4");
        Assert.Equal("Game", Engine.ActiveScene);
        Assert.Equal(4, GameController.SelectedLevel);
    }

    [Fact]
    public void MenuDemo_SendsAWaveAtOnceAndAnotherEvery18Seconds()
    {
        Load("Menu");

        // The click at the origin comes before the waits that time the demo waves.
        Engine.Click(0f, 0f);
        Engine.Wait(2f);
        Assert.True(Enemies > 0);
        // Sixteen seconds in, the first wave is gone; by twenty seconds, the one sent at eighteen
        // is on the field.
        Engine.Wait(14f);
        Assert.Equal(0, Enemies);
        Engine.Wait(4f);
        Assert.True(Enemies > 0);
    }

    [Fact]
    public void Prompts_RateUsFromTenLevelsAndCommunityInRussianFromThirty_EachOnce()
    {
        // Ten finished levels are enough for the rate-us screen on loading any level.
        GameData.SetData(DataKey.LevelFinished, 10);
        Load("Game", 1);
        Assert.True(Shown("RateUsScreen"));
        Press("Rate");
        Assert.Contains("[analytics] developer_rate_us_done {success: True}", Output.ToString());
        Assert.Contains("[analytics] rate_us_clicked {level_progress: 10}", Output.ToString());
        Assert.Contains("[url] " + Constants.ANDROID_APP_LINK, Output.ToString());
        // The screen closes one frame after Rate, and loading again does not show it, since it is
        // shown only once.
        Engine.Frame();
        Assert.False(Shown("RateUsScreen"));
        Load("Game", 1);
        Assert.False(Shown("RateUsScreen"));

        // From thirty finished levels, with a Russian UI culture, the community screen shows
        // instead.
        GameData.SetData(DataKey.LevelFinished, 30);
        CultureInfo culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        try
        {
            Load("Game", 1);
            Assert.True(Shown("CommunityScreen"));
            Press("Later");
            Assert.Contains("[analytics] developer_community_done {success: False}", Output.ToString());
            Load("Game", 1);
            Assert.False(Shown("CommunityScreen"));
        }
        finally
        {
            // The culture is restored in finally so that a failing assertion does not leave other
            // tests in ru-RU.
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void Editor_PaintsCellsAndRoutesAndSavesALevelThatLoadsBack()
    {
        Load("Editor", 0);
        // R places a spawner; the second click on the same cell still leaves only one.
        Engine.Key(KeyCode.R);
        ClickCell(1, 0);
        ClickCell(1, 0);
        Assert.Single(Object.FindObjectsOfType<EnemySpawner>());
        // Q paints road along row 1 up to column 9; T puts the end at column 10.
        Engine.Key(KeyCode.Q);
        for (int column = 1; column < 10; column++)
        {
            ClickCell(1, column);
        }
        Engine.Key(KeyCode.T);
        ClickCell(1, 10);
        Engine.Key(KeyCode.E);
        ClickCell(3, 3);
        // Alpha1 twice selects the level-2 simple tower, since the tower keys cycle through levels
        // as RuleTests shows.
        Engine.Key(KeyCode.Alpha1);
        Engine.Key(KeyCode.Alpha1);
        ClickCell(0, 5);
        // Z adds (1,5) as the only point of route 1, and S saves the level as test.json in
        // LevelsFolder.
        Engine.Key(KeyCode.Z);
        ClickCell(1, 5);
        Engine.Key(KeyCode.S);

        string saved = Path.Combine(LevelsFolder, "test.json");
        LevelData level = JsonUtility.FromJson<LevelData>(File.ReadAllText(saved));
        // Row 1 holds the spawner cell, nine road cells and the end cell in that order.
        Assert.Equal(new[] { 10, 0, 0, 0, 0, 0, 0, 0, 0, 0, 20 }, level.field[1].cells);
        Assert.Equal(112, level.field[0].cells[5]);
        Assert.Equal(2, level.field[3].cells[3]);
        Assert.Equal(new Vector2Int(1, 5), Assert.Single(level.path1));

        // Renamed to 41.json, the saved level loads as level 41 in both the game and the editor.
        File.Move(saved, Path.Combine(LevelsFolder, "41.json"));
        Load("Game", 41);
        Assert.Single(Object.FindObjectsOfType<EnemySpawner>());
        Assert.Equal(2, Assert.Single(Object.FindObjectsOfType<TowerController>()).GetLevel());
        Load("Editor", 41);
        Assert.Single(Object.FindObjectsOfType<TowerController>());
    }

    [Fact]
    public void Keyboard_PicksTheTowerTypeToBuildAndSavesAScreenshot()
    {
        LevelBuilder builder = LoadLegacyBuilder(1);

        // In the legacy builder, E picks frost and R picks rocket for the next click.
        Engine.Key(KeyCode.E);
        ClickLegacyCell(builder, 1, 1);
        Engine.Key(KeyCode.R);
        ClickLegacyCell(builder, 1, 2);
        Assert.Equal(new[] { TowerTypes.Frost, TowerTypes.Rocket }, Object.FindObjectsOfType<TowerController>().Select(t => t.GetTowerType()));

        Engine.Key(KeyCode.S);
        // S saves one screenshot named after the level into the Screens folder.
        Assert.Single(Directory.GetFiles("Screens", "level_1_*.png"));
    }

    [Fact]
    public void ClickSoundAndRandomSprites()
    {
        Load("Game", 40);

        Press("Pause");
        Assert.Contains("[sound] click", Output.ToString());
        RandomSprite[] rocks = Object.FindObjectsOfType<RandomSprite>();
        Assert.NotEmpty(rocks);
        // Every rock on level 40 shows one of three sprites.
        Assert.All(rocks, r => Assert.Contains(r.GetComponent<SpriteRenderer>().sprite.name, new[] { "rock1", "rock2", "rock3" }));
    }

    [Fact]
    public void LegacyBuilder_BlocksBuildTowersRoadsAndRocksCancel()
    {
        LevelBuilder builder = LoadLegacyBuilder(3);

        Engine.Key(KeyCode.Q);
        // Cells (0,0) and (1,8) on level 3 take no tower, while (1,2) does.
        ClickLegacyCell(builder, 0, 0);
        ClickLegacyCell(builder, 1, 8);
        Assert.Empty(Object.FindObjectsOfType<TowerController>());
        ClickLegacyCell(builder, 1, 2);
        TowerController tower = Assert.Single(Object.FindObjectsOfType<TowerController>());
        Assert.Equal(TowerTypes.Simple, tower.GetTowerType());
        // A tower stands at its cell's centre: LevelPosition plus (2 + 0.5, -(1 + 0.5)).
        Assert.Equal(builder.LevelPosition + new Vector2(2.5f, -1.5f), (Vector2)tower.transform.position);
        // Clicking an occupied cell does not add a second tower.
        ClickLegacyCell(builder, 1, 2);
        Assert.Single(Object.FindObjectsOfType<TowerController>());
    }

    [Fact]
    public void Analytics_LeavingALevelSendsItsFailWithWaveAndLives()
    {
        Load("Game", 7);
        // Leaving for the main menu counts as a failed level, sent with the wave reached and the
        // lives left.
        Press("Pause", "MainMenu");

        Assert.Contains("[analytics] level_start {level_name: Level7}", Output.ToString());
        Assert.Contains("[analytics] level_fail {level_name: Level7, wave: 0, lives: 20}", Output.ToString());
    }

    /// <summary>
    /// The 9x7 builder in the game scene, with the game as its delegate, away from the 11x7 grid.
    /// </summary>
    private static LevelBuilder LoadLegacyBuilder(int level)
    {
        Load("Game", level);
        var builder = Object.Instantiate(Scenes.MakeLevelBuilder()).GetComponent<LevelBuilder>();
        // The game and its TowersHelper are given to the builder before the frame that first runs
        // it, so the first clicks already find them.
        builder.Delegate = Object.FindObjectOfType<GameController>();
        builder.BuildTowersHelper = Object.FindObjectOfType<TowersHelper>();
        builder.LevelNumber = level;
        // y = 30 puts the builder above the game's own grid, so its clicks do not land on game
        // cells.
        builder.LevelPosition = new Vector2(0f, 30f);
        Engine.Frame();
        return builder;
    }

    private static void ClickLegacyCell(LevelBuilder builder, int row, int column)
    {
        // Rows go down from LevelPosition and columns go right; for example, row 1, column 2 at
        // (0,30) is clicked at (2.5, 28.5).
        Engine.Click(builder.LevelPosition.x + column + 0.5f, builder.LevelPosition.y - row - 0.5f);
    }
}
