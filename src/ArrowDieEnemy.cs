/*
 * On touching an Enemy, stops its navigation and controller, plays its die trigger and removes its
 * capsule collider so nothing hits it again. The enemy is destroyed after 5 seconds and this
 * object at once.
 */
using UnityEngine;

public class ArrowDieEnemy : MonoBehaviour
{
    private readonly int _die = Animator.StringToHash("die");

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            other.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            other.GetComponent<EnemyController>().enabled = false;
            other.GetComponent<Animator>().SetTrigger(_die);
            Destroy(other.gameObject, 5);
            Destroy(other.GetComponent<CapsuleCollider>());
            Destroy(gameObject);
        }
    }
}
