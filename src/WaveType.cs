public enum WaveType
{
    Normal,
    Fast,
    Slow,
    Boss,
    NormalAndFast,
    NormalAndStrong
}
