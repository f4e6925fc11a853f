/*
 * Spawns a queue of enemies for one spawn point. A controller passes in a move-points keeper
 * before Start, which uses it and this object's position (z forced to 0) to make the enemy
 * builder, and also passes in an enemy delegate. Each SetWave call refills the queue from the
 * wave's type and restarts a repeating timer that calls SpawnEnemy. SpawnEnemy pops the next type,
 * scales the wave's health by a per-type multiplier and hands the enemy to the builder.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
	private IMovePointsKeeper _movePointsKeeper;
	private Wave _currentWave;
	private IEnemyBuilder _enemyBuilder;
	private IEnemyDelegate _enemyDelegate;

	// Made here, not in Start: the menu demo sets the first wave while the level is still being built.
	private List<EnemyType> _enemiesToSpawnList = new List<EnemyType>();

	// Use this for initialization
	void Start () 
	{
		// SetMovePointsKeeper has to run before Start; if it doesn't, no enemy builder is made.
		if (_movePointsKeeper != null)
		{
			_enemyBuilder = new EnemyBuilder(_movePointsKeeper, new Vector3(transform.position.x, transform.position.y, 0));
		}


	}

	// Update is called once per frame
	void Update () 
	{

	}

	/// <summary>
	/// Takes from the front, so enemies come out in queue order. An empty queue returns Normal, a
	/// case SpawnEnemy never reaches because it checks the count first.
	/// </summary>
	EnemyType GetNextEnemyType()
	{
		if (_enemiesToSpawnList.Count > 0)
		{
			EnemyType type = _enemiesToSpawnList[0];
			_enemiesToSpawnList.RemoveAt(0);
			return type;
		}
		return EnemyType.Normal;
	}

	void SpawnEnemy()
	{
		// Once the queue is empty, the repeating timer keeps firing but spawns nothing until the
		// next SetWave.
		if (_enemiesToSpawnList.Count > 0)
		{
			EnemyType type = GetNextEnemyType();
			int health = (int)(_currentWave.enemyHealth * Constants.GetEnemyHealthMultipler(type, _currentWave.defaultEnemiesCount));
			_enemyBuilder.CreateEnemy(type, health, false, _enemyDelegate);
		}
	}

	void FillEnemiesArrayFromWave(Wave wave)
	{
		_enemiesToSpawnList.Clear();
		switch (wave.type)
		{
		case WaveType.Normal:
			for (int i = 0; i < wave.enemiesCount; i++)
			{
				_enemiesToSpawnList.Add(EnemyType.Normal);
			}
			break;
		case WaveType.Fast:
			for (int i = 0; i < wave.enemiesCount; i++)
			{
				_enemiesToSpawnList.Add(EnemyType.Fast);
			}
			break;
		case WaveType.Slow:
			for (int i = 0; i < wave.enemiesCount; i++)
			{
				_enemiesToSpawnList.Add(EnemyType.Slow);
			}
			break;
		case WaveType.Boss:
			for (int i = 0; i < wave.enemiesCount; i++)
			{
				_enemiesToSpawnList.Add(EnemyType.Boss);
			}
			break;
		case WaveType.NormalAndFast:
			for (int i = 0; i < wave.enemiesCount; i++)
			{
				// Mixed waves fill the first 60% (rounded up) with the first type, then shuffle.
				// For example, 10 enemies give 6 and 4, and 3 enemies give 2 (i < 1.8) and 1.
				if (i < (0.6 * wave.enemiesCount))
				{
					_enemiesToSpawnList.Add(EnemyType.Normal);	
				}
				else
				{
					_enemiesToSpawnList.Add(EnemyType.Fast);
				}
			}
			Shuffler.Shuffle(_enemiesToSpawnList);
			break;
		case WaveType.NormalAndStrong:
			for (int i = 0; i < wave.enemiesCount; i++)
			{
				if (i < (0.6 * wave.enemiesCount))
				{
					_enemiesToSpawnList.Add(EnemyType.NormalWhileStrong);
				}
				else
				{
					_enemiesToSpawnList.Add(EnemyType.Strong);
				}
			}
			Shuffler.Shuffle(_enemiesToSpawnList);
			break;
		}
	}

	public void SetWave(Wave wave, float delayRate)
	{
		_currentWave = wave;
		FillEnemiesArrayFromWave(_currentWave);

		// CancelInvoke stops the previous wave's repeating spawn before the new one starts. The
		// interval is 0.6 s divided by the wave type's speed multiplier (a multiplier of 2 gives
		// 0.3 s), and the first spawn waits interval × delayRate.
		CancelInvoke();
		float delay = 0.6f;
		delay /= Constants.GetWaveTypeSpeedMultipler(wave.type);

		InvokeRepeating("SpawnEnemy", delay * delayRate, delay);
	}

	public void SetEnemyDelegate(IEnemyDelegate enemyDelegate)
	{
		_enemyDelegate = enemyDelegate;
	}

	public void SetMovePointsKeeper(IMovePointsKeeper movePointsKeeper)
	{
		_movePointsKeeper = movePointsKeeper;
	}

	public void RemoveArrow()
	{
		// Expects a SmoothDestroyingImage on this object or one of its children.
		SmoothDestroyingImage arrow = GetComponentInChildren<SmoothDestroyingImage>();
		arrow.StartDestroying();
	}
}
