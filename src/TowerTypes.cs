/// <summary>
/// Buttons and cell codes count towers from 1.
/// </summary>
public enum TowerTypes
{
    None = 0,
    Simple = 1,
    Sniper = 2,
    Frost = 3,
    Rocket = 4
}
