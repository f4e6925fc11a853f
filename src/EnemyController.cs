/*
 * Drives one enemy along the points of an IMovePointsKeeper and handles its slowdowns, damage,
 * death and exit. Each frame it spends speed * ratio * deltaTime of travel, passing through as
 * many targets as that distance reaches. Once ReachEndPoint flags it, the enemy keeps its last
 * direction for one more unit while fading, then reports EnemyGone and destroys itself.
 * SetDelegate must come before Start, which calls the delegate without a null check. The other
 * setters supply health, speed, first target and move points before the first Update.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour {
    [SerializeField]
    private GameObject _hitEffect;
   
    [SerializeField]
    private GameObject _deadEffect;
    
    private Vector3 _targetMovePosition = Vector3.zero;
    private Vector3 _moveVector;
    /// <summary>
    /// Stays 0 until the first frame picks a target, then advances by one per reached target.
    /// </summary>
    private int _currentMovePointNumber;

    /// <summary>
    /// Seconds until a slow wears off; any slow at least as strong as the current one resets it.
    /// </summary>
    private float _slowDuration;

    private float _speed = 0.1f;
    private float _speedRatio = 1.0f;

    private IMovePointsKeeper _movePointsKeeper;
    private IEnemyDelegate _delegate;
    
    private const float _initialScale = 0.65f;
    
    private float _health;
    private float _maxHealth;

    private SpriteRenderer _spriteRenderer;

    private Vector3 _lastNormalizedMoveVector;
    /// <summary>
    /// Distance still to travel past the end point. Its fraction of MAX_LAST_DISTANCE is the
    /// sprite's alpha, so 0.25 left means 25% opacity.
    /// </summary>
    private float _lastDistance = MAX_LAST_DISTANCE;
    private const float MAX_LAST_DISTANCE = 1.0f;

    private bool _collidedWithEndPoint;

    private float _moveShift;

    private Color _defaultColor;

    private bool _simplePathFindingMode;

    private bool _activated;

    void Start() {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _defaultColor = _spriteRenderer.color;

        transform.localScale = new Vector3(_initialScale, _initialScale);

        _delegate.EnemyStart();

        _activated = true;
    }

    void Update() {
        // The first frame turns index 0 into a real target from the keeper before any movement.
        if (_movePointsKeeper != null && _currentMovePointNumber == 0) {
            FindNextMovePoint();
        }

        float moveDistance = _speed * _speedRatio * Time.deltaTime;

        if (_collidedWithEndPoint) {
            _lastDistance -= moveDistance;

            if (_lastDistance > 0) {
                transform.Translate(_lastNormalizedMoveVector * moveDistance);

                _spriteRenderer.color = new Color(_spriteRenderer.color.r, _spriteRenderer.color.g, _spriteRenderer.color.b, _lastDistance / MAX_LAST_DISTANCE);
            } else {
                _delegate.EnemyGone();

                Destroy(gameObject);
            }
        } else {
            // A fast enemy may pass several targets in one frame. While distance remains, it
            // either moves toward the target, or snaps onto it, sets moveDistance to the snap's
            // length and picks the next point.
            while (moveDistance > 0) {
                Vector3 movingVector = _targetMovePosition - transform.position;

                if (movingVector.magnitude >= moveDistance) {
                    _lastNormalizedMoveVector = movingVector.normalized;
                    transform.Translate(_lastNormalizedMoveVector * moveDistance);
                    moveDistance = 0;
                } else {
                    transform.Translate(movingVector);
                    moveDistance = movingVector.magnitude;
                
                    FindNextMovePoint();
                }
            }
        }
        
        // The slow timer keeps running during the fade; when it expires, it restores full speed
        // and the untinted color.
        if (_slowDuration > 0) {
            _slowDuration -= Time.deltaTime;
            if (_slowDuration <= 0) {
                _speedRatio = 1.0f;
                _spriteRenderer.color = _defaultColor;
            }
        }
    }
	
	private void FindNextMovePoint() {
        if (_simplePathFindingMode) {
            FindNextMovePointSimple();
        } else {
            FindNextMovePointUsingDeviation();
        }
    }

    /// <summary>
    /// Aims at the next point shifted diagonally by the enemy's distance from it along the incoming
    /// axis. Example: p2 (0, 0), p3 (0, 5), enemy at (-3, 0.2). The next leg runs upward, the
    /// distance is 0.2 and the enemy is left of p2, so the target is (0.2, 0.2).
    /// </summary>
    private void FindNextMovePointUsingDeviation() {
        _currentMovePointNumber++;
		Vector3 position = transform.position;
		var p2 = _movePointsKeeper.GetMovePoint(_currentMovePointNumber);
		var p3 = _movePointsKeeper.GetMovePoint(_currentMovePointNumber + 1);

        if (p2 != p3) {
            if (p2.x == p3.x) {
                if (p2.y < p3.y) {
                    float distanceToP2 = position.y - p2.y;
                    if (position.x > p2.x) {
                        _targetMovePosition = new Vector3(p2.x - distanceToP2, p2.y + distanceToP2, 0);
                    } else {
                        _targetMovePosition = new Vector3(p2.x + distanceToP2, p2.y + distanceToP2, 0);
                    }
                } else {
                    float distanceToP2 = position.y - p2.y;
                    if (position.x > p2.x) {
                        _targetMovePosition = new Vector3(p2.x + distanceToP2, p2.y + distanceToP2, 0);
                    } else {
                        _targetMovePosition = new Vector3(p2.x - distanceToP2, p2.y + distanceToP2, 0);
                    }
                }
            } else if (p2.x < p3.x) {
                float distanceToP2 = position.x - p2.x;
                if (position.y > p2.y) {
                    _targetMovePosition = new Vector3(p2.x + distanceToP2, p2.y - distanceToP2, 0);
                } else {
                    _targetMovePosition = new Vector3(p2.x + distanceToP2, p2.y + distanceToP2, 0);
                }
            } else {
                float distanceToP2 = position.x - p2.x;
                if (position.y > p2.y) {
                    _targetMovePosition = new Vector3(p2.x + distanceToP2, p2.y + distanceToP2, 0);
                } else {
                    _targetMovePosition = new Vector3(p2.x + distanceToP2, p2.y - distanceToP2, 0);
                }
            }
        } else if (Mathf.Abs(_targetMovePosition.x - p2.x) < 0.5f) {
            _targetMovePosition = new Vector3(position.x, p2.y, 0);
        } else {
            _targetMovePosition = new Vector3(p2.x, position.y, 0);
        }
    }
    
    private void FindNextMovePointSimple() {
        _currentMovePointNumber++; 
        _targetMovePosition = _movePointsKeeper.GetMovePoint(_currentMovePointNumber);
    }

    public void SetMovePointsKeeper(IMovePointsKeeper movePointsKeeper) {
        _movePointsKeeper = movePointsKeeper;
    }

    public void SetDamage(float damage, float slowRatio) {
        // The _activated check also ensures Start has cached _spriteRenderer before a slow tints
        // it.
        if (_health <= 0 
            || gameObject == null 
            || !gameObject.activeInHierarchy 
            || !_activated) {
            
            return;
        }

        // A slowRatio of 0.6 gives a ratio of 0.4; a slowRatio of 0 gives 1, which applies no
        // slow.
        float newRatio = 1.0f - slowRatio;
        if (newRatio < 1.0f) {
            ChangeSpeedRatio(newRatio);
        }

        if (damage > 0) {
            _health -= damage;

            if (_health <= 0) {
                if (_delegate != null) {
                    _delegate.EnemyDead();
                }

                if (_deadEffect) {
                    Instantiate(_deadEffect, transform.position, transform.rotation);
                }

                Destroy(gameObject);
            } else {
                if (_hitEffect) {
                    Instantiate(_hitEffect, transform);
                }

                // Shrinks with lost health toward 40% of the initial size. At half health: 0.65 *
                // (1 - 0.5 * 0.6) = 0.455.
                float newScale = _initialScale * (1.0f - (1.0f - _health / _maxHealth) * 0.6f);
                transform.localScale = new Vector3(newScale, newScale);
            }
        }
    }

    private void ChangeSpeedRatio(float newRatio) {
        // A weaker slow never replaces a stronger one that is still running. An equal or stronger
        // slow takes over and restarts the SLOW_DURATION timer.
        if (newRatio <= _speedRatio) {
            _speedRatio = newRatio;
            _slowDuration = Constants.SLOW_DURATION;
            _spriteRenderer.color = new Color(0.4f, 0.761f, 0.855f);
        }
	}

    public void SetDelegate(IEnemyDelegate newDelegate) {
        _delegate = newDelegate;
    }

    public void SetInitialMovePointPosition(Vector3 position) {
		_targetMovePosition = position;
    }

    public void SetInitial(float health, float speed) {
        _health = health;
        _maxHealth = health;
        _speed = speed;
    }

	public void ReachEndPoint() {
        _collidedWithEndPoint = true;
    }
}
