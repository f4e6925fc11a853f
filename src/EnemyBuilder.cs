/*
 * Spawns enemies for one spawn point. Each call loads the type's prefab from Resources/Enemies and
 * places an instance near the spawn point. It then hands the instance its health, speed, delegate,
 * first target and the shared move points. The spawn jitter runs across the path's first leg,
 * chosen once in the constructor from move point 1.
 */
using UnityEngine;

public class EnemyBuilder : IEnemyBuilder {
    private IMovePointsKeeper _movePointsKeeper;
    
    private Vector3 _spawnPosition;
    private Vector3 _spawnRandomRange;

    private bool _positionModeRandomRange = true;
    
    public EnemyBuilder(IMovePointsKeeper movePointsKeeper, Vector3 spawnPosition) {
    	_movePointsKeeper = movePointsKeeper;
    	_spawnPosition = spawnPosition;

        CalculateSpawnRandomRange();
    }
 
    private void CalculateSpawnRandomRange() {
        // If move point 1 shares the spawn's x, the first leg is vertical, so the jitter runs
        // along x; otherwise it runs along y.
        if (_movePointsKeeper.GetMovePoint(1).x == _spawnPosition.x) {
            _spawnRandomRange = new Vector3(0.5f, 0, 0);
        } else {
            _spawnRandomRange = new Vector3(0, 0.5f, 0);
        }
    }

    public GameObject CreateEnemy(EnemyType type, int health, bool boss, IEnemyDelegate enemyDelegate) {
        string prefabName = null;
        
		// Base speed times the type multiplier: Fast gets 1.3 * 1.6 = 2.08 units per second and
		// Boss gets 1.3 * 0.5 = 0.65.
		float speed = Constants.DEFAULT_ENEMY_SPEED * Constants.GetEnemySpeedMultipler(type);
        
        switch (type) {
            case EnemyType.Normal:
            // NormalWhileStrong uses the normal prefab and the default speed multiplier.
            case EnemyType.NormalWhileStrong:
                prefabName = "enemyNormal"; break;
            case EnemyType.Fast:
                prefabName = "enemyFast"; break;  
            case EnemyType.Slow:
                prefabName = "enemySlow"; break;    
            case EnemyType.Strong:
                prefabName = "enemyStrong"; break;   
                case EnemyType.Boss:
                prefabName = "enemyBoss"; break;    
        }
        GameObject prefab = (GameObject)Resources.Load("Enemies/" + prefabName, typeof(GameObject));
    
        GameObject enemy = Object.Instantiate(prefab, GenerateSpawnPosition(), Quaternion.identity);
        EnemyController controller = enemy.GetComponent<EnemyController>();
        
        controller.SetInitial(health, speed);
        controller.SetDelegate(enemyDelegate);
        // The first target is the unjittered spawn point, not the jittered instance position.
        controller.SetInitialMovePointPosition(_spawnPosition);
        controller.SetMovePointsKeeper(_movePointsKeeper);
        
        return enemy;
    }
    
    Vector3 GenerateSpawnPosition() {
        if (_positionModeRandomRange) {
            // Two separate draws decide the offset. It is -0.25 with chance 0.33, +0.25 with
            // chance 0.67 * 0.66 (about 0.44), and zero otherwise (about 0.23).
            if (Random.value < 0.33f) {
                return _spawnPosition - _spawnRandomRange / 2;
            } else if (Random.value < 0.66f) {
                return _spawnPosition + _spawnRandomRange / 2;
            } else {
                return _spawnPosition;
            }
        } else {
            return _spawnPosition;
        }
    }
}
