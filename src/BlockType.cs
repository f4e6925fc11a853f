/// <summary>
/// The level's cell codes: the editor stores (int)BlockType in the level data. A preset tower is
/// 100 + type * 10 + level.
/// </summary>
public enum BlockType
{
    None = 0,
    Road = 1,
    Rock = 2,
    StartPoint1 = 10,
    StartPoint2 = 11,
    EndPoint1 = 20,
    EndPoint2 = 21,
    // Spawn1..Spawn4 bound the preset tower codes, so a preset tower's cell takes a tower as
    // buildable ground does.
    Spawn1 = 100,
    Spawn2 = 101,
    Spawn3 = 102,
    TowerSimple1 = 111,
    TowerSimple2 = 112,
    TowerSimple3 = 113,
    TowerSimple4 = 114,
    TowerSniper1 = 121,
    TowerSniper2 = 122,
    TowerSniper3 = 123,
    TowerSniper4 = 124,
    TowerFrost1 = 131,
    TowerFrost2 = 132,
    TowerFrost3 = 133,
    TowerFrost4 = 134,
    TowerRocket1 = 141,
    TowerRocket2 = 142,
    TowerRocket3 = 143,
    TowerRocket4 = 144,
    Spawn4 = 199
}
