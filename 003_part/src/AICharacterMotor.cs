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
        // Creatures turn about the vertical axis only, so a target above or below does not tip them over.
        Vector3 forward = lookat * Vector3.forward;
        forward.y = 0;
        if (forward.sqrMagnitude > 0.0001f)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(forward), turnSpeed * Time.deltaTime);
        }
        base.Update();
    }
}
