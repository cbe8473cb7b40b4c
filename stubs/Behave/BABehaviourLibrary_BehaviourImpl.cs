/*
 * Stand-in for the agent base class that Behave generates for the behaviour library: a
 * MonoBehaviour and IAgent with a virtual handler for each Action and Decorator the game's
 * BehaviourController overrides. The defaults do what the tree does for a missing handler: an
 * Init has nothing to prepare (Running, so the node goes on to its Tick) and a Tick asks
 * Tick(sender, false), which fails here: this base handles nothing itself.
 */
using Behave.Runtime;
using UnityEngine;

public class BABehaviourLibrary_BehaviourImpl : MonoBehaviour, IAgent
{
    public virtual BehaveResult Tick(Tree sender, bool init)
    {
        return BehaveResult.Failure;
    }

    public virtual void Reset(Tree sender)
    {
    }

    public virtual int SelectTopPriority(Tree sender, params int[] ids)
    {
        return ids[0];
    }

    public virtual BehaveResult InitStartAnimationAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Running;
    }

    public virtual BehaveResult InitWalkRandomDirAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Running;
    }

    public virtual BehaveResult InitStopAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Running;
    }

    public virtual BehaveResult InitWaitAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Running;
    }

    public virtual BehaveResult InitDurationDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Running;
    }

    public virtual BehaveResult InitRandomRotateAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Running;
    }

    public virtual BehaveResult InitAttackAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Running;
    }

    public virtual BehaveResult InitDestroyAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Running;
    }

    public virtual BehaveResult InitNotifyDeathAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Running;
    }

    public virtual BehaveResult InitAdjustExperienceAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Running;
    }

    public virtual BehaveResult InitDieEffectAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Running;
    }

    public virtual BehaveResult InitSendMessageAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return BehaveResult.Running;
    }

    public virtual BehaveResult TickWalkRandomDirAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return Tick(sender, false);
    }

    public virtual BehaveResult TickWaitAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return Tick(sender, false);
    }

    public virtual BehaveResult TickDurationDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return Tick(sender, false);
    }

    public virtual BehaveResult TickSeekPlayerAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return Tick(sender, false);
    }

    public virtual BehaveResult TickWhilePlayerNotInRangeDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return Tick(sender, false);
    }

    public virtual BehaveResult TickWhileAliveDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return Tick(sender, false);
    }

    public virtual BehaveResult TickWhilePlayerInRangeDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return Tick(sender, false);
    }

    public virtual BehaveResult TickWhileHealthDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return Tick(sender, false);
    }

    public virtual BehaveResult TickWhileNotHealthDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return Tick(sender, false);
    }

    public virtual BehaveResult TickEvadePlayerAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return Tick(sender, false);
    }

    public virtual BehaveResult TickWhileNotHitDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        return Tick(sender, false);
    }
}
