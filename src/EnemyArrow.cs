/*
 * Enemy projectile trigger: a PlayerHealth-tagged collider takes Damage and the arrow is
 * destroyed, while a Ground-tagged collider only destroys it.
 */
using UnityEngine;

public class EnemyArrow : MonoBehaviour {

	public float Damage = 1.0f;

	private void OnTriggerEnter(Collider other) {
		if (other.CompareTag("PlayerHealth")) {
			PlayerHealthController.Instance.TakeDamage (Damage);
			Destroy (gameObject);
		}
		if (other.CompareTag("Ground")) {
			Destroy (gameObject);
		}
	}

}
