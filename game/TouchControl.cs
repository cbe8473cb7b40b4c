/*
 * The touch controls of the player. Each frame, while enabled, it turns the player by the
 * device's tilt (tiltRotation: the acceleration less the calibration, times the sensitivity) or by
 * the rotation joystick (joyRotation), and walks it with the move joystick when joyMove is on, or
 * with the move cross's pressed buttons when it is off, while walking is allowed (canWalk). The
 * camera and tool tilt flags are read by the look scripts.
 */
using UnityEngine;

public class TouchControl : MonoBehaviour
{
    [System.Serializable]
    public class Tilt
    {
        public Vector3 calibrate = Vector3.zero;
        public float sensitivity = 1.0f;
        public float tiltTurnSpeed = 90.0f;
    }

    [System.Serializable]
    public class JoystickRotation
    {
        public float joySensivity = 1.0f;
        public float turnSpeed = 120.0f;
        [HideInInspector]
        public bool turning;
    }

    public bool tiltRotation;
    public bool joyRotation;
    public bool joyMove = true;
    public bool canWalk = true;
    public bool enabledCameraTiltEffect;
    public bool enableToolsEffect;
    public Tilt tilt = new Tilt();
    public JoystickRotation joystickRotation = new JoystickRotation();
    public UIJoystick moveJoystick;
    public UIJoystick rotationJoystick;
    public CrossController crossUp;
    public CrossController crossDown;
    public CrossController crossLeft;
    public CrossController crossRight;
    public CharacterMotor motor;

    void Update()
    {
        float turn = 0;
        joystickRotation.turning = false;
        if (tiltRotation)
        {
            Vector3 accel = (Input.acceleration - tilt.calibrate) * tilt.sensitivity;
            turn = Mathf.Clamp(accel.x, -1, 1) * tilt.tiltTurnSpeed;
        }
        else if (joyRotation && rotationJoystick != null && rotationJoystick.position.x != 0)
        {
            joystickRotation.turning = true;
            turn = rotationJoystick.position.x * joystickRotation.joySensivity * joystickRotation.turnSpeed;
        }
        transform.Rotate(0, turn * Time.deltaTime, 0);

        if (joyMove && moveJoystick != null && motor != null)
        {
            Vector2 move = canWalk ? moveJoystick.position : Vector2.zero;
            motor.inputMoveDirection = transform.rotation * new Vector3(move.x, 0, move.y);
        }
        else if (!joyMove && crossUp != null && motor != null)
        {
            Vector3 move = canWalk ? new Vector3(Axis(crossRight, crossLeft), 0, Axis(crossUp, crossDown)) : Vector3.zero;
            motor.inputMoveDirection = transform.rotation * move;
        }
    }

    static float Axis(CrossController plus, CrossController minus)
    {
        return (plus.pressed ? 1 : 0) - (minus.pressed ? 1 : 0);
    }
}
