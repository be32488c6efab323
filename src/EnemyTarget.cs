/*
 * Trigger handler with an empty body; colliders entering it have no effect.
 */
using UnityEngine;

public class EnemyTarget : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
    }
}
