/*
 * Runs a non-interactive demo level. Start builds the grid and level builder for level data 99
 * with four extra fake cells, and the builder's LevelBuildingFinished callback starts the game.
 * From then on, every spawner receives wave 1 again every 18 seconds. The tower, gold, enemy and
 * menu delegate methods are empty or return null, false or 0, so no click or enemy event changes
 * anything here.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FakeGameController : MonoBehaviour, ILevelBuilderDelegate, IEnemyDelegate, IInterfaceControllerDelegate, LevelBlockDelegate
{
	[SerializeField]  private TowersHelper _towersHelper;
	[SerializeField]  private GameObject _levelGridPrefab;
	[SerializeField]  private GameObject _levelBuilderPrefab;


	private EnemySpawner[] _enemySpawners;
	private IWavesBuilder _waveBuilder;


	// Use this for initialization
	void Start () 
	{
		// The game controller can leave the time scale at 0 or 4, so it is reset here.
		Time.timeScale = 1;

		var gridObject = Instantiate(_levelGridPrefab);
		EditorGrid grid = gridObject.GetComponent<EditorGrid>();


		var builderObject = Instantiate(_levelBuilderPrefab);
		LevelBuilder2d builder = builderObject.GetComponent<LevelBuilder2d>();
		builder.Delegate = this;
		builder.BuildTowersHelper = _towersHelper;
		builder.LevelGrid = grid;

		builder.SetAdditionalFakeCellsCount(4);

		builder.SetLevelData(LevelReader.GetLevelData(99));
	}


	public void StartGame()
	{
		// Spawners are looked up only now, after the builder has placed them, and their start
		// arrows are removed right away.
		_enemySpawners = FindObjectsOfType<EnemySpawner>();
		foreach (var spawner in _enemySpawners)
		{
			spawner.SetEnemyDelegate(this);
			spawner.RemoveArrow();
		}

		_waveBuilder = new WavesBuilder(0);
		StartNextWave();
	}

	public void SetTower(int type)
	{
		
	}

	public GameObject LevelBlockClicked()
	{
		return null;
	}

	public void CancelModeLevelBlockClicked(){}

	public void SelectTower(ITower tower, bool firstTime)
	{	
			
	}

	public bool PreviewTower(int type)
	{
		return false;
	}

	public void BuyTower()
	{
		
	}
		
	void ChangeGold(int value)
	{
		
	}

	public void EnemyGone()
	{
				
	}

	public void EnemyDead()
	{
				
	}

	public void EnemyStart()
	{

	}

	void StartNextWave()
	{
		TowerController.sShotsWithSoundWhileLastMoment = 0;
		// _enemySpawners is null until StartGame, so an earlier call does nothing and doesn't
		// reschedule itself. Wave 1 is rebuilt every time, so the demo never advances.
		if (_enemySpawners != null)
		{
			Wave wave = _waveBuilder.CreateWave(1);

			foreach (var spawner in _enemySpawners)
			{
				spawner.SetWave(wave, 1);
			}

			Invoke("StartNextWave", 18f);
		}
	}

	public int ChangeSpeed()
	{
		return 0;
	}

	public int GetGold()
	{
		return 0;
	}

	public void UpgradeTower()
	{

	}

	public void SellTower()
	{

	}

	public void DiselectTower()
	{

	}

	public void PauseGame(bool pause)
	{

	}

	public void MainMenuClicked()
	{

	}

	public void NextLevelClicked()
	{

	}

	public void RestartGame()
	{

	}

	public void LevelBuildingFinished(int spawnPointsCount)
	{
		StartGame();
	}

	public void TowerWasBuilt(ITower tower, Vector2Int gridPosition)
	{

	}
}
