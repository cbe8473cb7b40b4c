/*
 * Stand-in for the Behave behaviour-tree runtime (Behave.Runtime): the results, the agent a tree
 * works for and the tree itself, made of Action and Decorator nodes under Sequences and Selectors.
 *
 * A named node calls the agent's handlers, found by name: "Init" + name + "Action" when it starts,
 * "Tick" + name + "Action" on each tick while it runs and "Reset" + name + "Action" when it ends or
 * is interrupted ("...Decorator" for decorators), in the form (Tree sender, string stringParameter,
 * float floatParameter, IAgent agent, object data) or (Tree sender). An Init that gives Success
 * or Failure ends the node at once. Without a Tick handler the node asks agent.Tick(tree, init),
 * init being true on the node's first tick; without a Reset handler it calls agent.Reset(tree).
 *
 * A decorator's Tick handler is asked before its child each tick: Running keeps the decorator
 * going and repeats the child (each round starts with Init again, so a Repeater counts rounds),
 * Success lets the child run once and the decorator ends with the child's result, Failure
 * interrupts the child and fails. A tree that has ended starts again from its root on the next
 * Tick.
 */
using System.Reflection;

namespace Behave.Runtime
{
    public enum BehaveResult
    {
        Running,
        Success,
        Failure
    }

    public interface IAgent
    {
        BehaveResult Tick(Tree sender, bool init);
        void Reset(Tree sender);
        int SelectTopPriority(Tree sender, params int[] ids);
    }

    public class Tree
    {
        private readonly Node root;

        internal readonly IAgent agent;

        internal Tree(IAgent agent, float frequency, Node root)
        {
            this.agent = agent;
            this.root = root;
            Frequency = frequency;
        }

        /// <summary>How many times a second the tree wants to be ticked.</summary>
        public float Frequency { get; private set; }

        public BehaveResult Tick()
        {
            return root.Tick(this);
        }
    }

    internal abstract class Node
    {
        protected bool active;

        /// <summary>Starts the node when it is not active, else goes on with it.</summary>
        public abstract BehaveResult Tick(Tree tree);

        /// <summary>Interrupts the node when it is active.</summary>
        public abstract void Stop(Tree tree);
    }

    /// <summary>A Sequence (ends at the first child that fails) or a Selector (at the first that succeeds).</summary>
    internal class Composite : Node
    {
        private readonly BehaveResult endsOn;
        private readonly Node[] children;
        private int index;

        public Composite(BehaveResult endsOn, Node[] children)
        {
            this.endsOn = endsOn;
            this.children = children;
        }

        public override BehaveResult Tick(Tree tree)
        {
            if (!active)
            {
                active = true;
                index = 0;
            }
            for (; index < children.Length; index++)
            {
                BehaveResult result = children[index].Tick(tree);
                if (result == BehaveResult.Running)
                {
                    return result;
                }
                if (result == endsOn)
                {
                    active = false;
                    return result;
                }
            }
            active = false;
            return endsOn == BehaveResult.Failure ? BehaveResult.Success : BehaveResult.Failure;
        }

        public override void Stop(Tree tree)
        {
            if (active)
            {
                children[index].Stop(tree);
                active = false;
            }
        }
    }

    /// <summary>An Action node, or with a child a Decorator node.</summary>
    internal class Named : Node
    {
        private static readonly System.Type[] FullForm = { typeof(Tree), typeof(string), typeof(float), typeof(IAgent), typeof(object) };
        private static readonly System.Type[] ShortForm = { typeof(Tree) };

        private readonly string name;
        private readonly string stringParameter;
        private readonly float floatParameter;
        private readonly Node child;
        private bool found;
        private MethodInfo init, tick, reset;
        private bool first;
        private bool newRound;
        private bool once;

        public Named(string name, string stringParameter, float floatParameter, Node child)
        {
            this.name = name + (child == null ? "Action" : "Decorator");
            this.stringParameter = stringParameter;
            this.floatParameter = floatParameter;
            this.child = child;
        }

        public override BehaveResult Tick(Tree tree)
        {
            if (!active || newRound)
            {
                if (!found)
                {
                    init = Find(tree, "Init");
                    tick = Find(tree, "Tick");
                    reset = Find(tree, "Reset");
                    found = true;
                }
                first = !active;
                active = true;
                newRound = false;
                once = false;
                if (init != null)
                {
                    BehaveResult started = (BehaveResult)Call(tree, init);
                    if (started != BehaveResult.Running)
                    {
                        return End(tree, started);
                    }
                }
            }

            BehaveResult result = BehaveResult.Running;
            if (!once)
            {
                result = tick != null ? (BehaveResult)Call(tree, tick) : tree.agent.Tick(tree, first);
                first = false;
            }
            if (child == null || result == BehaveResult.Failure)
            {
                if (child != null)
                {
                    child.Stop(tree);
                }
                return result == BehaveResult.Running ? result : End(tree, result);
            }

            once = once || result == BehaveResult.Success;
            result = child.Tick(tree);
            if (result == BehaveResult.Running)
            {
                return result;
            }
            if (once)
            {
                return End(tree, result);
            }
            newRound = true;
            return BehaveResult.Running;
        }

        public override void Stop(Tree tree)
        {
            if (active)
            {
                if (child != null)
                {
                    child.Stop(tree);
                }
                End(tree, BehaveResult.Failure);
            }
        }

        private BehaveResult End(Tree tree, BehaveResult result)
        {
            active = false;
            if (reset != null)
            {
                Call(tree, reset);
            }
            else
            {
                tree.agent.Reset(tree);
            }
            return result;
        }

        private MethodInfo Find(Tree tree, string prefix)
        {
            System.Type type = tree.agent.GetType();
            return type.GetMethod(prefix + name, FullForm) ?? type.GetMethod(prefix + name, ShortForm);
        }

        private object Call(Tree tree, MethodInfo handler)
        {
            object[] arguments = handler.GetParameters().Length == 1
                ? new object[] { tree }
                : new object[] { tree, stringParameter, floatParameter, tree.agent, null };
            return handler.Invoke(tree.agent, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }
}
