/*
 * Shows a level-select button as either locked or unlocked. Each call looks up named children
 * ("Locked", "Unlocked", "StarIcon1" to "StarIcon3", "Text", "LockedStarIcon") and switches them
 * on or off. The button's own Image is tinted to show selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButtonController : MonoBehaviour
{
    [SerializeField]
    private Sprite fullStar;
    [SerializeField]
    private Sprite emptyStar;
    [SerializeField]
    private Text _numberText;

    /// <summary>
    /// Clears selection and enables clicking. Star slots 1 to 3 become full while their index is no
    /// higher than starsCount: 2 gives full, full, empty. 0 leaves all three empty, and any count
    /// above 3 fills all three.
    /// </summary>
    public void Unlock(int number, int starsCount)
    {
        SetSelected(false);
        GetComponent<Button>().interactable = true;

        SetNumber(number);

        _numberText.text = number.ToString();

        var locked = transform.Find("Locked").gameObject;
        locked.SetActive(false);
        var unlocked = transform.Find("Unlocked").gameObject;
        unlocked.SetActive(true);

        for (int i = 1; i <= 3; i++)
        {
            var icon = unlocked.transform.Find("StarIcon" + i.ToString()).GetComponent<Image>();
            if (i <= starsCount)
            {
                icon.sprite = fullStar;
            }
            else
            {
                icon.sprite = emptyStar;
            }
        }
    }

    /// <summary>
    /// Disables clicking. A starsNeeded of 0 hides the star requirement; otherwise the count and
    /// its icon are shown.
    /// </summary>
    public void Lock(int number, int starsNeeded)
    {
        SetSelected(false);
        GetComponent<Button>().interactable = false;

        SetNumber(number);

        var locked = transform.Find("Locked").gameObject;
        locked.SetActive(true);
        var unlocked = transform.Find("Unlocked").gameObject;
        unlocked.SetActive(false);

        if (starsNeeded != 0)
        {
            locked.transform.Find("Text").gameObject.SetActive(true);
            locked.transform.Find("LockedStarIcon").gameObject.SetActive(true);
            locked.transform.Find("Text").GetComponent<Text>().text = starsNeeded.ToString();
        }
        else
        {
            locked.transform.Find("Text").gameObject.SetActive(false);
            locked.transform.Find("LockedStarIcon").gameObject.SetActive(false);
        }
    }

    void SetNumber(int number)
    {
        _numberText.text = number.ToString();
    }

    /// <summary>
    /// The selected color is a deeper cyan than the default tint.
    /// </summary>
    public void SetSelected(bool selected)
    {
        var image = GetComponent<Image>();
        if (selected)
        {
            image.color = new Color(0f, 0.769f, 0.8f);
        }
        else
        {
            image.color = new Color(0.27f, 0.79f, 0.84f);
        }
    }
}
