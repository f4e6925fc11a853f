/*
 * Shows a wave announcement with the wave count and one or two enemy types with their health, then
 * hides itself three seconds later. The single-enemy call routes through the two-enemy one,
 * passing zero for the second type and health, which selects the centred one-block layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewWavePanelController : MonoBehaviour
{
    [SerializeField] private Text _waveText;
    [SerializeField] private Text _health1Text;
    [SerializeField] private Text _health2Text;
    [SerializeField] private Image _image1;
    [SerializeField] private Image _image2;
    [SerializeField] private Sprite[] _enemySprites;
    [SerializeField] private GameObject _block1;
    [SerializeField] private GameObject _block2;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetEnemy(int waveNumber, int maxWaveNumber, EnemyType type, int health)
    {
        SetEnemies(waveNumber, maxWaveNumber, type, health, 0, 0);
    }

    public void SetEnemies(int waveNumber, int maxWaveNumber, EnemyType type1, int health1, EnemyType type2, int health2)
    {
        // A first type of zero leaves the panel untouched, neither shown nor updated.
        if (type1 == 0)
        {
            return;
        }
        
        _waveText.text = waveNumber + " / " + maxWaveNumber;
        
        gameObject.SetActive(true);
        
        // A new announcement restarts the 3 second timer of an earlier one.
        CancelInvoke("Deactivate");
        Invoke("Deactivate", 3);

        if (type2 == 0 || health2 == 0)
        {
            _block2.SetActive(false);
            // Going through Vector2 drops z, so writing it back sets local z to zero.
            Vector2 pos = _block1.transform.localPosition;
            pos.x = 0;
            _block1.transform.localPosition = pos;
        }
        else
        {
            _block2.SetActive(true);
            // The two blocks sit 70 units either side of the centre.
            int distance = 70;
            Vector2 pos = _block1.transform.localPosition;
            pos.x = -distance;
            _block1.transform.localPosition = pos;
            pos = _block2.transform.localPosition;
            pos.x = distance;
            _block2.transform.localPosition = pos;
            _health2Text.text = health2.ToString();
            // Sprites are indexed by type value minus one, so type value 1 uses the first sprite.
            _image2.sprite = _enemySprites[(int)type2 - 1];
        }
        
        _health1Text.text = health1.ToString();
        _image1.sprite = _enemySprites[(int)type1 - 1];
    }
    
    private void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
