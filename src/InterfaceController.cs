/*
 * Drives the in-game HUD and tower menus of a tower-defence level. It writes the gold, lives and
 * wave counters, and opens either the build panel or the selected-tower panel at a clicked tile.
 * Every button press is forwarded to an IInterfaceControllerDelegate set through SetDelegate. The
 * gold passed to SetGold is kept so that price-dependent buttons can be enabled or disabled, both
 * the buy buttons registered by SetTowerOpened and the upgrade button of the open tower panel.
 * Selling needs two clicks, tracked in _sellButtonClicked, and once a win or loss screen is shown,
 * _gameOver stops Escape from toggling pause.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InterfaceController : MonoBehaviour
{
    [SerializeField]
    private Text _goldText;

    [SerializeField]
    private Text _livesText;

    [SerializeField]
    private Text _wavesText;

    [SerializeField]
    private NewWavePanelController _newWavePanelController;

    [SerializeField]
    private Text _sellTowerButtonPriceText;

    [SerializeField]
    private Text _attackDamageTowerText;

    [SerializeField]
    private Text _attackDelayTowerText;

    [SerializeField]
    private Text _starsPauseText;

    [SerializeField]
    private GameObject _buyTowerPanel;

    [SerializeField]
    private SelectedTowerPanel _currentTowerPanel;

    [SerializeField]
    private GameObject _highlightCell;

    [SerializeField]
    private GameObject _pausePanel;

    [SerializeField]
    private GameObject _startGameHint;

    [SerializeField]
    private GameObject _winGameScreen;
    
    [SerializeField]
    private GameObject _looseGameScreen;

    [SerializeField]
    private Sprite _enemyIconSimple;
    
    [SerializeField]
    private Sprite _enemyIconFast;
    
    [SerializeField]
    private Sprite _enemyIconSlow;

    [SerializeField]
    private Sprite[] _speedButtonsSprites;

    [SerializeField]
    private GameObject[] _towerButtons;

    /// <summary>
    /// Receives every gameplay request, so SetDelegate must be called before any button callback,
    /// Escape press or CancelBuildButton, since they all call into it.
    /// </summary>
    private IInterfaceControllerDelegate _delegate;

    /// <summary>
    /// Maps each unlocked buy button to its level-1 tower price. It is created only in
    /// SetTowerOpened, so SetTowerOpened has to run before the first SetGold, which iterates it.
    /// </summary>
    private Dictionary<Button, int> _buttonPricesDictionary;

    /// <summary>
    /// Last gold value from SetGold, used to decide whether the upgrade button starts enabled when
    /// a tower panel opens.
    /// </summary>
    private int _currentGold;

    /// <summary>
    /// Upgrade price of the tower whose panel was last shown; 0 or less means no upgrade is
    /// offered, and SetGold then leaves the upgrade button alone.
    /// </summary>
    private int _upgradePrice;

    /// <summary>
    /// Visible area in world units, computed once in Start and used to keep the build panel on
    /// screen.
    /// </summary>
    private Vector2 _screenSize;

    private bool _gameOver;

    private Color _buttonDefaultColor;

    private Color _buttonSelectedColor;

    private Color _buttonRedColor;

    /// <summary>
    /// True after the first click on the sell button, so that the next click sells. It is reset by
    /// showing a tower panel, upgrading or cancelling.
    /// </summary>
    private bool _sellButtonClicked;

    void Start()
    {
        _buttonDefaultColor = new Color(0.45f, 0.85f, 0.87f, 1.0f);
        _buttonSelectedColor = new Color(0.66f, 0.92f, 0.93f, 1.0f);
        _buttonRedColor = new Color(1.0f, 0.58f, 0.58f, 1.0f);

        _gameOver = false;
        // An orthographic camera shows 2 × orthographicSize world units vertically, and the width
        // follows the pixel aspect ratio; for example, size 5 on 1920×1080 gives 10 high by 17.78
        // wide.
        float height = Camera.main.orthographicSize * 2;
        float width = height / Screen.height * Screen.width;
        _screenSize = new Vector2(width, height);
    }

    void Update()
    {
        if (!_gameOver)
        {
            // Escape toggles the pause panel, using the panel's visibility as the current pause
            // state.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (_pausePanel.activeInHierarchy)
                {
                    ResumeButton();
                }
                else
                {
                    PauseButton();
                }
            }
        }
    }

    /// <summary>
    /// Shows the hint object and makes exactly the child matching number visible (0 → HintText, 1–4
    /// → HintText1–HintText4). Other numbers activate the hint but leave its children as they were.
    /// Does nothing once RemoveHintAboutStartGame has destroyed the hint.
    /// </summary>
    public void ShowHintNumber(int number = 0)
    {
        if (_startGameHint != null)
        {
            _startGameHint.SetActive(true);

            Transform hintTransform = _startGameHint.transform;
            
            if (number == 0)
            {
                hintTransform.Find("HintText").gameObject.SetActive(true);
                hintTransform.Find("HintText1").gameObject.SetActive(false);
                hintTransform.Find("HintText2").gameObject.SetActive(false);
                hintTransform.Find("HintText3").gameObject.SetActive(false);
                hintTransform.Find("HintText4").gameObject.SetActive(false);
            }
            else if (number == 1)
            {
                hintTransform.Find("HintText").gameObject.SetActive(false);
                hintTransform.Find("HintText1").gameObject.SetActive(true);
                hintTransform.Find("HintText2").gameObject.SetActive(false);
                hintTransform.Find("HintText3").gameObject.SetActive(false);
                hintTransform.Find("HintText4").gameObject.SetActive(false);
            }
            else if (number == 2)
            {
                hintTransform.Find("HintText").gameObject.SetActive(false);
                hintTransform.Find("HintText1").gameObject.SetActive(false);
                hintTransform.Find("HintText2").gameObject.SetActive(true);
                hintTransform.Find("HintText3").gameObject.SetActive(false);
                hintTransform.Find("HintText4").gameObject.SetActive(false);
            }
            else if (number == 3)
            {
                hintTransform.Find("HintText").gameObject.SetActive(false);
                hintTransform.Find("HintText1").gameObject.SetActive(false);
                hintTransform.Find("HintText2").gameObject.SetActive(false);
                hintTransform.Find("HintText3").gameObject.SetActive(true);
                hintTransform.Find("HintText4").gameObject.SetActive(false);
            }
            else if (number == 4)
            {
                hintTransform.Find("HintText").gameObject.SetActive(false);
                hintTransform.Find("HintText1").gameObject.SetActive(false);
                hintTransform.Find("HintText2").gameObject.SetActive(false);
                hintTransform.Find("HintText3").gameObject.SetActive(false);
                hintTransform.Find("HintText4").gameObject.SetActive(true);
            }
        }
    }

    public void HideHintAboutStartGame()
    {
        _startGameHint.SetActive(false);
    }

    public void RemoveHintAboutStartGame()
    {
        Destroy(_startGameHint);
        // Nulling the field makes later ShowHintNumber calls skip the destroyed object.
        _startGameHint = null;
    }

    /// <summary>
    /// Switches from the build panel to the tower panel at the tile position, disarms any pending
    /// sell click, and picks a panel layout by how close the tile is to the screen edges.
    /// </summary>
    private void ShowCurrentTowerPanel(int sellPrice, float damage, float attackDelay, float slowRatio, Vector2 position)
    {
        _currentTowerPanel.gameObject.SetActive(true);
        _buyTowerPanel.SetActive(false);
        SetSellButtonActive(false);
        _currentTowerPanel.SetSellPrice(sellPrice);
        _currentTowerPanel.SetTowerParameters(damage, attackDelay, slowRatio);

        _currentTowerPanel.gameObject.transform.position = position;

        // Within 2 units of the top edge the panel uses its bottom view, and within 2 units of the
        // bottom edge its top view; with orthographicSize 5, y = 3.5 gives the bottom view and y =
        // -3.5 the top view.
        if (position.y > Camera.main.orthographicSize - 2.0f)
        {
            _currentTowerPanel.SetBottomView();
        }
        else if (position.y < -Camera.main.orthographicSize + 2.0f)
        {
            _currentTowerPanel.SetTopView();
        }
        else
        {
            _currentTowerPanel.SetDefaultView();
        }

        _highlightCell.transform.position = position;
        _highlightCell.SetActive(true);
    }

    public void ShowCurrentTowerPanelWithUpgradePrice(Vector2 position, int upgradePrice, int sellPrice, float damage, float attackDelay, float slowRatio)
    {
        ShowCurrentTowerPanel(sellPrice, damage, attackDelay, slowRatio, position);
        // Remembered so that later SetGold calls can enable or disable the upgrade button as gold
        // changes.
        _upgradePrice = upgradePrice;
        _currentTowerPanel.SetUpgradePrice(upgradePrice);
        // A price of 0 disables upgrading regardless of gold, so such a tower is treated as having
        // no upgrade available.
        _currentTowerPanel.SetUpgradeEnabled(upgradePrice > 0 && upgradePrice <= _currentGold);
    }

    /// <summary>
    /// Refreshes the open panel in place by reusing its current position, for example after the
    /// tower's stats or prices change.
    /// </summary>
    public void ShowCurrentTowerPanelWithUpgradePrice(int upgradePrice, int sellPrice, float damage, float attackDelay, float slowRatio)
    {
        ShowCurrentTowerPanelWithUpgradePrice(_currentTowerPanel.gameObject.transform.position, upgradePrice, sellPrice, damage, attackDelay, slowRatio);
    }

    /// <summary>
    /// Opens the build panel near the tile with no buy button highlighted.
    /// </summary>
    public void ShowTowersPanel(Vector2 position)
    {
        HighlightTowerButton(0);

        float buildPanelOffset = 0.0f;

        // Near the top edge the panel is moved 2.65 units down. With a 10-unit-high view the
        // threshold is 5 - 2.35 = 2.65, so a tile at y = 3 puts the panel at y = 0.35.
        if (position.y > _screenSize.y / 2.0f - 2.35f)
        {
            buildPanelOffset = -2.65f;
        }

        // x is clamped so the panel stays 3.2 units inside each side edge; for a 17.78-unit-wide
        // view that range is about -5.69 to 5.69.
        Vector2 tilePosition = new Vector2(Mathf.Min(Mathf.Max(-_screenSize.x / 2.0f + 3.2f, position.x), _screenSize.x / 2.0f - 3.2f), position.y + buildPanelOffset);
        _buyTowerPanel.transform.position = tilePosition;
        _buyTowerPanel.SetActive(true);

        _highlightCell.transform.position = position;
        _highlightCell.SetActive(true);
    }

    /// <summary>
    /// buttonNumber is 1-based; 0 or any value outside 1.._towerButtons.Length resets every button
    /// to the default colour.
    /// </summary>
    public void HighlightTowerButton(int buttonNumber)
    {
        if (buttonNumber > 0 && buttonNumber <= _towerButtons.Length)
        {
            for (int i = 0; i < _towerButtons.Length; i++)
            {
                Image buyButtonImage = _towerButtons[i].GetComponent<Image>();
                if (buttonNumber == i + 1)
                {
                    buyButtonImage.color = _buttonSelectedColor;
                }
                else
                {
                    buyButtonImage.color = _buttonDefaultColor;
                }
            }
        }
        else
        {
            for (int i = 0; i < _towerButtons.Length; i++)
            {
                Image buyButtonImage = _towerButtons[i].GetComponent<Image>();
                buyButtonImage.color = _buttonDefaultColor;
            }
        }
    }

    /// <summary>
    /// Arms or disarms the sell confirmation and tints the sell button red or default to match.
    /// </summary>
    private void SetSellButtonActive(bool active)
    {
        _sellButtonClicked = active;

        if (active)
        {
            _currentTowerPanel.HighlightSellButton(_buttonRedColor);
        }
        else
        {
            _currentTowerPanel.HighlightSellButton(_buttonDefaultColor);
        }
    }

    //Button callbacks

    public void BuyTowerButton()
    {
        _delegate.BuyTower();
    }

    public void SelectBuyTowerButton(int type)
    {
        // When the delegate returns true, the menus and highlight are closed just as after a
        // cancel.
        bool towerCreated = _delegate.PreviewTower(type);

        if (towerCreated)
        {
            CancelBuildButton();
        }
    }

    /// <summary>
    /// Hides both panels and the highlight, tells the delegate to drop the selection, and disarms
    /// the sell confirmation.
    /// </summary>
    public void CancelBuildButton()
    {
        _buyTowerPanel.SetActive(false);
        _currentTowerPanel.gameObject.SetActive(false);

        _highlightCell.SetActive(false);

        _delegate.DiselectTower();

        _sellButtonClicked = false;
    }

    public void UpgradeButton()
    {
        _delegate.UpgradeTower();
        SetSellButtonActive(false);
    }

    public void SellButton()
    {
        // The first click only arms the button and tints it red; a second click while armed sells
        // and closes the panels.
        if (_sellButtonClicked)
        {
            _delegate.SellTower();
            CancelBuildButton();
        }
        else
        {
            SetSellButtonActive(true);
        }
    }

    public void PauseButton()
    {
        _pausePanel.SetActive(true);
        _delegate.PauseGame(true);

        // Shows the total star count from GameData on the pause panel each time it opens.
        _starsPauseText.text = GameData.GetData(DataKey.TotalStars).ToString();
    }

    public void SpeedButton(Image buttonImage)
    {
        // ChangeSpeed's result is used as a 1-based index into _speedButtonsSprites.
        int newSpeed = _delegate.ChangeSpeed();
        buttonImage.sprite = _speedButtonsSprites[newSpeed - 1];
        float oldHeight = buttonImage.rectTransform.sizeDelta.y;
        float newHeight = buttonImage.sprite.rect.size.y;
        // Keeps the button's height and gives it the new sprite's aspect ratio; old height 80 with
        // a 200×100 sprite gives scale 0.8 and a size of 160×80.
        float heightScale = oldHeight / newHeight;
        buttonImage.rectTransform.sizeDelta = buttonImage.sprite.rect.size * heightScale;
    }
    
    public void RestartButton()
    {
        _delegate.RestartGame();
    }

    public void MainMenuButton()
    {
        _delegate.MainMenuClicked();
    }

    public void ResumeButton()
    {
        _pausePanel.SetActive(false);
        _delegate.PauseGame(false);
    }
    
    public void NextLevelButton()
    {
        _delegate.NextLevelClicked();
    }

    public void ShowWinScreen(int stars, int level)
    {
        // Blocks Escape pause toggling for the rest of this level.
        _gameOver = true;
        CancelBuildButton();
        _winGameScreen.SetActive(true);
        _winGameScreen.GetComponent<WinGameScreenController>().Setup(stars, level);
    }

    public void ShowLooseScreen()
    {
        _gameOver = true;
        CancelBuildButton();
        _looseGameScreen.SetActive(true);
    }

    public void SetDelegate(IInterfaceControllerDelegate newDelegate)
    {
        _delegate = newDelegate;
    }

    public void SetGold(int gold)
    {        
        _currentGold = gold;
        _goldText.text = gold.ToString();

        // Each buy button becomes interactable only when its price is at most the gold; for
        // example, price 70 with 60 gold disables it.
        foreach (KeyValuePair<Button, int> pair in _buttonPricesDictionary)
        {
            bool enabled = pair.Value <= gold;
            pair.Key.interactable = enabled;
        }

        // The upgrade button is only updated while a tower panel is shown and that tower has a
        // positive upgrade price.
        if (_upgradePrice > 0 && _currentTowerPanel.gameObject.activeInHierarchy)
        {
            _currentTowerPanel.SetUpgradeEnabled(_upgradePrice <= gold);
        }
    }

    public void SetLives(int lives)
    {
        _livesText.text = lives.ToString();
    }

    /// <summary>
    /// Unlocks the first number buy buttons and locks the rest; number 2, for example, enables the
    /// buttons for tower types 1 and 2. Only unlocked buttons are priced and registered in a fresh
    /// price dictionary, so SetGold never touches locked ones.
    /// </summary>
    public void SetTowerOpened(int number)
    {
        _buttonPricesDictionary = new Dictionary<Button, int>();
        for (int i = 0; i < _towerButtons.Length; i++)
        {
            int tower = i + 1;
            TowerButtonController buttonController = _towerButtons[i].GetComponent<TowerButtonController>();
            bool enabled = tower <= number;
            buttonController.SetEnabled(enabled, true);
            if (enabled)
            {
                // Button index i corresponds to tower type i + 1, and the shown price is the
                // level-1 price from TowersHelper.
                int price = TowersHelper.GetPrice((TowerTypes)(i + 1), 1);
                buttonController.SetPrice(price);
                Button button = _towerButtons[i].GetComponent<Button>();
                _buttonPricesDictionary.Add(button, price);
            }
        }
    }

    public void SetWave(int waveNumber, int maxWaveNumber, int health1, EnemyType type1, int health2, EnemyType type2)
    {
        // Displayed as current / total, for example "3 / 10".
        _wavesText.text = waveNumber + " / " + maxWaveNumber;
        _newWavePanelController.SetEnemies(waveNumber, maxWaveNumber, type1, health1, type2, health2);
    }

    /// <summary>
    /// Maps an enemy type to its icon; any unlisted type yields null.
    /// </summary>
    private Sprite GetEnemyIconByType(EnemyType type)
    {
        switch (type)
        {
            case EnemyType.Normal:
                return _enemyIconSimple;
            case EnemyType.Fast:
                return _enemyIconFast;
            case EnemyType.Slow:
                return _enemyIconSlow;
            default:
                return null;
        }
    }
}
