using UnityEngine;

/// <summary>
/// Shakes the camera it sits on for a moment, then puts it back.
/// </summary>
public class CameraShaker : MonoBehaviour
{
    private static CameraShaker s_instance;

    [SerializeField] private float _duration = 0.2f;
    [SerializeField] private float _magnitude = 0.1f;

    private Vector3 _startPosition;
    private float _timeLeft;

    private void Start()
    {
        s_instance = this;
        _startPosition = transform.localPosition;
    }

    /// <summary>
    /// Does nothing where the scene has no shaker.
    /// </summary>
    public static void Shake()
    {
        if (s_instance != null)
        {
            s_instance._timeLeft = s_instance._duration;
        }
    }

    private void Update()
    {
        if (_timeLeft <= 0)
        {
            return;
        }

        _timeLeft -= Time.deltaTime;
        Vector3 offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * _magnitude;
        transform.localPosition = _timeLeft > 0 ? _startPosition + offset : _startPosition;
    }
}
