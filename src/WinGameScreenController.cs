using UnityEngine;
using UnityEngine.UI;

public class WinGameScreenController : MonoBehaviour
{
    [SerializeField] private Text _levelText;
    [SerializeField] private Image[] _starIcons;
    [SerializeField] private Sprite _fullStar;
    [SerializeField] private Sprite _emptyStar;

    /// <summary>
    /// Shows the level and its stars: the first stars icons are full.
    /// </summary>
    public void Setup(int stars, int level)
    {
        _levelText.text = level.ToString();
        for (int i = 0; i < _starIcons.Length; i++)
        {
            _starIcons[i].sprite = i < stars ? _fullStar : _emptyStar;
        }
    }
}
