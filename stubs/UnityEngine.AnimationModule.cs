// Stand-in for Unity's animation module (UnityEngine.AnimationModule): an Animator that keeps the parameters set on it,
// readable as Unity's are. No animation is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        readonly HashSet<string> triggers = new HashSet<string>();

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        public int GetInteger(string name)
        {
            return integers.TryGetValue(name, out var value) ? value : 0;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        /// <summary>
        /// For a trigger: whether it is set.
        /// </summary>
        public bool GetBool(string name)
        {
            return triggers.Contains(name);
        }
    }
}
