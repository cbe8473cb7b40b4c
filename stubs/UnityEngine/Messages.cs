/*
 * Stand-in for the Unity engine's message delivery (SendMessage, SendMessageUpwards,
 * BroadcastMessage): every script on the object with a method of that name receives it, private
 * ones included; the overload is chosen by the value's type, a receiver without a parameter takes
 * a call that carries a value, a receiver returning IEnumerator starts as a coroutine, disabled
 * scripts receive and inactive objects do not. A value the parameter cannot take (an int for a
 * float) is an error in the log, not converted, as is a missing receiver unless not required.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        // The methods of that name on the type and its bases, the most derived first.
        internal static MethodInfo[] Methods(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out MethodInfo[] found))
                    return found;
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(Flags))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                            list.Add(m);
                found = list.ToArray();
                cache[(type, name)] = found;
                return found;
            }
        }

        // Picks the receiver for a value: a method whose parameter takes it, else one without a
        // parameter. Sets mismatch when only methods that cannot take the value exist.
        static MethodInfo Pick(MethodInfo[] methods, object value, bool hasValue, out bool mismatch)
        {
            mismatch = false;
            MethodInfo none = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    if (none == null)
                        none = m;
                    continue;
                }
                Type p = ps[0].ParameterType;
                if (hasValue && value != null ? p.IsInstanceOfType(value) : hasValue && !p.IsValueType)
                    return m;
            }
            if (none != null)
                return none;
            mismatch = methods.Length > 0;
            return null;
        }

        static bool Deliver(Component c, string method, object value, bool hasValue)
        {
            MethodInfo[] methods = Methods(c.GetType(), method);
            if (methods.Length == 0)
                return false;
            MethodInfo m = Pick(methods, value, hasValue, out bool mismatch);
            if (m == null)
            {
                Debug.LogError("Failed to call function " + method + " of class " + c.GetType().Name +
                    (hasValue ? ": the parameter does not take a " + (value == null ? "null" : value.GetType().Name) : ": calling function with no parameters but the function requires one"));
                return true;
            }
            object result = Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            if (result is IEnumerator routine && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
                Coroutines.Start(mb, routine, null);
            return true;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static bool SendTo(GameObject go, string method, object value, bool hasValue)
        {
            if (go == null || !go.activeInHierarchy)
                return false;
            bool found = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && Deliver(c, method, value, hasValue))
                    found = true;
            return found;
        }

        static void Missing(GameObject go, string method, bool found, SendMessageOptions options)
        {
            if (!found && options == SendMessageOptions.RequireReceiver && go.activeInHierarchy)
                Debug.LogError("SendMessage " + method + " has no receiver! (" + go.name + ")");
        }

        internal static void Send(GameObject go, string method, object value, bool hasValue, SendMessageOptions options)
        {
            Missing(go, method, SendTo(go, method, value, hasValue), options);
        }

        internal static void Upwards(GameObject go, string method, object value, bool hasValue, SendMessageOptions options)
        {
            bool found = false;
            for (Transform t = go.transform; t != null; t = t.parent)
                found |= SendTo(t.gameObject, method, value, hasValue);
            Missing(go, method, found, options);
        }

        internal static void Broadcast(GameObject go, string method, object value, bool hasValue, SendMessageOptions options)
        {
            bool found = false;
            foreach (Transform t in go.transform.SelfAndDescendants())
                found |= SendTo(t.gameObject, method, value, hasValue);
            Missing(go, method, found, options);
        }

        // StartCoroutine(name[, value]): calls the named IEnumerator method of the behaviour.
        internal static IEnumerator CallForCoroutine(MonoBehaviour mb, string method, object value)
        {
            MethodInfo m = Pick(Methods(mb.GetType(), method), value, value != null, out bool mismatch);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + method + "' couldn't be started!");
                return null;
            }
            return Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
        }
    }
}
