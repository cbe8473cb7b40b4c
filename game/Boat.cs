/*
 * Turns a boat object on and off as a vehicle for the player and keeps the player riding it each
 * frame. Enabling it disables the player's CharacterMotor, sets a camera offset and places the
 * boat at the player's position and rotation. Disabling it undoes each of these. LateUpdate then
 * moves the player onto the boat, raised by offset, and can turn the player to match the boat's
 * heading.
 */
using UnityEngine;

public class Boat : MonoBehaviour 
{
    public GameObject boatObj;
    public Transform player;
    public CameraEffect camera;
    public TouchLook look;
    public TouchControl control;
    public CharacterMotor boatMotor;

    public bool useSmoothing;
    private const float SMOOTH_TIME = 0.1f;

    //Offest boat
    public float offset = 0.0f;
    public Vector3 cameraoffset;

    public bool smoothRotation = false;
    public float smoothRotationSpeed;

    /// <summary>
    /// Cached from boatObj in OnEnable, so LateUpdate relies on OnEnable having run first.
    /// </summary>
    private Transform boatTransform;
    /// <summary>
    /// The player's own motor, kept so OnDisable can turn it back on.
    /// </summary>
    private CharacterMotor motor;

    /// <summary>
    /// Holds SmoothDamp's per-axis speeds between frames, and each axis updates its own component
    /// by ref.
    /// </summary>
    private Vector3 velocity;
    
    void OnEnable()
    {
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }

        motor = player.GetComponent<CharacterMotor>();
        // Turned off so the player's own movement stops while the boat carries them.
        motor.enabled = false;

        camera.PositionOffset = cameraoffset;
        camera.RefreshSettings();

        // The boat appears where the player stands, facing the same way, before it is activated.
        boatObj.transform.position = player.position;
        boatObj.transform.rotation = player.rotation;
        boatObj.SetActiveRecursively(true);

        boatTransform = boatObj.transform;
    }

    void OnDisable()
    {
        if (motor != null)
        {
            motor.enabled = true;
        }

        if (boatObj != null)
        {
            boatObj.SetActiveRecursively(false);
        }
        
        if (camera != null)
        {
            camera.PositionOffset = Vector3.zero;
            camera.RefreshSettings();
        }
    }

	void Awake () {
        // Starting speed for SmoothDamp, which LateUpdate carries on from.
        velocity = new Vector3(0.5F, 0.5F, 0.5F);
	}

    void LateUpdate()
    {
        Vector3 targetPosition = Vector3.zero;

        if (useSmoothing)
        {
            // player position damp toward through boat's smooth time.
            targetPosition.x = Mathf.SmoothDamp(player.position.x, boatTransform.position.x, ref velocity.x, SMOOTH_TIME);
            // Only the Y target is lifted by offset, which seats the player above or below the
            // boat's pivot.
            targetPosition.y = Mathf.SmoothDamp(player.position.y, boatTransform.position.y + offset, ref velocity.y, SMOOTH_TIME);
            targetPosition.z = Mathf.SmoothDamp(player.position.z, boatTransform.position.z, ref velocity.z, SMOOTH_TIME);
        }
        else
        {
            // player position directly to the boat's position
            targetPosition.x = boatTransform.position.x;
            targetPosition.y = boatTransform.position.y + offset;
            targetPosition.z = boatTransform.position.z;
        }

        // Move player towards the target position.
        player.transform.position = Vector3.Slerp(player.transform.position, targetPosition, Time.time);

        // Rotation follows the boat only while the player is not turning by touch look or by the
        // joystick.
        if (smoothRotation && !look.turning && !control.joystickRotation.turning)
        {
            // With boat input below 0.1 squared magnitude, such as a resting joystick, the
            // player's heading is left as it is.
            if (boatMotor.inputMoveDirection.sqrMagnitude < 0.1f)
            {
                return;
            }

            player.transform.rotation = Quaternion.Slerp(player.transform.rotation, boatTransform.rotation, Time.deltaTime * smoothRotationSpeed);
        }
    }
}
