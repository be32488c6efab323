/*
 * Arrow that sits under _parent until Shoot launches it toward a point; it then flies on physics
 * with its nose pitched along its velocity. ResetPosition runs when the arrow touches Ground or
 * four seconds after a shot. It stops the arrow and puts it back under _parent at the local pose
 * stored in Start, ready to be shot again.
 */
using UnityEngine;

public class FakeArrow : MonoBehaviour
{
    public RangedFloat Force;

    private Rigidbody _rb;
    private bool _shooted;
    private Vector3 _initPos;
    private Quaternion _initRot;
    public Transform _parent;

    void Start()
    {
        _rb = GetComponent<Rigidbody>();
        _rb.useGravity = false;
        Transform myTransform = transform;
        myTransform.parent = _parent;
        // Stored after reparenting, so the reset pose is relative to _parent.
        _initPos = myTransform.localPosition;
        _initRot = myTransform.localRotation;
    }

    void FixedUpdate()
    {
        if (_shooted == false)
            return;

        Vector3 velocity = _rb.velocity;
        float adjacent = velocity.y;
        float oppositeX = velocity.x;
        float oppositeZ = velocity.z;

        // For velocity (3, 4, 0), atan2(4, 3) is about 53 degrees, negated to -53 so the nose
        // points upward; a falling arrow gets a positive angle.
        float rot = -1 * Mathf.Atan2(adjacent, Mathf.Sqrt((oppositeX * oppositeX) + (oppositeZ * oppositeZ))) * Mathf.Rad2Deg;

        transform.eulerAngles = new Vector3(rot, transform.eulerAngles.y, transform.eulerAngles.z);
    }

    public void Shoot(Vector3 pos)
    {
        
        var dir = pos - transform.position;
        _rb.AddForce(dir.normalized * Force.Max, ForceMode.Impulse);
        _rb.useGravity = true;
        _shooted = true;
        // If the arrow reaches the ground first, ResetPosition cancels this Invoke.
        Invoke("ResetPosition", 4);
        transform.parent = null;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ground"))
        {
            ResetPosition();
        }
    }

    private void ResetPosition()
    {
        CancelInvoke("ResetPosition");
        _shooted = false;
        _rb.useGravity = false;
        _rb.velocity = Vector3.zero;
        Transform myTransform = transform;
        myTransform.parent = _parent;
        myTransform.localPosition = _initPos;
        myTransform.localRotation = _initRot;
    }
}
