/// <summary>
/// 0 means no enemy; the wave panel indexes its sprites by type - 1.
/// </summary>
public enum EnemyType
{
    Normal = 1,
    Fast,
    Slow,
    Strong,
    Boss,
    NormalWhileStrong
}
