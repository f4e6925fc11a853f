/// <summary>
/// The waves of a level; level 0 is the menu demo. Health rises with the wave and the level, and
/// from level 5 the last wave is a boss wave.
/// </summary>
public class WavesBuilder : IWavesBuilder
{
    private const int DefaultEnemiesCount = 10;
    private const int BossEnemiesCount = 2;

    private static readonly WaveType[] s_wavePattern =
    {
        WaveType.Normal, WaveType.Fast, WaveType.Normal, WaveType.Slow, WaveType.NormalAndFast, WaveType.NormalAndStrong
    };

    private readonly int _level;

    public WavesBuilder(int level)
    {
        _level = level;
    }

    public int GetMaxWave()
    {
        return 5 + (_level - 1) / 4;
    }

    public Wave CreateWave(int number)
    {
        var wave = new Wave();
        bool boss = _level >= 5 && number == GetMaxWave();
        wave.type = _level == 0 ? WaveType.Normal : boss ? WaveType.Boss : s_wavePattern[(number - 1) % s_wavePattern.Length];
        wave.defaultEnemiesCount = DefaultEnemiesCount;
        wave.enemiesCount = boss ? BossEnemiesCount : DefaultEnemiesCount;
        wave.enemyHealth = 20 + 6 * (number - 1) + 4 * (_level - 1);
        wave.enemyPrice = boss ? 20 : 3 + _level / 10;
        wave.enemyDamage = boss ? 5 : 1;
        return wave;
    }
}
