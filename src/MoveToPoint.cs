using UnityEngine;
using UnityEngine.AI;
using System.Collections;

/// <summary>
/// Walks the agent through points and stops within 0.5 of a destination. It halts to fight enemies
/// entering its trigger and resumes when they leave.
/// </summary>
public class MoveToPoint : MonoBehaviour {

	public Transform[] points;
	public int destPoint= 0;
	private NavMeshAgent agent;

	public bool FollowPlayer;
	public bool Trigger;
	public Transform Player;
	public Animator animator;
   public bool DisableMove;
	public bool AttackEnemy;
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
		if (points.Length == 0)
			return;
		// Set the agent to go to the currently selected destination.
		GotoNextPoint();
		animator.SetFloat("Speed",1.0f);
	}

	public void GotoNextPoint()
	{

		// Started and stopped by name, so stopping first keeps a single distance check running.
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

		animator.SetFloat("Speed",1,0,0.1f);

		StartCoroutine("IECheckDistance");

	}

	public void GoToPossition()
	{
		StopCoroutine("IECheckDistance");
		// Heads for points[0] at speed 5; once an arrival has emptied the list, there is none.
		if (points.Length == 0)
			return;
		agent.destination = points[0].position;
		agent.speed = 5;

		animator.SetFloat("Speed",1,0,0.1f);

		StartCoroutine("IECheckDistance");
		
	}
	// Update is called once per frame
	void Update () 
	{
		// Agent speed 0 is the stopped state throughout, and the animator's Speed follows it.
		if (agent.speed == 0)
		{
			animator.SetFloat("Speed",0.0f,0,0.1f);
		}

		if (DisableMove == false)
		{
			// Within 0.5 of the destination, while following or fighting, the list is emptied and the
			// agent stopped. A patrol's arrival is left to the patrol check below.
			if (agent.remainingDistance < 0.5f && (FollowPlayer || Trigger))
			{
				points = new Transform[0];
				agent.speed = 0;
				animator.SetFloat("Speed",0,0,0.1f);
			}

			// Patrol runs only while neither following the player nor fighting.
			if (FollowPlayer == false && Trigger == false)
			{
				if (points.Length != 0)
				{
					if (agent.remainingDistance < 0.5f)
					{
						if (points.Length > 1)
						{
							GotoNextPoint();
							return;
						}
						else
						{
							points = new Transform[0];
							agent.speed = 0;
							animator.SetFloat("Speed",0,0,0.1f);
							print("SOLIDER SHAMSHIR-False-False");
						}
					}
					else
					{

						print("SOLIDER SHAMSHIR-False-False-False");
					}
				}
			}
		}
	}
	IEnumerator IECheckDistance()
{
	// Rechecks every 0.1 s by restarting itself, until the agent is within 0.5.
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
			animator.SetTrigger("Attack");

			Trigger = true;
			
			// Trigger stays set for five seconds after an enemy enters, then IEAttack clears it.
			StartCoroutine("IEAttack");
			print("Enter");
		}
		else  if (other.tag == "Player")
		{
			// A Player collider must carry a NavMeshAgent. This agent stops when the player's
			// agent is stopped.
			if (other.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().speed == 0)
			{
				agent.speed = 0;
                animator.SetFloat("Speed",0,0,0.1f);
			}
		}
	 }
	void OnTriggerStay(Collider other)
    {
		// While fighting and stopped, the agent faces the enemy and re-fires the attack on every
		// physics step.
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
		// An enemy leaving restores speed 5 and continues to the next point.
		if (other.tag =="Enemy")
		{
			animator.SetFloat("Speed",1,0,0.1f);
			agent.speed = 5 ;
			Trigger = false;
			FollowPlayer = true;
			print("Exit");
			AttackEnemy = false;
			GotoNextPoint();
		}

		// Applies only when this object itself is tagged Enemy.
		if (other.tag =="Player" && gameObject.tag =="Enemy")
		{
			animator.SetFloat("Speed",1,0,0.1f);
			agent.speed = 5 ;
			Trigger = false;
			FollowPlayer = true;
			print("Exit");


			GotoNextPoint();
		}
	}

	IEnumerator IEAttack()
	{
		yield  return new WaitForSeconds(5);
		Trigger = false;
	}

}
