using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel of a built tower: its upgrade and sell buttons with prices, and its parameters.
/// </summary>
public class SelectedTowerPanel : MonoBehaviour
{
    [SerializeField] private Text _sellPriceText;
    [SerializeField] private Text _upgradePriceText;
    [SerializeField] private Text _damageText;
    [SerializeField] private Text _attackDelayText;
    [SerializeField] private Text _slowText;
    [SerializeField] private Button _upgradeButton;
    [SerializeField] private Image _sellButtonImage;
    [SerializeField] private Transform _upgradeButtonTransform;
    [SerializeField] private Transform _sellButtonTransform;
    [SerializeField] private float _buttonOffset = 1f;

    public void SetSellPrice(int price)
    {
        _sellPriceText.text = price.ToString();
    }

    /// <summary>
    /// A price of 0 means the top level.
    /// </summary>
    public void SetUpgradePrice(int price)
    {
        _upgradePriceText.text = price > 0 ? price.ToString() : "MAX";
    }

    public void SetUpgradeEnabled(bool enabled)
    {
        _upgradeButton.interactable = enabled;
    }

    public void SetTowerParameters(float damage, float attackDelay, float slowRatio)
    {
        _damageText.text = damage.ToString();
        _attackDelayText.text = attackDelay.ToString();
        _slowText.text = slowRatio.ToString();
    }

    public void HighlightSellButton(Color color)
    {
        _sellButtonImage.color = color;
    }

    /// <summary>
    /// Both buttons above the cell, for a cell near the bottom of the screen.
    /// </summary>
    public void SetTopView()
    {
        SetButtonsHeights(_buttonOffset, _buttonOffset * 2);
    }

    /// <summary>
    /// Both buttons below the cell, for a cell near the top of the screen.
    /// </summary>
    public void SetBottomView()
    {
        SetButtonsHeights(-_buttonOffset * 2, -_buttonOffset);
    }

    /// <summary>
    /// Upgrade above the cell and sell below it.
    /// </summary>
    public void SetDefaultView()
    {
        SetButtonsHeights(_buttonOffset, -_buttonOffset);
    }

    private void SetButtonsHeights(float upgradeHeight, float sellHeight)
    {
        _upgradeButtonTransform.localPosition = new Vector3(0f, upgradeHeight, 0f);
        _sellButtonTransform.localPosition = new Vector3(0f, sellHeight, 0f);
    }
}
