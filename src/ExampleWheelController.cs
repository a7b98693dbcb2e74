using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer; // Nothing to do with the behavior of this script, it is only used to set a material uniform that is used for the debug visualization of motion vectors.

    private Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises the Rigidbody's angular speed cap so the torque below can keep spinning the wheel
        // faster.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void FixedUpdate()
    {
        // Up and Down spin about the local X axis in opposite directions, once each physics step.
        // ForceMode.Acceleration ignores mass, and with neither key held no torque is added.
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(+1f * acceleration, 0f, 0f), ForceMode.Acceleration);

        float motionAmount = -m_Rigidbody.angularVelocity.x / 100f; // nothing really special about dividing here, just made the material parameter more intuitive to work with this way.
        if (motionVectorRenderer) // again, nothing to do with the behavior of this script itself, just gets our debug visualization of motion vectors working.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -0.25f, 0.25f));
    }
    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
