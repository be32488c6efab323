/*
 * The Up and Down keys spin the rigidbody about its local x axis. The resulting spin rate is
 * written to the material's _MotionAmount property each frame.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour {
    public float acceleration;
    public Renderer motionVectorRenderer;

    private Rigidbody m_Rigidbody;

    private static class Uniforms {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    private void Start() {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises the angular speed cap so the wheel can keep speeding up.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    private void Update() {
        if (Input.GetKey(KeyCode.UpArrow)) {
            // VelocityChange ignores mass. The push is added every frame the key is held, so
            // spin-up depends on frame rate.
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0.0f, 0.0f), ForceMode.VelocityChange);
        } else if (Input.GetKey(KeyCode.DownArrow)) {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0.0f, 0.0f), ForceMode.VelocityChange);
        }

        // For example, an angular x of -20 rad/s gives 0.2. Beyond 25 rad/s the clamp below holds
        // the value at ±0.25.
        float speed = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer) {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(speed, -0.25f, 0.25f));
        }
    }
}
