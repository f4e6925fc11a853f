/*
 * Any 2D trigger entry by an object with an EnemyController tells that enemy it reached the end
 * point.
 */
using UnityEngine;

public class EndPoint : MonoBehaviour {
    void Start() {
        
    }

    void Update() {
        
    }

    void OnTriggerEnter2D(Collider2D other) {
        EnemyController controller = other.gameObject.GetComponent<EnemyController>();
        if (controller) {
            controller.ReachEndPoint();
        }
	}
}
