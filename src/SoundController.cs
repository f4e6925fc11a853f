using UnityEngine;

public class SoundController : MonoBehaviour
{
    [SerializeField] private AudioClip _towerBuildSound;
    [SerializeField] private AudioClip _enemyEndSound;

    public void PlayTowerBuild()
    {
        AudioSource.PlayClipAtPoint(_towerBuildSound, Vector3.zero, 0.25f);
    }

    public void PlayEnemyEnd()
    {
        AudioSource.PlayClipAtPoint(_enemyEndSound, Vector3.zero, 0.25f);
    }
}
