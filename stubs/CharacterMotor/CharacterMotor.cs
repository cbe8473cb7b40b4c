/*
 * Stand-in for the character motor standard asset as this game extends it: it moves its object
 * each step by the input direction and jump flag that other scripts set, through the
 * TerrainCharacterController on the same object (else a CharacterController, else the transform),
 * with gravity, jumping, autojump, swimming in liquid, climbing and flying. It sets grounded from
 * the collision flags of the move and broadcasts OnJumped, OnEnterWater, OnLeaveWater,
 * OnWaterDive and OnWaterSurface to its object and children; it receives DoAutojump and
 * StopClimbing.
 */
using System;
using Blocksters.Terrain.chunk;
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    [Serializable]
    public class Movement
    {
        public float maxForwardSpeed = 6f;
        public float maxSidewaysSpeed = 4f;
        public float maxBackwardsSpeed = 4f;
        // How fast the horizontal speed reaches the wanted one, per second.
        public float maxGroundAcceleration = 30f;
        public float maxAirAcceleration = 20f;
        public float gravity = 20f;
        public float maxFallSpeed = 50f;
        // The motor's velocity: what it asks for while moving, the distance really moved per
        // second after the move.
        public Vector3 velocity;
    }

    [Serializable]
    public class Jumping
    {
        public bool enabled = true;
        // Jumps on its own when walking into a step one block high with room above it.
        public bool autojump = true;
        // How high a jump from the ground lifts the body.
        public float baseHeight = 1.25f;
        // True from a jump until the body lands (on the ground, or sinking in liquid).
        public bool jumping;
    }

    [Serializable]
    public class Swimming
    {
        public float speed = 3f;
        // Rising speed while the head is under the surface and nothing steers down.
        public float floatSpeed = 1.5f;
        public float acceleration = 30f;
        // How high a jump from the surface lifts the body, enough to climb onto a bank.
        public float jumpOutHeight = 2f;
        // The body's center is in liquid.
        public bool swimming;
        // The head is in liquid.
        public bool headUnderwater;
    }

    [Serializable]
    public class Flying
    {
        public bool flying;
        public float flySpeed = 5f;
    }

    [Serializable]
    public class Climbing
    {
        public bool enabled = true;
        public float speed = 3f;
        // Holding onto a climbable block (a block type of model 6).
        public bool climbing;
    }

    // Blocks of this model are climbable.
    public const int ClimbableModel = 6;
    // The head's height above the body's center, as a part of the body's half height.
    const float HeadHeight = 0.8f;

    // Set by the input scripts: the wanted direction in world space (length up to 1) and
    // whether jump is held.
    public Vector3 inputMoveDirection = Vector3.zero;
    public bool inputJump;
    public bool grounded;

    public Movement movement = new Movement();
    public Jumping jumping = new Jumping();
    public Swimming swimming = new Swimming();
    public Flying flying = new Flying();
    public Climbing climbing = new Climbing();

    IWorld world;
    TerrainCharacterController terrainController;
    bool jumpRequested;

    // What the upgrade panel shows; they follow the values it raises.
    public float _flySpeed
    {
        get { return flying.flySpeed; }
    }

    public float _maxForwardSpeed
    {
        get { return movement.maxForwardSpeed; }
    }

    void OnDisable()
    {
        movement.velocity = Vector3.zero;
        jumpRequested = false;
    }

    // The terrain controller on the object, looked up until there is one.
    TerrainCharacterController Body
    {
        get
        {
            if (terrainController == null)
                terrainController = GetComponent<TerrainCharacterController>();
            return terrainController;
        }
    }

    bool StepsInFixedUpdate
    {
        get { return Body != null && Body.useFixedUpdate; }
    }

    protected virtual void Update()
    {
        if (!StepsInFixedUpdate)
            Step(Time.deltaTime);
    }

    protected virtual void FixedUpdate()
    {
        if (StepsInFixedUpdate)
            Step(Time.fixedDeltaTime);
    }

    // BlockSelector sends this after placing a block into the body: jump out of it.
    void DoAutojump()
    {
        jumpRequested = true;
    }

    // Digger sends this when the climbable block was dug away: let go of it.
    void StopClimbing()
    {
        climbing.climbing = false;
        if (movement.velocity.y > 0f)
            movement.velocity.y = 0f;
    }

    IWorld World
    {
        get
        {
            if (world == null)
            {
                GameObject terrain = GameObject.FindGameObjectWithTag("Terrain");
                TerrainLoader loader = terrain != null ? terrain.GetComponent<TerrainLoader>() : null;
                if (loader != null)
                    world = loader.getWorld();
            }
            return world;
        }
    }

    // The body's half sizes: the terrain controller's radii, else the character controller's.
    Vector3 Radii
    {
        get
        {
            if (Body != null)
                return Body.eRadius;
            CharacterController cc = GetComponent<CharacterController>();
            if (cc != null)
                return new Vector3(cc.radius, cc.height * 0.5f, cc.radius);
            return new Vector3(0.4f, 0.9f, 0.4f);
        }
    }

    Block BlockAt(Vector3 p)
    {
        return World[Mathf.FloorToInt(p.x), Mathf.FloorToInt(p.y), Mathf.FloorToInt(p.z)];
    }

    // One step: water and climbing state, the velocity for this step, the move, then grounded,
    // landing and autojump from the collision flags.
    void Step(float dt)
    {
        if (dt <= 0f)
            return;
        // With a terrain controller nothing moves until the world is there to collide with.
        if (Body != null && World == null)
            return;
        UpdateWater();
        UpdateClimbing();

        Vector3 velocity = NextVelocity(dt);
        movement.velocity = velocity;

        Vector3 before = transform.position;
        CollisionFlags flags = MoveBody(velocity * dt);
        Vector3 moved = (transform.position - before) / dt;

        grounded = (flags & CollisionFlags.Below) != 0;
        if (grounded && moved.y < 0f)
            moved.y = 0f;
        movement.velocity = moved;

        if (jumping.jumping && moved.y <= 0f && (grounded || swimming.swimming || flying.flying))
            jumping.jumping = false;
        if ((flags & CollisionFlags.Sides) != 0 && jumping.autojump && StepAhead())
            jumpRequested = true;

        if (Body != null)
        {
            Body.isGrounded = grounded;
            Body.velocity = movement.velocity;
        }
    }

    Vector3 NextVelocity(float dt)
    {
        Vector3 v = movement.velocity;
        bool wantsJump = inputJump || jumpRequested;
        jumpRequested = false;

        if (flying.flying)
        {
            jumping.jumping = false;
            return inputMoveDirection * flying.flySpeed;
        }

        if (swimming.swimming && !jumping.jumping)
        {
            Vector3 wanted = inputMoveDirection * swimming.speed;
            if (!swimming.headUnderwater)
            {
                if (wantsJump && jumping.enabled)
                    return Jump(new Vector3(v.x, 0f, v.z), swimming.jumpOutHeight);
                // At the surface the body stays up unless steered down.
                wanted.y = Mathf.Min(wanted.y, 0f);
            }
            else if (wantsJump)
            {
                wanted.y = swimming.speed;
            }
            else if (wanted.y > -0.1f)
            {
                wanted.y = Mathf.Max(wanted.y, swimming.floatSpeed);
            }
            return Vector3.MoveTowards(v, wanted, swimming.acceleration * dt);
        }

        // Walking, falling, or rising from a jump.
        Vector3 horizontal = Vector3.MoveTowards(new Vector3(v.x, 0f, v.z), WalkVelocity(),
            (grounded ? movement.maxGroundAcceleration : movement.maxAirAcceleration) * dt);

        if (climbing.climbing)
        {
            bool up = wantsJump || new Vector3(inputMoveDirection.x, 0f, inputMoveDirection.z).sqrMagnitude > 0.01f;
            horizontal.y = up ? climbing.speed : 0f;
            return horizontal;
        }

        if (wantsJump && jumping.enabled && grounded)
            return Jump(horizontal, jumping.baseHeight);

        horizontal.y = Mathf.Max(v.y - movement.gravity * dt, -movement.maxFallSpeed);
        return horizontal;
    }

    // Starts a jump that lifts the body by the given height against gravity.
    Vector3 Jump(Vector3 horizontal, float height)
    {
        horizontal.y = Mathf.Sqrt(2f * movement.gravity * height);
        jumping.jumping = true;
        grounded = false;
        BroadcastMessage("OnJumped", SendMessageOptions.DontRequireReceiver);
        return horizontal;
    }

    // The wanted horizontal velocity: the input laid flat (keeping its length), with the speed
    // for its direction relative to the way the body faces.
    Vector3 WalkVelocity()
    {
        Vector3 flat = new Vector3(inputMoveDirection.x, 0f, inputMoveDirection.z);
        if (flat.sqrMagnitude < 1e-8f)
            return Vector3.zero;
        flat = flat.normalized * Mathf.Min(inputMoveDirection.magnitude, 1f);
        Quaternion yaw = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
        Vector3 local = Quaternion.Inverse(yaw) * flat;
        local.x *= movement.maxSidewaysSpeed;
        local.z *= local.z > 0f ? movement.maxForwardSpeed : movement.maxBackwardsSpeed;
        local.y = 0f;
        return yaw * local;
    }

    CollisionFlags MoveBody(Vector3 delta)
    {
        if (Body != null && Body.enabled)
            return Body.Move(delta);
        CharacterController cc = GetComponent<CharacterController>();
        if (cc != null && cc.enabled)
            return cc.Move(delta);
        transform.position += delta;
        return CollisionFlags.None;
    }

    // Swimming while the body's center is in liquid, head under while the head is; the messages
    // go out when either changes.
    void UpdateWater()
    {
        bool inLiquid = false, headUnder = false;
        if (World != null)
        {
            Vector3 p = transform.position;
            inLiquid = BlockAt(p).IsLiquid;
            headUnder = BlockAt(p + Vector3.up * (Radii.y * HeadHeight)).IsLiquid;
        }
        if (inLiquid && !swimming.swimming)
        {
            swimming.swimming = true;
            BroadcastMessage("OnEnterWater", SendMessageOptions.DontRequireReceiver);
        }
        if (headUnder != swimming.headUnderwater)
        {
            swimming.headUnderwater = headUnder;
            BroadcastMessage(headUnder ? "OnWaterDive" : "OnWaterSurface", SendMessageOptions.DontRequireReceiver);
        }
        if (!inLiquid && swimming.swimming)
        {
            swimming.swimming = false;
            BroadcastMessage("OnLeaveWater", SendMessageOptions.DontRequireReceiver);
        }
    }

    // Climbing while a climbable block is in the body's cells or just ahead of it (in the way
    // the input points, else on any side), and neither swimming nor flying.
    void UpdateClimbing()
    {
        climbing.climbing = false;
        if (!climbing.enabled || flying.flying || swimming.swimming || World == null)
            return;
        Vector3 r = Radii;
        Vector3 p = transform.position;
        Vector3 flat = new Vector3(inputMoveDirection.x, 0f, inputMoveDirection.z);
        Vector3[] ways = flat.sqrMagnitude > 0.01f
            ? new[] { Vector3.zero, flat.normalized }
            : new[] { Vector3.zero, Vector3.forward, Vector3.back, Vector3.left, Vector3.right };
        foreach (Vector3 way in ways)
        {
            Vector3 at = p + way * (r.x + 0.1f);
            foreach (float height in new[] { -r.y * 0.5f, 0f, r.y * 0.5f })
            {
                BlockType type = BlockAt(at + Vector3.up * height).type;
                if (type != null && type.model == ClimbableModel)
                {
                    climbing.climbing = true;
                    return;
                }
            }
        }
    }

    // Autojump: the input leads into a solid block with two free cells above it, at the feet
    // when standing on the ground, at the center when floating at the surface (a bank).
    bool StepAhead()
    {
        if (!jumping.enabled || flying.flying || World == null)
            return false;
        if (!grounded && !(swimming.swimming && !swimming.headUnderwater))
            return false;
        Vector3 flat = new Vector3(inputMoveDirection.x, 0f, inputMoveDirection.z);
        if (flat.sqrMagnitude < 0.01f)
            return false;
        Vector3 r = Radii;
        float below = grounded ? r.y - 0.1f : 0f;
        Vector3 ahead = transform.position + flat.normalized * (r.x + 0.3f) + Vector3.down * below;
        return BlockAt(ahead).IsSolid && !BlockAt(ahead + Vector3.up).IsSolid && !BlockAt(ahead + Vector3.up * 2f).IsSolid;
    }
}
