using UnityEngine;

public interface LevelBlockDelegate
{
    /// <summary>
    /// Returns the tower built on the clicked block, or null when none is built.
    /// </summary>
    GameObject LevelBlockClicked();

    void CancelModeLevelBlockClicked();
}
