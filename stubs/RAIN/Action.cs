/*
 * Stand-in for the RAIN AI runtime's action pieces (RAIN.Action), which the RAIN files extend:
 * an Action with its ActionContext, started, executed and stopped by an agent, and the context of
 * named variables that expressions read.
 */
using System.Collections.Generic;
using RAIN.Core;

namespace RAIN.Action
{
    public enum ActionResult
    {
        SUCCESS,
        FAILURE,
        RUNNING
    }

    public class ActionContext
    {
        private Dictionary<string, object> items = new Dictionary<string, object>();

        public void SetContextItem<T>(string name, T value)
        {
            items[name] = value;
        }

        /// <summary>The named variable, or the type's default when it is missing or of another type.</summary>
        public T GetContextItem<T>(string name)
        {
            object value;
            if (name != null && items.TryGetValue(name, out value) && value is T)
            {
                return (T)value;
            }
            return default(T);
        }
    }

    public class Action : RAINComponent
    {
        public ActionContext actionContext = null;

        public virtual void SetActionContext(ActionContext context)
        {
            actionContext = context;
        }

        public virtual ActionResult Start(Agent agent, float deltaTime)
        {
            return ActionResult.SUCCESS;
        }

        public virtual ActionResult Execute(Agent agent, float deltaTime)
        {
            return ActionResult.SUCCESS;
        }

        public virtual ActionResult Stop(Agent agent, float deltaTime)
        {
            return ActionResult.SUCCESS;
        }
    }
}
