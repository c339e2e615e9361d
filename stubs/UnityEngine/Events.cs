// Stand-in for Unity's UnityEngine.Events: UnityEvent, UnityEvent<T0>, UnityAction, with Inspector-wired (persistent) listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener wired in a prefab: a method of a component, with an optional fixed argument.</summary>
    internal sealed class PersistentCall
    {
        internal Object target;
        internal MethodInfo method;
        internal bool hasArgument;
        internal object argument;

        internal void Invoke(object dynamicArgument)
        {
            if (target == null)
            {
                return;
            }
            object[] args = null;
            if (method.GetParameters().Length == 1)
            {
                args = new object[] { hasArgument ? argument : dynamicArgument };
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public abstract class UnityEventBase
    {
        internal readonly List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public abstract void RemoveAllListeners();

        /// <summary>A copy holding only the persistent listeners, their objects mapped by remap (as Instantiate does).</summary>
        internal UnityEventBase CloneWith(Func<object, object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall call in persistentCalls)
            {
                copy.persistentCalls.Add(new PersistentCall
                {
                    target = (Object)remap(call.target),
                    method = call.method,
                    hasArgument = call.hasArgument,
                    argument = remap(call.argument)
                });
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public override void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                call.Invoke(null);
            }
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public override void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                call.Invoke(arg0);
            }
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
