using UnityEngine;

public class RandomSprite : MonoBehaviour
{
    [SerializeField] private Sprite[] _sprites;
    
    // Start is called before the first frame update
    void Start()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr && _sprites.Length > 0)
        {
            // The int overload excludes the upper bound, so this always gives a valid index.
            sr.sprite = _sprites[Random.Range(0, _sprites.Length)];
        }
    }
}
