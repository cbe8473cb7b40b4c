/*
 * Stand-in for the behaviour libraries that Behave generates from the game's library assets,
 * whose tree data is missing: each library's TreeType names its trees and InstantiateTree builds
 * one for an agent. The trees are the plainest ones made of the handlers BehaviourController
 * defines; TreeShapes builds them from the tree's name, which says its shape.
 */
using Behave.Runtime;

// The trees of land animals and monsters.
public static class BLBehaviourLibrary
{
    public enum TreeType
    {
        Hostile, Passive
    }

    public static Tree InstantiateTree(TreeType type, IAgent agent)
    {
        return TreeShapes.Build(type.ToString(), agent);
    }
}

// The trees of fish and other swimmers.
public static class BLBehaviourLibraryWater
{
    public enum TreeType
    {
        Swimming, HostileSwimming
    }

    public static Tree InstantiateTree(TreeType type, IAgent agent)
    {
        return TreeShapes.Build(type.ToString(), agent);
    }
}

// The trees of bosses.
public static class BLBehaviourLibraryEpic
{
    public enum TreeType
    {
        Hostile, HostileFlying
    }

    public static Tree InstantiateTree(TreeType type, IAgent agent)
    {
        return TreeShapes.Build(type.ToString(), agent);
    }
}

// The trees of wild animals.
public static class BLBehaviourLibraryWild
{
    public enum TreeType
    {
        Hostile, Passive
    }

    public static Tree InstantiateTree(TreeType type, IAgent agent)
    {
        return TreeShapes.Build(type.ToString(), agent);
    }
}

// The trees of villagers.
public static class BLBehaviourLibraryNPC
{
    public enum TreeType
    {
        Idle, Walking
    }

    public static Tree InstantiateTree(TreeType type, IAgent agent)
    {
        return TreeShapes.Build(type.ToString(), agent);
    }
}

// The trees of prehistoric animals.
public static class BLBehaviourLibraryPrehistoric
{
    public enum TreeType
    {
        Hostile, Passive
    }

    public static Tree InstantiateTree(TreeType type, IAgent agent)
    {
        return TreeShapes.Build(type.ToString(), agent);
    }
}

// The trees of farm animals.
public static class BLBehaviourLibraryCountryside
{
    public enum TreeType
    {
        Passive
    }

    public static Tree InstantiateTree(TreeType type, IAgent agent)
    {
        return TreeShapes.Build(type.ToString(), agent);
    }
}

// The trees of wild animals that fight back.
public static class BLBehaviourLibraryWildAngry
{
    public enum TreeType
    {
        Hostile, Defensive
    }

    public static Tree InstantiateTree(TreeType type, IAgent agent)
    {
        return TreeShapes.Build(type.ToString(), agent);
    }
}

// The trees of birds.
public static class BLBehaviourLibraryByrds
{
    public enum TreeType
    {
        Flying, HostileFlying
    }

    public static Tree InstantiateTree(TreeType type, IAgent agent)
    {
        return TreeShapes.Build(type.ToString(), agent);
    }
}

// The trees of fantasy creatures.
public static class BLBehaviourLibraryFantasy
{
    public enum TreeType
    {
        Hostile, Passive, HostileFlying
    }

    public static Tree InstantiateTree(TreeType type, IAgent agent)
    {
        return TreeShapes.Build(type.ToString(), agent);
    }
}

namespace Behave.Runtime
{
    internal static class TreeShapes
    {
        private const float Frequency = 10f;    // ticks a second
        private const float SightRange = 15f;   // a hostile creature goes for the player this near
        private const float LoseRange = 20f;    // and gives up on it this far

        /// <summary>
        /// The tree named: Hostile (wanders until the player is near, then turns to it, seeks it
        /// and attacks it), Defensive (the same, but wanders until it is hit), Passive (wanders, and
        /// runs away from the player for a while when hit), Walking (wanders), Idle (looks around
        /// and waits). "Swimming" and "Flying" wander in three dimensions, "Flying" after taking
        /// off; alone they are Passive. When the creature dies the tree ends with its death.
        /// </summary>
        public static Tree Build(string name, IAgent agent)
        {
            bool flying = name.EndsWith("Flying");
            Node wander = flying || name.EndsWith("Swimming")
                ? For("walk", 3f, Action("FlyRandomDir", "", 1f))
                : Sequence(For("walk", 4f, Action("WalkRandomDir", "", 0.5f)), Action("Wait", "idle", 2f));
            Node attack = Decorator("WhilePlayerInRange", LoseRange, Sequence(
                For("turn", 0.5f, Action("LookAtPlayer")), Action("SeekPlayer"), Action("Stop"),
                Action("Attack"), Action("Wait", "attack", 1f)));

            Node alive;
            if (name.StartsWith("Hostile"))
            {
                alive = Selector(Decorator("WhilePlayerNotInRange", SightRange, wander), attack);
            }
            else if (name == "Defensive")
            {
                alive = Selector(Decorator("WhileNotHit", 0f, wander), attack);
            }
            else if (name == "Walking")
            {
                alive = wander;
            }
            else if (name == "Idle")
            {
                alive = Sequence(Action("RandomRotate"), Action("Wait", "idle", 3f));
            }
            else
            {
                alive = Selector(Decorator("WhileNotHit", 0f, wander), For("evade", 4f, Action("EvadePlayer")));
            }

            Node life = Decorator("WhileAlive", 0f, alive);
            if (flying)
            {
                life = Sequence(Action("Fly"), life);
            }
            // Destroy takes effect at the end of the frame, so the effect after it still finds the
            // body; it comes last so that a creature without a dieEffect is removed all the same.
            Node death = Sequence(Action("Stop"), Action("NotifyDeath"), Action("AdjustExperience"),
                Action("Destroy"), Action("DieEffect"));
            return new Tree(agent, Frequency, Selector(life, death));
        }

        private static Node Action(string name)
        {
            return new Named(name, "", 0f, null);
        }

        private static Node Action(string name, string stringParameter, float floatParameter)
        {
            return new Named(name, stringParameter, floatParameter, null);
        }

        private static Node Decorator(string name, float floatParameter, Node child)
        {
            return new Named(name, "", floatParameter, child);
        }

        private static Node Sequence(params Node[] children)
        {
            return new Composite(BehaveResult.Failure, children);
        }

        private static Node Selector(params Node[] children)
        {
            return new Composite(BehaveResult.Success, children);
        }

        // An endless action for some seconds, then Stop: Duration fails when the time is up and
        // the Selector goes on to Stop.
        private static Node For(string timer, float seconds, Node action)
        {
            return Selector(new Named("Duration", timer, seconds, action), Action("Stop"));
        }
    }
}
