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

    private Transform boatTransform;
    private CharacterMotor motor;

    private Vector3 velocity;
    
    void OnEnable()
    {
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }

        motor = player.GetComponent<CharacterMotor>();
        motor.enabled = false;

        camera.PositionOffset = cameraoffset;
        camera.RefreshSettings();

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
        velocity = new Vector3(0.5F, 0.5F, 0.5F);
	}

    void LateUpdate()
    {
        Vector3 p1 = Vector3.zero;

        if (useSmoothing)
        {
            // player position damp toward through boat's smooth time.
            p1.x = Mathf.SmoothDamp(player.position.x, boatTransform.position.x, ref velocity.x, SMOOTH_TIME);
            p1.y = Mathf.SmoothDamp(player.position.y, boatTransform.position.y + offset, ref velocity.y, SMOOTH_TIME);
            p1.z = Mathf.SmoothDamp(player.position.z, boatTransform.position.z, ref velocity.z, SMOOTH_TIME);
        }
        else
        {
            // player position directly to the boat's position
            p1.x = boatTransform.position.x;
            p1.y = boatTransform.position.y + offset;
            p1.z = boatTransform.position.z;
        }

        // Move player towards the target position.
        player.transform.position = Vector3.Slerp(player.transform.position, p1, Time.time);

        if (smoothRotation && !look.turning && !control.joystickRotation.turning)
        {
            if (boatMotor.inputMoveDirection.sqrMagnitude < 0.1f)
            {
                return;
            }

            player.transform.rotation = Quaternion.Slerp(player.transform.rotation, boatTransform.rotation, Time.deltaTime * smoothRotationSpeed);
        }
    }
}
