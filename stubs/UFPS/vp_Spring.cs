/*
 * Stand-in for the UFPS spring that drives camera and weapon motion: a damped spring with a state
 * per axis. Each FixedUpdate call pulls the velocity toward the rest state by the stiffness,
 * damps it, drops it when slower than MinVelocity, moves the state by it, keeps the state at or
 * above MinState, and puts the state on the transform as its type says: as the local position,
 * added to the local position, or added to the local euler angles.
 */
using System;
using UnityEngine;

[Serializable]
public class vp_Spring
{
    public enum TransformType
    {
        Position,
        PositionAdditive,
        RotationAdditive
    }

    public TransformType Type;
    public Transform Transform;
    public Vector3 State = Vector3.zero;
    public Vector3 RestState = Vector3.zero;
    // The part of the distance to the rest state added to the velocity each step.
    public Vector3 Stiffness = new Vector3(0.5f, 0.5f, 0.5f);
    // What is left of the velocity after each step (1 keeps all of it).
    public Vector3 Damping = new Vector3(0.75f, 0.75f, 0.75f);
    public Vector3 MinState = new Vector3(-10000f, -10000f, -10000f);
    public float MinVelocity = 0.0000001f;
    public Vector3 Velocity = Vector3.zero;

    public vp_Spring(Transform transform, TransformType type)
    {
        Transform = transform;
        Type = type;
        // A position spring starts where the transform is, so it eases from there to rest.
        if (type == TransformType.Position && transform != null)
            State = transform.localPosition;
    }

    public void FixedUpdate()
    {
        Velocity += Vector3.Scale(RestState - State, Stiffness);
        Velocity = Vector3.Scale(Velocity, Damping);
        if (Velocity.sqrMagnitude < MinVelocity * MinVelocity)
            Velocity = Vector3.zero;
        State = Vector3.Max(State + Velocity, MinState);
        Apply();
    }

    void Apply()
    {
        if (Transform == null)
            return;
        if (Type == TransformType.Position)
            Transform.localPosition = State;
        else if (Type == TransformType.PositionAdditive)
            Transform.localPosition += State;
        else
            Transform.localEulerAngles += State;
    }

    public void AddForce(Vector3 force)
    {
        Velocity += force;
    }

    public void AddForce(float x, float y, float z)
    {
        AddForce(new Vector3(x, y, z));
    }

    // Stops the spring where it is; callers that want it at rest set State first.
    public void Stop()
    {
        Velocity = Vector3.zero;
    }
}
