/*
 * The motor of a creature: it moves like the player's CharacterMotor (walking, falling, swimming
 * and flying through the terrain controller on the same object), and turns the creature toward
 * lookat, the rotation its behaviour sets, at turnSpeed degrees a second.
 */
using UnityEngine;

public class AICharacterMotor : CharacterMotor
{
    public Quaternion lookat = Quaternion.identity;
    public float turnSpeed = 360.0f;

    protected override void Update()
    {
        // Walkers turn about the vertical axis only, so a target above or below does not tip them
        // over; fliers and swimmers also pitch toward it, as they move along their forward axis.
        Vector3 forward = lookat * Vector3.forward;
        if (!flying.flying && !swimming.swimming)
            forward.y = 0;
        if (forward.sqrMagnitude > 0.0001f)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(forward), turnSpeed * Time.deltaTime);
        }
        base.Update();
    }
}
