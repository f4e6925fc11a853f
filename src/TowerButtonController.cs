using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tower button of the build panel: its price, or its lock while the tower is not opened.
/// </summary>
public class TowerButtonController : MonoBehaviour
{
    [SerializeField] private Text _priceText;
    [SerializeField] private GameObject _lock;

    public void SetEnabled(bool enabled, bool showLock)
    {
        GetComponent<Button>().interactable = enabled;
        _priceText.gameObject.SetActive(enabled);
        _lock.SetActive(!enabled && showLock);
    }

    public void SetPrice(int price)
    {
        _priceText.text = price.ToString();
    }
}
