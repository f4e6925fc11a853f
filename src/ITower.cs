public interface ITower
{
    void SetSelected(bool selected);

    void Destroy();

    void Activate();

    bool IsActivated();

    TowerTypes GetTowerType();

    int GetLevel();

    /// <summary>
    /// 0 raises the tower one level; another number sets that level.
    /// </summary>
    void Upgrade(int level);

    float GetAttackDamage();

    float GetAttackDelay();

    float GetSlowRatio();

    bool IsGameObjectActive();
}
