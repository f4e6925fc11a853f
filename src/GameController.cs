/*
 * Runs one playable level. Start instantiates the grid and level builder for SelectedLevel and may
 * show a one-time rate-us or community screen. The builder then calls LevelBuildingFinished, which
 * stores the spawn point count and runs StartGame to set up the interface, tutorial hints, gold,
 * lives and spawners. Grid clicks open the towers panel or select a tower, PreviewTower places an
 * unbought tower, and the first purchase or upgrade schedules the first wave. Enemy callbacks
 * count down _waveEnemiesLeft; each emptied wave starts the next one a second later, and the last
 * leads to the win screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour, ILevelBuilderDelegate, IEnemyDelegate, IInterfaceControllerDelegate, ILevelGridDelegate, LevelBlockDelegate
{

	/// <summary>
	/// ChangeSpeed cycles the speed level 1 → 2 → 1, giving time scales of 1 and 4.
	/// </summary>
	private static int MAX_SPEED_LEVEL = 2;

	/// <summary>
	/// Chance of an interstitial after a win or loss: a Random.value of 0.7 or less shows one.
	/// </summary>
	private static float s_AdChance = 0.7f;

	[SerializeField]  private GameObject _levelGridPrefab;
	[SerializeField]  private TowersHelper _towersHelper;
	[SerializeField]  private GameObject _levelBuilderPrefab;
	[SerializeField]  private GameObject _developerRateUsScreen; 
	[SerializeField]  private GameObject _developerCommunityJoinScreen; 
	 
	/// <summary>
	/// Static, so it survives the scene reload that NextLevelClicked and RestartGame trigger; Start
	/// reads it to pick the level data.
	/// </summary>
	public static int SelectedLevel = 40;

	private TowerTypes _towerTypeToBuild;
	private int _gold;
	private int _lives;
	private int _currentWave;
	private int _maxWave;
	private ITower _selectedTower;
	private Vector2Int _selectedGridCellPosition;
	private EnemySpawner[] _enemySpawners;
	private InterfaceController _interfaceController;
	private IWavesBuilder _waveBuilder;

	private SoundController _soundController;

	private int _gameSpeedLevel = 1;

	private AdMobHelper _admobHelper;

	private EditorGrid _gridController;

	private LevelBuilder2d _builder;
	/// <summary>
	/// Maps grid cells to placed towers, both bought and previewed; GridClicked reads it to choose
	/// between selecting a tower and opening the towers panel.
	/// </summary>
	private ITower[,] _towersGrid;

	private bool _gameStarted = false;

	private int _enemyPrice;
	/// <summary>
	/// Lives lost for each enemy that gets through; each wave replaces this value with its own.
	/// </summary>
	private int _enemyDamage = 1;

	/// <summary>
	/// Enemies of the current wave across all spawn points that have not yet died or escaped.
	/// </summary>
	private int _waveEnemiesLeft;
	private int _totalStars;

	private int _spawnPointsCount;

	private int _tutorialState; // 0 - not started; 1 - started select blocks step; 2 - started upgrading towers step

	/// <summary>
	/// Limits the pause ad to one per scene load.
	/// </summary>
	private bool _pauseAdWasShowed;


	// Use this for initialization
	void Start ()
	{
		Vector2Int gridSize = new Vector2Int(11, 7);
		// Array is sized [rows, columns] = [7, 11]; a grid position's x is its row and y its column.
		_towersGrid = new ITower[gridSize.y, gridSize.x];

		Time.timeScale = 1;

		var gridObject = Instantiate(_levelGridPrefab);
		_gridController = gridObject.GetComponent<EditorGrid>();
		_gridController.SetDelegate(this);

		var builderObject = Instantiate(_levelBuilderPrefab);
		_builder = builderObject.GetComponent<LevelBuilder2d>();
		_builder.Delegate = this;
		_builder.BuildTowersHelper = _towersHelper;
		_builder.LevelGrid = _gridController;
		_builder.SetLevelData(LevelReader.GetLevelData(SelectedLevel));


		// _admobHelper stays null when the NoAd flag is 1, and every ad call checks for null
		// first.
		if (GameData.GetData(DataKey.NoAd) != 1)
		{
			_admobHelper = GameObject.Find("AdMobHelper").GetComponent<AdMobHelper>();
		}

		var levelFinished = GameData.GetData(DataKey.LevelFinished);
		// notShowedYet holds whether the rate-us screen, and later the community-join screen, is
		// still to be shown (stored flag 0).
		var levelFinishedEnough = levelFinished >= Constants.LEVEL_FINISHED_TO_SHOW_DEVELOPER_RATE_US;

		var notShowedYet = GameData.GetData(DataKey.DeveloperRateUsShowed) == 0;

		// The rate-us screen comes first. The community screen is considered only on later loads,
		// once rate-us is marked as shown, and only for a Russian system language.
		if (levelFinishedEnough)
		{
			if (notShowedYet)
			{
				_developerRateUsScreen.SetActive(true);
				GameData.SetData(DataKey.DeveloperRateUsShowed, 1);
			}
			else
			{
				var languageIsRussian = Application.systemLanguage == SystemLanguage.Russian;

				if (languageIsRussian)
				{
					var communityJoinLevelFinishedEnough = levelFinished >= Constants.LEVEL_FINISHED_TO_SHOW_DEVELOPER_COMMUNITY_JOIN;
					notShowedYet = GameData.GetData(DataKey.DeveloperCommunityJoinShowed) == 0;

					if (communityJoinLevelFinishedEnough && notShowedYet)
					{
						_developerCommunityJoinScreen.SetActive(true);
						GameData.SetData(DataKey.DeveloperCommunityJoinShowed, 1);
					}
				}
			}
		}
	}

	public void StartGame()
	{

		_soundController = FindObjectOfType<SoundController>();

		_interfaceController = FindObjectOfType<InterfaceController>();
		_interfaceController.SetDelegate(this);

		// Levels 1–2 open one tower button, levels 3–4 open two, levels 5–9 open three, and level
		// 10 upward opens four.
		int towersOpened = 4;
		if (SelectedLevel <= 2)
		{
			towersOpened = 1;
		}
		else if (SelectedLevel <= 4)
		{
			towersOpened = 2;
		}
		else if (SelectedLevel < 10)
		{
			towersOpened = 3;
		}

		_interfaceController.SetTowerOpened(towersOpened);
		// Level 1 runs the build tutorial (state 1, hint 1) and level 2 the upgrade tutorial
		// (state 2, hint 3); every other level gets hint 0.
		if (SelectedLevel == 1)
		{
			_tutorialState = 1;
			_interfaceController.ShowHintNumber(1);
		}
		else if (SelectedLevel == 2)
		{
			_tutorialState = 2;
			_interfaceController.ShowHintNumber(3);
		}
		else
		{
			_interfaceController.ShowHintNumber(0);
		}

		_waveBuilder = new WavesBuilder(SelectedLevel);

		// Needs _waveBuilder and _interfaceController set first, because it reads the wave count
		// and pushes gold and lives to the interface.
		ResetValues();

		// Spawners exist only once the level is built, which is why this lookup runs here and not
		// in Start.
		_enemySpawners = FindObjectsOfType<EnemySpawner>();
		foreach (var spawner in _enemySpawners)
		{
			spawner.SetEnemyDelegate(this);
		}

		SetupInterfaceWavesPanel();

		AnalyticsHelper.LevelStart(SelectedLevel);
	}

	void ResetValues()
	{
		_totalStars = GameData.GetData(DataKey.TotalStars);
		_lives = Constants.LIVES_COUNT;
		_gold = Constants.GetStartGold(SelectedLevel);
		_currentWave = 0;

		_maxWave = _waveBuilder.GetMaxWave();

		_gameStarted = false;

		_interfaceController.SetGold(_gold);
		_interfaceController.SetLives(_lives);
	}

	public void SetTower(int type)
	{
		// The build choice is locked during the upgrade tutorial. Choosing the current type again
		// clears the choice to None.
		if (_tutorialState == 2)
		{
			return;
		}

		if ((int)_towerTypeToBuild == type)
		{
			_towerTypeToBuild = TowerTypes.None;
			if (_tutorialState == 1)
			{
				_interfaceController.ShowHintNumber(1);
			}
		}
		else
		{
			_towerTypeToBuild = (TowerTypes)type;
		}
	}

	void SelectTower(ITower tower)
	{
		tower.SetSelected(true);
		_selectedTower = tower;
		if (_tutorialState == 2)
		{
			_interfaceController.ShowHintNumber(4);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Keyboard shortcuts that choose one of the four tower types to build.
		if (Input.GetKeyDown (KeyCode.Q))
		{
			_towerTypeToBuild = TowerTypes.Simple;
		}
		if (Input.GetKey(KeyCode.W))
		{
			_towerTypeToBuild = TowerTypes.Sniper;
		}
		if (Input.GetKey(KeyCode.E))
		{
			_towerTypeToBuild = TowerTypes.Frost;
		}
		if (Input.GetKey(KeyCode.R))
		{
			_towerTypeToBuild = TowerTypes.Rocket;
		}
	}

	/// <summary>
	/// Runs 0.5 s after the first purchase or upgrade: it removes the spawn arrows, marks the game
	/// as started and ends any tutorial.
	/// </summary>
	void StartFirstWave()
	{
		foreach (var spawner in _enemySpawners)
		{
			spawner.RemoveArrow();
		}

		_gameStarted = true;

		if (_tutorialState != 0)
		{
			_tutorialState = 0;
		}

		StartNextWave();
	}

	public bool PreviewTower(int type)
	{
		// Clicking the type of the tower already previewed buys it and returns true. Clicking
		// another type destroys the preview so the new one replaces it at the same cell.
		if (_selectedTower != null)
		{
			if ((int)_towerTypeToBuild == type)
			{
				BuyTower();
				return true;
			}
			else
			{
				_selectedTower.Destroy();
			}
		}

		_towerTypeToBuild = (TowerTypes)type;
		// The new tower is added unactivated at the cell remembered by GridClicked and stored in
		// _towersGrid, so later clicks on that cell find it.
		_selectedTower = _builder.AddTower(_towerTypeToBuild, 1, _selectedGridCellPosition, false);
		_selectedTower.SetSelected(true);
		Debug.Log(_selectedGridCellPosition);
		_towersGrid[_selectedGridCellPosition.x, _selectedGridCellPosition.y] = _selectedTower;

		_interfaceController.HighlightTowerButton(type);

		return false;
	}

	public void BuyTower()
	{
		// The level-1 price of the chosen type is charged before the preview is activated.
		ChangeGold(-TowersHelper.GetPrice(_towerTypeToBuild, 1));

		if (_selectedTower != null)
		{
			_selectedTower.Activate();
			_selectedTower.SetSelected(false);
			_selectedTower = null;
			if (!_gameStarted && !IsInvoking("StartFirstWave"))
			{
				_interfaceController.RemoveHintAboutStartGame();
				// Buying the first tower starts the level half a second later; _gameStarted stays
				// false until then, so UpgradeTower can schedule it too, once.
				Invoke("StartFirstWave", 0.5f);
			}

			_soundController.PlayTowerBuild();
		}

		SetTower(0);
	}

	void ChangeGold(int value)
	{
		_gold += value;
		_interfaceController.SetGold(_gold);
	}

	public void EnemyGone()
	{
		_soundController.PlayEnemyEnd();

		// Reaching 0 or fewer lives freezes the game and shows the lose screen. In that case the
		// enemy is not counted out, so no further wave is started from here.
		_lives -= _enemyDamage;
		_interfaceController.SetLives(_lives);
		if (_lives <= 0)
		{
			Time.timeScale = 0;
			_interfaceController.ShowLooseScreen();
			if (_admobHelper != null && SelectedLevel >= Constants.LEVEL_FINISHED_TO_START_SHOW_AD)
			{
				float random = Random.value;
				if (random <= s_AdChance)
				{
					_admobHelper.ShowInterstitial();
				}
			}
		}
		else
		{
			DecreaseEnemiesCount();
		}


	}

	public void EnemyDead()
	{
		ChangeGold(_enemyPrice);
		DecreaseEnemiesCount();
	}

	public void EnemyStart()
	{

	}

	void DecreaseEnemiesCount()
	{
		_waveEnemiesLeft--;
		// Reaching 0 schedules the next wave. For example, a 10-enemy wave with 2 spawn points
		// ends after 20 deaths or escapes.
		if (_waveEnemiesLeft <= 0)
		{
			WaveEnded();
		}
	}

	public void WaveEnded()
	{
		Invoke("StartNextWave", 1f);
	}

	void SetupInterfaceWavesPanel()
	{
		_interfaceController.SetWave(0, _maxWave, 0, 0, 0, 0);
	}

	void StartNextWave()
	{
		TowerController.sShotsWithSoundWhileLastMoment = 0;
		// Waves are numbered 1 to _maxWave; the call after the last one goes to the win branch.
		_currentWave++;
		if (_currentWave <= _maxWave)
		{
			Wave wave = _waveBuilder.CreateWave(_currentWave);
			_enemyPrice = wave.enemyPrice;
			_enemyDamage = wave.enemyDamage;
			Debug.Log("Health = " + wave.enemyHealth);

			// Every spawner spawns the full wave, so the count is multiplied by the number of
			// spawn points.
			_waveEnemiesLeft = wave.enemiesCount * _spawnPointsCount;

			foreach (var spawner in _enemySpawners)
			{
				spawner.SetWave(wave, 1);
			}

			int waveHealth = wave.enemyHealth;
			int nextWaveEnemyHealth = 0;
			int nextWaveSecondEnemyHealth = 0;


			// Works out the enemy types of the wave just started and their scaled health for the
			// wave panel. A second type of 0 means a single-type wave, and Normal-and-Fast waves
			// keep Normal as the first type.
			EnemyType nextEnemyType = EnemyType.Normal;
			EnemyType nextEnemySecondType = 0;

			switch(wave.type)
			{
			case WaveType.Fast:
				nextEnemyType = EnemyType.Fast;
				break;
			case WaveType.Slow:
				nextEnemyType = EnemyType.Slow;
				break;
			case WaveType.Boss:
				nextEnemyType = EnemyType.Boss;
				break;
			case WaveType.NormalAndFast:
				nextEnemySecondType = EnemyType.Fast;
				break;
			case WaveType.NormalAndStrong:
				nextEnemyType = EnemyType.NormalWhileStrong;
				nextEnemySecondType = EnemyType.Strong;
				break;
			}

			nextWaveEnemyHealth = (int)(waveHealth * Constants.GetEnemyHealthMultipler(nextEnemyType, wave.defaultEnemiesCount));
			if (nextEnemySecondType != 0)
			{
				nextWaveSecondEnemyHealth = (int)(waveHealth * Constants.GetEnemyHealthMultipler(nextEnemySecondType, wave.defaultEnemiesCount));
			}


			_interfaceController.SetWave(_currentWave, _maxWave, nextWaveEnemyHealth, nextEnemyType, nextWaveSecondEnemyHealth, nextEnemySecondType);
		}
		else
		{
			Time.timeScale = 1;

			// Stars: 19 or more lives left give 3, 10–18 give 2, and anything less gives 1.
			int stars = 1;
			if (_lives >= 19)
			{
				stars = 3;
			}
			else if (_lives >= 10)
			{
				stars = 2;
			}

			AnalyticsHelper.LevelComplete(SelectedLevel, _lives, _gold);
			// GameData stores these only if they are higher than the saved values.
			GameData.SetData(DataKey.LevelFinished, SelectedLevel);
			GameData.SetData(DataKey.LevelStars, SelectedLevel, stars);

			_interfaceController.ShowWinScreen(stars, SelectedLevel);
			if (_admobHelper != null && SelectedLevel >= Constants.LEVEL_FINISHED_TO_START_SHOW_AD)
			{
				float random = Random.value;
				if (random <= s_AdChance)
				{
					_admobHelper.ShowInterstitial();
				}
			}
		}
	}

	public int ChangeSpeed()
	{
		// From level 1, (1 % 2) + 1 = 2 and the scale is 1 + 3 = 4; from level 2, (2 % 2) + 1 = 1
		// and the scale is 1. PauseGame applies the same formula when unpausing.
		_gameSpeedLevel = (_gameSpeedLevel % MAX_SPEED_LEVEL) + 1;
		Time.timeScale = 1 + (3 * (_gameSpeedLevel - 1));
		return _gameSpeedLevel;
	}

	public int GetGold()
	{
		return _gold;
	}

	public void UpgradeTower()
	{
		if (_selectedTower == null)
		{
			return;
		}

		// A price of 0 for the next level is treated as no further upgrade.
		int price = TowersHelper.GetPrice(_selectedTower.GetTowerType(), _selectedTower.GetLevel() + 1);

		if (price != 0 && price <= _gold)
		{
			ChangeGold(-price);
			_selectedTower.SetSelected(false);
			_selectedTower.Upgrade(0);
			_selectedTower.SetSelected(true);

			// After Upgrade, GetLevel returns the new level, so this is the level after it, whose
			// price the panel shows as the next upgrade cost.
			int level = _selectedTower.GetLevel() + 1;
			float damage = _selectedTower.GetAttackDamage();
			float attack = _selectedTower.GetAttackDelay();
			float slow = _selectedTower.GetSlowRatio();
			int sellPrice = TowersHelper.GetSellPrice(_selectedTower.GetTowerType(), _selectedTower.GetLevel());
			price = TowersHelper.GetPrice(_selectedTower.GetTowerType(), level);

			_interfaceController.ShowCurrentTowerPanelWithUpgradePrice(price, sellPrice, damage, attack, slow);

			if (_tutorialState == 2)
			{
				_tutorialState = 0;
			}

			// An upgrade can also start the level, the same way a first purchase does.
			if (!_gameStarted && !IsInvoking("StartFirstWave"))
			{
				_interfaceController.RemoveHintAboutStartGame();
				Invoke("StartFirstWave", 0.5f);
			}
		}
	}

	public void SellTower()
	{
		// Selling is blocked during the upgrade tutorial. Expects a selected tower; it refunds the
		// tower's sell price for its current level and clears its grid cell.
		if (_tutorialState == 2)
		{
			return;
		}

		ChangeGold(TowersHelper.GetSellPrice(_selectedTower.GetTowerType(), _selectedTower.GetLevel()));
		RemoveTowerFromTowersArray(_selectedTower);
		_selectedTower.Destroy();
		_selectedTower = null;
		SetTower(0);
	}

	public void DiselectTower()
	{
		if (_selectedTower != null)
		{
			// A bought tower is only deselected; an unbought preview is also removed from the grid
			// and destroyed.
			if (_selectedTower.IsActivated())
			{
				_selectedTower.SetSelected(false);
				if (_tutorialState == 2)
				{
					_interfaceController.ShowHintNumber(3);
				}
			}
			else
			{
				RemoveTowerFromTowersArray(_selectedTower);
					
				_selectedTower.Destroy();
				if (_tutorialState == 1)
				{
					_interfaceController.ShowHintNumber(1);
				}
			}
			_selectedTower = null;

		}
		SetTower(0);


	}

	void RemoveTowerFromTowersArray(ITower towerToRemove)
	{
		// Clears the first cell holding this exact reference; if there is no match, nothing
		// changes.
		int rows = _towersGrid.GetLength(0);
		int columns = _towersGrid.GetLength(1);

		for (int i = 0; i < rows; i++)
		{
			for (int j = 0; j < columns; j++)
			{
				ITower tower = _towersGrid[i, j];
				if (towerToRemove == tower)
				{
					_towersGrid[i, j] = null;
					return;
				}
			}
		}
	}

	void CheckPauseAdToShow()
	{
		// Shows at most one pause ad per scene load, and only after at least one life has been
		// lost.
		if (!_pauseAdWasShowed && _lives < Constants.LIVES_COUNT)
		{
			_pauseAdWasShowed = true;
			if (_admobHelper != null && SelectedLevel >= Constants.LEVEL_FINISHED_TO_START_SHOW_AD)
			{
				_admobHelper.ShowInterstitial();
			}
		}
	}

	public void PauseGame(bool pause)
	{
		if (pause)
		{
			Time.timeScale = 0;

			CheckPauseAdToShow();
		}
		else
		{
			Time.timeScale = 1 + (3 * (_gameSpeedLevel - 1));
		}
	}

	public void MainMenuClicked()
	{
		AnalyticsHelper.LevelFail(SelectedLevel, _currentWave, _lives);
		GoMainMenu();
	}

	public void NextLevelClicked()
	{
		// Past the last level, or when total stars fall short of the next level's requirement,
		// goes to the menu with level select open. Otherwise reloads this scene with SelectedLevel
		// advanced.
		int nextLevel = SelectedLevel + 1;
		if (nextLevel > Constants.LEVELS_COUNT)
		{
			MainMenuController.s_ShouldOpenLevelSelect = true;
			GoMainMenu();
		}
		else
		{
			bool opened = Constants.GetStarsNeededForLevel(nextLevel) <= GameData.GetData(DataKey.TotalStars);
			if (opened)
			{
				SelectedLevel = nextLevel;
				SceneManager.LoadScene(SceneManager.GetActiveScene().name);
			}
			else
			{
				MainMenuController.s_ShouldOpenLevelSelect = true;
				GoMainMenu();
			}
		}
	}

	void GoMainMenu()
	{
		SceneManager.LoadScene(0);
	}

	public void RestartGame()
	{
		// A restart is reported to analytics as a failed attempt before the same scene reloads.
		AnalyticsHelper.LevelFail(SelectedLevel, _currentWave, _lives);
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	// GridDelegate implementation

	public void GridClicked(Vector3 position, Vector2Int gridPosition, BlockType type)
	{
		// Towers stand on road or spawn cells; the Spawn1..Spawn4 range check relies on those enum
		// values being consecutive. Any other block only cancels the build button.
		if (type == BlockType.Road || (type >= BlockType.Spawn1 && type <= BlockType.Spawn4))
		{
			ITower tower = _towersGrid[gridPosition.x, gridPosition.y];
			if (tower != null && tower.IsGameObjectActive())
			{
				// Clicking a different bought tower shows its panel with next-level and sell
				// prices and selects it. Clicking the selected one again only cancels the build
				// button.
				if (tower.IsActivated())
				{
					if (tower != _selectedTower)
					{
						_interfaceController.CancelBuildButton();
						_interfaceController.ShowCurrentTowerPanelWithUpgradePrice(position, TowersHelper.GetPrice(tower.GetTowerType(), tower.GetLevel() + 1), TowersHelper.GetSellPrice(tower.GetTowerType(), tower.GetLevel()), tower.GetAttackDamage(), tower.GetAttackDelay(), tower.GetSlowRatio());
						SelectTower(_towersGrid[gridPosition.x, gridPosition.y]);
					}
					else
					{
						_interfaceController.CancelBuildButton();
					}
				}
				else
				{
					// For an unbought preview, PreviewTower with its own type buys it and returns
					// true.
					bool changed = PreviewTower((int)tower.GetTowerType());
					if (changed)
					{
						_interfaceController.CancelBuildButton();
					}
				}
			}
			else
			{
				_interfaceController.CancelBuildButton();
				// An empty cell opens the towers panel and remembers the cell for PreviewTower,
				// except during the upgrade tutorial.
				if (_tutorialState != 2)
				{
					_interfaceController.ShowTowersPanel(position);
					_selectedGridCellPosition = gridPosition;
					if (_tutorialState == 1)
					{
						_interfaceController.ShowHintNumber(2);
					}
				}
				else
				{
					return;
				}
			}
		}
		else
		{
			_interfaceController.CancelBuildButton();
		}
	}

	public void GridClickedOutside()
	{
		DiselectTower();
		_interfaceController.CancelBuildButton();
	}
	// LevelBlockDelegate implementation

	public GameObject LevelBlockClicked()
	{
		// Nothing is placed while the game is paused.
		if (Time.timeScale <= 0)
		{
			return null;
		}

		if (_selectedTower == null)
		{
			// Instantiates the chosen type's prefab only if its level-1 price is positive and the
			// player can afford it.
			int price = TowersHelper.GetPrice(_towerTypeToBuild, 1);
			if (price > 0 && _gold >= price)
			{
				return Instantiate(_towersHelper.GetTowerPrefab(_towerTypeToBuild));
			}
			return null;
		}
		else
		{
			if (_selectedTower.IsActivated())
			{
				DiselectTower();
				return null;
			}
			else
			{
				// An unbought preview is destroyed and the click is handled again with no
				// selection. The recursion stops after one step because _selectedTower is now
				// null.
				_selectedTower.Destroy();
				_selectedTower = null;
				return LevelBlockClicked();
			}
		}
	}

	public void CancelModeLevelBlockClicked()
	{
		// Only bought towers are deselected here; a preview stays.
		if (_selectedTower != null && _selectedTower.IsActivated())
		{
			DiselectTower();
		}
	}

	// ILevelBuilderDelegate implementation

	public void TowerWasBuilt(ITower tower, Vector2Int gridPosition)
	{
		_towersGrid[gridPosition.x, gridPosition.y] = tower;
	}

	public void LevelBuildingFinished(int spawnPointsCount)
	{
		// Must be stored before StartGame, because StartNextWave multiplies the wave size by it.
		_spawnPointsCount = spawnPointsCount;
		StartGame();
	}


}
