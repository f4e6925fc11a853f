using UnityEngine;

/// <summary>
/// A tower: once activated it shoots the nearest enemy in its range every attack delay. An
/// unactivated tower is a preview and does not shoot.
/// </summary>
public class TowerController : MonoBehaviour, ITower
{
    /// <summary>
    /// Shots that played their sound since the wave began; the game resets it each wave, and a
    /// shot sounds only while it is under 3.
    /// </summary>
    public static int sShotsWithSoundWhileLastMoment;

    [SerializeField] private TowerTypes _type;
    [SerializeField] private GameObject _bulletPrefab;
    [SerializeField] private GameObject _rangeMarker;
    [SerializeField] private AudioClip _shotSound;

    private int _level = 1;
    private bool _activated;
    private float _timeToShot;

    private void Update()
    {
        if (!_activated)
        {
            return;
        }

        _timeToShot -= Time.deltaTime;
        if (_timeToShot > 0)
        {
            return;
        }

        GameObject target = FindNearestEnemyInRange();
        if (target != null)
        {
            _timeToShot = GetAttackDelay();
            Shoot(target.transform);
        }
    }

    private GameObject FindNearestEnemyInRange()
    {
        GameObject nearest = null;
        float nearestDistance = TowersHelper.GetRange(_type, _level);
        foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            float distance = Vector2.Distance(enemy.transform.position, transform.position);
            if (distance <= nearestDistance)
            {
                nearest = enemy;
                nearestDistance = distance;
            }
        }
        return nearest;
    }

    private void Shoot(Transform target)
    {
        // The tower turns toward the target and the bullet leaves with the tower's heading.
        Vector2 direction = target.position - transform.position;
        transform.rotation = Quaternion.Euler(0f, 0f, -Vector2.SignedAngle(direction, Vector2.up));

        BulletController bullet = Instantiate(_bulletPrefab, transform.position, transform.rotation).GetComponent<BulletController>();
        bullet.Damage = GetAttackDamage();
        bullet.SlowRatio = GetSlowRatio();
        bullet.SetTarget(target, transform);

        if (_shotSound != null && sShotsWithSoundWhileLastMoment < 3)
        {
            sShotsWithSoundWhileLastMoment++;
            AudioSource.PlayClipAtPoint(_shotSound, Vector3.zero, 0.4f);
        }
    }

    public void SetSelected(bool selected)
    {
        float diameter = TowersHelper.GetRange(_type, _level) * 2;
        _rangeMarker.transform.localScale = new Vector3(diameter, diameter, 1f);
        _rangeMarker.SetActive(selected);
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    public void Activate()
    {
        _activated = true;
    }

    public bool IsActivated()
    {
        return _activated;
    }

    public TowerTypes GetTowerType()
    {
        return _type;
    }

    public int GetLevel()
    {
        return _level;
    }

    public void Upgrade(int level)
    {
        _level = level == 0 ? _level + 1 : level;
    }

    public float GetAttackDamage()
    {
        return TowersHelper.GetAttackDamage(_type, _level);
    }

    public float GetAttackDelay()
    {
        return TowersHelper.GetAttackDelay(_type, _level);
    }

    public float GetSlowRatio()
    {
        return TowersHelper.GetSlowRatio(_type, _level);
    }

    public bool IsGameObjectActive()
    {
        return this != null && gameObject.activeInHierarchy;
    }
}
