using UnityEngine;

/// <summary>
/// Fades its sprite out, then destroys its object.
/// </summary>
public class SmoothDestroyingImage : MonoBehaviour
{
    [SerializeField] private float _duration = 0.5f;

    private SpriteRenderer _spriteRenderer;
    private float _timeLeft;
    private bool _destroying;

    public void StartDestroying()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _timeLeft = _duration;
        _destroying = true;
    }

    private void Update()
    {
        if (!_destroying)
        {
            return;
        }

        _timeLeft -= Time.deltaTime;
        Color color = _spriteRenderer.color;
        _spriteRenderer.color = new Color(color.r, color.g, color.b, Mathf.Max(_timeLeft / _duration, 0f));
        if (_timeLeft <= 0)
        {
            Destroy(gameObject);
        }
    }
}
