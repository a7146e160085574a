// Stand-in for UnityEngine.ScriptableObject: a data asset; CreateInstance runs Awake and OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)StandIn.Create(type, null);
            StandIn.Message(so, "Awake");
            StandIn.Message(so, "OnEnable");
            return so;
        }
    }
}
