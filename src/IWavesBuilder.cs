public interface IWavesBuilder
{
    int GetMaxWave();

    /// <summary>
    /// Waves are numbered from 1.
    /// </summary>
    Wave CreateWave(int number);
}
