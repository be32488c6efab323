using UnityEngine;
using UnityEngine.AI;
using System.Collections;

/// <summary>
/// Same combat handling as MoveToPoint, but Start leaves the agent idle. Movement begins only when
/// GotoNextPoint or GoToPossition is called.
/// </summary>
public class MoveToPoint1 : MonoBehaviour {

	public Transform[] points;
	public int destPoint= 0;
	private NavMeshAgent agent;

	public bool FollowPlayer;
	public bool Trigger;
	public Transform Player;
	public Animator animator;
   public bool DisableMove;
	public bool AttackEnemy;

	public GameObject Arrow;
	// Use this for initialization
	void Start () 
	{
		agent = GetComponent<NavMeshAgent>();
		animator = GetComponent<Animator > ();
		// Disabling auto-braking allows for continuous movement
		// between points (ie, the agent doesn't slow down as it
		// approaches a destination point).
		agent.autoBraking = false;
		AttackEnemy = false;
		FollowPlayer = false;
		Trigger = false;
	}

	public void GotoNextPoint()
	{

		StopCoroutine("IECheckDistance");
	// Returns if no points have been set up
		if (points.Length == 0)
    		return;
	// Set the agent to go to the currently selected destination.

		agent.destination = points[destPoint].position;
		// Choose the next point in the array as the destination,
		// cycling to the start if necessary.
		destPoint = (destPoint + 1) % points.Length;
		print(destPoint);

		// An arrival stops the agent with speed 0; the walk goes on at speed 5, as GoToPossition's.
		if (agent.speed == 0)
			agent.speed = 5;
		animator.SetFloat("Speed",1,0,0.1f);

		StartCoroutine("IECheckDistance");

	}

		public void GoToPossition()
	{
		StopCoroutine("IECheckDistance");
		agent.destination = points[0].position;
		agent.speed = 5;

		animator.SetFloat("Speed",1,0,0.1f);

		StartCoroutine("IECheckDistance");
		
	}
	// Update is called once per frame
	void Update () 
	{
		// Update only keeps the animation stopped while speed is 0; it never picks waypoints.
		if (agent.speed == 0)
		{
			animator.SetFloat("Speed",0.0f,0,0.1f);
		}
	}
	/// <summary>
	/// Polls every 0.1 s until within 0.5, then stops the agent.
	/// </summary>
	IEnumerator IECheckDistance()
{
	yield  return new WaitForSeconds(0.1f);

		if (agent.remainingDistance< 0.5f)
		{
			print(agent.remainingDistance);
			agent.speed = 0;
            animator.SetFloat("Speed",0,0,0.1f);
		}
		else
		{
			StartCoroutine("IECheckDistance");
		}
}
	private void OnTriggerEnter(Collider other)
    {
	if (other.tag =="Enemy")
		{
			AttackEnemy = true;
			agent.speed = 0;
			print("Attack");
			// Entering an enemy fires Attack1 here, where MoveToPoint fires Attack.
			animator.SetTrigger("Attack1");

			Trigger = true;
			
			StartCoroutine("IEAttack");
			print("Enter");
		}
		else  if (other.tag == "Player")
		{
			if (other.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().speed == 0)
			{
				agent.speed = 0;
                animator.SetFloat("Speed",0,0,0.1f);
			}
		}
	 }
	void OnTriggerStay(Collider other)
    {
		if (AttackEnemy == true)
		{
			if (agent.speed == 0)
			{
				if (other.tag =="Enemy")
				{
					gameObject.transform.LookAt(other.transform);

					animator.SetTrigger("Attack1");
				}
			}
		}
	}
	private void OnTriggerExit(Collider other)
    {
		// Leaving an enemy restores speed but chooses no new destination.
		if (other.tag =="Enemy")
		{
			animator.SetFloat("Speed",1,0,0.1f);
			agent.speed = 5 ;
			Trigger = false;
			FollowPlayer = true;
			print("Exit");
			AttackEnemy = false;
		}

		if (other.tag =="Player" && gameObject.tag =="Enemy")
		{
			animator.SetFloat("Speed",1,0,0.1f);
			agent.speed = 5 ;
			Trigger = false;
			FollowPlayer = true;
			print("Exit");
		}
	}

	IEnumerator IEAttack()
	{
		yield  return new WaitForSeconds(5);
		Trigger = false;
	}

		/// <summary>
		/// Spawns Arrow two units up and two forward so it starts clear of the body, then pushes it
		/// forward with force 600. The prefab needs a Rigidbody.
		/// </summary>
		public void Tirandazi()
	{
		GameObject bullet = Instantiate(Arrow,transform.position + transform.up * 2 +  transform.forward * 2,gameObject.transform.rotation);
		bullet.GetComponent<Rigidbody>().AddForce(gameObject.transform.forward * 600.0f);
	}
}
