public interface IInterfaceControllerDelegate
{
    void BuyTower();

    /// <summary>
    /// True when the call bought the previewed tower instead of previewing one.
    /// </summary>
    bool PreviewTower(int type);

    void DiselectTower();

    void UpgradeTower();

    void SellTower();

    void PauseGame(bool pause);

    /// <summary>
    /// Returns the new speed level, from 1.
    /// </summary>
    int ChangeSpeed();

    void RestartGame();

    void MainMenuClicked();

    void NextLevelClicked();
}
