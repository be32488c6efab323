/*
 * Arrow-style projectile that stays inert until launched. Start and Init turn off gravity and the
 * box collider. Either Shoot overload applies an impulse, turns gravity and the collider on,
 * detaches the object from its parent, destroys it after 5 seconds and increments the
 * GameController's ShotArrow count. A trigger contact with an Enemy applies Damage, counts a
 * HitArrow and removes the projectile. Ground contact only removes it.
 */
using Patterns;
using UnityEngine;

public class Arrow : MonoBehaviour
{
    private Rigidbody _rb;
    private bool _shooted;

    public int Damage;
    private bool _isArrow = true;

    private void Start()
    {
        _rb = GetComponent<Rigidbody>();
        _rb.useGravity = false;
        GetComponent<BoxCollider>().enabled = false;
    }

    public void Init()
    {
        // Runs the same setup as Start so Shoot can work before Unity calls Start itself. Unity
        // still calls Start later, which repeats this setup.
        Start();
    }

    private void FixedUpdate()
    {
        if (_shooted && !_isArrow)
        {
            var velocity = _rb.velocity;
            var y = velocity.y;
            var x = velocity.x;
            var z = velocity.z;
            // Sets pitch from the direction of flight as -atan2(vertical speed, horizontal speed).
            // For example, velocity (3, 4, 0) gives atan2(4, 3) ≈ 53.13°, so the pitch becomes
            // -53.13° and the nose tilts up.
            var newAngle = -1 * Mathf.Atan2(y, Mathf.Sqrt(x * x + z * z)) * Mathf.Rad2Deg;
            transform.eulerAngles = new Vector3(newAngle, transform.eulerAngles.y, transform.eulerAngles.z);
        }
    }

    public void Shoot(int damage, Vector3 dir, bool isArrow = true)
    {
        Damage = damage;
        // If setup has not run yet, only the damage is stored and nothing is launched.
        if (_rb == null)
        {
            return;
        }

        _rb.AddForce(dir, ForceMode.Impulse);
        _rb.useGravity = true;
        GetComponent<BoxCollider>().enabled = true;
        Destroy(gameObject, 5);
        transform.parent = null;
        _shooted = true;
        // Passing false makes FixedUpdate keep the nose aligned with the velocity.
        _isArrow = isArrow;
        Singleton<GameController>.Instance.ShotArrow++;
    }

    public void Shoot(int damage, Vector3 dir, float force)
    {
        // Takes yaw and roll from dir but keeps the current pitch, then pushes along the resulting
        // forward axis.
        var rotation = Quaternion.LookRotation(dir);
        var eulerAngles = rotation.eulerAngles;
        eulerAngles = new Vector3(transform.eulerAngles.x, eulerAngles.y, eulerAngles.z);
        rotation.eulerAngles = eulerAngles;
        transform.rotation = rotation;
        Damage = damage;
        _rb.AddForce(transform.forward * force, ForceMode.Impulse);
        _rb.useGravity = true;
        GetComponent<BoxCollider>().enabled = true;
        Destroy(gameObject, 5);
        transform.parent = null;
        _shooted = true;

        Singleton<GameController>.Instance.ShotArrow++;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            other.GetComponent<EnemyController>().TakeDamage(Damage);
            Destroy(gameObject);
            Singleton<GameController>.Instance.HitArrow++;
        }

        if (other.CompareTag("Ground"))
        {
            Destroy(gameObject);
        }
    }
}
