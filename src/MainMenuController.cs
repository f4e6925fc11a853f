using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The menu: Play opens the level select, where an opened level starts the game scene.
/// </summary>
public class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// Set by the game to open the level select when the menu loads.
    /// </summary>
    public static bool s_ShouldOpenLevelSelect;

    [SerializeField] private GameObject _mainMenuPanel;
    [SerializeField] private GameObject _levelSelectPanel;
    [SerializeField] private LevelButtonController[] _levelButtons;

    private void Start()
    {
        if (s_ShouldOpenLevelSelect)
        {
            s_ShouldOpenLevelSelect = false;
            PlayButton();
        }
    }

    public void PlayButton()
    {
        _mainMenuPanel.SetActive(false);
        _levelSelectPanel.SetActive(true);

        int totalStars = GameData.GetData(DataKey.TotalStars);
        for (int i = 0; i < _levelButtons.Length; i++)
        {
            int number = i + 1;
            int starsNeeded = Constants.GetStarsNeededForLevel(number);
            if (starsNeeded <= totalStars)
            {
                _levelButtons[i].Unlock(number, GameData.GetData(DataKey.LevelStars, number));
            }
            else
            {
                _levelButtons[i].Lock(number, starsNeeded);
            }
        }
    }

    public void LevelButton(int number)
    {
        GameController.SelectedLevel = number;
        SceneManager.LoadScene(1);
    }
}
