using UnityEngine;

/// <summary>
/// A fire that ParticleCollision puts out by stopping the ParticleSystem on its object.
/// </summary>
public class ExtinguishableFire : MonoBehaviour
{
    public void Extinguish()
    {
        GetComponent<ParticleSystem>().Stop();
    }
}
