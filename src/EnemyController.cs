/*
 * Drives one enemy. Its NavMeshAgent walks to Target, the animator's Speed follows the agent's
 * speed, and on arrival State switches to 1. TakeDamage and Kill lower Health and end the enemy,
 * while HitPlayer and ShootArrow deal melee damage or fire an arrow at a point two units above
 * Target. Once dead, the enemy ignores damage, stops updating, and its object is removed two
 * seconds later.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyController : MonoBehaviour
{
    public bool IsBowEnemy;
    public Transform Target;
    public int Health;
    public int Damage = 1;
    public float ShootForce = 10;
    public GameObject ArrowPrefab;
    public Transform DefaultArrow;

    public AudioSource HitAudio;
    public AudioClip HitClip;
    public AudioClip[] DeadClip;

    private Animator _animator;
    private NavMeshAgent _agent;
    private readonly int _speed = Animator.StringToHash("Speed");
    private readonly int _state = Animator.StringToHash("State");
    private readonly int _hitTrigger = Animator.StringToHash("Hit");
    private Vector3 _arrowTarget;
    private bool _isDead;

    void Start()
    {
        _agent = GetComponent<NavMeshAgent>();
        _animator = GetComponent<Animator>();
        // The aim point is fixed here from Target's position, so Target must be set before Start;
        // EnemySpawn assigns it right after Instantiate, which is before Start runs.
        _arrowTarget = Target.position + (Vector3.up * 2);

        SetDestination();
    }

    void FixedUpdate()
    {
        if (_isDead)
            return;

        _animator.SetFloat(_speed, Mathf.Clamp(_agent.velocity.magnitude, 0, 1));

        if (!_agent.pathPending)
        {
            if (_agent.remainingDistance <= _agent.stoppingDistance)
            {
                // Counts as arrived only when no path is still being computed, the remaining
                // distance is within stopping distance, and the agent either has no path or has
                // stopped moving.
                if (!_agent.hasPath || _agent.velocity.sqrMagnitude <= 0)
                {
                    _animator.SetFloat(_speed, 0);
                    _animator.SetInteger(_state, 1);
                }
            }
        }
    }

    private void SetDestination()
    {
        if (IsBowEnemy)
        {
            _agent.stoppingDistance = 30;
        }

        _agent.SetDestination(Target.position);
    }

    public void TakeDamage(int damage)
    {
        if (_isDead)
            return;
        
        Health -= damage;

        if (Health <= 0)
        {
            Kill();
        }
        else
        {
            _animator.SetTrigger(_hitTrigger);
        }
    }

    public void Kill()
    {
        // Health is forced to 0 so that callers checking for Health above zero, such as the power
        // attack in GameController, pass over this enemy.
        Health = 0;
        _isDead = true;
        _animator.SetInteger(_state, 2);
        Patterns.Singleton<GameController>.Instance.Kill++;
        // Needs at least one DeadClip entry; integer Random.Range excludes the upper bound, so the
        // index is always valid.
        HitAudio.PlayOneShot(DeadClip[Random.Range(0, DeadClip.Length)]);
        Destroy(gameObject, 2);
    }

    public void HitPlayer()
    {
        PlayerHealthController.Instance.TakeDamage(Damage);
        HitAudio.PlayOneShot(HitClip);
    }

    public void ShootArrow()
    {
        print(gameObject.name);
        var dir = (_arrowTarget - DefaultArrow.transform.position).normalized;
        var cloneArrow = Instantiate(ArrowPrefab, DefaultArrow.position, Quaternion.LookRotation(dir)).GetComponent<Rigidbody>();
        cloneArrow.useGravity = true;
        // The impulse grows with the agent's remaining distance: ShootForce 10 at 30 units gives
        // 300 along the aim direction.
        cloneArrow.AddForce(dir * ShootForce * _agent.remainingDistance, ForceMode.Impulse);
        HitAudio.Play();
    }
}
