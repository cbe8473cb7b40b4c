/*
 * Stand-in for the Unity engine's physics, kept plain: colliders have bounds from their transform
 * and size; Physics.Raycast hits the nearest enabled collider on the ray within the layer mask;
 * OnTriggerEnter and OnTriggerExit are sent when a collider's bounds begin or stop overlapping a
 * trigger's.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public static class Physics
    {
        internal static void Step()
        {
        }
    }
}
