/*
 * The gun model on springs, as CameraEffect moves the camera: a position spring rests at
 * PositionOffset and a rotation spring at no rotation. A shot first resets the springs part of the
 * way back to rest and, for the pause times, lets them drift without pulling back, then kicks them
 * with the recoil forces (AddForce2).
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
    public Vector3 PositionOffset = new Vector3(0.15f, -0.4f, 0.2f);
    public float PositionSpringStiffness = 0.01f;
    public float PositionSpringDamping = 0.25f;
    public float RotationSpringStiffness = 0.01f;
    public float RotationSpringDamping = 0.25f;

    private vp_Spring m_PositionSpring = null;
    private vp_Spring m_RotationSpring = null;
    private float m_PositionPauseEnd = 0.0f;
    private float m_RotationPauseEnd = 0.0f;

    void Awake()
    {
        m_PositionSpring = new vp_Spring(transform, vp_Spring.TransformType.Position);
        m_PositionSpring.MinVelocity = 0.00001f;
        m_RotationSpring = new vp_Spring(transform, vp_Spring.TransformType.RotationAdditive);
        m_RotationSpring.MinVelocity = 0.00001f;
        RefreshSettings();
    }

    void FixedUpdate()
    {
        if (m_PositionPauseEnd > 0 && Time.time >= m_PositionPauseEnd ||
            m_RotationPauseEnd > 0 && Time.time >= m_RotationPauseEnd)
        {
            RefreshSettings();
        }
        m_PositionSpring.FixedUpdate();
        m_RotationSpring.FixedUpdate();
    }

    /*
     *  Applies the stiffness, damping and rest state set on this component to the springs; a spring
     *  whose pause is running keeps no stiffness until it ends.
     */
    public void RefreshSettings()
    {
        bool positionPaused = Time.time < m_PositionPauseEnd;
        bool rotationPaused = Time.time < m_RotationPauseEnd;
        if (!positionPaused) m_PositionPauseEnd = 0;
        if (!rotationPaused) m_RotationPauseEnd = 0;

        m_PositionSpring.Stiffness = Vector3.one * (positionPaused ? 0 : PositionSpringStiffness);
        m_PositionSpring.Damping = Vector3.one - Vector3.one * PositionSpringDamping;
        m_PositionSpring.RestState = PositionOffset;

        m_RotationSpring.Stiffness = Vector3.one * (rotationPaused ? 0 : RotationSpringStiffness);
        m_RotationSpring.Damping = Vector3.one - Vector3.one * RotationSpringDamping;
    }

    public void ResetState(float positionReset, float rotationReset, float positionPause, float rotationPause)
    {
        m_PositionSpring.State = Vector3.Lerp(m_PositionSpring.State, m_PositionSpring.RestState, positionReset);
        m_RotationSpring.State = Vector3.Lerp(m_RotationSpring.State, m_RotationSpring.RestState, rotationReset);
        m_PositionSpring.Stop();
        m_RotationSpring.Stop();
        m_PositionPauseEnd = Time.time + positionPause;
        m_RotationPauseEnd = Time.time + rotationPause;
        RefreshSettings();
    }

    public void AddForce2(Vector3 positionForce, Vector3 rotationForce)
    {
        m_PositionSpring.AddForce(positionForce);
        m_RotationSpring.AddForce(rotationForce);
    }
}
