/*
 * When emitted particles hit an object, every collider in the reported collision events that has
 * an ExtinguishableFire gets Extinguish called.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleCollision : MonoBehaviour
{
	private ParticleSystem m_ParticleSystem;
	/// <summary>
	/// Reused for every collision callback instead of allocating a new list each time.
	/// </summary>
	private List<ParticleCollisionEvent> m_CollisionEvents = new List<ParticleCollisionEvent>();

	private void Start()
	{
		m_ParticleSystem = GetComponent<ParticleSystem>();
	}

	private void OnParticleCollision(GameObject other)
	{
		// Fills the list with the events for other and returns their count. The loop relies on
		// that count rather than the list's length.
		int numCollisionEvents = m_ParticleSystem.GetCollisionEvents(other, m_CollisionEvents);

		for (int i = 0; i < numCollisionEvents; i++)
		{
			var fire = m_CollisionEvents[i].colliderComponent.GetComponent<ExtinguishableFire>();
			if (fire != null)
			{
				fire.Extinguish();
			}

		}
	}
}
