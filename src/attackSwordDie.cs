/*
 * On touching an Enemy, disables its movement and controller and plays its death animation. It
 * removes the enemy's collider at once, destroys the enemy after 5 seconds, then destroys itself.
 */
using UnityEngine;

public class attackSwordDie : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Enemy")
        {
            other.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            other.GetComponent<EnemyController>().enabled = false;
            other.GetComponent<Animator>().SetTrigger("die");
            Destroy(other.gameObject, 5);
            Destroy(other.GetComponent<CapsuleCollider>());
           Destroy(gameObject);
        }
    }
}
