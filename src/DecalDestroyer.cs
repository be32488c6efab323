/*
 * Start runs as a coroutine that waits lifeTime seconds and then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class DecalDestroyer : MonoBehaviour
{
	public float lifeTime = 5;
	
	private IEnumerator Start()
	{
		yield return new WaitForSeconds (lifeTime);
		Destroy (gameObject);
	}
}
