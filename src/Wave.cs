/// <summary>
/// One wave as each spawner sends it.
/// </summary>
public class Wave
{
    public WaveType type;
    public int enemiesCount;
    // The usual count of a wave; a boss's health is multiplied by it, since a boss wave sends
    // fewer enemies.
    public int defaultEnemiesCount;
    public int enemyHealth;
    public int enemyPrice;
    public int enemyDamage;
}
