using UnityEngine;

public interface IEnemyBuilder
{
    GameObject CreateEnemy(EnemyType type, int health, bool boss, IEnemyDelegate enemyDelegate);
}
