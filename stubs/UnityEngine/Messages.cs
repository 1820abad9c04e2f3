// Stand-in for the engine's message calls: finds Awake, Start, Update... by name at any access level, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> found = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The most derived parameterless instance method of that name, public or not; null if none.</summary>
        internal static MethodInfo Find(Type type, string name)
        {
            if (found.TryGetValue((type, name), out MethodInfo method))
            {
                return method;
            }
            for (Type current = type; method == null && current != null && current != typeof(MonoBehaviour); current = current.BaseType)
            {
                method = current.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            found[(type, name)] = method;
            return method;
        }

        /// <summary>Calls the message if the behaviour has it; an IEnumerator it returns runs as a coroutine. Exceptions are logged, as Unity does.</summary>
        internal static void Send(Behaviour behaviour, string name)
        {
            MethodInfo method = Find(behaviour.GetType(), name);
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(behaviour, null);
                if (result is IEnumerator routine && behaviour is MonoBehaviour mono)
                {
                    mono.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
