public interface IEnemyDelegate
{
    void EnemyGone();

    void EnemyDead();

    void EnemyStart();
}
