/*
 * Stand-in for the RAIN AI runtime's path manager (RAIN.Path): it moves and turns the agent's
 * avatar straight toward its move and look targets at its speeds. MoveTo, Move, LookAt and Look
 * return true while there is still way to go (processing continues) and false once arrived.
 */
using RAIN.Core;
using UnityEngine;

namespace RAIN.Path
{
    public class MoveLookTarget
    {
        public Vector3 position;
        public GameObject target;

        public Vector3 Position
        {
            get { return target != null ? target.transform.position : position; }
        }
    }

    public class PathManager : MonoBehaviour
    {
        public float moveSpeed = 2f;
        public float turnSpeed = 180f;
        public float closeEnoughDistance = 0.1f;
        public MoveLookTarget moveTarget = new MoveLookTarget();
        public MoveLookTarget lookTarget = new MoveLookTarget();

        public bool MoveTo(Agent agent, float deltaTime, Vector3 position)
        {
            moveTarget.target = null;
            moveTarget.position = position;
            return Move(agent, deltaTime);
        }

        public bool Move(Agent agent, float deltaTime)
        {
            Transform avatar = agent.Avatar.transform;
            Vector3 to = moveTarget.Position - avatar.position;
            if (to.magnitude <= closeEnoughDistance)
            {
                return false;
            }
            avatar.position = Vector3.MoveTowards(avatar.position, moveTarget.Position, moveSpeed * deltaTime);
            return (moveTarget.Position - avatar.position).magnitude > closeEnoughDistance;
        }

        public bool LookAt(Agent agent, float deltaTime, Vector3 position)
        {
            lookTarget.target = null;
            lookTarget.position = position;
            return Look(agent, deltaTime);
        }

        public bool Look(Agent agent, float deltaTime)
        {
            Transform avatar = agent.Avatar.transform;
            Vector3 dir = lookTarget.Position - avatar.position;
            dir.y = 0;
            if (dir.sqrMagnitude < 1e-6f)
            {
                return false;
            }
            Quaternion goal = Quaternion.LookRotation(dir);
            avatar.rotation = Quaternion.RotateTowards(avatar.rotation, goal, turnSpeed * deltaTime);
            return Quaternion.Angle(avatar.rotation, goal) > 0.5f;
        }
    }
}
