/*
 * Flies a projectile toward a target each frame and damages on arrival. A bullet moves straight at
 * the target point. A rocket moves along its own facing and turns toward the target at a limited
 * rate that depends on flight time. On arrival it damages the target alone, or every enemy-tagged
 * object within splash range, then destroys itself. SetTarget supplies the target and the first
 * aim point.
 */
using System;
using UnityEngine;

public class BulletController : MonoBehaviour
{
    [NonSerialized] public float Damage;
    [NonSerialized] public float SlowRatio;
    
    [SerializeField] private GameObject _explosionEffect;
    [SerializeField] private BulletMoveType _moveType;
    [SerializeField] private float _angle;
    [SerializeField] private float _splashRange;
    [SerializeField] private float _hitDistance;
    [SerializeField] private AudioClip _audio;
    
    private Transform _target;
    private Vector3 _movePosition;

    const float c_DefaultRocketRotateSpeed = 170f / 4f;
    private float _rotateSpeed;
    private float _flyTime;
    private const float _startRocketFlyTime = 0.3f;

    public float speed = 20f;

    private Transform _tr;
    
    // Start is called before the first frame update
    void Start()
    {
        _tr = transform;
    }

    // Update is called once per frame
    void Update()
    {
        // When the target is gone, the last stored position is kept, so the projectile still flies
        // to where the target was and hits there.
        if(_target != null)
        {
            _movePosition = _target.position;
        }

        // тут предполагается, что снаряд турелька просто выпустила в сторону цели
        if (_moveType == BulletMoveType.Rocket)
        {
            _flyTime += Time.deltaTime;
            // Between 0.3 and 3 seconds of flight the turn rate is held at least at the default.
            // Before and after that window it grows by 20 per second, starting from zero at
            // launch.
            if (_flyTime > _startRocketFlyTime && _flyTime < 3)
            {
                if (_rotateSpeed < c_DefaultRocketRotateSpeed)
                {
                    _rotateSpeed = c_DefaultRocketRotateSpeed;
                }
            }
            else
            {
                _rotateSpeed += 20.0f * Time.deltaTime;
            }
        }
        
        var direction = _movePosition - _tr.position;
        direction.z = 0;
        float distance = speed * Time.deltaTime;
        
        // Hits when the remaining gap fits within this frame's step plus the hit distance. For
        // example, speed 20 and a 0.02 second frame give a step of 0.4, so with a hit distance of
        // 0.1 the hit comes inside 0.5 units.
        if (direction.magnitude < distance + _hitDistance)
        {
            HitTarget();
        }
        else
        {
            MoveToTarget(distance, direction);            
        }
    }

    void MoveToTarget(float distance, Vector3 direction)
    {
        //пуля или ракета
        if (_moveType == BulletMoveType.Bullet)
        {
            _tr.Translate(direction.normalized * distance, Space.World);
            _tr.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -Vector2.SignedAngle(direction, Vector2.up)));
        }
        else // ракета
        {
            if (_flyTime < _startRocketFlyTime)
            {
                distance *= 1.5f;
            }
            
            // полёт вперёд по направлению снаряда
            _tr.Translate(_tr.up.normalized * distance, Space.World);

            // Z rotation that would point the rocket's up axis along the direction to the target,
            // in the same signed range as GetSignedAngle.
            float forwardAngle = -Vector2.SignedAngle(direction, Vector2.up);
            
            
            var diff = CalculateDifferenceBetweenSignedAngles(forwardAngle, GetSignedAngle());
            var absDiff = Mathf.Abs(diff);

            // The turn budget is proportional to this frame's travel. If the remaining difference
            // fits in it, the rocket snaps to the target angle; otherwise it turns by the budget
            // toward the difference's sign.
            var rotateAngle = _rotateSpeed * distance;
            if (distance < 1f)
            {
                rotateAngle *= 2f;
            }
            
            if (rotateAngle >= absDiff)
            {
                _tr.Rotate(0f, 0f, diff);
            }
            else if (diff < 0f)
            {
                _tr.Rotate(0f, 0f, -rotateAngle);
            }
            else
            {
                _tr.Rotate(0f, 0f, rotateAngle);
            }

            _angle = GetSignedAngle();
        }
    }

    // Возвращает угол текущего поворота снаряда в диапазоне от -180 до 180
    float GetSignedAngle()
    {
        float angle = _tr.localRotation.eulerAngles.z;

        if (angle >= 180)
        {
            angle -= 360;
        }

        return angle;
    }

    float UnsignedAngleFromSigned(float signed)
    {
        if (signed < 0)
        {
            return 360 - Mathf.Abs(signed);
        }
        
        return signed;
    }

    /// <summary>
    /// Wraps the difference into the range from -180 to 180 so the rocket turns the short way; 170
    /// minus -170 gives 340, which becomes -20.
    /// </summary>
    float CalculateDifferenceBetweenSignedAngles(float angle1, float angle2)
    {
        // определяем разницу
        var result = angle1 - angle2;
        var abs = Mathf.Abs(result);

        if (abs >= 180)
        {
           result = result > 0 ? result - 360 : result + 360;
        }

        return result;
    }

    void HitTarget()
    {
        if (_splashRange == 0)
        {
            if (_target != null)
            {
                var enemy = _target.gameObject.GetComponent<EnemyController>();
                if (enemy != null)
                {
                    enemy.SetDamage(Damage, SlowRatio);
                }
            }
        }
        else
        {
            HitSplash(_splashRange);
        }

        // show explosion effect
        if (_explosionEffect != null)
        {
            Instantiate(_explosionEffect, _tr.position, _tr.rotation);
            CameraShaker.Shake();
            // The sound is skipped while the tower counter is 3 or more, and it plays at the world
            // origin rather than at the hit point.
            if (_audio != null && TowerController.sShotsWithSoundWhileLastMoment < 3)
            {
                AudioSource.PlayClipAtPoint(_audio, Vector3.zero, 0.4f);
            }
        }
        
        Destroy(gameObject);
    }

    void HitSplash(float range)
    {
        GameObject []enemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (var enemy in enemies)
        {
            if (Vector2.Distance(enemy.transform.position, transform.position) <= range)
            {
                var controller = enemy.GetComponent<EnemyController>();
                if (controller != null)
                {
                    controller.SetDamage(Damage, SlowRatio);
                }
            }
        }
    }
    
    public void SetTarget(Transform target, Transform tower)
    {
        _target = target;
        _movePosition = _target.position;
    }
}
